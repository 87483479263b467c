using System;

namespace bbttu
{
	/// <summary>
	/// CCP ByteArray element.
	/// </summary>
	internal class jalbw : lqvcm
	{
		/// <summary>
		/// Content stays null until data is added.
		/// </summary>
		internal jalbw()
		{
		}

		/// <summary>
		/// Creates new CCP Bytearray element from specified data.
		/// </summary>
		public jalbw(byte[] data)
			: this(data, true)
		{
		}

		/// <summary>
		/// Creates new CCP Bytearray element from specified data.
		/// </summary>
		public jalbw(byte[] data, int offset, int count)
			: this(CopyData(data, offset, count), true)
		{
		}

		/// <summary>
		/// Creates new CCP ByteArray element from specified array.
		/// </summary>
		public jalbw(byte[] data, bool clone)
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
			iefjo.livxh(txldd.xwouo, type, hasPadding);
			base.uwbbg(type, hasPadding, length);
		}

		public static jalbw ogtmp(byte[] data)
		{
			// Starts with null content. xkdkz is given the whole array.
			jalbw element = new jalbw();
			iefjo.xkdkz(element, data, 0, data.Length);
			return element;
		}
	}
}
