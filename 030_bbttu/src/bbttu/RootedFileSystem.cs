using System;
using System.Collections.Generic;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// Implements a filesystem rooted at a base path of another filesystem.
	/// </summary>
	internal class RootedFileSystem : ylckd
	{
		#region Data members

		private readonly string uncServer;
		private readonly string rootPath;
		private readonly gsqhv baseFileSystem;
		private readonly qcvgi baseInfo;
		private readonly qcvgi virtualInfo;

		#endregion

		#region Construction
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="basePath">Absolute base path.</param>
		/// <param name="baseFilesystem">Filesystem that provides concrete implementation.</param>
		public RootedFileSystem(string basePath, gsqhv baseFilesystem)
		{
			this.baseFileSystem = baseFilesystem;
			this.baseInfo = baseFilesystem.djofs();
			this.virtualInfo = CreateVirtualInfo(baseInfo);

			// Extract the UNC server name.
			if (basePath.StartsWith("\\\\"))
			{
				// The search starts at index 2, past the leading double backslash, so uncServer
				// holds "\\server" and basePath keeps the share part with its leading backslash.
				int index = basePath.IndexOf('\\', 2);
				if (index < 0)
					throw new ArgumentException("Invalid UNC path.", "basePath");

				uncServer = basePath.Substring(0, index);
				basePath = basePath.Substring(index);

				// A server named "?" is rejected, so a long-path prefix is not taken for a server
				// name. A server with nothing after it is rejected as well.
				if ((uncServer == "\\\\")
				 || (uncServer == "\\\\?")
				 || (basePath == string.Empty))
					throw new ArgumentException("Invalid UNC path.", "basePath");
			}
			else
			{
				uncServer = string.Empty;
			}

			// Fix base path.
			rootPath = baseInfo.prvqh(basePath).TrimEnd(baseInfo.ozyxu);
		}
		#endregion

		#region Path mapping
		/// <summary>
		/// Checks if the virtual path is valid and satisfies all conditions and converts
		/// it to a physical path.
		/// </summary>
		private string MapPath(string path, bool throwIfInvalid)
		{
			// Do validation.
			path = virtualInfo.dlbww(path, "");
			// Only absolute virtual paths are accepted, after normalisation. An empty or relative
			// path either throws or gives null, depending on throwIfInvalid.
			if ((path.Length == 0) || (path[0] != '/'))
			{
				if (throwIfInvalid)
					throw new jsurb(zfngl.cjjlk);

				return null;
			}

			// Do the virtual/physical mapping.
			if (path == "/")
			{
				path = rootPath;
				// A bare drive such as "C:" or an empty root gets a slash added, since "C:" alone
				// refers to the current directory on that drive. The && binds tighter than ||, so
				// the empty test stands on its own.
				if ((path.Length == 2) && (path[1] == ':') || (path.Length == 0))
					path += "/";
			}
			else
			{
				// The virtual path is converted to base-filesystem form before it is appended to
				// rootPath.
				path = baseInfo.prvqh(path);
				path = rootPath + path;
			}

			// uncServer is empty for local roots, so it is prepended without any test.
			return uncServer + path;
		}
		#endregion



		#region Implementation

		/// <summary>
		/// Gets a file information.
		/// </summary>
		/// <param name="path">Fully qualified pathname of the input file.</param>
		/// <returns>A newly created and returned instance of the <see cref="fdtbe"/> class.</returns>
		/// <remarks><para>This member overrides <see cref="ylckd.wgdsv"/>.</para></remarks>
		public override fdtbe wgdsv(string path)
		{
			// Invalid paths give null here rather than an exception, as a lookup result.
			var physicalPath = MapPath(path, false);
			if (physicalPath == null)
				return null;

			var info = baseFileSystem.wgdsv(physicalPath);
			// The root entry is given the name "." instead of the physical folder name, so the
			// base directory name is not exposed.
			if ((info != null) && (path == "/"))
				info.wvrth = ".";

			return info;
		}

		/// <summary>
		/// Forwards the call to the base filesystem using the mapped path.
		/// </summary>
		/// <param name="path">Fully qualified pathname.</param>
		/// <param name="mode">Value passed to the base filesystem.</param>
		/// <returns>The result of the base filesystem.</returns>
		/// <remarks><para>This member overrides <see cref="ylckd.cvwua"/>.</para></remarks>
		public override vwcng cvwua(string path, string mode)
		{
			path = MapPath(path, true);
			return baseFileSystem.cvwua(path, mode);
		}

		/// <summary>
		/// Opens or opens and truncates or opens and appends an existing file.
		/// </summary>
		/// <param name="path">Fully qualified pathname of the input file.</param>
		/// <param name="mode">Specifies how the file should be opened.</param>
		/// <param name="access">Specifies the allowed file permissions.</param>
		/// <returns>A newly created and returned instance of the <see cref="leqgv"/> class.</returns>
		/// <remarks><para>This member overrides <see cref="ylckd.hdxkd"/>.</para></remarks>
		public override leqgv hdxkd(string path, cvmkm mode, ubgrp access)
		{
			path = MapPath(path, true);
			return baseFileSystem.hdxkd(path, mode, access);
		}

		/// <summary>
		/// Deletes a specified file from current filesystem.
		/// </summary>
		/// <param name="path">The pathname of the file to be deleted.</param>
		public override void oaumb(string path)
		{
			path = MapPath(path, true);
			baseFileSystem.oaumb(path);
		}

		/// <summary>
		/// Creates a directory under current filesystem.
		/// </summary>
		/// <param name="path">Fully qualified pathname of the directory.</param>
		/// <remarks><para>This member overrides <see cref="ylckd.gnlen"/>.</para></remarks>
		public override void gnlen(string path)
		{
			path = MapPath(path, true);
			baseFileSystem.gnlen(path);
		}

		/// <summary>
		/// Deletes an empty directory under current filesystem.
		/// </summary>
		/// <param name="path">Fully qualified pathname of the directory.</param>
		/// <remarks><para>This member overrides <see cref="ylckd.zjjwj"/>.</para></remarks>
		public override void zjjwj(string path)
		{
			path = MapPath(path, true);
			baseFileSystem.zjjwj(path);
		}

		/// <summary>
		/// Sets specified file attributes to a specified value.
		/// </summary>
		/// <param name="path">The pathname of the file that must have its attributes set.</param>
		/// <param name="info">A <see cref="fdtbe"/> object containing new file attributes.</param>
		/// <remarks><para>This member overrides <see cref="ylckd.kctys"/>.</para></remarks>
		public override void kctys(string path, fdtbe info)
		{
			path = MapPath(path, true);
			baseFileSystem.kctys(path, info);
		}

		/// <summary>
		/// Copies a specified file to a new file, specified by the destination parameter.
		/// </summary>
		/// <param name="path">Fully qualified pathname of the file to copy.</param>
		/// <param name="dest">The name of the destination file.</param>
		/// <remarks><para>This member overrides <see cref="ylckd.zeiis"/>.</para></remarks>
		public override void zeiis(string path, string dest)
		{
			// The root is refused before mapping, because otherwise it would map to the whole base
			// folder.
			if (path == "/") throw new jsurb(zfngl.pmefx, "Cannot copy root directory.");

			path = MapPath(path, true);
			dest = MapPath(dest, true);
			baseFileSystem.zeiis(path, dest);
		}

		/// <summary>
		/// Renames a file and moves it to a new location.
		/// </summary>
		/// <param name="path">Fully qualified pathname of the input file.</param>
		/// <param name="dest">The new name of the file.</param>
		/// <remarks><para>This member overrides <see cref="ylckd.pyzil"/>.</para></remarks>
		public override void pyzil(string path, string dest)
		{
			// The root is refused before mapping, for the same reason as in copying.
			if (path == "/") throw new jsurb(zfngl.pmefx, "Cannot rename root directory.");

			path = MapPath(path, true);
			dest = MapPath(dest, true);
			baseFileSystem.pyzil(path, dest);
		}
		#endregion



		#region Path mapping utilities
		/// <summary>
		/// Gets a <see cref="qcvgi"/> object of current filesystem.
		/// </summary>
		public override qcvgi djofs()
		{
			return virtualInfo;
		}

		/// <summary>
		/// Gets a <see cref="qcvgi"/> object of the base filesystem.
		/// </summary>
		public qcvgi GetBaseInfo()
		{
			return baseInfo;
		}

		/// <summary>
		/// Creates a filesystem information for virtual paths based on the given one.
		/// </summary>
		private static qcvgi CreateVirtualInfo(qcvgi info)
		{
			const char RootChar = '/';

			var directorySeparator = RootChar;
			var alternateSeparator = RootChar;

			var forbiddenChars = info.deaxv();
			var validChars = new List<char>();
			// The virtual character set is rebuilt. '/' is the separator, '?' and '*' are always
			// left out, and '\' becomes the alternate separator unless the base filesystem forbids
			// it.
			foreach (char c in cpvbk.xldvn())
			{
				if (c == directorySeparator) continue;
				if (c == '?' || c == '*') continue;

				// A backslash that the base forbids is kept in validChars, and alternateSeparator
				// then stays '/'.
				if (c != '\\' || Array.IndexOf(forbiddenChars, c) >= 0)
					validChars.Add(c);
				else
					alternateSeparator = c;
			}

			return new qcvgi(
				directorySeparator,
				alternateSeparator,
				RootChar,
				true,
				info.skvcn,
				validChars.ToArray());
		}
		#endregion

		public PathMapping CreatePathMapping(string path)
		{
			// uncServer is prepended to rootPath, as in MapPath.
			return new PathMapping(path, uncServer + rootPath, baseInfo);
		}


	}
}
