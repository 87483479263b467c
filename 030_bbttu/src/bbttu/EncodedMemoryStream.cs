/*
 * A MemoryStream that carries a replaceable Encoding alongside its bytes. The encoding is only
 * stored and returned through jtije, never applied to the stream's contents here.
 */
namespace bbttu
{
	using Microsoft.Win32;
	using Rebex;
	using Rebex.IO;
	using Rebex.IO.FileSystem;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.IO.Compression;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Text;
	using System.Windows.Forms;

	internal class EncodedMemoryStream : MemoryStream
	{
		// Fields
		private Encoding encoding;

		// Methods
		public EncodedMemoryStream(Encoding encoding)
		{
			this.encoding = encoding;
		}

		// Properties
		public Encoding jtije
		{
			get
			{
				return this.encoding;
			}
			set
			{
				this.encoding = value;
			}
		}
	}
}
