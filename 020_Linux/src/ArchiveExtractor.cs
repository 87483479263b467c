/*
 * Extracts an archive into a directory, creating the directory if needed, and returns an entry
 * count. Paths ending in .zip, .tar, .gz, .tgz, .xz or .bz2 are read one entry at a time from a
 * file stream, and any other path is opened as a whole archive. Both routes skip directory
 * entries, keep each entry's relative path and overwrite existing files.
 */
using System;
using System.IO;
using System.Linq;
using GARVARO.Infrastructure;
using SharpCompress.Archives;
using SharpCompress.Common;
using SharpCompress.Readers;

internal sealed class ArchiveExtractor
{
	public int ExtractArchive(string archivePath, string outputDir, string password)
	{
		try
		{
			if (!Directory.Exists(outputDir))
				Directory.CreateDirectory(outputDir);

			// Zip, tar and compressed tar paths go to the streaming reader; every other extension is
			// opened as a random-access archive.
			if (IsTarSupported(archivePath))
				return DecompressTar(archivePath, outputDir, password);
			else
				return DecompressZip(archivePath, outputDir, password);
		}
		catch (ArchiveException e)
		{
			// Only ArchiveException is caught here, so other exceptions, such as I/O errors, reach
			// the caller.
			Logger.LogException(e, false, "Error decompressing archive: " + archivePath, false, true);
			return 0;
		}
	}

	ReaderOptions GetReaderOptions(string password)
	{
		// Stays null when the password is null or empty, so no password is set.
		ReaderOptions options = null;

		if (!string.IsNullOrEmpty(password))
		{
			options = new ReaderOptions
			{
				Password = password
			};
		}

		return options;
	}

	int DecompressZip(string path, string outputDir, string password)
	{
		int result = 0;

		using (var archive = ArchiveFactory.Open(path, GetReaderOptions(password)))
		{
			Logger.LogMessage("Extracting " + path + " to " + outputDir);

			foreach (var entry in archive.Entries.Where(entry => !entry.IsDirectory))
			{
				entry.WriteToDirectory(outputDir, new ExtractionOptions
				{
					ExtractFullPath = true,
					Overwrite = true
				});
			}

			// Counts every entry, directories included, so an archive with one folder and two
			// files returns 3, not 2.
			result = archive.Entries.Count();
		}

		return result;
	}

	int DecompressTar(string path, string outputDir, string password)
	{
		int result = 0;

		using (Stream stream = File.OpenRead(path))
		{
			Logger.LogMessage("Extracting " + path + " to " + outputDir);

			var reader = ReaderFactory.Open(stream, GetReaderOptions(password));

			while (reader.MoveToNextEntry())
			{
				if (!reader.Entry.IsDirectory)
				{
					reader.WriteEntryToDirectory(outputDir, new ExtractionOptions
					{
						ExtractFullPath = true,
						Overwrite = true
					});

					// Only file entries are counted, unlike DecompressZip.
					result++;
				}
			}
		}

		return result;
	}

	bool IsTarSupported(string path)
	{
		return path.EndsWith(".zip", StringComparison.OrdinalIgnoreCase) 
			|| path.EndsWith(".tar", StringComparison.OrdinalIgnoreCase)
			|| path.EndsWith(".gz",  StringComparison.OrdinalIgnoreCase)
			|| path.EndsWith(".tgz", StringComparison.OrdinalIgnoreCase)
			|| path.EndsWith(".xz", StringComparison.OrdinalIgnoreCase)
			|| path.EndsWith(".bz2", StringComparison.OrdinalIgnoreCase);
	}
}
