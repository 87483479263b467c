/*
 * Holds the mutable state of one Transfer, Get, Put, Delete or List operation: the action, the
 * item it acts on, its local and remote paths, and byte and file counters that callers update
 * while it runs. The static factories build each kind of instance. Create picks the item,
 * CreateForStream builds on Create, and the listing and empty factories cover the remaining cases.
 * Every factory marks the instance as being for a single operation. Clone gives a shallow copy, so
 * the copy shares the original's Item and UserState objects.
 */
using System;
using System.IO;
using Rebex.IO;

namespace bbttu
{
	// Used internally - encapsulates information about a single Transfer/Get/Put/Delete/List.
	internal class OperationInfo
	{
		private bool isForSingleOperation, isLocking;
		private Rebex.IO.TransferAction action;
		private FileSystemItem item;
		private string localPath, remotePath;
		private long totalBytes, processedBytes;
		private int totalFiles, processedFiles, skippedFiles;
		/// <summary>
		/// Nothing in this class writes these fields after construction; callers set them through
		/// the public properties as an operation progresses.
		/// </summary>
		private long currentFileLength, currentFileProcessed, currentFileOffset, lastReportedBytes;
		private object userState;

		public bool IsForSingleOperation
		{
			get
			{
				return isForSingleOperation;
			}
			private set
			{
				isForSingleOperation = value;
			}
		}

		public bool IsLocking
		{
			get
			{
				return isLocking;
			}
			private set
			{
				isLocking = value;
			}
		}

		public Rebex.IO.TransferAction Action
		{
			get
			{
				return action;
			}
			private set
			{
				action = value;
			}
		}

		public FileSystemItem Item
		{
			get
			{
				return item;
			}
			private set
			{
				item = value;
			}
		}

		/// <summary>
		/// For uploads the remote path is the destination; for every other action it is the local
		/// path. Listings built here have a null LocalPath, so their TargetPath is null.
		/// </summary>
		public string TargetPath
		{
			get { return (Action == TransferAction.Uploading ? RemotePath : LocalPath); }
		}

		public string LocalPath
		{
			get
			{
				return localPath;
			}
			set
			{
				localPath = value;
			}
		}

		public string RemotePath
		{
			get
			{
				return remotePath;
			}
			set
			{
				remotePath = value;
			}
		}

		public long TotalBytes
		{
			get
			{
				return totalBytes;
			}
			set
			{
				totalBytes = value;
			}
		}

		public long ProcessedBytes
		{
			get
			{
				return processedBytes;
			}
			set
			{
				processedBytes = value;
			}
		}

		public int TotalFiles
		{
			get
			{
				return totalFiles;
			}
			set
			{
				totalFiles = value;
			}
		}

		public int ProcessedFiles
		{
			get
			{
				return processedFiles;
			}
			set
			{
				processedFiles = value;
			}
		}

		public int SkippedFiles
		{
			get
			{
				return skippedFiles;
			}
			set
			{
				skippedFiles = value;
			}
		}

		public long CurrentFileLength
		{
			get
			{
				return currentFileLength;
			}
			set
			{
				currentFileLength = value;
			}
		}

		public long CurrentFileProcessed
		{
			get
			{
				return currentFileProcessed;
			}
			set
			{
				currentFileProcessed = value;
			}
		}

		public long CurrentFileOffset
		{
			get
			{
				return currentFileOffset;
			}
			set
			{
				currentFileOffset = value;
			}
		}

		public long LastReportedBytes
		{
			get
			{
				return lastReportedBytes;
			}
			set
			{
				lastReportedBytes = value;
			}
		}

		public object UserState
		{
			get
			{
				return userState;
			}
			set
			{
				userState = value;
			}
		}

		public bool IsUpload
		{
			get { return Action == TransferAction.Uploading; }
		}

		public bool IsDownload
		{
			get { return Action == TransferAction.Downloading; }
		}

		public bool IsDelete
		{
			get { return Action == TransferAction.Deleting; }
		}

		public bool IsListing
		{
			get { return Action == TransferAction.Listing; }
		}

		/// <summary>
		/// Action, IsForSingleOperation and IsLocking have private setters, so they are fixed here;
		/// only SetLocking can change IsLocking afterwards.
		/// </summary>
		public OperationInfo(Rebex.IO.TransferAction action, bool isForSingleOperation, bool isLocking)
		{
			Action = action;
			IsForSingleOperation = isForSingleOperation;
			IsLocking = isLocking;
		}

		/// <summary>
		/// The counters are value types and are copied, but Item and UserState are references that
		/// the clone shares with the original.
		/// </summary>
		public OperationInfo Clone()
		{
			return (OperationInfo)MemberwiseClone();
		}

		/// <summary>
		/// The remote path comes before the local path in this signature, which is the reverse of
		/// the order the properties are assigned in.
		/// </summary>
		public void SetItem(FileSystemItem item, string remotePath, string localPath)
		{
			Item = item;
			LocalPath = localPath;
			RemotePath = remotePath;
		}

		public void SetLocking(bool isLocking)
		{
			IsLocking = isLocking;
		}

		public static OperationInfo Create(Rebex.IO.TransferAction action, string remotePath, string localPath, char[] separators)
		{
			OperationInfo result;

			result = new OperationInfo(action, true, true);

			switch (action)
			{
			case TransferAction.Uploading:
				// An upload with no local file gets a nameless virtual file whose length is -1.
				// CreateForStream may later replace that -1 with a real length.
				if (localPath == null)
					result.SetItem(VirtualItem.CreateFile(null, null, -1), remotePath, localPath);
				else
					result.SetItem(new LocalItem(localPath), remotePath, localPath);
				break;

			default:
				// Downloads, deletes and any other action describe the remote file, named by the
				// part of remotePath that GetFileName returns.
				result.SetItem(VirtualItem.CreateFile(remotePath, GetFileName(remotePath, separators), -1), remotePath, localPath);
				break;
			}

			// This takes the item's length, so an upload of a virtual file starts with TotalBytes
			// = -1.
			result.TotalBytes = result.Item.Length;
			result.TotalFiles = 1;

			return result;
		}

		public static OperationInfo CreateForStream(Rebex.IO.TransferAction action, string remotePath, Stream stream, bool isLengthUnknown, char[] separators)
		{
			if (stream == null)
				return null;

			// When crzdl.strme returns a non-null path, Create treats the stream like a local file
			// upload and builds a LocalItem.
			string filePath = crzdl.strme(stream);
			OperationInfo result = Create(action, remotePath, filePath, separators);

			// Stream.Length is read only for a seekable stream whose length isn't flagged unknown.
			// The cast holds because an upload with a null local path always gets a VirtualItem in
			// Create.
			if (action == TransferAction.Uploading && filePath == null && !isLengthUnknown && stream.CanSeek)
			{
				((VirtualItem)result.Item).SetLength(stream.Length);
				result.TotalBytes = result.Item.Length;
			}

			return result;
		}

		public static OperationInfo CreateListing(string path, char[] separators)
		{
			OperationInfo result = new OperationInfo(TransferAction.Listing, true, true);
			result.SetItem(VirtualItem.CreateDirectory(path, GetFileName(path, separators)), path, null);
			result.TotalFiles = 1;

			return result;
		}

		/// <summary>
		/// Differs from CreateListing only in leaving TotalFiles at 0.
		/// </summary>
		public static OperationInfo CreateListingUncounted(string path, char[] separators)
		{
			OperationInfo result = new OperationInfo(TransferAction.Listing, true, true);
			result.SetItem(VirtualItem.CreateDirectory(path, GetFileName(path, separators)), path, null);

			return result;
		}

		/// <summary>
		/// The result has no item, so Item, both paths and TargetPath are null. The action is the
		/// enum's default value, and locking is the inverse of nonLocking.
		/// </summary>
		public static OperationInfo CreateEmpty(bool nonLocking)
		{
			return new OperationInfo(default(TransferAction), true, !nonLocking);
		}

		/// <summary>
		/// Returns the text after the index given by lvfcm.dtdya, or the whole path if that index
		/// is negative. For example, an index of 3 for "dir/a.txt" gives "a.txt".
		/// </summary>
		private static string GetFileName(string path, char[] separators)
		{
			if (path == null)
				return null;

			int separatorIndex = lvfcm.dtdya(path, separators);
			if (separatorIndex >= 0)
			{
				return path.Substring(separatorIndex + 1);
			}
			return path;
		}
	}
}
