using System;

namespace bbttu
{
	/// <summary>
	/// CCP ByteArray element.
	/// </summary>
	internal class CcpByteArray : CcpElement
	{
		/// <summary>
		/// Content stays null until data is added.
		/// </summary>
		internal CcpByteArray()
		{
		}

		/// <summary>
		/// Creates new CCP Bytearray element from specified data.
		/// </summary>
		public CcpByteArray(byte[] data)
			: this(data, true)
		{
		}

		/// <summary>
		/// Creates new CCP Bytearray element from specified data.
		/// </summary>
		public CcpByteArray(byte[] data, int offset, int count)
			: this(CopyData(data, offset, count), true)
		{
		}

		/// <summary>
		/// Creates new CCP ByteArray element from specified array.
		/// </summary>
		public CcpByteArray(byte[] data, bool clone)
			: base(txldd.xwouo, (clone ? CopyData(data, 0, data.Length) : data))
		{
		}

		/// <summary>
		/// Null data throws here. An out-of-range offset or count makes Array.Copy throw. The
		/// result is a new array, so later changes to the source are not seen.
		/// </summary>
		private static byte[] CopyData(byte[] data, int offset, int count)
		{
			if (null == data)
				throw new ArgumentNullException("data");

			byte[] result = new byte[count];
			Array.Copy(data, offset, result, 0, count);
			return result;
		}

		public override void uwbbg(txldd type, bool hasPadding, int length)
		{
			DerDecoder.livxh(txldd.xwouo, type, hasPadding);
			base.uwbbg(type, hasPadding, length);
		}

		public static CcpByteArray ogtmp(byte[] data)
		{
			// Starts with null content. xkdkz is given the whole array.
			CcpByteArray element = new CcpByteArray();
			DerDecoder.xkdkz(element, data, 0, data.Length);
			return element;
		}
	}
}
