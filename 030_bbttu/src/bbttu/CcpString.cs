using System;
using System.Text;
using Rebex;

namespace bbttu
{
	/// <summary>
	/// CCP String element.
	/// </summary>
	internal class CcpString : CcpElement
	{
		/// <summary>
		/// Null for element types with no matching encoding; then puphh leaves stringValue unset.
		/// </summary>
		private Encoding encoding;
		private string stringValue;

		/// <summary>
		/// Creates new CCP string element from specified data.
		/// </summary>
		/// <param name="type">CCP element type.</param>
		/// <param name="data">CCP element data.</param>
		public CcpString(txldd type, byte[] data)
			: base(type, data)
		{
		}

		/// <summary>
		/// Creates new CCP string element from specified data.
		/// </summary>
		/// <param name="type">CCP element type.</param>
		/// <param name="enc">Encoding to use.</param>
		/// <param name="value">CCP element data.</param>
		public CcpString(txldd type, Encoding enc, string value)
			: base(type, enc.GetBytes(value))
		{
			this.encoding = enc;
			this.stringValue = value;
		}

		public CcpString()
		{
		}

		/// <summary>
		/// Selects the encoding that matches the element type.
		/// </summary>
		public override void uwbbg(txldd type, bool hasPadding, int length)
		{
			// Runs before the encoding is chosen, so a rejected type leaves the current encoding
			// unchanged.
			DerDecoder.livxh((txldd)(-4), type, hasPadding);

			switch (type)
			{
				case txldd.rdluz:
				case txldd.fkdqe:
					this.encoding = EncodingTools.ASCII;
					break;

				case txldd.zgzfy:
					this.encoding = Encoding.BigEndianUnicode;
					break;

				case txldd.rbqdl:
					this.encoding = Encoding.UTF8;
					break;

				case txldd.wobiy:
					this.encoding = EncodingTools.GetEncoding("iso-8859-1");
					break;

				default:
					// Any other type leaves no encoding, so puphh skips decoding and ToString
					// returns an empty string.
					this.encoding = null;
					break;
			}
			// Called last because the base drops the old bytes; the new data is added afterwards.
			base.uwbbg(type, hasPadding, length);
		}

		/// <summary>
		/// Decodes the string value from the data.
		/// </summary>
		public override void puphh()
		{
			// The base trims content to the bytes actually written first, so spare capacity is
			// never decoded.
			base.puphh();

			if (null != this.encoding)
			{
				this.stringValue = this.encoding.GetString(this.jzzcc, 0, jzzcc.Length);
			}
		}

		/// <summary>
		/// String value of the message.
		/// </summary>
		public string qdgzt
		{
			get { return this.stringValue; }
		}

		/// <summary>
		/// Returns String value of the message.
		/// </summary>
		public override string ToString()
		{
			if (null == this.stringValue)
				return "";

			return this.stringValue;
		}

		public static CcpString jonkk(byte[] data)
		{
			CcpString element = new CcpString();
			DerDecoder.xkdkz(element, data, 0, data.Length);
			return element;
		}
	}
}
