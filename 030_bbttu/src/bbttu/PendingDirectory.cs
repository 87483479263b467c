using System;
using System.IO;
using Rebex.IO;

namespace bbttu
{
	/// <summary>
	/// Represents the path that needs to be enumerated.
	/// A convenient struct representing a directory which need to be enumerated 
	/// in the <see cref="LocalItem.GetItemsForFileSet"/> method.
	/// </summary>
	internal class PendingDirectory
	{
		/// <summary>
		/// Error terminator.
		/// </summary>
		/// <remarks>
		/// This is used to determine whether part of the path contains a error.
		/// </remarks>
		private const char ErrorTerminator = '\uFFFF';  // char.MaxValue

		#region Public fields

		/// <summary>
		/// A file system item representing this path.
		/// </summary>
		public FileSetItem Item
		{
			get { return pathItem; }
		}

		/// <summary>
		/// A file set which is valid for the current directory.
		/// </summary>
		/// <remarks>
		/// Since this class can represents different parent/recursively specified paths, 
		/// the file set built from these paths differ, and thus need to be entered 
		/// as an element of this enumeration.
		/// </remarks>
		public zipto lmjtj
		{
			get { return pathFileSet; }
		}

		/// <summary>
		/// Path (retrieved from the <see cref="Item"/> member).
		/// </summary>
		public string ygwgq
		{
			get { return pathItem.Path; }
		}

		/// <summary>
		/// Optimized path to enumerate children from, this is the <see cref="ygwgq"/> 
		/// with optimized common directory as prefix.
		/// </summary>
		public string cjcbm
		{
			get { return optimizedPath; }
			set { optimizedPath = value; }
		}

		/// <summary>
		/// A marked path; used for cycle checking.
		/// </summary>
		public string bxoou
		{
			get { return loopCheckPath; }
		}

		/// <summary>
		/// Indicates whether there was a match such that the file set can return for a file-system item.
		/// </summary>
		/// <remarks>
		/// This value is used as the last action on the level this object
		/// represents to flag whether it should return the item.
		/// </remarks>
		public bool ombqf;
		/// <summary>
		/// Indicates whether depth elimination is allowed.
		/// The elimination represents how many directories are included in the depth component 
		/// counted from the top.
		/// </summary>
		/// <remarks>
		/// Such a case where this is false is when the parent part of the 
		/// path contains some recursive masks.
		/// </remarks>
		public bool qhhlp;
		/// <summary>
		/// Repart flag to determine whether part-matching is allowed.
		/// </summary>
		public bool oqngw;
		/// <summary>
		/// Indicates which element from the <see cref="cjcbm"/> path part is to be included in
		/// the next matching.
		/// </summary>
		/// <remarks>
		/// Thus it represents which directory must be walked down from the top.
		/// </remarks>
		public int qiwmz;
		#endregion

		#region Ctor
		/// <summary>
		/// Initialize a fileSet that would be used, the path of item as 
		/// a default recusrion zero reference path and the zero reference path.
		/// </summary>
		/// <param name="item"><see cref="FileSetItem"/> object representing this enumeration state.</param>
		/// <param name="fileSet">File set which matches for the current item and
		/// may be enumerated from.</param>
		/// <param name="markedPath">String used for circular paths checking.</param>
		public PendingDirectory(FileSetItem item, zipto fileSet, string markedPath)
		{
			// markedPath may be null here, in which case ogdtm fills it from the first link. Both
			// kowak and hkphd need it to be non-null.
			pathItem = item;
			pathFileSet = fileSet;
			loopCheckPath = markedPath;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Check <see cref="Item"/> for <see cref="lmjtj"/> match.
		/// </summary>
		/// <param name="triggerMap">Empty array.</param>
		/// <param name="matchMode">Match modes to trigger.</param>
		/// <returns><b>True</b> if <see cref="Item"/> match for
		/// the <see cref="lmjtj"/> and optionally, store the trigger map information.</returns>
		public bool wmjfj(char[] triggerMap, FileSetMatchMode matchMode)
		{
			// Matching uses the item's full path, not the optimized cjcbm path.
			return pathFileSet.fpuyv(pathItem.Path, triggerMap, matchMode);
		}
		/// <summary>
		/// Replaces the <see cref="Item"/> member with <em>item</em>. If <em>item</em> is a link
		/// and no marked path is set yet, the <see cref="bxoou"/> field is set to
		/// the item's path.
		/// </summary>
		/// <param name="item">Item used for updating.</param>
		public void ogdtm(FileSetItem item)
		{
			pathItem = item;
			if (item.IsLink)
			{
				// Only the first link met fixes the marked path. Later links keep the value that
				// is already set.
				if (loopCheckPath == null) loopCheckPath = item.Path;
			}
		}
		/// <summary>
		/// Updates the <see cref="bxoou"/> member by truncating trailing separators and
		/// appending the error terminating character unless it is already present,
		/// so to indicate error when part of the path matched.
		/// </summary>
		/// <param name="separators">Characters used to detect separators in the 
		/// <see cref="bxoou"/> path member.</param>
		public void kowak(char[] separators)
		{
			// Trailing separators are removed first so the terminator sits directly after the last
			// name. A terminator that is already present is not doubled, so repeated calls add at
			// most one. The marked path must not be null when this is called.
			var n = loopCheckPath.TrimEnd(separators);
			loopCheckPath = n;
			// The length test guards the index for an empty marked path.
			if ((loopCheckPath.Length > 0) && (loopCheckPath[loopCheckPath.Length - 1] == ErrorTerminator)) return;
			loopCheckPath = n + ErrorTerminator;
		}

		/// <summary>
		/// Checks the marked path <see cref="bxoou"/> for a repeated trailing part
		/// that indicates a loop in the directory tree.
		/// </summary>
		/// <param name="separators">Characters used to detect separators in the path.</param>
		/// <returns><b>True</b> if loop in directory tree was detected, <b>false</b> if there's no such indication.</returns>
		public bool hkphd(char[] separators)
		{
			// The path is split at the index that dtdya returns into a prefix and a tail. A loop
			// is reported only when the tail occurs twice more in the prefix, with the later
			// occurrence not at index 0. The text from the last occurrence to the end of the
			// prefix must also equal the text between the two occurrences. In other words, the
			// same stretch of path has repeated back to back.
			int x = lvfcm.dtdya(loopCheckPath, separators);
			if (x > 0)
			{
				string xs = loopCheckPath.Substring(x);
				string x2 = loopCheckPath.Substring(0, x);
				int x3 = x2.LastIndexOf(xs, StringComparison.Ordinal);
				if (x3 > 0)
				{
					string y = x2.Substring(x3);
					string y2 = x2.Substring(0, x3);
					int y3 = y2.LastIndexOf(xs, StringComparison.Ordinal);
					if (y3 >= 0)
					{
						string yp = y2.Substring(y3);
						if (y == yp) return true;
						return false;
					}
				}
			}
			return false;
		}
		#endregion

		#region Utilities
		/// <summary>
		/// Returns a string that represents the underlying path <see cref="FileSetItem"/> object.
		/// </summary>
		/// <returns>The path of <see cref="Item"/>.</returns>
		public override string ToString()
		{
			return pathItem.Path;
		}

		#endregion

		#region Private fields
		private zipto pathFileSet;
		private FileSetItem pathItem;
		private string optimizedPath;
		private string loopCheckPath;
		#endregion
	}
}
