using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace bbttu
{
	/// <summary>
	/// Contains P/Invoke wrappers and data structures for the kernel32.dll.
	/// </summary>
	/// <remarks>This is an internal helper class, designed to work with low-level NET I/O
	/// methods and garbage-collected SafeHandles. Do not use it within user code.</remarks>
	internal partial class NativeMethods
	{
		#region Low-level file access constants and types

		/// <summary>
		/// Path prefix that bypasses the MAX_PATH limit.
		/// </summary>
		public const string LONG_PATH_PREFIX = "\\\\?\\";

		/// <summary>Generic read access right.</summary>
		public const uint GENERIC_READ = 0x80000000;

		/// <summary>Generic write access right.</summary>
		public const uint GENERIC_WRITE = 0x40000000;

		/// <summary>Generic execute access right.</summary>
		public const uint GENERIC_EXECUTE = 0x20000000;

		/// <summary>Generic all access right.</summary>
		public const uint GENERIC_ALL = 0x10000000;

		/// <summary>Share mode allowing other readers.</summary>
		public const uint FILE_SHARE_READ = 1;

		/// <summary>Share mode allowing other writers.</summary>
		public const uint FILE_SHARE_WRITE = 2;

		/// <summary>Share mode allowing deletion.</summary>
		public const uint FILE_SHARE_DELETE = 4;

		/// <summary>Creation disposition: create a new file.</summary>
		public const int CREATE_NEW = 1;

		/// <summary>Creation disposition: always create a file.</summary>
		public const int CREATE_ALWAYS = 2;

		/// <summary>Creation disposition: open an existing file.</summary>
		public const int OPEN_EXISTING = 3;

		/// <summary>Creation disposition: always open a file.</summary>
		public const int OPEN_ALWAYS = 4;

		/// <summary>Creation disposition: truncate an existing file.</summary>
		public const int TRUNCATE_EXISTING = 5;

		/// <summary>File attribute: read-only.</summary>
		public const uint FILE_ATTRIBUTE_READONLY = 0x00000001;

		/// <summary>File attribute: hidden.</summary>
		public const uint FILE_ATTRIBUTE_HIDDEN = 0x00000002;

		/// <summary>File attribute: system.</summary>
		public const uint FILE_ATTRIBUTE_SYSTEM = 0x00000004;

		/// <summary>File attribute: directory.</summary>
		public const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;

		/// <summary>File attribute: archive.</summary>
		public const uint FILE_ATTRIBUTE_ARCHIVE = 0x00000020;

		/// <summary>File attribute: device.</summary>
		public const uint FILE_ATTRIBUTE_DEVICE = 0x00000040;

		/// <summary>File attribute: normal.</summary>
		public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

		/// <summary>File attribute: temporary.</summary>
		public const uint FILE_ATTRIBUTE_TEMPORARY = 0x00000100;

		/// <summary>File attribute: sparse file.</summary>
		public const uint FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200;

		/// <summary>File attribute: reparse point.</summary>
		public const uint FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400;

		/// <summary>File attribute: compressed.</summary>
		public const uint FILE_ATTRIBUTE_COMPRESSED = 0x00000800;

		/// <summary>File attribute: offline.</summary>
		public const uint FILE_ATTRIBUTE_OFFLINE = 0x00001000;

		/// <summary>File attribute: not content indexed.</summary>
		public const uint FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000;

		/// <summary>File attribute: encrypted.</summary>
		public const uint FILE_ATTRIBUTE_ENCRYPTED = 0x00004000;

		/// <summary>File flag: write through.</summary>
		public const uint FILE_FLAG_WRITE_THROUGH = 0x80000000;

		/// <summary>File flag: overlapped.</summary>
		public const uint FILE_FLAG_OVERLAPPED = 0x40000000;

		/// <summary>File flag: no buffering.</summary>
		public const uint FILE_FLAG_NO_BUFFERING = 0x20000000;

		/// <summary>File flag: random access.</summary>
		public const uint FILE_FLAG_RANDOM_ACCESS = 0x10000000;

		/// <summary>File flag: sequential scan.</summary>
		public const uint FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000;

		/// <summary>File flag: delete on close.</summary>
		public const uint FILE_FLAG_DELETE_ON_CLOSE = 0x04000000;

		/// <summary>File flag: backup semantics.</summary>
		public const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;

		/// <summary>File flag: POSIX semantics.</summary>
		public const uint FILE_FLAG_POSIX_SEMANTICS = 0x01000000;

		/// <summary>File flag: open reparse point.</summary>
		public const uint FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000;

		/// <summary>File flag: open no recall.</summary>
		public const uint FILE_FLAG_OPEN_NO_RECALL = 0x00100000;

		/// <summary>File flag: first pipe instance.</summary>
		public const uint FILE_FLAG_FIRST_PIPE_INSTANCE = 0x00080000;

		/// <summary>No standard access right.</summary>
		public const uint ACCESS_NONE = 0x00000000;

		/// <summary>Standard access right: delete.</summary>
		public const uint DELETE = 0x00010000;

		/// <summary>Standard access right: read control.</summary>
		public const uint READ_CONTROL = 0x00020000;

		/// <summary>Standard access rights: delete and read control.</summary>
		public const uint DELETE_READ_CONTROL = 0x00030000;

		/// <summary>Standard access right: write DAC.</summary>
		public const uint WRITE_DAC = 0x00040000;

		/// <summary>Standard access right: write owner.</summary>
		public const uint WRITE_OWNER = 0x00080000;

		/// <summary>Standard access right: synchronize.</summary>
		public const uint SYNCHRONIZE = 0x00100000;

		/// <summary>All standard access rights.</summary>
		public const uint STANDARD_RIGHTS_ALL = 0x001F0000;

		#endregion

		#region KERNEL32 P/Invoke Wrappers

		/// <summary>
		/// CharSet.Unicode selects CreateFileW, which allows paths beginning with LONG_PATH_PREFIX.
		/// An invalid handle comes back as a SafeFileHandle whose IsInvalid is true, and the error
		/// code is in Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "CreateFile", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern SafeFileHandle CreateFile(
			string lpFileName,
			uint dwDesiredAccess,
			uint dwShareMode,
			IntPtr lpSecurityAttributes,
			uint dwCreationDisposition,
			uint dwFlagsAndAttributes,
			IntPtr hTemplateFile);

		/// <summary>
		/// Each time argument is passed as an array so that null can be given, which leaves that
		/// timestamp unchanged. A non-null array must hold exactly one element.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "SetFileTime", SetLastError = true)]
		public static extern bool SetFileTime(SafeFileHandle hFile,
			FILETIME[] lpCreationTime, FILETIME[] lpLastAccessTime, FILETIME[] lpLastWriteTime);

		[DllImport("kernel32", EntryPoint = "SetEndOfFile", SetLastError = true)]
		public static extern bool SetEndOfFile(SafeFileHandle hFile);

		/// <summary>
		/// The new position is an absolute 64-bit byte offset, so files over 4 GB are supported.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "SetFilePointerEx", SetLastError = true)]
		public static extern bool SetFilePointerEx(SafeFileHandle hFile,
			long liDistanceToMove, out long lpNewFilePointer, msldc dwMoveMethod);

		/// <summary>
		/// lpBuffer must stay pinned for the whole call. lpOverlapped is IntPtr.Zero for
		/// synchronous handles, and a count of zero read with success means end of file.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "ReadFile", SetLastError = true)]
		public static extern bool ReadFile(SafeFileHandle hFile, IntPtr lpBuffer,
			uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, IntPtr lpOverlapped);

		/// <summary>
		/// A successful call can still report fewer bytes written than requested, so the caller has
		/// to compare the counts.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "WriteFile", SetLastError = true)]
		public static extern bool WriteFile(SafeFileHandle hFile, IntPtr lpBuffer,
			uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped);

		[DllImport("kernel32", EntryPoint = "FlushFileBuffers", SetLastError = true)]
		public static extern bool FlushFileBuffers(SafeFileHandle hFile);

		/// <summary>
		/// The returned handle is a raw IntPtr that must be released with FindClose, not
		/// CloseHandle. Check it with IsInvalidHandle, since failure gives INVALID_HANDLE_VALUE.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "FindFirstFile", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr FindFirstFile(string pFileName, ref WIN32_FIND_DATA pFindFileData);

		[DllImport("kernel32", EntryPoint = "FindNextFile", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool FindNextFile(IntPtr hFindFile, ref WIN32_FIND_DATA lpFindFileData);

		[DllImport("kernel32", EntryPoint = "FindClose", SetLastError = true)]
		public static extern bool FindClose(IntPtr hFindFile);

		[DllImport("kernel32", EntryPoint = "GetFileAttributesEx", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool GetFileAttributesEx(string lpFileName,
			GET_FILEEX_INFO_LEVELS fInfoLevelId, out WIN32_FILE_ATTRIBUTE_DATA lpFileInformation);

		[DllImport("kernel32", EntryPoint = "DeleteFile", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool DeleteFile(string lpFileName);

		[DllImport("kernel32", EntryPoint = "RemoveDirectory", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool RemoveDirectory(string lpPathName);

		[DllImport("kernel32", EntryPoint = "CreateDirectory", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CreateDirectory(string lpPathName, IntPtr lpSecurityAttributes);

		/// <summary>
		/// dwFlags takes the MOVEFILE_* values. Without the replace flag, an existing destination
		/// makes the call fail.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "MoveFileWithProgress", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool MoveFileWithProgress(string lpExistingFileName, string lpNewFileName,
			IntPtr lpProgressRoutine, IntPtr lpData, int dwFlags);

		/// <summary>
		/// pbCancel may be IntPtr.Zero. A nonzero value that it points to during the copy cancels
		/// the copy.
		/// </summary>
		[DllImport("kernel32", EntryPoint = "CopyFileEx", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CopyFileEx(string lpExistingFileName, string lpNewFileName,
			IntPtr lpProgressRoutine, IntPtr lpData, IntPtr pbCancel, int dwCopyFlags);

		#endregion

		#region Useful types and functions

		/// <summary>
		/// Origin of the <see cref="FILETIME"/> values (1 Jan 1601 UTC).
		/// </summary>
		private static readonly DateTime FileTimeOrigin = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Invalid handle value.
		/// </summary>
		public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		/// <summary>
		/// Converts the given <see cref="DateTime"/> to a <see cref="FILETIME"/>.
		/// </summary>
		public static FILETIME ToFileTime(DateTime value)
		{
			// Use UTC time
			value = value.ToUniversalTime();

			// Number of 100-nanosecond intervals since 1 Jan 1601 UTC.
			long ticks = value.Ticks - FileTimeOrigin.Ticks;
			// Times before 1601 are clamped to zero, because FILETIME is unsigned and a negative
			// value would wrap around.
			if (ticks < 0) ticks = 0;

			var value2 = default(FILETIME);
			// The 64-bit tick count is split into two halves. For example, 0x1_0000_0005 gives a
			// high word of 1 and a low word of 5.
			value2.dwHighDateTime = (uint)(ticks >> 32);
			value2.dwLowDateTime = (uint)ticks;
			return value2;
		}

		/// <summary>
		/// Converts the given <see cref="FILETIME"/> to a <see cref="DateTime"/>.
		/// </summary>
		public static DateTime FromFileTime(FILETIME value)
		{
			// 100-nanosecond intervals since 1 Jan 1601 UTC.
			long ticks = value.dwHighDateTime;
			// dwLowDateTime is unsigned and is added as a uint, so no sign extension occurs.
			// AddTicks throws if the value exceeds the range of DateTime.
			ticks = (ticks << 32) + value.dwLowDateTime;

			return FileTimeOrigin.AddTicks(ticks);
		}

		/// <summary>
		/// Checks if the <see cref="IntPtr"/> is an invalid handle.
		/// </summary>
		public static bool IsInvalidHandle(IntPtr ptr)
		{
			long ptrLong = ptr.ToInt64();
			// Both 0 and -1 are treated as invalid, because Win32 functions use either one,
			// depending on the API.
			if ((ptrLong == 0) || (ptrLong == -1))
				return true;

			return false;
		}

		/// <summary>
		/// This object contains information about the file that is found by the FindFirstFile and FindNextFile functions.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct WIN32_FIND_DATA
		{
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			public uint dwReserved0;
			public uint dwReserved1;

			/// <summary>
			/// The 260-character size and the field order must match the native struct exactly, or
			/// FindFirstFile overwrites memory.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;

			/// <summary>
			/// The 14 characters hold the 8.3 short name, including its terminating null character.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
			public string cAlternateFileName;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct WIN32_FILE_ATTRIBUTE_DATA
		{
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
		}

		public enum GET_FILEEX_INFO_LEVELS
		{
			GetFileExInfoStandard,
			GetFileExMaxInfoLevel,
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct FILETIME
		{
			/// <summary>
			/// The low word comes first to match the native layout, even though the value is built
			/// from the high word down.
			/// </summary>
			public uint dwLowDateTime;
			public uint dwHighDateTime;
		}

		#endregion
	}
}
