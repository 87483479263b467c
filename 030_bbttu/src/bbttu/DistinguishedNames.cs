using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// X.500 name element (Name ::= SEQUENCE OF RelativeDistinguishedName).
	/// </summary>
	internal class dtqkm : Asn1DistinguishedName
	{
		public dtqkm()
		{
		}

		public dtqkm(Rebex.Security.Certificates.DistinguishedName dn)
			: base(dn)
		{
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		public Rebex.Security.Certificates.DistinguishedName oisil
		{
			get { return this.Name; }
		}
	}

	/// <summary>
	/// Relative distinguished names of a name, in encoded order.
	/// </summary>
	internal class cljqu : CryptographicCollection<khqoo>, dghzq
	{
		public cljqu()
			: base(txldd.jjqjw)
		{
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			khqoo name = new khqoo();
			oueph.Add(name);
			return name;
		}
	}

	/// <summary>
	/// Relative distinguished name (SET OF AttributeTypeAndValue).
	/// </summary>
	internal class khqoo : CryptographicCollection<wvpzx>, dghzq
	{
		public khqoo()
			: base(txldd.rbsae)
		{
		}

		dghzq dghzq.imspx(txldd type, bool constructed, int index)
		{
			wvpzx attribute = new wvpzx();
			oueph.Add(attribute);
			return attribute;
		}
	}

	/// <summary>
	/// Attribute type and value.
	/// </summary>
	internal class wvpzx : dghzq
	{
		private Asn1ObjectIdentifier type;
		private vkcao value;

		/// <summary>
		/// Gets the attribute type.
		/// </summary>
		public Asn1ObjectIdentifier idndj
		{
			get { return this.type; }
		}

		/// <summary>
		/// Gets the encoded attribute value.
		/// </summary>
		public byte[] okjkk
		{
			get { return this.value == null ? null : this.value.gvcgy; }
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
					this.type = new Asn1ObjectIdentifier();
					return this.type;
				case 1:
					this.value = new vkcao();
					return this.value;
				default:
					return null;
			}
		}

		void dghzq.jadec(byte[] buffer, int offset, int count)
		{
		}

		void dghzq.puphh()
		{
			if (this.type == null || this.value == null)
				throw new aprdh("Distinguished name in binary format is not correct. Missing attribute type or value.");
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			writer.jenbj(this.type, this.value);
		}
	}

	/// <summary>
	/// Short names of distinguished name attribute types.
	/// </summary>
	internal class gorqf
	{
		private static readonly Dictionary<string, string> Names = new Dictionary<string, string>
		{
			{ "2.5.4.3", "CN" },
			{ "2.5.4.4", "SN" },
			{ "2.5.4.5", "SERIALNUMBER" },
			{ "2.5.4.6", "C" },
			{ "2.5.4.7", "L" },
			{ "2.5.4.8", "S" },
			{ "2.5.4.9", "STREET" },
			{ "2.5.4.10", "O" },
			{ "2.5.4.11", "OU" },
			{ "2.5.4.12", "T" },
			{ "2.5.4.42", "G" },
			{ "2.5.4.43", "I" },
			{ "1.2.840.113549.1.9.1", "E" },
			{ "0.9.2342.19200300.100.1.25", "DC" },
			{ "0.9.2342.19200300.100.1.1", "UID" },
		};

		private readonly string name;

		private gorqf(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Gets the attribute's short name, or "OID." and the identifier for an unknown one.
		/// </summary>
		public string uczvl
		{
			get { return this.name; }
		}

		/// <summary>
		/// Returns the attribute type for the identifier.
		/// </summary>
		public static gorqf skgbq(string oid)
		{
			string name;
			if (!Names.TryGetValue(oid, out name))
				name = "OID." + oid;
			return new gorqf(name);
		}
	}

	/// <summary>
	/// Error in a distinguished name.
	/// </summary>
	internal class aprdh : CryptographicException
	{
		public aprdh(string message)
			: base(message)
		{
		}
	}
}

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents an X.500 distinguished name.
	/// </summary>
	public class DistinguishedName
	{
		private readonly byte[] encoded;

		/// <summary>
		/// Creates a distinguished name from its DER encoding.
		/// </summary>
		public DistinguishedName(byte[] encoded)
		{
			if (encoded == null)
				throw new ArgumentNullException("encoded");
			// Checks the structure.
			bbttu.DerDecoder.wwyqv(new bbttu.cljqu(), encoded);
			this.encoded = (byte[])encoded.Clone();
		}

		/// <summary>
		/// Returns the DER encoding of the name.
		/// </summary>
		public byte[] ToArray()
		{
			return (byte[])this.encoded.Clone();
		}

		/// <summary>
		/// Returns a copy of the name.
		/// </summary>
		internal DistinguishedName nfjfg()
		{
			return new DistinguishedName(this.encoded);
		}

		/// <summary>
		/// Returns the name as text, most significant part last (for example "CN=host, O=Org, C=US").
		/// </summary>
		public override string ToString()
		{
			return bbttu.DistinguishedNameFormatter.Format(this.encoded);
		}

		public override bool Equals(object obj)
		{
			DistinguishedName other = obj as DistinguishedName;
			return other != null && bbttu.Asn1Integer.xbtil(this.encoded, other.encoded);
		}

		public override int GetHashCode()
		{
			int hash = 17;
			foreach (byte b in this.encoded)
				hash = hash * 31 + b;
			return hash;
		}
	}
}

namespace bbttu
{
	/// <summary>
	/// Kind of a general name (its context tag number).
	/// </summary>
	internal enum jkigh
	{
		irzue = 0, // otherName
		frmks = 1, // rfc822Name
		izgnp = 2, // dNSName
		ieeuo = 4, // directoryName
		yuuoc = 6, // uniformResourceIdentifier
		kzaeq = 7, // iPAddress
	}
}
