using System;
using System.IO;
using System.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// ASN.1 element type. Universal types carry their tag number; a context-specific element
	/// arrives as <see cref="sdwwn"/> with its tag number in the index (65536 + tag).
	/// </summary>
	internal enum txldd
	{
		zmswd = 1,   // BOOLEAN
		sfufm = 2,   // INTEGER
		nucjc = 3,   // BIT STRING
		xwouo = 4,   // OCTET STRING
		ptcpf = 5,   // NULL
		qrigz = 6,   // OBJECT IDENTIFIER
		pumdc = 10,  // ENUMERATED
		rbqdl = 12,  // UTF8String
		jjqjw = 16,  // SEQUENCE
		rbsae = 17,  // SET
		rdluz = 19,  // PrintableString
		wobiy = 20,  // TeletexString
		fkdqe = 22,  // IA5String
		xzzbx = 23,  // UTCTime
		thyhs = 24,  // GeneralizedTime
		zgzfy = 30,  // BMPString
		sdwwn = 0x80, // context-specific
		lgvxx = -2,  // raw content, no type check
	}

	/// <summary>
	/// ASN.1 node: the decoder calls uwbbg with the node's own header, imspx for each child
	/// (index = position among the universal children, or 65536 + tag for a context-specific one),
	/// jadec with primitive content and puphh at the end; pujiw encodes the node.
	/// </summary>
	internal interface dghzq
	{
		void uwbbg(txldd type, bool constructed, int index);
		dghzq imspx(txldd type, bool constructed, int index);
		void jadec(byte[] buffer, int offset, int count);
		void puphh();
		void pujiw(DerEncoder writer);
	}

	/// <summary>
	/// An ASN.1 element that is read over and not kept: the shared node of elements a structure
	/// does not know (it writes nothing).
	/// </summary>
	internal sealed class iweqq : dghzq
	{
		public static readonly iweqq ctbzs = new iweqq();

		private iweqq()
		{
		}

		public void uwbbg(txldd type, bool constructed, int index)
		{
		}

		public dghzq imspx(txldd type, bool constructed, int index)
		{
			return null;
		}

		public void jadec(byte[] buffer, int offset, int count)
		{
		}

		public void puphh()
		{
		}

		public void pujiw(DerEncoder writer)
		{
		}
	}

	/// <summary>
	/// Base class of a typed ASN.1 element.
	/// </summary>
	internal abstract class avcdl : dghzq
	{
		private txldd type;

		protected avcdl(txldd type)
		{
			this.type = type;
		}

		/// <summary>
		/// Gets the element type.
		/// </summary>
		public txldd oaoje
		{
			get { return this.type; }
		}

		public virtual void uwbbg(txldd type, bool constructed, int index)
		{
			this.type = type;
		}

		public virtual dghzq imspx(txldd type, bool constructed, int index)
		{
			throw new CryptographicException("Unexpected ASN.1 structure.");
		}

		public abstract void jadec(byte[] buffer, int offset, int count);

		public abstract void puphh();

		/// <summary>
		/// Gets length of the content to be encoded.
		/// </summary>
		public abstract int amyes { get; }

		public abstract void pujiw(DerEncoder writer);
	}

	/// <summary>
	/// DER decoder.
	/// </summary>
	internal static class DerDecoder
	{
		/// <summary>
		/// Checks the element type: -1 accepts any type, -4 any string type.
		/// </summary>
		public static void livxh(txldd expected, txldd type, bool constructed)
		{
			switch ((int)expected)
			{
				case -1:
					return;
				case -4:
					switch (type)
					{
						case txldd.rbqdl:
						case txldd.rdluz:
						case txldd.wobiy:
						case txldd.fkdqe:
						case txldd.zgzfy:
						case (txldd)18: // NumericString
						case (txldd)26: // VisibleString
						case (txldd)28: // UniversalString
							return;
					}
					break;
				default:
					if (type == expected)
						return;
					break;
			}
			throw new CryptographicException(string.Format("Unexpected ASN.1 type {0}, expected {1}.", (int)type, (int)expected));
		}

		public static void wwyqv(dghzq node, byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			xkdkz(node, data, 0, data.Length);
		}

		/// <summary>
		/// Decodes one element from the buffer into the node.
		/// </summary>
		public static void xkdkz(dghzq node, byte[] data, int offset, int length)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (data == null)
				throw new ArgumentNullException("data");

			int end = offset + length;
			int pos = offset;
			txldd type;
			bool constructed;
			int index;
			int contentLength;
			ReadHeader(data, ref pos, end, 0, out type, out constructed, out index, out contentLength);
			if (pos + contentLength != end)
				throw new CryptographicException("Invalid ASN.1 data length.");
			Decode(node, data, pos, contentLength, type, constructed, index);
		}

		private static void Decode(dghzq node, byte[] data, int offset, int length, txldd type, bool constructed, int index)
		{
			node.uwbbg(type, constructed, index);
			if (constructed)
			{
				int pos = offset;
				int end = offset + length;
				int position = 0;
				while (pos < end)
				{
					txldd childType;
					bool childConstructed;
					int childIndex;
					int childLength;
					ReadHeader(data, ref pos, end, position, out childType, out childConstructed, out childIndex, out childLength);
					if (childIndex < 0x10000)
						position++;

					dghzq child = node.imspx(childType, childConstructed, childIndex);
					if (child != null)
						Decode(child, data, pos, childLength, childType, childConstructed, childIndex);
					pos += childLength;
				}
			}
			else if (length > 0)
			{
				node.jadec(data, offset, length);
			}
			node.puphh();
		}

		private static void ReadHeader(byte[] data, ref int pos, int end, int position, out txldd type, out bool constructed, out int index, out int length)
		{
			if (pos + 2 > end)
				throw new CryptographicException("Unexpected end of ASN.1 data.");

			int id = data[pos++];
			constructed = (id & 0x20) != 0;
			int tag = id & 0x1F;
			if (tag == 0x1F)
			{
				tag = 0;
				int b;
				do
				{
					if (pos >= end)
						throw new CryptographicException("Unexpected end of ASN.1 data.");
					b = data[pos++];
					tag = (tag << 7) | (b & 0x7F);
				} while ((b & 0x80) != 0);
			}

			int cls = id >> 6;
			if (cls == 0)
			{
				type = (txldd)tag;
				index = position;
			}
			else
			{
				// Context-specific tags come as 65536 + tag (application and private ones above).
				type = txldd.sdwwn;
				index = ((cls == 2 ? 1 : cls == 1 ? 2 : 3) << 16) + tag;
			}

			if (pos >= end)
				throw new CryptographicException("Unexpected end of ASN.1 data.");
			int len = data[pos++];
			if (len > 0x80)
			{
				int count = len & 0x7F;
				if (count > 4)
					throw new CryptographicException("ASN.1 length is too big.");
				len = 0;
				for (int i = 0; i < count; i++)
				{
					if (pos >= end)
						throw new CryptographicException("Unexpected end of ASN.1 data.");
					len = (len << 8) | data[pos++];
				}
			}
			else if (len == 0x80)
			{
				throw new CryptographicException("Indefinite ASN.1 length is not supported.");
			}
			if (len < 0 || pos + len > end)
				throw new CryptographicException("Invalid ASN.1 data length.");
			length = len;
		}
	}

	/// <summary>
	/// DER encoder.
	/// </summary>
	internal class DerEncoder
	{
		private readonly Stream output;
		private int depth;

		public DerEncoder(Stream output)
		{
			if (output == null)
				throw new ArgumentNullException("output");
			this.output = output;
		}

		/// <summary>
		/// Encodes the node to a byte array.
		/// </summary>
		public static byte[] nhvob(dghzq node)
		{
			MemoryStream ms = new MemoryStream();
			DerEncoder writer = new DerEncoder(ms);
			node.pujiw(writer);
			return ms.ToArray();
		}

		private void WriteHeader(int id, int length)
		{
			output.WriteByte((byte)id);
			if (length < 0x80)
			{
				output.WriteByte((byte)length);
				return;
			}
			int count = length > 0xFFFFFF ? 4 : length > 0xFFFF ? 3 : length > 0xFF ? 2 : 1;
			output.WriteByte((byte)(0x80 | count));
			for (int i = count - 1; i >= 0; i--)
				output.WriteByte((byte)(length >> (8 * i)));
		}

		/// <summary>
		/// Writes a primitive element of the given type.
		/// </summary>
		public void ljkao(txldd type, byte[] content)
		{
			WriteRaw((int)type, content);
		}

		/// <summary>
		/// Writes a primitive element of the given type whose content is the whole stream.
		/// </summary>
		public void iirdr(txldd type, MemoryStream content)
		{
			WriteHeader((int)type, (int)content.Length);
			content.WriteTo(output);
		}

		/// <summary>
		/// Writes an element with the given identifier byte and content.
		/// </summary>
		internal void WriteRaw(int id, byte[] content)
		{
			if (content == null)
				content = new byte[0];
			WriteHeader(id, content.Length);
			output.Write(content, 0, content.Length);
		}

		/// <summary>
		/// Writes a SEQUENCE of the given nodes (null nodes are left out).
		/// </summary>
		public void jenbj(params dghzq[] nodes)
		{
			WriteConstructed(0x30, nodes);
		}

		/// <summary>
		/// Writes a SEQUENCE of the nodes in the list (null nodes are left out).
		/// </summary>
		public void jiegb(System.Collections.Generic.IEnumerable<dghzq> nodes)
		{
			WriteConstructed(0x30, new System.Collections.Generic.List<dghzq>(nodes).ToArray());
		}

		/// <summary>
		/// Writes a constructed element of the given type (SEQUENCE or SET) holding the nodes in order.
		/// </summary>
		public void mdejv(txldd type, System.Collections.IEnumerable nodes)
		{
			System.Collections.Generic.List<dghzq> list = new System.Collections.Generic.List<dghzq>();
			foreach (object node in nodes)
				list.Add((dghzq)node);
			WriteConstructed(0x20 | (int)type, list.ToArray());
		}

		/// <summary>
		/// Writes the node.
		/// </summary>
		public void dgtym(dghzq node)
		{
			node.pujiw(this);
		}

		/// <summary>
		/// Begins a block of elements; the writer writes through, so a block needs no buffering.
		/// </summary>
		public void nwsnd()
		{
			this.depth++;
		}

		/// <summary>
		/// Ends a block of elements.
		/// </summary>
		public void rmfjf()
		{
			if (this.depth == 0)
				throw new InvalidOperationException("No block to end.");
			this.depth--;
		}

		/// <summary>
		/// Flushes the output.
		/// </summary>
		public void cxwdr()
		{
			this.output.Flush();
		}

		private void WriteConstructed(int id, dghzq[] nodes)
		{
			MemoryStream content = new MemoryStream();
			DerEncoder inner = new DerEncoder(content);
			foreach (dghzq node in nodes)
			{
				if (node != null)
					node.pujiw(inner);
			}
			WriteHeader(id, (int)content.Length);
			content.WriteTo(output);
		}

		/// <summary>
		/// Writes the node under an implicit context-specific tag.
		/// </summary>
		public void pqokk(int tag, dghzq node)
		{
			byte[] encoded = nhvob(node);
			if (encoded.Length == 0)
				return;
			encoded[0] = (byte)(0x80 | (encoded[0] & 0x20) | tag);
			output.Write(encoded, 0, encoded.Length);
		}

		/// <summary>
		/// Writes the node under an explicit context-specific tag.
		/// </summary>
		internal void WriteExplicit(int tag, dghzq node)
		{
			WriteConstructed(0xA0 | tag, new dghzq[] { node });
		}

		/// <summary>
		/// Writes the node under the context-specific tag: implicitly, or explicitly where the node is itself
		/// context-tagged (the alternative of a CHOICE, which an implicit tag would hide).
		/// </summary>
		public void pltgc(int tag, dghzq node)
		{
			byte[] encoded = nhvob(node);
			if (encoded.Length > 0 && (encoded[0] & 0xC0) == 0x80)
				WriteExplicit(tag, node);
			else
				pqokk(tag, node);
		}

		/// <summary>
		/// Writes already encoded bytes.
		/// </summary>
		public void ofzph(byte[] data)
		{
			if (data != null)
				output.Write(data, 0, data.Length);
		}
	}

	/// <summary>
	/// Explicitly tagged element: [tag] { inner }.
	/// </summary>
	internal class ExplicitlyTaggedElement : dghzq
	{
		private readonly dghzq inner;
		private readonly int tag;

		public ExplicitlyTaggedElement(dghzq inner, int tag)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");
			this.inner = inner;
			this.tag = tag;
		}

		public void uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.sdwwn, type, constructed);
		}

		public dghzq imspx(txldd type, bool constructed, int index)
		{
			// The tagged element holds the inner element as its only child.
			return this.inner;
		}

		public void jadec(byte[] buffer, int offset, int count)
		{
			throw new CryptographicException("Unable to parse explicit node.");
		}

		public void puphh()
		{
		}

		public void pujiw(DerEncoder writer)
		{
			writer.WriteExplicit(this.tag, this.inner);
		}
	}

	/// <summary>
	/// Implicitly tagged element: the inner element's header replaced by [tag].
	/// </summary>
	internal class ImplicitlyTaggedElement : dghzq
	{
		private readonly dghzq inner;
		private readonly int tag;
		private readonly txldd innerType;

		public ImplicitlyTaggedElement(dghzq inner, int tag, txldd innerType)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");
			this.inner = inner;
			this.tag = tag;
			this.innerType = innerType;
		}

		/// <summary>The context-specific tag (of a CHOICE, the alternative taken).</summary>
		public int qjclj
		{
			get { return this.tag; }
		}

		/// <summary>The wrapped element.</summary>
		public dghzq jfebl
		{
			get { return this.inner; }
		}

		public void uwbbg(txldd type, bool constructed, int index)
		{
			DerDecoder.livxh(txldd.sdwwn, type, constructed);
			this.inner.uwbbg(this.innerType, constructed, index);
		}

		public dghzq imspx(txldd type, bool constructed, int index)
		{
			return this.inner.imspx(type, constructed, index);
		}

		public void jadec(byte[] buffer, int offset, int count)
		{
			this.inner.jadec(buffer, offset, count);
		}

		public void puphh()
		{
			this.inner.puphh();
		}

		public void pujiw(DerEncoder writer)
		{
			writer.pqokk(this.tag, this.inner);
		}
	}
}
