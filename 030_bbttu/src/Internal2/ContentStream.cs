using System;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// Content of a file-system node held in memory.
	/// </summary>
	internal class ukwng : MemoryStream
	{
		/// <summary>The byte at index, without moving the position.</summary>
		public byte wdrpb(long index)
		{
			if (index < 0 || index >= Length)
				throw new ArgumentOutOfRangeException("index");
			return GetBuffer()[index];
		}
	}
}
