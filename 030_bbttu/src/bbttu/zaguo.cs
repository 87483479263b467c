/*
 * Pairs a type identifier with a value held as DER bytes. It encodes as two elements: the
 * identifier, then the value wrapped in an ExplicitlyTaggedElement with tag 0. The constructor
 * that takes a dghzq encodes it right away with DerEncoder.nhvob.
 */
using bbttu;
using Rebex.Security.Cryptography;

namespace bbttu
{
	internal class zaguo : dghzq
	{
		private readonly Asn1ObjectIdentifier typeId;

		private readonly vkcao value;

		public ObjectIdentifier vfmnh
		{
			get
			{
				return this.typeId.xegrf;
			}
		}

		public byte[] zuput
		{
			get
			{
				if (this.value == null)
				{
					return null;
				}
				return this.value.gvcgy;
			}
		}

		/// <summary>
		/// Both readonly parts are created here because, during decoding, imspx hands out these
		/// same instances to be filled in place. They are never replaced.
		/// </summary>
		public zaguo()
		{
			this.typeId = new Asn1ObjectIdentifier();
			this.value = new vkcao();
		}

		public zaguo(ObjectIdentifier type, dghzq value)
		{
			this.typeId = new Asn1ObjectIdentifier(type);
			this.value = new vkcao(DerEncoder.nhvob(value));
		}

		void dghzq.uwbbg(txldd type, bool constructed, int tag)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int tag)
		{
			// Tag 0 is the type identifier, and tag 65536 is the value wrapped in ExplicitlyTaggedElement. Any other
			// child gets null.
			if (tag != 0)
			{
				if (tag == 65536)
				{
					return new ExplicitlyTaggedElement(this.value, 0);
				}
				return null;
			}
			return this.typeId;
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.jenbj(new dghzq[]
			{
				this.typeId,
				new ExplicitlyTaggedElement(this.value, 0)
			});
		}
	}
}
