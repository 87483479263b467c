/*
 * Reads and writes whole text files in one encoding, UTF-8 by default, including ints stored as
 * their text form. Reads let errors reach the caller, while writes log them and report success as
 * a bool.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace GARVARO.Infrastructure.Utils
{
	public class FileHelper : IFileHelper
	{
		private readonly Encoding _encoding;

		public FileHelper() : this(new UTF8Encoding())
		{
		}

		public FileHelper(Encoding encoding)
		{
			_encoding = encoding;
		}

		private Encoding GetEncoding()
		{
			return _encoding;
		}

		public int ReadAllInt(string path)
		{
			// Convert.ToInt32 throws when the file content is not a number, such as "12a".
			return Convert.ToInt32(ReadAllText(path));
		}

		public string ReadAllText(string path)
		{
			return File.ReadAllText(path, GetEncoding());
		}

		public bool WriteAllInt(string path, int content)
		{
			return WriteAllText(path, content.ToString());
		}

		public bool WriteAllText(string path, string contents)
		{
			try
			{
				File.WriteAllText(path, contents, GetEncoding());
				return true;
			}
			catch (Exception ex)
			{
				// The error is logged and turned into a false return instead of propagating.
				Logger.LogException(ex, false, "Failed to write to file " + path, false, true);
			}
			return false;
		}

		public static string RemoveInvalidCharacters(string filename)
		{
			// Splitting on the invalid characters and joining with no separator removes them; on
			// Windows "a:b?.txt" becomes "ab.txt".
			return string.Join(null, filename.Split(Path.GetInvalidFileNameChars()));
		}
	}
}
