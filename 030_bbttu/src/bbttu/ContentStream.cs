using System;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// Content of a file-system node held in memory.
	/// </summary>
	internal class ukwng : MemoryStream, pznba<byte>
	{
		/// <summary>The byte at index, without moving the position.</summary>
		public byte wdrpb(long index)
		{
			if (index < 0 || index >= Length)
				throw new ArgumentOutOfRangeException("index");
			return GetBuffer()[index];
		}

		/// <summary>
		/// Returns a copy of the content.
		/// </summary>
		public byte[] sefgi()
		{
			return ToArray();
		}

		/// <summary>
		/// Writes the whole content to the output, whatever the position.
		/// </summary>
		public void bihyf(Stream output)
		{
			WriteTo(output);
		}

		/// <summary>
		/// Hands the content to the action chunk by chunk (buffer, byte count); the content is held
		/// in one buffer, so an action is called once, and not at all for empty content.
		/// </summary>
		public void tjdnn(Action<byte[], int> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");
			if (Length > 0)
				action(GetBuffer(), (int)Length);
		}

		/// <summary>
		/// Returns a view of count bytes at start; reading it leaves this stream's position alone.
		/// </summary>
		public Stream suznq(long start, long count)
		{
			return new ChunkedStreamView(this, start, count, ChunkedStreamView.ViewKind.Bounded);
		}

		/// <summary>
		/// Saves the content to the storage under the name.
		/// </summary>
		public void abgnb(bapsf storage, string name)
		{
			if (storage == null)
				throw new ArgumentNullException("storage");
			using (Stream output = storage.OpenWrite(name))
				WriteTo(output);
		}

		/// <summary>
		/// Loads the content saved in the storage under the name.
		/// </summary>
		public static ukwng kezlw(bapsf storage, string name)
		{
			if (storage == null)
				throw new ArgumentNullException("storage");
			ukwng content = new ukwng();
			using (Stream input = storage.OpenRead(name))
				input.CopyTo(content);
			content.Position = 0;
			return content;
		}
	}

	/// <summary>
	/// A sequence of items seen as one view (the in-memory content as its bytes). No caller reads
	/// a member of it, so it declares none.
	/// </summary>
	internal interface pznba<T>
	{
	}
}
