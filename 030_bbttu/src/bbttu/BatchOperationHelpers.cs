using System;
using Rebex.IO;

namespace bbttu
{
	/// <summary>
	/// Provides helper methods for batch operation steps and path processing.
	/// </summary>
	internal static class BatchOperationHelpers
	{
		/// <summary>
		/// Converts <see cref="qqape"/> to <see cref="TraversingState"/>.
		/// </summary>
		/// <param name="step">An argument to convert.</param>
		/// <returns>The argument converted into <see cref="TraversingState"/>.</returns>
		public static TraversingState axujb(qqape step)
		{
			switch (step)
			{
				case qqape.asnfh:
					// asnfh maps to the enum's zero value in all three converters.
					return default(TraversingState);
				case qqape.glqru:
					return TraversingState.HierarchyRetrieving;
				case qqape.wmilk:
					return TraversingState.HierarchyRetrieved;
				case qqape.zjqgw:
					return TraversingState.DirectoryRetrieving;
				case qqape.oyoze:
					return TraversingState.DirectoryRetrieved;
				default:
					// Each converter accepts a different subset of steps, and any step outside
					// that subset throws. gnehd becomes FileDeleting here but FileTransferring in
					// eqroh.
					throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
			}
		}

		/// <summary>
		/// Converts <see cref="qqape"/> to <see cref="DeleteProgressState"/>.
		/// </summary>
		/// <param name="step">An argument to convert.</param>
		/// <returns>The argument converted into <see cref="DeleteProgressState"/>.</returns>
		public static DeleteProgressState sbbgp(qqape step)
		{
			switch (step)
			{
				case qqape.asnfh:
					return default(DeleteProgressState);
				case qqape.gnehd:
					return DeleteProgressState.FileDeleting;
				case qqape.shlwq:
					return DeleteProgressState.DirectoryDeleted;
				case qqape.milxf:
					return DeleteProgressState.DirectoryProcessing;
				case qqape.lyyao:
					return DeleteProgressState.FileDeleted;
				case qqape.qkvbu:
					return DeleteProgressState.DeleteCompleted;
				default:
					throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
			}
		}

		/// <summary>
		/// Converts <see cref="qqape"/> to <see cref="TransferProgressState"/>.
		/// </summary>
		/// <param name="step">An argument to convert.</param>
		/// <returns>The argument converted into <see cref="TransferProgressState"/>.</returns>
		public static TransferProgressState eqroh(qqape step)
		{
			switch (step)
			{
				case qqape.asnfh:
					return default(TransferProgressState);
				case qqape.gnehd:
					return TransferProgressState.FileTransferring;
				case qqape.twxpw:
					return TransferProgressState.DataBlockProcessed;
				case qqape.cdqlv:
					return TransferProgressState.FileTransferred;
				case qqape.milxf:
					return TransferProgressState.DirectoryProcessing;
				case qqape.qkvbu:
					return TransferProgressState.TransferCompleted;
				default:
					throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
			}
		}

		/// <summary>
		/// Replaces all occurrences of a specified string in the surrent instance with the
		/// specified string, recursively.
		/// </summary>
		/// <param name="value">The string to process.</param>
		/// <param name="oldValue">The string to be replaced.</param>
		/// <param name="newValue">The replacement string.</param>
		/// <returns>The processed string.</returns>
		public static string morxu(string value, string oldValue, string newValue)
		{
			string t = value.Replace(oldValue, newValue);
			// Replacement is repeated until a pass leaves the length unchanged, so runs that
			// collapse into new matches are handled too. Example: ("a///b", "//", "/") gives
			// "a//b" on the first pass and "a/b" on the second.
			while (t.Length != value.Length)
			{
				value = t;
				t = value.Replace(oldValue, newValue);
			}

			return value;
		}

		public static bool brzpt(string value, params char[] chars)
		{
			if (value.Length == 0) return false;
			return jybwp(value, 0, chars);
		}

		public static bool nimco(string value, params char[] chars)
		{
			if (value.Length == 0) return false;
			return jybwp(value, value.Length - 1, chars);
		}

		public static bool jybwp(string value, int index, params char[] chars)
		{
			// No bounds check is made here, so index must lie inside value. The two wrappers above
			// guarantee this by rejecting the empty string first.
			return Array.IndexOf(chars, value[index]) >= 0;
		}

		public static string mivra(string path, char[] separators, bool skipDriveExpansion, out bool endsWithSeparator, out bool endsWithDots)
		{
			// The first separator is the canonical one and all others are rewritten to it, so
			// separators must hold at least one element.
			char c = separators[0];
			for (int i = 1; i < separators.Length; i++) path = path.Replace(separators[i], c);

			if (!skipDriveExpansion)
			{
				// Expand local drive ("c:" to "c:/")
				if (path.Length > 1 && Char.IsLetter(path[0]) && path[1] == cpvbk.jmhbd)
				{
					if (path.Length == 2)
					{
						path = crzdl.ylscm(path);
					}
					else if (path[2] != c)
					{
						path = System.IO.Path.Combine(crzdl.ylscm(path.Substring(0, 2)), path.Remove(0, 2));
					}
				}
			}

			// The path must be non-empty here, because its last character is indexed.
			endsWithSeparator = path[path.Length - 1] == c;
			string ct = path.Trim(c);
			// The separator is trimmed from both ends before the check. Examples with "/": "." and
			// "/../" give true, "a/.." gives true, and "a/b.." gives false.
			switch (ct.Length)
			{
				case 0:
					endsWithDots = false;
					break;
				case 1:
					endsWithDots = ct[0] == '.';
					break;
				case 2:
					endsWithDots = ct.Equals("..", StringComparison.Ordinal);
					break;
				default:
					endsWithDots = ct.EndsWith(c + ".", StringComparison.Ordinal) ||
						 ct.EndsWith(c + "..", StringComparison.Ordinal);
					break;
			}
			return path;
		}

		public static bool csofj(string path, char[] separators)
		{
			bool ignoredPrependedHeadSlash;
			bool ignoredTailingSlash;
			// The result is true when the path ends with a separator, or when its last name is "."
			// or "..".
			mivra(path, separators, false, out ignoredPrependedHeadSlash, out ignoredTailingSlash);
			return ignoredPrependedHeadSlash | ignoredTailingSlash;
		}

		public static bool gqlnv(string path, char[] separators)
		{
			// The result is true only when a brkef character appears before the index that dtdya
			// returns.
			int i = path.IndexOfAny(cpvbk.brkef);
			if (i >= 0)
			{
				int x = lvfcm.dtdya(path, separators);
				if (i < x) return true;
			}

			return false;
		}
	}
}
