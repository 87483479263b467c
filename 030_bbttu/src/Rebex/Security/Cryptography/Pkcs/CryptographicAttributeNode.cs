using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using bbttu;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents a cryptographic attribute: its object identifier and its encoded values.
	/// </summary>
	public class CryptographicAttributeNode : dghzq
	{
		private Asn1ObjectIdentifier oid;
		private readonly List<byte[]> values = new List<byte[]>();
		private List<vkcao> parsedValues;

		/// <summary>
		/// Leaves the attribute empty; the decoder fills it.
		/// </summary>
		internal CryptographicAttributeNode()
		{
		}

		/// <summary>
		/// Creates an attribute with the given encoded values.
		/// </summary>
		public CryptographicAttributeNode(ObjectIdentifier oid, byte[][] values)
		{
			if (oid == null)
				throw new ArgumentNullException("oid");
			if (values == null)
				throw new ArgumentNullException("values");
			this.oid = new Asn1ObjectIdentifier(oid.Value);
			foreach (byte[] value in values)
			{
				if (value == null)
					throw new ArgumentException("A value is null.", "values");
				this.values.Add(value);
			}
		}

		/// <summary>
		/// Gets the attribute's object identifier.
		/// </summary>
		public ObjectIdentifier Oid
		{
			get { return this.oid == null ? null : this.oid.xegrf; }
		}

		/// <summary>
		/// Gets the encoded values.
		/// </summary>
		public IList<byte[]> Values
		{
			get { return this.values; }
		}

		void dghzq.uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.jjqjw, type, constructed);
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			switch (index)
			{
				case 0:
					this.oid = new Asn1ObjectIdentifier();
					return this.oid;
				case 1:
					this.parsedValues = new List<vkcao>();
					return new ValueSet(this.parsedValues);
				default:
					return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.oid == null)
				throw new CryptographicException("Invalid attribute.");
			this.values.Clear();
			if (this.parsedValues != null)
			{
				foreach (vkcao value in this.parsedValues)
					this.values.Add(value.gvcgy);
			}
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			List<dghzq> set = new List<dghzq>();
			foreach (byte[] value in this.values)
				set.Add(new vkcao(value));
			writer.jenbj(this.oid, new ValueSet(set));
		}

		// The SET OF values.
		private sealed class ValueSet : dghzq
		{
			private readonly System.Collections.IList items;

			public ValueSet(System.Collections.IList items)
			{
				this.items = items;
			}

			public void uwbbg(txldd type, bool constructed, int index)
			{
				DerDecoder.livxh(txldd.rbsae, type, constructed);
			}

			public dghzq imspx(txldd type, bool constructed, int index)
			{
				vkcao value = new vkcao();
				this.items.Add(value);
				return value;
			}

			public void jadec(byte[] buffer, int offset, int count)
			{
			}

			public void puphh()
			{
			}

			public void pujiw(DerEncoder writer)
			{
				writer.mdejv(txldd.rbsae, this.items);
			}
		}
	}
}
