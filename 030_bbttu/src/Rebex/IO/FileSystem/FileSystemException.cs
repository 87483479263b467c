using System;
using System.Runtime.Serialization;

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// The exception that is thrown when a file system operation fails.
	/// </summary>
	[Serializable]
	public class FileSystemException : Exception
	{
		public FileSystemException()
		{
		}

		public FileSystemException(string message)
			: base(message)
		{
		}

		public FileSystemException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected FileSystemException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
