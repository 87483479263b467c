/*
 * Lists the subdirectories of a path, optionally filtered by a search pattern, as DirectoryInfo
 * objects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GARVARO.Infrastructure.Utils
{
	public class DirectoryHelper : IDirectoryHelper
	{
		public IEnumerable<DirectoryInfo> GetDirectories(string path)
		{
			try
			{
				// Directory.GetDirectories runs at once inside the try, so a missing path, an
				// access failure or a bad pattern ends in the catch and gives an empty array.
				return Directory.GetDirectories(path).Select(e => new DirectoryInfo(e));
			}
			catch { }

			return new DirectoryInfo[0];
		}

		public IEnumerable<DirectoryInfo> GetDirectories(string path, string searchPattern)
		{
			try
			{
				return Directory.GetDirectories(path, searchPattern).Select(e => new DirectoryInfo(e));
			}
			catch { }

			return new DirectoryInfo[0];
		}
	}
}
