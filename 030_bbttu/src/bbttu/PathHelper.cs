namespace bbttu
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;

	internal static class PathHelper
	{
		/// <summary>
		/// Refers to the current path
		/// </summary>
		public const string CurrentDirectory = ".";

		/// <summary>
		/// Navigates current path one level up
		/// </summary>
		public const string ParentDirectory = "..";

		/// <summary>
		/// Stands for root and also acts as drive or share separator
		/// </summary>
		public const string RootSeparator = ":";

		/// <summary>
		/// General error message if the given path is not considered valid.
		/// </summary>
		public const string InvalidPathMessage = "Invalid path";

		/// <summary>
		/// Backslash character.
		/// </summary>
		public const char BackslashChar = '\\';

		/// <summary>
		/// Character used to indicate root.
		/// </summary>
		public const char RootChar = ':';

		/// <summary>
		/// Defines End Of File directory name.
		/// </summary>
		public const string EofDirectoryName = "*______EOF______*";

		/// <summary>
		/// Wildcard mask matching all names.
		/// </summary>
		public const string MatchAllMask = "*";

		/// <summary>
		/// Set of characters forbidden in node names
		/// </summary>
		public static readonly char[] InvalidNodeChars;

		/// <summary>
		/// Value used to indicate that character is not in list
		/// </summary>
		private const int NotFound = -1;

		private const int MaxEllipsisCount = 2;

		/// <summary>
		/// Regex used to validate absolute paths (root name followed by ":/" and the path itself).
		/// </summary>
		public const string AbsolutePathPattern = "^[^\\/\\\\:\\n\\r\\*\\?]+:\\/(?:[^\\/\\\\:\\n\\r\\*\\?]\\/?)*$";

		/// <summary>
		/// Regex used to validate relative paths containing only valid characters.
		/// </summary>
		public const string RelativePathPattern = "^\\/?(?:[^\\/\\\\:\\n\\r\\*\\?]\\/?)*$";

		/// <summary>
		/// CONSTANT. End of line.
		/// </summary>
		private const string EndOfLine = "$";

		/// <summary>
		/// CONSTANT. Start of line.
		/// </summary>
		private const string StartOfLine = "^";

		private const int AllowedEmptyNodes = 1;

		private const int AllowedEmptyPathErrors = 1;

		/// <summary>
		/// Root suffix (root character followed by separator).
		/// </summary>
		public static readonly string RootSuffix;

		private static readonly string EscapedQuestionMark;

		private static readonly string EscapedAsterisk;

		private static readonly Regex AbsolutePathRegex;

		private static readonly Regex RelativePathRegex;

		/// <summary>
		/// Initializes the chars that are not allowed in node names and the path regexes.
		/// </summary>
		static PathHelper()
		{
			// Chars that are invalid in node names.
			char[] invalidChars = new char[] { '/', ':', '\\' };
			// RootSuffix is ":/", the text that separates a root name from the rest of a path.
			RootSuffix = lvfcm.rrtbw("{0}{1}", RootChar, '/');

			// CONSTANT. Takes "?" and makes it regex.
			EscapedQuestionMark = Regex.Escape("?");

			// CONSTANT. Takes "*" and makes it regex.
			EscapedAsterisk = Regex.Escape("*");

			InvalidNodeChars = invalidChars;
			// The patterns reject '/', '\\', ':', '*', '?', CR and LF inside node text. An
			// absolute path needs a non-empty root name followed by ":/".
			AbsolutePathRegex = new Regex(AbsolutePathPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
			RelativePathRegex = new Regex(RelativePathPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		}

		/// <summary>
		/// Checks if the path is a valid relative path.
		/// </summary>
		/// <param name="path">String to check</param>
		/// <returns>True if the path is relative.</returns>
		// Verifies relative path
		public static bool IsRelativePath(string path)
		{
			return RelativePathRegex.IsMatch(path);
		}

		/// <summary>
		/// Checks if the path starts with Root.
		/// </summary>
		/// <param name="path">path to chech.</param>
		/// <returns>True if the path is an absolute path.</returns>
		// Verifies absolute path
		public static bool IsAbsolutePath(string path)
		{
			return AbsolutePathRegex.IsMatch(path);
		}

		/// <summary>
		/// Splits the path to nodes.
		/// </summary>
		/// <param name="absolutePath">Absolute path to be splitted.</param>
		/// <returns>Enumeration of strings.</returns>
		public static IEnumerable<string> SplitPath(string absolutePath)
		{
			if (null == absolutePath)
			{
				throw new ArgumentNullException("absolutePath");
			}

			// The trailing slash makes sure that an input with or without a final '/' splits into
			// the same pieces, with an empty last piece.
			absolutePath = absolutePath.EnsureTrailingSlash();
			string[] nodes = absolutePath.Split(new char[] { '/' });
			// The length is reduced by two, so the last real node is not returned. For "R:/a/b"
			// the padded form "R:/a/b/" splits into "R:", "a", "b" and "", and only "R:" and "a"
			// are yielded.
			for (int i = 0; i < (nodes.Length - 2); i++)
			{
				yield return nodes[i];
			}
		}

		/// <summary>
		/// This delegates to GetExtension through an explicit conversion of NodePathData to string.
		/// </summary>
		public static string GetPathExtension(NodePathData path)
		{
			return GetExtension((string)path);
		}

		/// <summary>
		/// Makes absolute path relative.
		/// </summary>
		/// <param name="absolutePath">The path to fix.</param>
		/// <returns>Relative path on .NET file system.</returns>
		public static string ToRelativePath(this string absolutePath)
		{
			if (null == absolutePath)
			{
				throw new ArgumentNullException("absolutePath");
			}

			// Don't process emty strings
			if (string.Empty == absolutePath)
			{
				return absolutePath;
			}

			// Remember ending '/'
			bool endsWithSlash = absolutePath.EndsWithSlash();
			string fixedPath = absolutePath.EnsureTrailingSlash();
			// Only the first ":/" is used. Everything up to and including it is removed, so
			// "R:/a/b" becomes "a/b".
			int rootIndex = fixedPath.IndexOf(RootSuffix, StringComparison.OrdinalIgnoreCase);
			// A path with no ":/" is returned unchanged, including any trailing slash it had.
			if (rootIndex == -1)
			{
				return absolutePath;
			}

			// Cut off the root
			string relativePath = fixedPath.Substring(rootIndex + RootSuffix.Length);

			// Keep ending '/' only if the original path had it
			return endsWithSlash ? relativePath : relativePath.TrimTrailingSlash();
		}

		/// <summary>
		/// Get root name from given node name.
		/// </summary>
		/// <param name="name">Node name.</param>
		/// <returns>Root name without the root character.</returns>
		public static string GetRootName(this string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			// Every trailing ':' is removed, so "R::" gives "R".
			return name.TrimEnd(RootChar);
		}

		/// <summary>
		/// Returns absolute parent path.
		/// </summary>
		/// <param name="absolutePath">The path.</param>
		/// <returns>absolutePath argument without child node name and slash character.</returns>
		public static string GetParentPath(this string absolutePath)
		{
			if (null == absolutePath)
			{
				throw new ArgumentNullException("absolutePath");
			}

			// root path has no parent
			if (IsRootOnly(absolutePath))
			{
				return absolutePath;
			}

			// Drops the last two characters when the path ends in '/', so "R:/a/b/" becomes
			// "R:/a/" and its parent is "R:/a". A path without a trailing slash loses nothing
			// here, so "R:/a/b" gives "R:/a" as well.
			string trimmed = HasTrailingSlash(absolutePath) ? absolutePath.Substring(0, absolutePath.Length - 2) : absolutePath;
			int slashIndex = trimmed.LastIndexOf('/');
			if (slashIndex == -1)
			{
				// With no '/' in the trimmed path there is no parent to return, so the EOF marker
				// is returned instead.
				return EofDirectoryName;
			}

			string parent = trimmed.Substring(0, slashIndex);
			// A parent that ends in the root character is the root itself, so the slash is added
			// back to keep the "R:/" form. For "R:/a" the parent "R:" becomes "R:/".
			if (parent[parent.Length - 1] == ':')
			{
				parent = parent.EnsureTrailingSlash();
			}

			// A parent that lvfcm.cjrgq rejects, or one that starts with ':', is replaced by the
			// EOF marker.
			return ValidateNodeName(parent);
		}

		public static string GetNodeName(this string absolutePath)
		{
			if (null == absolutePath)
			{
				throw new ArgumentNullException("absolutePath");
			}

			// An empty string fails here with an index error before any check runs. Only one
			// trailing '/' is removed, so "R:/a/b/" gives "b".
			string trimmed = absolutePath[absolutePath.Length - 1] == '/' ? absolutePath.Substring(0, absolutePath.Length - 1) : absolutePath;
			int slashIndex = trimmed.LastIndexOf('/');
			if (slashIndex == -1)
			{
				// A name with no '/' returns the EOF marker, not the name itself.
				return EofDirectoryName;
			}

			return ValidateNodeName(trimmed.Substring(slashIndex + 1));
		}

		public static string GetRoot(this string absolutePath)
		{
			if (null == absolutePath)
			{
				throw new ArgumentNullException("absolutePath");
			}

			int rootIndex = absolutePath.IndexOf(RootChar);
			if (rootIndex == -1)
			{
				return EofDirectoryName;
			}

			string root = absolutePath.Substring(0, rootIndex);
			// The EOF marker is returned whenever the text before the first ':' is rejected by
			// lvfcm.cjrgq.
			return lvfcm.cjrgq(root) ? EofDirectoryName : root;
		}

		public static string Combine(params string[] paths)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < paths.Length; i++)
			{
				string part = paths[i];
				if (!string.IsNullOrEmpty(part))
				{
					builder.Append(part);
					// Empty and null parts are skipped. No '/' is added after the last part, so
					// ("a", "b/", "c") gives "a/b/c".
					if (
						!part.EndsWithSlash() &&
						!IsLastIndex(paths, i))
					{
						builder.Append('/');
					}
				}
			}

			return builder.ToString();
		}

		public static string CombineAbsolute(params string[] paths)
		{
			StringBuilder builder = new StringBuilder();
			bool rootAdded = false;
			for (int i = 0; i < paths.Length; i++)
			{
				string item = paths[i];
				if (!rootAdded)
				{
					// The first element is always taken as the root name and gets ":/" appended. A
					// later element's leading '/' is dropped so that no "//" is produced, as in
					// ("R", "/a", "b") giving "R:/a/b".
					builder.Append(item);
					builder.Append(RootChar);
					builder.Append('/');
					rootAdded = true;
					continue;
				}

				string node = item;
				if (StartsWithSlash(node))
				{
					node = node.Substring(1);
				}

				builder.Append(node);

				// No separator is added after an empty node, after an element that already ended
				// in '/', or after the last element.
				if (NeedsSeparator(paths, node, item, i))
				{
					builder.Append('/');
				}
			}

			return builder.ToString();
		}

		private static bool NeedsSeparator(string[] paths, string node, string original, int index)
		{
			return
				!string.IsNullOrEmpty(node) &&
				!original.Last().Equals('/') &&
				!IsLastIndex(paths, index);
		}

		private static bool StartsWithSlash(string value)
		{
			return
				!string.IsNullOrEmpty(value) &&
				value[0].Equals('/');
		}

		/// <summary>
		/// Filteres an item list into a compact array of items using specified filter.
		/// </summary>
		/// <typeparam name="T">Item type.</typeparam>
		/// <param name="source">Item sequence to filter.</param>
		/// <param name="nameSelector">Function for getting item name from a selected item</param>
		/// <param name="mask">G-Wildcard expression.</param>
		/// <returns>Filtered sequence of items.</returns>
		public static IEnumerable<T> FilterByMask<T>(this IEnumerable<T> source, Func<T, string> nameSelector, string mask)
		{
			if (null == source)
			{
				throw new ArgumentNullException("source");
			}

			if (null == nameSelector)
			{
				throw new ArgumentNullException("nameSelector");
			}

			if (null == mask)
			{
				throw new ArgumentNullException("mask");
			}

			// Both "*" and an empty mask skip regex matching and return the source sequence
			// itself, not a filtered copy. Any other mask filters lazily, using a regex built on
			// first enumeration.
			return mask == MatchAllMask || string.IsNullOrEmpty(mask) ? source : FilterByMaskIterator<T>(source, nameSelector, mask);
		}

		/// <summary>
		/// Filters a list of string with a wildcard mask.
		/// </summary>
		/// <param name="nodeNames">Node name sequence to filter.</param>
		/// <param name="mask">G-Wildcard expression.</param>
		/// <returns>Filtered sequence of node names.</returns>
		public static IEnumerable<string> FilterNames(this IEnumerable<string> nodeNames, string mask)
		{
			if (null == nodeNames)
			{
				throw new ArgumentNullException("nodeNames");
			}

			if (null == mask)
			{
				throw new ArgumentNullException("mask");
			}

			return mask == MatchAllMask || string.IsNullOrEmpty(mask) ? nodeNames : FilterNamesIterator(nodeNames, mask);
		}

		/// <summary>
		/// Filteres an item list into a compact array of items using specified filter.
		/// </summary>
		/// <typeparam name="TItem">Item type.</typeparam>
		/// <param name="nodeNames">Item sequence to filter.</param>
		/// <param name="mask">G-Wildcard expression.</param>
		/// <param name="getItemNameFunc">Function for getting item name from a selected item</param>
		/// <returns>Filtered sequence of items.</returns>
		public static IEnumerable<TItem> FilterItems<TItem>(this IEnumerable<TItem> nodeNames, string mask, Func<TItem, string> getItemNameFunc)
		{
			if (null == nodeNames)
			{
				throw new ArgumentNullException("nodeNames");
			}

			if (null == mask)
			{
				throw new ArgumentNullException("mask");
			}

			if (null == getItemNameFunc)
			{
				throw new ArgumentNullException("getItemNameFunc");
			}

			return mask == MatchAllMask || string.IsNullOrEmpty(mask) ? nodeNames : FilterItemsIterator<TItem>(nodeNames, mask, getItemNameFunc);
		}

		/// <summary>
		/// Checks if the node name is valid.
		/// </summary>
		/// <param name="nodeName">Name of the node.</param>
		/// <param name="rootName">Name of the root.</param>
		/// <returns>True if the node name doesn't contain any invalid character.</returns>
		public static bool IsValidNodeName(string nodeName, string rootName = null)
		{
			if (string.IsNullOrEmpty(nodeName))
			{
				return false;
			}

			return
				rootName != null &&
				nodeName.Equals(rootName + RootChar, StringComparison.OrdinalIgnoreCase) ||
				nodeName.IndexOfAny(InvalidNodeChars) == NotFound;
		}

		/// <summary>
		/// Makes sure URL given as parameter conforms to specification by adding '/' symbol at the end.
		/// </summary>
		/// <param name="path">String to check.</param>
		/// <returns>Fixed URL.</returns>
		/// <exception cref="ArgumentException">Path can't be empty.</exception>
		public static string EnsureTrailingSlash(this string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentException("path");
			}

			string result = path;
			if (!path.EndsWithSlash())
			{
				result = path + '/';
			}

			return result;
		}

		/// <summary>
		/// Makes sure URL given as parameter conforms to specification by adding '/' symbol at the beginning.
		/// </summary>
		/// <param name="path">String to check.</param>
		/// <returns>Fixed URL.</returns>
		/// <exception cref="ArgumentException">Path can't be empty.</exception>
		public static string EnsureLeadingSlash(this string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentException("path");
			}

			string result = path;
			if (path[0] != '/')
			{
				result = '/' + result;
			}

			return result;
		}

		/// <summary>
		/// Checks whether the path ends with '/' ("C:top/").
		/// </summary>
		/// <param name="path">The path to check.</param>
		/// <returns>True if the path ends with '/'.</returns>
		public static bool EndsWithSlash(this string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			return path[path.Length - 1] == '/';
		}

		/// <summary>
		/// Makes absolute path from path and root.
		/// </summary>
		/// <param name="path">Relative path.</param>
		/// <param name="rootPath">Root to work with.(eg. "C:")</param>
		/// <returns>Absolute path (if possible).</returns>
		public static NodePathData ToAbsolutePath(this string path, NodePathData rootPath)
		{
			if (null == path)
			{
				throw new ArgumentNullException("path");
			}

			if (rootPath == null)
			{
				throw new ArgumentNullException("rootPath");
			}

			// An empty path or a lone "/" maps to the root itself. Because rootPath was checked
			// just above, the null test here is always true.
			if ((path == string.Empty && null != rootPath) || (path.Length == 1 && path.First() == '/'))
			{
				// Returns name of current root.
				return (NodePathData)rootPath.OriginalPath;
			}

			// Any path containing ':' is taken as already absolute and returned unchanged.
			// Otherwise the leading slashes are removed before the path is joined to the root.
			return (NodePathData)(path.IsRootName() ? path : rootPath.Combine(path.TrimLeadingSlash()).OriginalPath);
		}

		/// <summary>
		/// Checks if of a specified name is a root (eg. "C:").
		/// </summary>
		/// <param name="name">Node name.</param>
		/// <returns>True if the name contains ':'.</returns>
		public static bool IsRootName(this string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}

			return name.IndexOf(RootChar) > NotFound;
		}

		/// <summary>
		/// Truncates '/' at the start of path.
		/// </summary>
		/// <param name="path">Path to modify.</param>
		/// <returns>Fixed path.</returns>
		public static string TrimLeadingSlash(this string path)
		{
			if (null == path)
			{
				throw new ArgumentNullException("path");
			}

			return path.TrimStart('/');
		}

		/// <summary>
		/// Truncates '/' at the end on the path.
		/// </summary>
		/// <param name="path">Path to modify.</param>
		/// <returns>Fixed path.</returns>
		public static string TrimTrailingSlash(this string path)
		{
			if (null == path)
			{
				throw new ArgumentNullException("path");
			}

			return path.TrimEnd('/');
		}

		/// <summary>
		/// Create stream from name/path
		/// </summary>
		/// <returns>Memor stream.</returns>
		public static Stream ToPathStream(this NodePathData path)
		{
			return ToStream((string)path);
		}

		/// <summary>
		/// Create stream from name/path
		/// </summary>
		/// <returns>Memor stream.</returns>
		public static Stream ToStream(this string path)
		{
			if (null == path)
			{
				throw new ArgumentNullException("path");
			}

			// The path is encoded as UTF-8 bytes, which ReadPath decodes with the same encoding.
			return new MemoryStream(Encoding.UTF8.GetBytes(path));
		}

		/// <summary>
		/// Convert stream to URL
		/// </summary>
		/// <param name="pathStream">Stream that should be converted</param>
		/// <returns>String value presents URL of input stream</returns>
		public static string ReadPath(this Stream pathStream)
		{
			if (null == pathStream)
			{
				throw new ArgumentNullException("pathStream");
			}

			// Reading always starts from position zero, whatever the current position is. A single
			// Read call is expected to fill the whole buffer, and the length is cast to int.
			if (pathStream.Position != 0)
			{
				pathStream.Position = 0;
			}

			byte[] buffer = new byte[pathStream.Length];
			pathStream.Read(buffer, 0, (int)pathStream.Length);

			return Encoding.UTF8.GetString(buffer);
		}

		public static string NormalizeSeparators(this string originalPath)
		{
			if (null == originalPath)
			{
				throw new ArgumentNullException("originalPath");
			}

			return originalPath.Replace('\\', '/');
		}

		public static string GetExtension(this string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}

			string trimmed = path.TrimTrailingSlash();

			// An extension is returned only when the last '.' sits inside the last node and is not
			// the final character. "a/b.txt/" gives ".txt", while "a.b/c" and "a." give an empty
			// string.
			int dotIndex = trimmed.LastIndexOf('.');
			return dotIndex != -1 && !EndsWithDot(trimmed) && trimmed.LastIndexOf('/') <= dotIndex ? trimmed.Substring(dotIndex) : string.Empty;
		}

		public static bool IsRootPath(this string path)
		{
			// The path must pass the absolute-path pattern and also end with ":/", which is
			// checked with an ordinal comparison.
			return IsAbsolutePath(path) && path.EndsWith(RootSuffix);
		}

		public static string GetNameWithoutExtension(this string path)
		{
			string name = path.GetNodeName();
			if (string.IsNullOrEmpty(name))
			{
				return string.Empty;
			}

			string extension = path.GetExtension();
			// The extension is computed from the whole path, but it is removed from the node name
			// by length alone. For "R:/a/f.txt" that gives "f".
			return !string.IsNullOrEmpty(extension) ? name.Substring(0, name.Length - extension.Length) : name;
		}

		private static bool IsLastIndex(string[] items, int index)
		{
			return index == items.Length - 1;
		}

		/// <summary>
		/// Filteres an item list into a compact array of items using a name selector.
		/// </summary>
		/// <typeparam name="T">Item type.</typeparam>
		/// <param name="source">Item sequence to filter.</param>
		/// <param name="nameSelector">Function for getting item name.</param>
		/// <param name="mask">G-Wildcard expression.</param>
		/// <returns>Filtered sequence of items.</returns>
		private static IEnumerable<T> FilterByMaskIterator<T>(IEnumerable<T> source, Func<T, string> nameSelector, string mask)
		{
			var regex = CreateMaskRegex(mask);
			foreach (T item in source)
			{
				if (regex.IsMatch(nameSelector(item)))
				{
					yield return item;
				}
			}
		}

		// Checks ending dot
		private static bool EndsWithDot(string value)
		{
			return value.Last().Equals('.');
		}

		// Checks ending slash
		private static bool HasTrailingSlash(string path)
		{
			return path[path.Length - 1] == '/';
		}

		/// <summary>
		/// Filters a list of string with a wildcard mask.
		/// </summary>
		/// <param name="nodeNames">Node name sequence to filter.</param>
		/// <param name="mask">G-Wildcard expression.</param>
		private static IEnumerable<string> FilterNamesIterator(IEnumerable<string> nodeNames, string mask)
		{
			var regex = CreateMaskRegex(mask);
			foreach (string nodeName in nodeNames)
			{
				if (regex.IsMatch(nodeName))
				{
					yield return nodeName;
				}
			}
		}

		/// <summary>
		/// Filteres an item list into a compact array of items using specified filter.
		/// </summary>
		/// <typeparam name="TItem">Item type.</typeparam>
		/// <param name="nodeNames">Item sequence to filter.</param>
		/// <param name="mask">G-Wildcard expression.</param>
		/// <param name="getItemNameFunc">Function for getting item name from a selected item</param>
		private static IEnumerable<TItem> FilterItemsIterator<TItem>(IEnumerable<TItem> nodeNames, string mask, Func<TItem, string> getItemNameFunc)
		{
			var regex = CreateMaskRegex(mask);
			foreach (TItem item in nodeNames)
			{
				if (regex.IsMatch(getItemNameFunc(item)))
				{
					yield return item;
				}
			}
		}

		private static Regex CreateMaskRegex(string mask)
		{
			// Correct operators
			string replace = Regex.Escape(mask);

			// Turn "?" and "*" wildcards into regex.
			replace = PathHelper.StartOfLine + replace.Replace(EscapedQuestionMark, ".").Replace(EscapedAsterisk, ".*") + PathHelper.EndOfLine;
			return new Regex(replace);
		}

		private static string ValidateNodeName(string name)
		{
			return
				!lvfcm.cjrgq(name) &&
				!name[0].Equals(':')
				? name
				: EofDirectoryName;
		}

		private static bool IsRootOnly(string path)
		{
			// This builds the same ":/" text as RootSuffix. It is formatted again on every call.
			return path.EndsWith(lvfcm.rrtbw("{0}{1}", RootChar, '/'));
		}
	}
}
