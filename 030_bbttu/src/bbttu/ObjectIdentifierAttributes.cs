/*
 * Models a sequence of sets, each set holding attributes made of an object identifier and an
 * encoded value, and parses them through the dghzq callbacks. While decoding, the sequence and
 * each set create a fresh child for every element they meet and append it to the inherited oueph
 * list. Each attribute node then takes its OID from position 0 and its raw value from position 1.
 */
#region Using directives


using bbttu;

using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;


#endregion

namespace bbttu
{
	/// <summary>
	/// Represents a sequence of <see cref="ObjectIdentifierAttributeValues"/> sets.
	/// </summary>
	internal class ObjectIdentifierAttributeSequence : Rebex.Security.Cryptography.CryptographicCollection<ObjectIdentifierAttributeValues>, dghzq
	{
		internal ObjectIdentifierAttributeSequence()
			: base(txldd.jjqjw)
		{
		}

		/// <summary>
		/// Every child, whatever its tag or position, becomes a new set, so the order of the list
		/// follows the order of the encoding.
		/// </summary>
		dghzq dghzq.imspx(txldd tag, bool isCons, int contentLength)
		{
			ObjectIdentifierAttributeValues node = new ObjectIdentifierAttributeValues();
			this.oueph.Add(node);
			return node;
		}
	}

	/// <summary>
	/// Represents a set of <see cref="ObjectIdentifierAttributeNode"/> values.
	/// </summary>
	internal class ObjectIdentifierAttributeValues : Rebex.Security.Cryptography.CryptographicCollection<ObjectIdentifierAttributeNode>, dghzq
	{
		internal ObjectIdentifierAttributeValues()
			: base(txldd.rbsae)
		{
		}

		dghzq dghzq.imspx(txldd tag, bool isCons, int contentLength)
		{
			ObjectIdentifierAttributeNode node = new ObjectIdentifierAttributeNode();
			this.oueph.Add(node);
			return node;
		}
	}

	/// <summary>
	/// Represents an attribute made of an object identifier and an encoded value.
	/// </summary>
	internal class ObjectIdentifierAttributeNode : dghzq
	{
		private readonly Asn1ObjectIdentifier type;
		private readonly vkcao values;

		/// <summary>
		/// The type and value holders exist before decoding, so imspx can return them for the
		/// decoder to fill in place.
		/// </summary>
		public ObjectIdentifierAttributeNode()
		{
			this.type = new Asn1ObjectIdentifier();
			this.values = new vkcao();
		}

		/// <summary>
		/// The value is DER-encoded once at construction, so later changes to the value object do
		/// not reach the stored bytes.
		/// </summary>
		public ObjectIdentifierAttributeNode(Rebex.Security.Cryptography.ObjectIdentifier oid, dghzq value)
		{
			this.type = new Asn1ObjectIdentifier(oid);
			this.values = new vkcao(DerEncoder.nhvob(value));
		}

		public Rebex.Security.Cryptography.ObjectIdentifier Oid { get { return this.type.xegrf; } }

		public byte[] Value { get { return this.values.gvcgy; } }

		void dghzq.uwbbg(txldd tag, bool isCons, int contentLength)
		{
			DerDecoder.livxh(txldd.jjqjw, tag, isCons);
		}

		/// <summary>
		/// Children after the second get null.
		/// </summary>
		dghzq dghzq.imspx(txldd tag, bool isCons, int contentLength)
		{
			if (contentLength == 0)
				return this.type;

			if (contentLength == 1)
				return this.values;

			return null;
		}

		void dghzq.jadec(byte[] content, int offset, int length)
		{
		}

		void dghzq.puphh()
		{
		}

		void dghzq.pujiw(DerEncoder p0)
		{
			p0.jenbj(new dghzq[] { this.type, this.values });
		}
	}
}
