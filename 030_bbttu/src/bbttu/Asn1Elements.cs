using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Rebex.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// ASN.1 INTEGER element.
	/// </summary>
	internal class Asn1Integer : CcpElement
	{
		public Asn1Integer()
		{
		}

		public Asn1Integer(int value)
			: base(txldd.sfufm, FromInt(value))
		{
		}

		public Asn1Integer(byte[] value)
			: this(value, true)
		{
		}

		/// <summary>
		/// Creates an INTEGER from big-endian bytes; unsigned bytes get a leading zero where the top bit is set.
		/// </summary>
		public Asn1Integer(byte[] value, bool signed)
			: base(txldd.sfufm, signed ? (byte[])value.Clone() : FromUnsigned(value))
		{
		}

		private static byte[] FromInt(int value)
		{
			byte[] data = new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
			int start = 0;
			while (start < 3 && ((data[start] == 0 && (data[start + 1] & 0x80) == 0) || (data[start] == 0xFF && (data[start + 1] & 0x80) != 0)))
				start++;
			byte[] result = new byte[4 - start];
			Array.Copy(data, start, result, 0, result.Length);
			return result;
		}

		private static byte[] FromUnsigned(byte[] value)
		{
			byte[] data = tnnrn(value);
			if (data.Length == 0)
				return new byte[1];
			if ((data[0] & 0x80) == 0)
				return data;
			byte[] result = new byte[data.Length + 1];
			Array.Copy(data, 0, result, 1, data.Length);
			return result;
		}

		public override void uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.sfufm, type, constructed);
			base.uwbbg(type, constructed, index);
		}

		/// <summary>
		/// Returns the value as an int.
		/// </summary>
		public int gyktw()
		{
			byte[] data = this.jzzcc;
			if (data == null || data.Length == 0)
				return 0;
			if (data.Length > 4)
				throw new CryptographicException("Integer value is too big.");
			int value = (sbyte)data[0];
			for (int i = 1; i < data.Length; i++)
				value = (value << 8) | data[i];
			return value;
		}

		/// <summary>
		/// Returns the value as an unsigned big-endian number without leading zeros.
		/// </summary>
		public static byte[] tnnrn(byte[] data)
		{
			int start = 0;
			while (start < data.Length - 1 && data[start] == 0)
				start++;
			if (start == 0)
				return (byte[])data.Clone();
			byte[] result = new byte[data.Length - start];
			Array.Copy(data, start, result, 0, result.Length);
			return result;
		}

		/// <summary>
		/// Returns the unsigned value left-padded to the given length; a longer value is returned as it is
		/// when it fits into maxLength.
		/// </summary>
		public static byte[] spnor(byte[] data, int length, int maxLength)
		{
			byte[] value = tnnrn(data);
			if (value.Length >= length)
			{
				if (value.Length > maxLength)
					throw new CryptographicException("Integer value is too long.");
				return value;
			}
			byte[] result = new byte[length];
			Array.Copy(value, 0, result, length - value.Length, value.Length);
			return result;
		}

		/// <summary>
		/// Compares two byte arrays.
		/// </summary>
		public static bool xbtil(byte[] a, byte[] b)
		{
			if (a == b)
				return true;
			if (a == null || b == null || a.Length != b.Length)
				return false;
			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] != b[i])
					return false;
			}
			return true;
		}
	}

	/// <summary>
	/// ASN.1 OBJECT IDENTIFIER element.
	/// </summary>
	internal class Asn1ObjectIdentifier : CcpElement
	{
		private string oid;

		public Asn1ObjectIdentifier()
		{
		}

		public Asn1ObjectIdentifier(string oid)
			: base(txldd.qrigz, wcdbv(oid))
		{
			this.oid = oid;
		}

		public Asn1ObjectIdentifier(ObjectIdentifier oid)
			: this(oid.Value)
		{
		}

		public override void uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.qrigz, type, constructed);
			base.uwbbg(type, constructed, index);
		}

		public override void puphh()
		{
			base.puphh();
			this.oid = Decode(this.jzzcc);
		}

		/// <summary>
		/// Gets the identifier in dotted form.
		/// </summary>
		public string Value
		{
			get { return this.oid; }
		}

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		public ObjectIdentifier xegrf
		{
			get { return new ObjectIdentifier(this.oid); }
		}

		public override string ToString()
		{
			return this.oid;
		}

		/// <summary>
		/// Encodes the dotted identifier to the content bytes of an OBJECT IDENTIFIER.
		/// </summary>
		public static byte[] wcdbv(string oid)
		{
			if (oid == null)
				throw new ArgumentNullException("oid");
			string[] parts = oid.Split('.');
			if (parts.Length < 2)
				throw new CryptographicException("Invalid object identifier.");
			ulong[] values = new ulong[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				if (!ulong.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out values[i]))
					throw new CryptographicException("Invalid object identifier.");
			}
			if (values[0] > 2 || (values[0] < 2 && values[1] > 39))
				throw new CryptographicException("Invalid object identifier.");

			MemoryStream ms = new MemoryStream();
			WriteArc(ms, values[0] * 40 + values[1]);
			for (int i = 2; i < values.Length; i++)
				WriteArc(ms, values[i]);
			return ms.ToArray();
		}

		private static void WriteArc(MemoryStream ms, ulong value)
		{
			int count = 1;
			for (ulong v = value >> 7; v != 0; v >>= 7)
				count++;
			for (int i = count - 1; i >= 0; i--)
			{
				byte b = (byte)((value >> (7 * i)) & 0x7F);
				if (i > 0)
					b |= 0x80;
				ms.WriteByte(b);
			}
		}

		private static string Decode(byte[] data)
		{
			StringBuilder sb = new StringBuilder();
			ulong value = 0;
			bool first = true;
			foreach (byte b in data)
			{
				value = (value << 7) | (uint)(b & 0x7F);
				if ((b & 0x80) != 0)
					continue;
				if (first)
				{
					ulong top = value < 80 ? value / 40 : 2;
					sb.Append(top).Append('.').Append(value - top * 40);
					first = false;
				}
				else
				{
					sb.Append('.').Append(value);
				}
				value = 0;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Decodes an OBJECT IDENTIFIER from its content bytes.
		/// </summary>
		public static Asn1ObjectIdentifier pkcww(byte[] content)
		{
			if (content == null)
				throw new ArgumentNullException("content");
			Asn1ObjectIdentifier element = new Asn1ObjectIdentifier();
			element.uwbbg(txldd.qrigz, false, 0);
			element.jadec(content, 0, content.Length);
			element.puphh();
			return element;
		}
	}

	/// <summary>
	/// ASN.1 BIT STRING element.
	/// </summary>
	internal class Asn1BitString : CcpElement
	{
		public Asn1BitString()
		{
		}

		/// <summary>
		/// Creates a BIT STRING from the bytes and the number of unused bits in the last byte.
		/// </summary>
		public Asn1BitString(byte[] value, int unusedBits)
			: base(txldd.nucjc, Encode(value, unusedBits))
		{
		}

		private static byte[] Encode(byte[] value, int unusedBits)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			byte[] data = new byte[value.Length + 1];
			data[0] = (byte)unusedBits;
			value.CopyTo(data, 1);
			return data;
		}

		public override void uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.nucjc, type, constructed);
			base.uwbbg(type, constructed, index);
		}

		/// <summary>
		/// Gets the number of unused bits in the last byte.
		/// </summary>
		public int UnusedBits
		{
			get { byte[] data = this.jzzcc; return (data == null || data.Length == 0) ? 0 : data[0]; }
		}

		/// <summary>
		/// Gets the bits (without the unused-bit count).
		/// </summary>
		public byte[] ssnwm
		{
			get { return Value; }
		}

		/// <summary>
		/// Returns the bits as flags: the first byte in the low eight bits (its first bit as 0x80), the next
		/// byte in the next eight, and so on.
		/// </summary>
		public int jmdqx()
		{
			byte[] value = Value;
			int flags = 0;
			for (int i = 0; i < value.Length && i < 4; i++)
				flags |= value[i] << (8 * i);
			return flags;
		}

		/// <summary>
		/// Gets the bits (without the unused-bit count).
		/// </summary>
		public byte[] Value
		{
			get
			{
				byte[] data = this.jzzcc;
				if (data == null || data.Length == 0)
					return new byte[0];
				byte[] value = new byte[data.Length - 1];
				Array.Copy(data, 1, value, 0, value.Length);
				return value;
			}
		}
	}

	/// <summary>
	/// ASN.1 time element (UTCTime or GeneralizedTime).
	/// </summary>
	internal class Asn1Time : CcpElement
	{
		private DateTime value;

		public Asn1Time()
		{
		}

		/// <summary>
		/// Creates a time element; years 1950-2049 are written as UTCTime, others as GeneralizedTime.
		/// </summary>
		public Asn1Time(DateTime value)
			: this(value, (value.ToUniversalTime().Year >= 1950 && value.ToUniversalTime().Year < 2050) ? txldd.xzzbx : txldd.thyhs)
		{
		}

		public Asn1Time(DateTime value, txldd type)
			: base(type, Encode(value, type))
		{
			this.value = value.ToUniversalTime();
		}

		private static byte[] Encode(DateTime value, txldd type)
		{
			string format = type == txldd.xzzbx ? "yyMMddHHmmss'Z'" : "yyyyMMddHHmmss'Z'";
			return Encoding.ASCII.GetBytes(value.ToUniversalTime().ToString(format, CultureInfo.InvariantCulture));
		}

		public override void uwbbg(txldd type, bool constructed, int index)
		{
			if (type != txldd.xzzbx)
				DerDecoder.livxh(txldd.thyhs, type, constructed);
			base.uwbbg(type, constructed, index);
		}

		public override void puphh()
		{
			base.puphh();
			string text = Encoding.ASCII.GetString(this.jzzcc);
			string[] formats = this.oaoje == txldd.xzzbx
				? new string[] { "yyMMddHHmmss'Z'", "yyMMddHHmm'Z'" }
				: new string[] { "yyyyMMddHHmmss'Z'", "yyyyMMddHHmmss.FFFFFFF'Z'", "yyyyMMddHHmm'Z'" };
			DateTime parsed;
			if (!DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed))
				throw new CryptographicException("Invalid time value.");
			// UTCTime years 50-99 are 1950-1999.
			if (this.oaoje == txldd.xzzbx && parsed.Year >= 2050)
				parsed = parsed.AddYears(-100);
			this.value = parsed;
		}

		/// <summary>
		/// Returns the time (UTC).
		/// </summary>
		public DateTime uiaze()
		{
			return this.value;
		}

		/// <summary>
		/// Gets the time (UTC).
		/// </summary>
		public DateTime Value
		{
			get { return this.value; }
		}
	}

	/// <summary>
	/// Any ASN.1 element, kept as its encoded bytes.
	/// </summary>
	internal class vkcao : dghzq
	{
		private byte[] encoded;
		private int id;
		private bool constructed;
		private MemoryStream content;
		private List<vkcao> children;

		public vkcao()
		{
		}

		/// <summary>
		/// Creates the element from its complete encoding.
		/// </summary>
		public vkcao(byte[] encoded)
		{
			if (encoded == null)
				throw new ArgumentNullException("encoded");
			this.encoded = encoded;
		}

		/// <summary>
		/// Gets the complete encoding of the element.
		/// </summary>
		public byte[] gvcgy
		{
			get
			{
				if (this.encoded == null && this.content != null)
					this.encoded = DerEncoder.nhvob(this);
				return this.encoded;
			}
		}

		/// <summary>
		/// Returns a copy of the element.
		/// </summary>
		public vkcao auwiq()
		{
			byte[] data = gvcgy;
			return data == null ? new vkcao() : new vkcao((byte[])data.Clone());
		}

		public void uwbbg(txldd type, bool constructed, int index)
		{
			this.encoded = null;
			this.constructed = constructed;
			int tag = type == txldd.sdwwn ? index & 0xFFFF : (int)type;
			// The decoder numbers context-specific tags 1, application ones 2 and private ones 3 (in the index's
			// upper half); their class bits are 0x80, 0x40 and 0xC0.
			int cls = type == txldd.sdwwn ? index >> 16 : 0;
			int classBits = cls == 1 ? 0x80 : cls == 2 ? 0x40 : cls == 3 ? 0xC0 : 0;
			this.id = classBits | (constructed ? 0x20 : 0) | tag;
			this.content = new MemoryStream();
			this.children = constructed ? new List<vkcao>() : null;
		}

		public dghzq imspx(txldd type, bool constructed, int index)
		{
			vkcao child = new vkcao();
			this.children.Add(child);
			return child;
		}

		public void jadec(byte[] buffer, int offset, int count)
		{
			this.content.Write(buffer, offset, count);
		}

		public virtual void puphh()
		{
		}

		public void pujiw(DerEncoder writer)
		{
			if (this.encoded != null)
			{
				writer.ofzph(this.encoded);
				return;
			}
			if (this.content == null)
				return;
			if (this.constructed)
			{
				MemoryStream ms = new MemoryStream();
				DerEncoder inner = new DerEncoder(ms);
				foreach (vkcao child in this.children)
					child.pujiw(inner);
				writer.WriteRaw(this.id, ms.ToArray());
			}
			else
			{
				writer.WriteRaw(this.id, this.content.ToArray());
			}
		}
	}
}
