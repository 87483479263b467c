using System;

namespace bbttu
{
	/// <summary>
	/// CCP UChar element.
	/// </summary>
	internal class CcpUChar : CcpElement
	{
		/// <summary>
		/// Gets the value of the element, or null if the data is not a single byte.
		/// </summary>
		public int? ilwnf
		{
			get
			{
				byte[] data = this.jzzcc;
				// Null data, empty data and data longer than one byte all give null, not 0.
				if (data == null || data.Length != 1)
					return null;

				return data[0];
			}
		}

		/// <summary>
		/// Content stays null, so ilwnf returns null until data is added.
		/// </summary>
		internal CcpUChar()
		{
		}

		/// <summary>
		/// Creates new CCP UChar element with specified value.
		/// </summary>
		public CcpUChar(int value)
			: this(new byte[] { (byte)value }, false)
		{
			// The chained constructor has already stored (byte)value. This check only decides
			// whether the object is returned, so 256 throws.
			if (value < 0 || value > 255)
				throw ArgumentExceptionFactory.gestj("value", value, "Value must be in range of 0-255.");
		}

		/// <summary>
		/// Creates new CCP UChar element from specified array.
		/// </summary>
		public CcpUChar(byte[] data)
			: this(data, true)
		{
		}

		/// <summary>
		/// Creates new CCP UChar element from specified array.
		/// </summary>
		public CcpUChar(byte[] data, bool clone)
			: base(txldd.pumdc, (clone ? CcpUChar.CloneData(data) : data))
		{
		}

		private static byte[] CloneData(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			// A copy, so later changes to the caller's array do not affect the element.
			return (byte[])data.Clone();
		}

		public override void uwbbg(txldd type, bool hasPadding, int length)
		{
			DerDecoder.livxh(txldd.pumdc, type, hasPadding);
			base.uwbbg(type, hasPadding, length);
		}

		public static CcpUChar dhcak(byte[] data)
		{
			CcpUChar element = new CcpUChar();
			DerDecoder.xkdkz(element, data, 0, data.Length);
			return element;
		}
	}
}
