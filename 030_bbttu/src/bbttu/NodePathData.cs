/*
 * Represents an absolute node path as a value object built from a string. The constructor rejects
 * null, turns an empty string into the empty path, and otherwise adds a trailing slash, requires
 * PathHelper to accept the result as absolute, and stores it as NormalizedPath. Name, Extension,
 * Parent, Drive and Parts are computed from NormalizedPath on every access rather than stored.
 * Equality and hashing compare NormalizedPath with ordinal ignore-case rules. Derived paths are
 * built as strings and cast back to NodePathData, so they go through the same validation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rebex;
using Rebex.IO.FileSystem;

namespace bbttu;

internal sealed class NodePathData : IEquatable<NodePathData>, IEnumerable<string>, IEnumerable
{
	/// <summary>
	/// The Comparer property exposes this comparer; unlike the instance Equals(NodePathData), it
	/// also requires both objects to have the same runtime type.
	/// </summary>
	private sealed class PathComparer : IEqualityComparer<NodePathData>
	{
		public bool Equals(NodePathData firstPath, NodePathData secondPath)
		{
			NodePathData obj = firstPath;
			NodePathData obj2 = secondPath;
			object obj3 = obj;
			object obj4 = obj2;
			if (obj3 != obj4)
			{
				if ((object)obj != null)
				{
					if ((object)obj2 != null)
					{
						if (obj.GetType() == obj2.GetType())
						{
							return string.Equals(obj.NormalizedPath, obj2.NormalizedPath, StringComparison.OrdinalIgnoreCase);
						}
						return false;
					}
					return false;
				}
				return false;
			}
			return true;
		}

		public int GetHashCode(NodePathData obj)
		{
			// A null NormalizedPath hashes to 0 here instead of being passed to StringComparer.
			if (obj.NormalizedPath != null)
			{
				return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.NormalizedPath);
			}
			return 0;
		}
	}

	public const char DirectorySeparator = '/';

	public const char VolumeSeparator = ':';

	public const char ExtensionSeparator = '.';

	private const int SingleItemCount = 1;

	private const int SeparatorLength = 1;

	private const string CannotAddExtensionToRootMessage = "Could not add extension to the root path.";

	public const string InvalidPathMessagePrefix = "Invalid Path - ";

	public static readonly char[] ReservedChars = PathHelper.InvalidNodeChars;

	private readonly Func<IEnumerable<string>> partsProvider;

	private readonly bool isRoot;

	private readonly string originalPath;

	private readonly string absolutePath;

	private readonly NodePath nodePath;

	private static readonly IEqualityComparer<NodePathData> comparer = new PathComparer();

	public static NodePathData Empty = new NodePathData(string.Empty);

	public string Name
	{
		get
		{
			if (IsEmpty)
			{
				return string.Empty;
			}
			if (IsRoot)
			{
				return "/";
			}
			string text = NormalizedPath.GetNodeName();
			// A node name equal to this marker, compared ignoring case, is reported as an empty
			// name.
			if (text.Equals("*______EOF______*", StringComparison.OrdinalIgnoreCase))
			{
				return string.Empty;
			}
			return text;
		}
	}

	public string NameWithoutExtension
	{
		get
		{
			if (IsEmpty)
			{
				return string.Empty;
			}
			if (IsRoot)
			{
				return "/";
			}
			string text = NormalizedPath.GetNameWithoutExtension();
			if (text.Equals("*______EOF______*", StringComparison.OrdinalIgnoreCase))
			{
				return string.Empty;
			}
			return text;
		}
	}

	public NodePathData DriveRoot
	{
		get
		{
			if (!IsEmpty)
			{
				// The drive text gets a colon and then a trailing slash before it is cast back
				// into a path.
				return (NodePathData)(Drive + ":").EnsureTrailingSlash();
			}
			return Empty;
		}
	}

	public bool HasExtension => !string.IsNullOrEmpty(Extension);

	/// <summary>
	/// The provider runs on each access, so each enumeration of Parts splits the path again.
	/// </summary>
	public IEnumerable<string> Parts => partsProvider();

	public NodePathData Parent
	{
		get
		{
			if (!IsEmpty)
			{
				// A root path has no parent, so it yields Empty like the empty path does.
				return (!NormalizedPath.IsRootPath()) ? ((NodePathData)NormalizedPath.GetParentPath()) : Empty;
			}
			return Empty;
		}
	}

	public string Extension
	{
		get
		{
			if (!IsEmpty)
			{
				return NormalizedPath.GetExtension();
			}
			return string.Empty;
		}
	}

	public static IEqualityComparer<NodePathData> Comparer => comparer;

	public bool IsEmpty { get; private set; }

	public string NormalizedPath { get; set; }

	public string Drive
	{
		get
		{
			if (!IsEmpty)
			{
				return NormalizedPath.GetRoot();
			}
			return string.Empty;
		}
	}

	public bool IsRoot => isRoot;

	public string AbsolutePath => absolutePath;

	public string OriginalPath => originalPath;

	public string this[int index] => Parts.ElementAt(index);

	public NodePathData(string stringPath)
	{
		if (stringPath == null)
		{
			throw new ArgumentNullException("stringPath");
		}
		// The part enumerator is set before the empty-string check, so even the empty path has a
		// provider, and that provider yields nothing.
		partsProvider = EnumerateParts;
		partsProvider = otjxd.wwsbz(partsProvider);
		if (stringPath.Equals(string.Empty))
		{
			// For the empty path, originalPath and nodePath are never assigned and stay null, so
			// OriginalPath, ToString and ToNodePath return null.
			IsEmpty = true;
			NormalizedPath = string.Empty;
			absolutePath = string.Empty;
			return;
		}
		string text = stringPath.EnsureTrailingSlash();
		if (!PathHelper.IsAbsolutePath(text))
		{
			throw new NodePathException("Invalid Path - " + stringPath + ".");
		}
		originalPath = stringPath;
		isRoot = text.IsRootPath();
		NormalizedPath = text;
		// GetAbsolutePath reads originalPath while it still holds the caller's string, because
		// originalPath is only replaced further down.
		absolutePath = GetAbsolutePath();
		// The absolute form keeps the caller's trailing-slash choice: it loses the slash when the
		// input had none, except for root, which always keeps it.
		absolutePath = ((!originalPath.EndsWithSlash() && !isRoot) ? absolutePath.TrimTrailingSlash() : absolutePath.EnsureTrailingSlash());
		if (!isRoot)
		{
			originalPath = text;
		}
		// NodePath is built last because it receives this fully initialized instance.
		nodePath = new NodePath(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public IEnumerator<string> GetEnumerator()
	{
		return Parts.GetEnumerator();
	}

	public bool Equals(NodePathData other)
	{
		return (other != null && other.NormalizedPath.Equals(NormalizedPath, StringComparison.OrdinalIgnoreCase)) ? true : false;
	}

	public int GetPartCount()
	{
		if (!IsEmpty)
		{
			// Count walks the whole lazy Parts sequence each time it is called.
			return Enumerable.Count(Parts);
		}
		return 0;
	}

	public NodePathData GetSubPath(int subPathIndex)
	{
		if (IsEmpty && subPathIndex == 0)
		{
			return this;
		}
		// Valid indexes run from 0 to count minus 1. For an empty path the count is 0, so any
		// index other than 0 throws.
		int num = GetPartCount() - 1;
		if (subPathIndex < 0 || subPathIndex > num)
		{
			throw new ArgumentOutOfRangeException("subPathIndex");
		}
		// With three parts a, b and c, index 1 combines a and b, and index 2 returns this instance
		// unchanged.
		if (subPathIndex == num)
		{
			return this;
		}
		return (NodePathData)PathHelper.Combine(Enumerable.Take(Parts, subPathIndex + 1).ToArray());
	}

	public override bool Equals(object obj)
	{
		if (obj != null)
		{
			if ((object)this != obj)
			{
				// The type check comes before the typed Equals, so equal text alone is not enough
				// here.
				return obj.GetType() == GetType() && Equals((NodePathData)obj);
			}
			return true;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return StringComparer.OrdinalIgnoreCase.GetHashCode(NormalizedPath);
	}

	public NodePathData Combine(string pathPart)
	{
		if (!IsEmpty)
		{
			if (string.IsNullOrEmpty(pathPart))
			{
				throw new ArgumentException("pathPart");
			}
			return (NodePathData)PathHelper.Combine(new string[2] { NormalizedPath, pathPart });
		}
		return this;
	}

	public NodePathData AddExtension(string extension)
	{
		if (!IsEmpty)
		{
			if (!IsRoot)
			{
				if (string.IsNullOrEmpty(extension))
				{
					throw new ArgumentException("extension");
				}
				string text = extension;
				// A leading dot is added when missing, so "txt" and ".txt" give the same result.
				if (text[0] != '.')
				{
					text = "." + text;
				}
				string text2 = NormalizedPath.TrimTrailingSlash();
				// A single dot already at the end of the name is dropped so the dots do not
				// double: "/dir/file." plus "txt" becomes "/dir/file.txt".
				if (text2.Last() == '.')
				{
					text2 = text2.Substring(0, text2.Length - 1);
				}
				return (text2 + text);
			}
			throw new NodePathException("Could not add extension to the root path.");
		}
		return this;
	}

	public NodePathData ChangeExtension(string extension)
	{
		// An empty extension still throws from AddExtension, even after the old extension has been
		// removed.
		return RemoveExtension().AddExtension(extension);
	}

	public NodePathData RemoveExtension()
	{
		if (HasExtension && !NormalizedPath.IsRootPath())
		{
			// The parent path with a trailing slash is joined to the bare name, and the result is
			// sent through Combine again.
			return (NodePathData)PathHelper.Combine(new string[1] { NormalizedPath.GetParentPath().EnsureTrailingSlash() + NormalizedPath.GetNameWithoutExtension() });
		}
		return this;
	}

	public string GetAbsolutePath()
	{
		if (IsEmpty)
		{
			return string.Empty;
		}
		// The result always starts with a slash, because originalPath is rewritten as a relative
		// path and then prefixed with "/".
		return "/" + originalPath.ToRelativePath();
	}

	public bool StartsWith(NodePathData otherPath)
	{
		if (otherPath == null)
		{
			throw new ArgumentNullException("otherPath");
		}
		if (otherPath.IsEmpty)
		{
			// An empty prefix matches only an empty path, and a non-empty prefix never matches an
			// empty path.
			return IsEmpty;
		}
		if (!IsEmpty)
		{
			// This is a plain ignore-case text-prefix test, not a test that goes part by part.
			return NormalizedPath.StartsWith(otherPath.NormalizedPath, StringComparison.OrdinalIgnoreCase);
		}
		return false;
	}

	public static bool operator ==(NodePathData left, NodePathData right)
	{
		// object.Equals handles null on either side before it calls the overridden Equals.
		return object.Equals(left, right);
	}

	public static bool operator !=(NodePathData left, NodePathData right)
	{
		return !object.Equals(left, right);
	}

	public override string ToString()
	{
		return OriginalPath;
	}

	public static explicit operator string(NodePathData path)
	{
		return path.OriginalPath;
	}

	public static implicit operator NodePathData(string path)
	{
		return new NodePathData(path);
	}

	public static NodePathData FromParts(params string[] parts)
	{
		return (NodePathData)PathHelper.Combine(parts);
	}

	public static NodePathData CreateFrom(NodePathData basePath, params string[] parts)
	{
		// This overload joins from the base path's OriginalPath with Combine, while
		// CreateFromString passes a raw string to CombineAbsolute.
		return (NodePathData)PathHelper.Combine(oehsz.cnbgc(parts, basePath.OriginalPath).ToArray());
	}

	public static NodePathData CreateFromString(string basePath, params string[] parts)
	{
		return (NodePathData)PathHelper.CombineAbsolute(oehsz.cnbgc(parts, basePath).ToArray());
	}

	public NodePath ToNodePath()
	{
		return nodePath;
	}

	public static bool IsNullOrEmpty(NodePathData path)
	{
		// The == operator is used here, so a null path returns true without dereferencing it.
		if (!(path == null))
		{
			return path.IsEmpty;
		}
		return true;
	}

	private IEnumerable<string> EnumerateParts()
	{
		if (IsEmpty)
		{
			yield break;
		}
		string[] array = PathHelper.SplitPath(NormalizedPath).ToArray();
		// When splitting produces no segments, the whole normalized path becomes the only part.
		if (!array.Any())
		{
			yield return NormalizedPath;
			yield break;
		}
		// The node name is added after the split segments, so it is always the last part.
		IEnumerable<string> enumerable = array.Concat(new string[1] { NormalizedPath.GetNodeName() });
		foreach (string part in enumerable)
		{
			yield return part;
		}
	}
}
