/*
 * Holds one platform's path conventions (separators, volume separator, case sensitivity, file-sync
 * support and invalid characters) and applies them to path strings. The settings are fixed by the
 * constructor, since every setter is private. HasInvalidChars and IsRooted feed Combine, which
 * splits both paths on either separator, keeps any root as the first part, and collapses empty,
 * "." and ".." segments before joining with the primary separator.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Rebex.IO.Internal {
	internal class PathSyntax {
		private char directorySeparator;
		private char altDirectorySeparator;
		private char volumeSeparator;
		private bool isCaseSensitive;
		private bool fileSyncSupported;
		private readonly char[] invalidChars;
		private readonly char[] separators;
		public PathSyntax(char directorySeparatorChar, char altDirectorySeparatorChar, char volumeSeparatorChar, bool caseSensitive, bool supportsFileSync, char[] invalidPathChars) {
			DirectorySeparatorChar = directorySeparatorChar;
			AltDirectorySeparatorChar = altDirectorySeparatorChar;
			VolumeSeparatorChar = volumeSeparatorChar;
			CaseSensitive = caseSensitive;
			SupportsFileSync = supportsFileSync;
			invalidChars = invalidPathChars;
			// Built once from the constructor values and used by GetFileName and Combine to split
			// on either separator.
			separators = new char[] { DirectorySeparatorChar, AltDirectorySeparatorChar };
		}
		public char DirectorySeparatorChar {
			get { return directorySeparator; }
			private set { directorySeparator = value; }
		}
		public char AltDirectorySeparatorChar {
			get { return altDirectorySeparator; }
			private set { altDirectorySeparator = value; }
		}
		public char VolumeSeparatorChar {
			get { return volumeSeparator; }
			private set { volumeSeparator = value; }
		}
		public bool CaseSensitive {
			get { return isCaseSensitive; }
			private set { isCaseSensitive = value; }
		}
		public bool SupportsFileSync {
			get { return fileSyncSupported; }
			private set { fileSyncSupported = value; }
		}
		public char[] GetInvalidPathChars() {
			return invalidChars;
		}
		public bool HasInvalidChars(string path) {
			if (path == null) {
				throw new ArgumentNullException("path");
			}
			if (path.IndexOfAny(invalidChars) >= 0) {
				return true;
			}
			return false;
		}
		public bool IsRooted(string path) {
			if (path == null) {
				return false;
			}
			if (path.Length == 0) {
				return false;
			}
			if (path[0] == DirectorySeparatorChar || path[0] == AltDirectorySeparatorChar) {
				return true;
			}
			// When the volume separator equals a directory separator, the first-character test
			// already covers it; otherwise any occurrence counts, so with ':' the path "C:foo" is
			// rooted.
			if (VolumeSeparatorChar != DirectorySeparatorChar && VolumeSeparatorChar != AltDirectorySeparatorChar) {
				if (path.IndexOf(VolumeSeparatorChar) >= 0) {
					return true;
				}
			}
			return false;
		}
		public string GetFileName(string path) {
			if (path == null) {
				throw new ArgumentNullException("path");
			}
			int index = path.LastIndexOfAny(separators);
			if (index < 0) {
				return path;
			}
			// A trailing separator yields "."; for "a/b/" the last separator is at 3, index
			// becomes 4, which equals the length.
			index++;
			if (index == path.Length) {
				return ".";
			}
			else {
				return path.Substring(index);
			}
		}
		public string Combine(string path, string relativePath) {
			if (path == null) {
				throw new ArgumentNullException("path");
			}
			if (relativePath == null) {
				throw new ArgumentNullException("relativePath");
			}
			if (HasInvalidChars(path)) {
				throw new CloneException(CloneErrorKind.InvalidPath, "Path contains invalid characters.");
			}
			if (HasInvalidChars(relativePath)) {
				throw new CloneException(CloneErrorKind.InvalidPath, "Path contains invalid characters.");
			}
			List<string> parts = new List<string>();
			bool performCleanup;
			// A rooted relativePath discards path entirely: its root becomes the first part and
			// its remainder is processed as path, so Combine("x", "/a") gives "/a", with an empty
			// root part.
			if (IsRooted(relativePath)) {
				int index = relativePath.IndexOfAny(separators);
				if (index < 0) {
					throw new CloneException(CloneErrorKind.InvalidPath, "Invalid relative path.");
				}
				string root = relativePath.Substring(0, index);
				path = relativePath.Substring(index + 1);
				relativePath = null;
				parts.Add(root);
				performCleanup = true;
			}
			else if (IsRooted(path)) {
				int index = path.IndexOfAny(separators);
				if (index < 0) {
					throw new CloneException(CloneErrorKind.InvalidPath);
				}
				string root = path.Substring(0, index);
				path = path.Substring(index + 1);
				parts.Add(root);
				performCleanup = true;
			}
			else {
				performCleanup = false;
			}
			if (path.Length > 0) {
				parts.AddRange(path.Split(separators));
			}
			if (relativePath != null) {
				if (relativePath.Length > 0) {
					parts.AddRange(relativePath.Split(separators));
				}
			}
			// For rooted results cleanup starts at 1, so the root part is kept even when it is
			// empty.
			for (int i = (performCleanup ? 1 : 0); i < parts.Count; i++) {
				string part = parts[i];
				if (part == null || part.Length == 0 || part == ".") {
					parts.RemoveAt(i);
					i--;
				}
				else if (part == "..") {
					// ".." removes itself and the preceding segment; at the start, or just after a
					// root, it is dropped alone, so "a/../../b" becomes "b" and a rooted path
					// cannot climb above its root.
					if (i > (performCleanup ? 1 : 0)) {
						parts.RemoveRange(i - 1, 2);
						i -= 2;
					}
					else {
						parts.RemoveAt(i);
						i--;
					}
				}
			}
			if (parts.Count == 0) {
				return "";
			}
			// A lone root such as the empty part from "/" would join to ""; the extra empty part
			// makes Join produce "/" (or "C:\" for root "C:").
			if (parts.Count == 1 && performCleanup) {
				parts.Add("");
			}
			return string.Join(DirectorySeparatorChar.ToString(), parts.ToArray());
		}
		public string NormalizeSeparators(string path) {
			if (AltDirectorySeparatorChar != DirectorySeparatorChar) {
				path = path.Replace(AltDirectorySeparatorChar, DirectorySeparatorChar);
			}
			return path;
		}
	}
}
