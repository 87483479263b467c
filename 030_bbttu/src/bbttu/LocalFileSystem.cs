using System;
using System.IO;
using Rebex.IO;
using Rebex.IO.FileSystem;

namespace bbttu
{
	/// <summary>
	/// Error codes of the file-system layer.
	/// </summary>
	internal enum zfngl
	{
		xtcoj = 1, // I/O error or invalid argument
		jxtpi, // file not found
		cjjlk, // path (directory) not found
		yooqv, // already exists
		jtbat, // invalid or unsupported path
		wrwmi, // read failed
		omurq, // write failed
		paero, // seek failed
		pmefx, // operation not allowed
	}

	/// <summary>
	/// A file-system error with its code (and a native error number, 0 when none).
	/// </summary>
	internal class jsurb : FileSystemException
	{
		private readonly zfngl code;
		private readonly int nativeError;

		public jsurb(zfngl code)
			: this(code, 0, DefaultMessage(code), null)
		{
		}

		public jsurb(zfngl code, string message)
			: this(code, 0, message, null)
		{
		}

		public jsurb(zfngl code, int nativeError, string message, Exception innerException)
			: base(message, innerException)
		{
			this.code = code;
			this.nativeError = nativeError;
		}

		public zfngl Code
		{
			get { return code; }
		}

		public int NativeError
		{
			get { return nativeError; }
		}

		private static string DefaultMessage(zfngl code)
		{
			switch (code)
			{
				case zfngl.jxtpi: return "File not found.";
				case zfngl.cjjlk: return "Path not found.";
				case zfngl.yooqv: return "Item already exists.";
				case zfngl.jtbat: return "Invalid path.";
				case zfngl.wrwmi: return "Read failed.";
				case zfngl.omurq: return "Write failed.";
				case zfngl.paero: return "Seek failed.";
				case zfngl.pmefx: return "Operation not allowed.";
				default: return "I/O error.";
			}
		}
	}

	/// <summary>How a file is opened (the values of System.IO.FileMode).</summary>
	internal enum cvmkm
	{
		wztjg = 1, // create new
		nfusu = 2, // create
		rcqxi = 3, // open
		dzhsw = 4, // open or create
		bincm = 5, // truncate
		nlwsv = 6, // append
	}

	/// <summary>Access to an open file (the values of System.IO.FileAccess).</summary>
	[Flags]
	internal enum ubgrp
	{
		xsknr = 1, // read
		azxrd = 2, // write
		asrgw = 3, // read and write
	}

	/// <summary>Where a seek counts from.</summary>
	internal enum msldc
	{
		dsqbb = 0, // begin
		seznx = 1, // current
		jlgue = 2, // end
	}

	/// <summary>Attributes of a file-system item (the values of System.IO.FileAttributes).</summary>
	[Flags]
	internal enum rryro
	{
		ReadOnly = 0x1,
		Hidden = 0x2,
		System = 0x4,
		Archive = 0x20,
		SparseFile = 0x200,
		ReparsePoint = 0x400,
	}

	/// <summary>Which values of an item are set.</summary>
	[Flags]
	internal enum ghlhe : long
	{
		dyxfa = 0x1, // type
		ccuxu = 0x2, // attributes
		wsdaq = 0x4, // name
		znwcw = 0x8, // length
		bwxck = 0x10, // creation time
		xzlxr = 0x20, // last write time
		eslgx = 0x40, // last access time
	}

	/// <summary>
	/// A file-system item: the values known about it, each flagged in ripxw when set.
	/// </summary>
	internal class fdtbe
	{
		private ghlhe set;
		private ItemType type;
		private rryro attributes;
		private string name;
		private long length;
		private DateTime creationTime;
		private DateTime lastWriteTime;
		private DateTime lastAccessTime;

		public fdtbe(ItemType? type, rryro? attributes, string name, long? length, DateTime? creationTime, DateTime? lastWriteTime, DateTime? lastAccessTime)
		{
			if (type.HasValue) { this.type = type.Value; set |= ghlhe.dyxfa; }
			if (attributes.HasValue) { this.attributes = attributes.Value; set |= ghlhe.ccuxu; }
			if (name != null) { this.name = name; set |= ghlhe.wsdaq; }
			if (length.HasValue) { this.length = length.Value; set |= ghlhe.znwcw; }
			if (creationTime.HasValue) { this.creationTime = creationTime.Value; set |= ghlhe.bwxck; }
			if (lastWriteTime.HasValue) { this.lastWriteTime = lastWriteTime.Value; set |= ghlhe.xzlxr; }
			if (lastAccessTime.HasValue) { this.lastAccessTime = lastAccessTime.Value; set |= ghlhe.eslgx; }
		}

		/// <summary>Which values are set.</summary>
		public ghlhe ripxw
		{
			get { return set; }
		}

		public ItemType Type
		{
			get { return type; }
		}

		public rryro Attributes
		{
			get { return attributes; }
		}

		/// <summary>Name.</summary>
		public string wvrth
		{
			get { return name; }
			set
			{
				name = value;
				set |= ghlhe.wsdaq;
			}
		}

		/// <summary>Length.</summary>
		public long ggmdz
		{
			get { return length; }
		}

		/// <summary>Creation time.</summary>
		public DateTime fvdys
		{
			get { return creationTime; }
		}

		/// <summary>Last write time.</summary>
		public DateTime jtrre
		{
			get { return lastWriteTime; }
		}

		/// <summary>Last access time.</summary>
		public DateTime tgagy
		{
			get { return lastAccessTime; }
		}
	}

	/// <summary>
	/// Path rules of a file system: separators, the volume (or root) character, whether its paths
	/// are virtual (rooted at '/'), whether it is enabled and the characters names may not hold.
	/// </summary>
	internal class qcvgi
	{
		private readonly char directorySeparator;
		private readonly char alternateSeparator;
		private readonly char volumeSeparator;
		private readonly bool virtualPaths;
		private readonly bool enabled;
		private readonly char[] invalidCharacters;

		public qcvgi(char directorySeparator, char alternateSeparator, char volumeSeparator, bool virtualPaths, bool enabled, char[] invalidCharacters)
		{
			this.directorySeparator = directorySeparator;
			this.alternateSeparator = alternateSeparator;
			this.volumeSeparator = volumeSeparator;
			this.virtualPaths = virtualPaths;
			this.enabled = enabled;
			this.invalidCharacters = invalidCharacters;
		}

		public char DirectorySeparator
		{
			get { return directorySeparator; }
		}

		public char AlternateSeparator
		{
			get { return alternateSeparator; }
		}

		public char VolumeSeparator
		{
			get { return volumeSeparator; }
		}

		public bool VirtualPaths
		{
			get { return virtualPaths; }
		}

		/// <summary>The characters names may not hold.</summary>
		public char[] deaxv()
		{
			return invalidCharacters;
		}

		/// <summary>The directory separator.</summary>
		public char ozyxu
		{
			get { return directorySeparator; }
		}

		/// <summary>The alternate directory separator.</summary>
		public char hvrdr
		{
			get { return alternateSeparator; }
		}

		/// <summary>The path with alternate separators turned into directory separators.</summary>
		public string prvqh(string path)
		{
			return path.Replace(alternateSeparator, directorySeparator);
		}

		/// <summary>
		/// The path resolved against basePath (when not rooted) with "." and ".." removed; ".."
		/// never goes above the root. A relative result (no root to start from) stays relative.
		/// </summary>
		public string dlbww(string path, string basePath)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			path = prvqh(path);
			if ((path.Length == 0 || path[0] != directorySeparator) && !string.IsNullOrEmpty(basePath))
				path = prvqh(basePath).TrimEnd(directorySeparator) + directorySeparator + path;
			bool rooted = path.Length != 0 && path[0] == directorySeparator;
			var parts = new System.Collections.Generic.List<string>();
			foreach (string part in path.Split(directorySeparator))
			{
				if (part.Length == 0 || part == ".")
					continue;
				if (part == "..")
				{
					if (parts.Count > 0)
						parts.RemoveAt(parts.Count - 1);
					continue;
				}
				parts.Add(part);
			}
			string joined = string.Join(directorySeparator.ToString(), parts.ToArray());
			return rooted ? directorySeparator + joined : joined;
		}

		/// <summary>Whether the file system is enabled.</summary>
		public bool skvcn
		{
			get { return enabled; }
		}
	}

	/// <summary>Something holding an item that is closed at the end.</summary>
	internal interface egdpm
	{
		/// <summary>Updates the item's values.</summary>
		void bkblf(fdtbe item);

		/// <summary>Closes it.</summary>
		void cedmx(bool disposing);
	}

	/// <summary>The items of a directory, one after another.</summary>
	internal interface vwcng : egdpm
	{
		/// <summary>The next item, or null at the end.</summary>
		fdtbe qvkzd();
	}

	/// <summary>An open file.</summary>
	internal interface leqgv : egdpm
	{
		int nrxzw(byte[] buffer, int offset, int count);

		void zilbz(byte[] buffer, int offset, int count);

		long oexer(msldc origin, long offset);

		/// <summary>Flushes the file.</summary>
		void ptkpy();
	}

	/// <summary>The operations of a file system.</summary>
	internal interface gsqhv
	{
		vwcng cvwua(string path, string searchPattern);

		leqgv hdxkd(string path, cvmkm mode, ubgrp access);

		void oaumb(string path);

		void gnlen(string path);

		void zjjwj(string path);

		fdtbe wgdsv(string path);

		void kctys(string path, fdtbe item);

		void zeiis(string sourcePath, string targetPath);

		void pyzil(string sourcePath, string targetPath);

		qcvgi djofs();
	}

	/// <summary>
	/// A file system: lists directories (cvwua), opens files (hdxkd), creates (oaumb) and deletes
	/// directories (gnlen) and files (zjjwj), reads (wgdsv) and sets (kctys) item values, copies
	/// (zeiis) and moves (pyzil) items and tells its path rules (djofs).
	/// </summary>
	internal abstract class ylckd : gsqhv
	{
		public abstract vwcng cvwua(string path, string searchPattern);

		public abstract leqgv hdxkd(string path, cvmkm mode, ubgrp access);

		public abstract void oaumb(string path);

		public abstract void gnlen(string path);

		public abstract void zjjwj(string path);

		public abstract fdtbe wgdsv(string path);

		public abstract void kctys(string path, fdtbe item);

		public abstract void zeiis(string sourcePath, string targetPath);

		public abstract void pyzil(string sourcePath, string targetPath);

		public abstract qcvgi djofs();

		/// <summary>The error for the code.</summary>
		public static jsurb tlzld(zfngl code)
		{
			return new jsurb(code);
		}

		/// <summary>The error for the code, caused by another.</summary>
		public static jsurb baeos(zfngl code, Exception innerException)
		{
			jsurb inner = innerException as jsurb;
			if (inner != null)
				return inner;
			return new jsurb(code, 0, innerException == null ? null : innerException.Message, innerException);
		}

		/// <summary>Checks that the open mode and access go together.</summary>
		public static void zkthw(cvmkm mode, ubgrp access)
		{
			if (!Enum.IsDefined(typeof(cvmkm), mode))
				throw new ArgumentOutOfRangeException("mode");
			if ((access & ubgrp.asrgw) == 0 || (access & ~ubgrp.asrgw) != 0)
				throw new ArgumentOutOfRangeException("access");
			if (mode == cvmkm.nlwsv && (access & ubgrp.xsknr) != 0)
				throw new ArgumentException("Append mode cannot be combined with read access.", "access");
		}
	}
}
