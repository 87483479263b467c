#region Using directives

using System.Security.Cryptography;

using bbttu;

#endregion

namespace bbttu
{
	/// <summary>
	/// Holds the DER encoding of a distinguished name.
	/// </summary>
	/// <remarks>
	/// The distinguished name is decoded from the encoded value when parsing is finished.
	/// </remarks>
	internal class Asn1DistinguishedName : vkcao
	{
		private Rebex.Security.Certificates.DistinguishedName name;

		public Asn1DistinguishedName()
			: base()
		{
		}

		/// <summary>
		/// dn must not be null, because ToArray is called on it before the body runs. The given
		/// instance is kept as Name without decoding it again.
		/// </summary>
		public Asn1DistinguishedName(Rebex.Security.Certificates.DistinguishedName dn)
			: base(dn.ToArray())
		{
			this.name = dn;
		}

		public Rebex.Security.Certificates.DistinguishedName Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// base.puphh runs first so that gvcgy is populated before the name is built from it.
		/// </summary>
		public override void puphh()
		{
			base.puphh();
			name = new Rebex.Security.Certificates.DistinguishedName(gvcgy);
		}
	}
}
