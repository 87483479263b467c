/*
 * Checks a path against a traversal mode and throws ArgumentException, tagged with paramName, when
 * they conflict. Null and empty paths pass. A wildcard found before the index from lvfcm.dtdya is
 * rejected. For the MatchFiles modes, a path ending in a separator, a lone ".", a lone "..", or
 * "." or ".." directly after a separator is ambiguous.
 */
using System;

namespace bbttu
{
	internal static class PathValidator
	{
		public static void CheckPath(string path, Rebex.IO.TraversalMode mode, string paramName)
		{
			CheckPathCore(path, mode, cpvbk.zrgcz, paramName);
		}

		public static void CheckPath(string path, Rebex.IO.TraversalMode mode, char[] separators, string paramName)
		{
			CheckPathCore(path, mode, separators, paramName);
		}

		private static void CheckPathCore(string path, Rebex.IO.TraversalMode mode, char[] separators, string paramName)
		{
			if (string.IsNullOrEmpty(path))
				return;

			int wildcardIndex = path.IndexOfAny(cpvbk.brkef);
			if (wildcardIndex >= 0)
			{
				int separatorIndex = lvfcm.dtdya(path, separators);
				// A path with no wildcards skips this test; the comparison uses the index from
				// lvfcm.dtdya for the given separators.
				if (wildcardIndex < separatorIndex)
				{
					throw new ArgumentException("Illegal use of wildcards in path.", paramName);
				}
			}

			if (mode == Rebex.IO.TraversalMode.MatchFilesDeep || mode == Rebex.IO.TraversalMode.MatchFilesShallow)
			{
				bool ambiguous = false;
				int index = path.Length - 1;
				if (Contains<char>(separators, path[index]))
				{
					ambiguous = true;
				}
				if (!ambiguous && path[index] == '.')
				{
					index--;
					// Worked example with '/' as separator: for "a/..", length 4 takes the default
					// case, path[2] is '.', so path[1] == '/' makes it ambiguous. For "a..",
					// path[0] is 'a', so it passes.
					switch (path.Length)
					{
					case 1:
						ambiguous = true;
						break;
					case 2:
						if (path[index] == '.' || Contains<char>(separators, path[index]))
						{
							ambiguous = true;
						}
						break;
					default:
						if (Contains<char>(separators, path[index]))
						{
							ambiguous = true;
						}
						else if (path[index] == '.')
						{
							ambiguous = Contains<char>(separators, path[index - 1]);
						}
						break;
					}
				}

				if (ambiguous)
				{
					throw new ArgumentException("Ambiguous usage of path and mode.", paramName);
				}
			}
		}

		private static bool Contains<T>(T[] array, T value)
		{
			return Array.IndexOf<T>(array, value) >= 0;
		}
	}
}
