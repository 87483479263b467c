namespace bbttu
{
	/// <summary>
	/// Byte array helpers.
	/// </summary>
	internal static class ByteArrayUtil
	{
		/// <summary>Sets count bytes from offset to the value.</summary>
		public static void hzfsd(byte[] buffer, int offset, int count, byte value)
		{
			for (int i = offset; i < offset + count; i++)
			{
				buffer[i] = value;
			}
		}
	}
}
