/*
 * Maps the ylckd provider operations onto the local disk through System.IO. Each operation checks
 * its arguments, calls File, Directory, FileInfo or DirectoryInfo APIs, and passes most caught
 * exceptions through TranslateException, which turns them into ylckd or jsurb errors carrying
 * zfngl codes. CreateItem builds fdtbe items from disk info. Directory listings come from
 * DirectoryEnumerator, which yields "." and ".." items before the real entries. Opened files are
 * wrapped in LocalFileStream, which flushes to disk when disposed.
 */
namespace bbttu
{
	using Microsoft.Win32;
	using Rebex;
	using Rebex.IO;
	using Rebex.IO.FileSystem;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.IO.Compression;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Windows.Forms;

	internal class LocalFileSystemProvider : ylckd
	{
		// Fields
		private readonly FileShare fileShare;

		// Methods
		public LocalFileSystemProvider()
			: this(FileShare.Read)
		{
		}

		public LocalFileSystemProvider(FileShare share)
		{
			// Only the Read, Write and Delete sharing bits are kept, so ReadWrite | Inheritable
			// becomes ReadWrite. The result is the share mode for every file opened by hdxkd.
			this.fileShare = share & (FileShare.Read | FileShare.Write | FileShare.Delete);
		}

		public override vwcng cvwua(string path, string searchPattern)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			// A null or empty pattern lists every entry.
			if ((searchPattern == null) || (searchPattern.Length == 0))
			{
				searchPattern = "*";
			}
			DirectoryInfo info = GetDirectoryInfo(path);
			if (!info.Exists)
			{
				throw ylckd.tlzld(zfngl.cjjlk);
			}
			// Both synthetic items are built from the listed directory's own info and differ only
			// in name.
			fdtbe current = CreateItem(info, ".");
			fdtbe parent = CreateItem(info, "..");
			DirectoryEnumerator enumerator = null;
			try
			{
				// Depending on cpvbk.xqlla, entries are either streamed lazily or fetched as a
				// full array up front. Either way the enumerator's constructor reads the first
				// entry here, so errors from that read are translated by the catch below.
				if (!cpvbk.xqlla)
				{
					enumerator = new DirectoryEnumerator(current, parent, Directory.EnumerateFileSystemEntries(path, searchPattern));
					return enumerator;
				}
				enumerator = new DirectoryEnumerator(current, parent, Directory.GetFileSystemEntries(path, searchPattern));
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
			return enumerator;
		}

		public override leqgv hdxkd(string path, cvmkm mode, ubgrp access)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			ylckd.zkthw(mode, access);
			try
			{
				ubgrp effectiveAccess = access;
				// When the masked access equals ubgrp.xsknr and the mode is wztjg, nfusu or bincm,
				// the file is opened with ubgrp.asrgw instead. LocalFileStream still receives the
				// requested access.
				if (((access & ubgrp.asrgw) == ubgrp.xsknr) && (((mode == cvmkm.wztjg) || (mode == cvmkm.nfusu)) || (mode == cvmkm.bincm)))
				{
					effectiveAccess = ubgrp.asrgw;
				}
				// The casts require cvmkm and ubgrp values to match System.IO FileMode and
				// FileAccess numerically.
				return new LocalFileStream(System.IO.File.Open(path, (System.IO.FileMode)mode, (System.IO.FileAccess)effectiveAccess, this.fileShare), access);
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
		}

		public override void oaumb(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			if (Directory.Exists(path))
			{
				throw ylckd.tlzld(zfngl.yooqv);
			}
			// Only the immediate parent must exist. For a root path, GetDirectoryName returns null
			// and Directory.Exists(null) is false, so this check throws.
			if (!Directory.Exists(Path.GetDirectoryName(path)))
			{
				throw ylckd.tlzld(zfngl.cjjlk);
			}
			try
			{
				Directory.CreateDirectory(path);
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
		}

		public override void gnlen(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			try
			{
				// Non-recursive: deleting a non-empty directory raises IOException, which reaches
				// the caller as the generic I/O error.
				Directory.Delete(path);
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
		}

		public override void zjjwj(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			// File.Delete does not throw for a missing file, so this check is what reports jxtpi;
			// a directory path also fails here.
			if (!GetFileInfo(path).Exists)
			{
				throw ylckd.tlzld(zfngl.jxtpi);
			}
			try
			{
				System.IO.File.Delete(path);
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
		}

		public override fdtbe wgdsv(string path)
		{
			return oabjm(path);
		}

		internal static fdtbe oabjm(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			// Files are probed before directories, and a path naming neither returns null instead
			// of throwing.
			FileSystemInfo info = GetFileInfo(path);
			if (!info.Exists)
			{
				info = GetDirectoryInfo(path);
				if (!info.Exists)
				{
					return null;
				}
			}
			return CreateItem(info, null);
		}

		private static fdtbe CreateItem(FileSystemInfo info, string name)
		{
			// Type 0 marks a file and 1 a directory. Attributes are cut to six flags, length is
			// set only for files, and a non-null name overrides info.Name.
			ItemType? type = new ItemType?((ItemType)((info is FileInfo) ? 0 : 1));
			rryro? flags = new rryro?((rryro)(info.Attributes & (FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System | FileAttributes.Archive | FileAttributes.SparseFile | FileAttributes.ReparsePoint)));
			string str = name;
			if (name == null)
			{
				str = info.Name;
			}
			long? length = (info is FileInfo) ? new long?(((FileInfo)info).Length) : null;
			DateTime? creationTime = new DateTime?(info.CreationTime);
			DateTime? lastWriteTime = new DateTime?(info.LastWriteTime);
			DateTime? lastAccessTime = new DateTime?(info.LastAccessTime);
			return new fdtbe(type, flags, str, length, creationTime, lastWriteTime, lastAccessTime);
		}

		public override void kctys(string path, fdtbe item)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			System.IO.FileInfo target = GetFileInfo(path);
			if (!target.Exists)
			{
				// A directory path is accepted but left unchanged.
				if (GetDirectoryInfo(path).Exists)
				{
					return;
				}
				throw ylckd.tlzld(zfngl.cjjlk);
			}
			try
			{
			// Each timestamp is written only when its flag is set in ripxw, in the order access,
			// write, creation.
			if ((item.ripxw & (ghlhe.bwxck | ghlhe.xzlxr | ghlhe.eslgx)) != ((ghlhe)0L))
			{
				if ((item.ripxw & ghlhe.eslgx) != ((ghlhe)0L))
				{
					target.LastAccessTime = item.tgagy;
				}
				if ((item.ripxw & ghlhe.xzlxr) != ((ghlhe)0L))
				{
					target.LastWriteTime = item.jtrre;
				}
				if ((item.ripxw & ghlhe.bwxck) != ((ghlhe)0L))
				{
					target.CreationTime = item.fvdys;
				}
			}
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
			if ((item.ripxw & ghlhe.znwcw) != ((ghlhe)0L))
			{
				try
				{
					// Resizing is a separate step after the timestamps. File.Open with only
					// FileMode.Open asks for read-write access and no sharing, so it fails while
					// another handle holds the file.
					using (FileStream stream = System.IO.File.Open(path, FileMode.Open))
					{
						stream.SetLength(item.ggmdz);
					}
				}
				catch (Exception exception)
				{
					throw TranslateException(exception);
				}
			}
		}

		public override void zeiis(string sourcePath, string targetPath)
		{
			if (sourcePath == null)
			{
				throw new ArgumentNullException("sourcePath");
			}
			if (targetPath == null)
			{
				throw new ArgumentNullException("targetPath");
			}
			try
			{
				if (Directory.Exists(sourcePath))
				{
					// This exception is also caught below, so the caller gets the generic I/O
					// error wrapping it.
					throw new NotSupportedException("COPY is not supported for directories.");
				}
				// No overwrite: an existing target makes File.Copy throw IOException.
				System.IO.File.Copy(sourcePath, targetPath);
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
		}

		public override void pyzil(string sourcePath, string targetPath)
		{
			if (sourcePath == null)
			{
				throw new ArgumentNullException("sourcePath");
			}
			if (targetPath == null)
			{
				throw new ArgumentNullException("targetPath");
			}
			try
			{
				// Directory.Move renames files as well as directories.
				Directory.Move(sourcePath, targetPath);
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
		}

		public override qcvgi djofs()
		{
			bool enabled = true;
			return new qcvgi(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, Path.VolumeSeparatorChar, false, enabled, cpvbk.vqnxg());
		}

		private static System.IO.FileInfo GetFileInfo(string path)
		{
			try
			{
				// Bad path syntax makes the constructor throw NotSupportedException or
				// ArgumentException, and both map to jtbat.
				return new System.IO.FileInfo(path);
			}
			catch (NotSupportedException)
			{
				throw new jsurb(zfngl.jtbat);
			}
			catch (ArgumentException)
			{
				throw new jsurb(zfngl.jtbat);
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
		}

		private static System.IO.DirectoryInfo GetDirectoryInfo(string path)
		{
			try
			{
				return new System.IO.DirectoryInfo(path);
			}
			catch (NotSupportedException)
			{
				throw new jsurb(zfngl.jtbat);
			}
			catch (ArgumentException)
			{
				throw new jsurb(zfngl.jtbat);
			}
			catch (Exception exception)
			{
				throw TranslateException(exception);
			}
		}

		private static Exception TranslateException(Exception orig)
		{
			ArgumentException exception = orig as ArgumentException;
			if (exception != null)
			{
				// An ArgumentException about path is thrown here directly instead of returned.
				// Callers write throw TranslateException(...), so the outcome is the same.
				if (exception.ParamName == "path")
				{
					throw ylckd.tlzld(zfngl.jtbat);
				}
				throw new jsurb(zfngl.xtcoj, 0, "Invalid argument.", orig);
			}
			// These IOException subclasses are tested before the catch-all, which wraps anything
			// else with the original as the inner exception.
			if (orig is FileNotFoundException)
			{
				return ylckd.tlzld(zfngl.jxtpi);
			}
			if (orig is DirectoryNotFoundException)
			{
				return ylckd.tlzld(zfngl.cjjlk);
			}
			if (orig is DriveNotFoundException || orig is PathTooLongException)
			{
				return ylckd.tlzld(zfngl.jtbat);
			}
			return new jsurb(zfngl.xtcoj, 0, "I/O error.", orig);
		}

		// Nested Types
		private class DirectoryEnumerator : vwcng, egdpm
		{
			// Fields
			private IEnumerator<string> entries;
			private fdtbe current;
			private fdtbe parent;
			/// <summary>
			/// True while entries.Current holds an unconsumed entry; the enumerator always reads
			/// one entry ahead.
			/// </summary>
			private bool hasNext;

			// Methods
			public DirectoryEnumerator(fdtbe current, fdtbe parent, IEnumerable<string> fileSystemEntries)
			{
				this.current = current;
				this.parent = parent;
				this.entries = fileSystemEntries.GetEnumerator();
				this.hasNext = this.entries.MoveNext();
			}

			private string NextEntry()
			{
				if (this.entries == null)
				{
					throw new ObjectDisposedException(base.GetType().FullName);
				}
				if (this.hasNext)
				{
					string current = this.entries.Current;
					this.hasNext = this.entries.MoveNext();
					return current;
				}
				return null;
			}

			public fdtbe qvkzd()
			{
				// Returns ".", then "..", then the disk entries, and null once all are used. Each
				// synthetic item is cleared after it is handed out.
				fdtbe item = this.current;
				if (item != null)
				{
					this.current = null;
					return item;
				}
				item = this.parent;
				if (item != null)
				{
					this.parent = null;
					return item;
				}
				string name = null;
				try
				{
					name = this.NextEntry();
				}
				catch (Exception exception)
				{
					throw LocalFileSystemProvider.TranslateException(exception);
				}
				if (name == null)
				{
					return null;
				}
				// Re-reads the entry from disk; an entry removed since listing comes back as null
				// and is skipped.
				item = LocalFileSystemProvider.oabjm(name);
				// Each vanished entry in a row adds one recursion level.
				return (item != null) ? item : this.qvkzd();
			}

			public void bkblf(fdtbe item)
			{
			}

			public void cedmx(bool disposing)
			{
				if (this.entries != null)
				{
					// Repeated calls do nothing; afterwards NextEntry throws
					// ObjectDisposedException.
					this.entries.Dispose();
					this.entries = null;
				}
			}
		}

		private class LocalFileStream : RandomAccessFile
		{
			// Fields
			private System.IO.FileStream stream;

			// Methods
			public LocalFileStream(System.IO.FileStream file, ubgrp accessMode)
				: base(accessMode)
			{
				this.stream = file;
			}

			public override void cedmx(bool disposing)
			{
				if (this.stream != null)
				{
					try
					{
						// Flush(true) pushes data to disk. The finally closes the handle even if
						// flushing throws, and clearing the field makes later calls fail in
						// EnsureNotDisposed.
						this.stream.Flush(true);
					}
					finally
					{
						this.stream.Close();
						this.stream = null;
					}
				}
			}

			public override int nrxzw(byte[] buffer, int offset, int count)
			{
				cpvbk.arlrq(buffer, offset, count);
				this.EnsureNotDisposed();
				this.wmudq();
				try
				{
					return this.stream.Read(buffer, offset, count);
				}
				catch (Exception exception)
				{
					// Read, write and seek failures are each wrapped with their own zfngl code.
					throw ylckd.baeos(zfngl.wrwmi, exception);
				}
			}

			public override void zilbz(byte[] buffer, int offset, int count)
			{
				cpvbk.arlrq(buffer, offset, count);
				this.EnsureNotDisposed();
				this.uhhkv();
				try
				{
					this.stream.Write(buffer, offset, count);
				}
				catch (Exception exception)
				{
					throw ylckd.baeos(zfngl.omurq, exception);
				}
			}

			public override long oexer(msldc seekOrigin, long offset)
			{
				this.EnsureNotDisposed();
				try
				{
					// An unknown origin from ToSeekOrigin is thrown inside this try, so it is also
					// wrapped with paero.
					return this.stream.Seek(offset, this.ToSeekOrigin(seekOrigin));
				}
				catch (Exception exception)
				{
					throw ylckd.baeos(zfngl.paero, exception);
				}
			}

			public override void bkblf(fdtbe item)
			{
				this.EnsureNotDisposed();
				try
				{
					// Only the size flag is applied here; timestamps are set through the
					// provider's kctys.
					if ((item.ripxw & ghlhe.znwcw) != ((ghlhe)0L))
					{
						this.stream.SetLength(item.ggmdz);
					}
				}
				catch (Exception exception)
				{
					throw LocalFileSystemProvider.TranslateException(exception);
				}
			}

			private System.IO.SeekOrigin ToSeekOrigin(msldc origin)
			{
				switch (origin)
				{
					case msldc.dsqbb:
						return System.IO.SeekOrigin.Begin;

					case msldc.seznx:
						return System.IO.SeekOrigin.Current;

					case msldc.jlgue:
						return System.IO.SeekOrigin.End;
				}
				throw new InvalidOperationException(lvfcm.rrtbw("Unknown FileSeekOrigin: {0}", new object[] { origin }));
			}

			private void EnsureNotDisposed()
			{
				if (this.stream == null)
				{
					throw new ObjectDisposedException(base.GetType().FullName);
				}
			}

			public override void ptkpy()
			{
				this.stream.Flush(true);
			}
		}
	}
}
