/*
 * Holds a byte-array element of type xwouo in a ukwng stream instead of a growing array. Bytes
 * passed to jadec are written straight into the stream, so puphh has nothing to trim and amyes
 * reports the stream length. Before the base reset, uwbbg checks the type and swaps in a fresh
 * ukwng. The content can be exported as an array, copied to a stream, walked chunk by chunk,
 * opened as a read stream, or saved to and loaded from a bapsf storage under a name.
 */
using System;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// CCP ByteArray element.
	/// </summary>
	internal class vmxqa : avcdl, dghzq
	{
		/// <summary>
		/// Data content.
		/// </summary>
		private ukwng content;

		public vmxqa()
			: this(new byte[0])
		{
		}

		/// <summary>
		/// Creates new CCP Bytearray element from specified data.
		/// </summary>
		public vmxqa(byte[] data)
			: base(txldd.xwouo)
		{
			if (data == null)
				throw new ArgumentNullException("data"); 

			this.content = new ukwng ();
			this.content.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Creates new CCP Bytearray element from specified data.
		/// </summary>
		public vmxqa(ukwng content)
			: base(txldd.xwouo)
		{
			this.content = content;
		}

		public override void uwbbg(txldd type, bool hasPadding, int length)
		{
			DerDecoder.livxh(txldd.xwouo, type, hasPadding);
			this.content = new ukwng();
			base.uwbbg(type, hasPadding, length);
		}

		public override void jadec(byte[] buffer, int offset, int length)
		{
			this.content.Write(buffer, offset, length);
		}

		public override void puphh()
		{
		}

		public override int amyes
		{
			get { return (int)this.content.Length; }
		}

		public override void pujiw(DerEncoder writer)
		{
			writer.iirdr(this.oaoje, this.content);
		}

		public byte[] vgumo()
		{
			return this.content.sefgi();
		}

		public void ergwh(Stream output)
		{
			this.content.bihyf(output);
		}

		internal vmxqa hchec()
		{
			// The new element shares this element's ukwng instance rather than copying it.
			return new vmxqa(this.content);
		}

		internal void bajrz(Action<byte[], int> action)
		{
			this.content.tjdnn(action);
		}

		internal pznba<byte> hrxyb()
		{
			return this.content;
		}

		internal Stream khvlk()
		{
			// When the content is empty, a new read-only MemoryStream is returned and suznq is
			// never called with a zero length.
			if (this.content.Length == 0L)
				return new MemoryStream(new byte[0], false);
			else
				return this.content.suznq(0L, this.content.Length);
		}

		public void ydbzd(bapsf storage, string name)
		{
			this.content.abgnb(storage, name);
		}

		public static vmxqa luenz(bapsf storage, string name)
		{
			return new vmxqa(ukwng.kezlw(storage, name));
		}
	}
}
