
namespace bbttu
{
	internal class OcspExtension : Rebex.Security.Certificates.CertificateExtension
	{
		public const string NonceOid = "1.3.6.1.5.5.7.48.1.2";
		public const string NoCheckOid = "1.3.6.1.5.5.7.48.1.5";
 		internal OcspExtension()
		{
		}
		public OcspExtension(string oid, bool critical, byte[] data) :
			base(new Rebex.Security.Cryptography.ObjectIdentifier(oid), critical, data)
		{
		}
 		public static OcspExtension CreateNonce(byte[] p0)
		{
			// This literal equals NonceOid, so change both together. The nonce bytes are wrapped
			// by CcpByteArray before storing.
			return new OcspExtension("1.3.6.1.5.5.7.48.1.2", false, new CcpByteArray(p0).okcwh());
		}
	}
}
