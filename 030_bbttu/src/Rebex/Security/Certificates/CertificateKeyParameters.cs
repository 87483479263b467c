namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Specifies ways to obtain private key of a certificate.
	/// </summary>
	public class CertificateKeyParameters
	{
		/// <summary>
		/// Initializes a new instance of the <c>CertificateKeyParameters</c> class.
		/// </summary>
		public CertificateKeyParameters()
		{
		}
	}
}
