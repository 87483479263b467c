/*
 * Holds one S/MIME capability as an object identifier plus optional DER parameters, and implements
 * the dghzq callbacks so that DerDecoder can fill it and DerEncoder can write it back. Parameters
 * given to the constructor are parsed at once with DerDecoder.wwyqv. During decoding, imspx sends
 * child tag 0 to a new identifier and tag 1 to a new parameter holder. Encoding writes the
 * identifier first, then the parameters only when they are present.
 */
using bbttu;
using System.Security.Cryptography;
namespace Rebex.Security.Cryptography.Pkcs
{
	public class SecureMimeCapability : dghzq
	{
		private Asn1ObjectIdentifier identifier;
		private vkcao parameterValue;
		/// <summary>
		/// Leaves both fields null. gqrrz and the collection's child factory use this constructor
		/// and fill the fields afterwards.
		/// </summary>
		internal SecureMimeCapability()
		{
		}
		public SecureMimeCapability(Rebex.Security.Cryptography.ObjectIdentifier oid) : this(oid, null)
		{
		}
		public SecureMimeCapability(Rebex.Security.Cryptography.ObjectIdentifier oid, byte[] parameters)
		{
			this.identifier = new Asn1ObjectIdentifier(oid);
			if (parameters != null)
			{
				vkcao value = new vkcao();
				DerDecoder.wwyqv(value, parameters);
				this.parameterValue = value;
			}
		}
		public Rebex.Security.Cryptography.ObjectIdentifier Oid
		{
			get
			{
				return this.identifier.xegrf;
			}
		}
		public byte[] Parameters
		{
			get
			{
				if (this.parameterValue == null)
				{
					return null;
				}
				return this.parameterValue.gvcgy;
			}
		}
		/// <summary>
		/// The copy shares the same identifier reference as the source, while its parameterValue is
		/// the result of auwiq.
		/// </summary>
		internal SecureMimeCapability gqrrz()
		{
			SecureMimeCapability secureMimeCapability = new SecureMimeCapability();
			secureMimeCapability.identifier = this.identifier;
			if (this.parameterValue != null)
			{
				secureMimeCapability.parameterValue = this.parameterValue.auwiq();
			}
			return secureMimeCapability;
		}
		void dghzq.uwbbg(txldd type, bool constructed, int tag)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
		}
		dghzq dghzq.imspx(txldd type, bool constructed, int tag)
		{
			// Tags other than 0 and 1 get null. A repeated tag 0 or 1 replaces the value that was
			// already set.
			if (tag != 0 && tag != 1)
			{
				return null;
			}
			if (tag == 0)
			{
				this.identifier = new Asn1ObjectIdentifier();
				return this.identifier;
			}
			this.parameterValue = new vkcao();
			return this.parameterValue;
		}
		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}
		/// <summary>
		/// Throws only when no identifier was set, for example when an empty instance never
		/// received a tag 0 child. Parameters may be absent.
		/// </summary>
		void dghzq.puphh()
		{
			if (this.identifier == null)
			{
				throw new CryptographicException("S/MIME capability does not contain an identifier.");
			}
		}
		void dghzq.pujiw(DerEncoder writer)
		{
			// When parameterValue is null, the second element is left out completely rather than
			// written as empty.
			if (this.parameterValue == null)
			{
				writer.jenbj(new dghzq[]
				{
					this.identifier
				});
				return;
			}
			writer.jenbj(new dghzq[]
			{
				this.identifier,
				this.parameterValue
			});
		}
	}
}
