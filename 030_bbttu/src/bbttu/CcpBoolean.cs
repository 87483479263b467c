using System;

namespace bbttu
{
	/// <summary>
	/// CCP Boolean element.
	/// </summary>
	internal class CcpBoolean : CcpElement
	{
		/// <summary>
		/// Has no content until data is added, so ffbjz returns false.
		/// </summary>
		public CcpBoolean()
		{
		}

		/// <summary>
		/// Creates new CCP boolean element from specified value.
		/// </summary>
		public CcpBoolean(bool value)
			: base(txldd.zmswd, ToBytes(value))
		{
		}

		/// <summary>
		///  Converts value true or false to byte[] containing 0xff or 0x00.
		/// </summary>
		/// <param name="value">Value to convert.</param>
		/// <returns>Single-byte array.</returns>
		private static byte[] ToBytes(bool value)
		{
			// True is stored as 0xff and false as 0x00.
			return new byte[] { value ? (byte)0xff : (byte)0x00 };
		}

		public override void uwbbg(txldd type, bool hasPadding, int length)
		{
			DerDecoder.livxh(txldd.zmswd, type, hasPadding);
			base.uwbbg(type, hasPadding, length);
		}

		/// <summary>
		/// Gets Value of the element.
		/// </summary>
		public bool ffbjz()
		{
			byte[] data = this.jzzcc;
			if (data == null || data.Length != 1)
				return false;

			// Any nonzero byte, such as 0xff or 0x01, reads as true. Only 0x00 reads as false.
			// Missing or multi-byte data also reads as false.
			return data[0] != 0x00;
		}

		public static CcpBoolean roqbe(byte[] data)
		{
			CcpBoolean element = new CcpBoolean();
			DerDecoder.xkdkz(element, data, 0, data.Length);
			return element;
		}
	}
}
