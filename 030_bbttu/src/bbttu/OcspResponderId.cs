
/*
 * Holds either a dtqkm name or a CcpByteArray key hash, depending on which constructor was used.
 */
namespace bbttu
{
	internal class OcspResponderId
	{
		private dtqkm  name;

		private CcpByteArray  keyHash;

		internal OcspResponderId()
		{
		}
		public OcspResponderId(Rebex.Security.Certificates.DistinguishedName name)
		{
  			this.name = new dtqkm(name);
 		}
		public OcspResponderId(byte[] keyHashSha1)
		{
  			this.keyHash = new CcpByteArray(keyHashSha1);
 		}
		/// <summary>
		/// Returns a new empty dtqkm for 65537, a new empty CcpByteArray for 65538, and null
		/// otherwise; the result is not stored on any instance.
		/// </summary>
		public static dghzq CreateChoice(txldd  p0, bool  p1, int  p2)
		{
			if (p2 != 65537)
			{
				if (p2 != 65538)
				{
					return null;
				}
				return new CcpByteArray();
			}
			else
			{
				return new dtqkm();
			}
		}

	}
}
