using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using bbttu;
using JetBrains.Annotations;

namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Represents a file system path (absolute or relative) and provides methods for working with <see
    /// href="https://en.wikipedia.org/wiki/Path_(computing)">hierarchical directory system paths</see> on
    /// different file systems.
    /// </summary>
    /// <remarks>
    ///     <para>It provides the following benefits:</para>
    ///     <list type="bullet">
    ///         <listheader>
    ///             <description>It encapsulates a user-visible path representation.</description>
    ///         </listheader>
    ///         <item>
    ///             <description>Provides more specific type expression for method arguments, return types and
    ///             variables.</description>
    ///         </item>
    ///         <item>
    ///             <description>An instance of <see cref="NodePath"/> can be tested for nullity without throwing
    ///             an exception.</description>
    ///         </item>
    ///         <item>
    ///             <description>An instance of <see cref="NodePath"/> can be tested for emptiness with <see
    ///             cref="NodePath.IsEmpty"/> property.</description>
    ///         </item>
    ///         <item>
    ///             <description><see cref="NodePath"/> provides convenient methods for manipulating with file
    ///             system path instances.</description>
    ///         </item>
    ///         <item>
    ///             <description>Provides implicit conversion from and explicit conversion to string
    ///             representation.</description>
    ///         </item>
    ///     </list>
    /// </remarks>
    /// <seealso cref="NodePath.Empty"/>
    /// <seealso cref="NodePath.IsEmpty"/>
    /// <seealso cref="NodePath.Combine"/>
    public sealed class NodePath : IEnumerable<string>, IEquatable<NodePath>
    {
        /// <summary>
        ///     <para>The string that is used to separate the file system items in path.<br/></para>
        ///     <para><powershell>NodePath.DirectorySeparator</powershell></para>
        /// </summary>
        /// <remarks>
        ///     <para>Rebex TFS implementations use forward slashes (/) in paths, which means that you should always use a
        ///     forward slash (/) in a path, for example "pub/example/readme.txt".</para>
        /// </remarks>
        public const char DirectorySeparator = '/';

        /// <summary>
        ///     <para>The name of a root directory without Volume and Unit<br/></para>
        ///     <para><powershell>NodePath.RootDirectoryName</powershell></para>
        /// </summary>
        public const string RootDirectoryName = @"/";

        private const string PathRootName = "placeholder";

        /// <summary>   The invalid file name chars. </summary>
        [NotNull]
        private static readonly char[] invalidFileNameChars = NodePathData.ReservedChars;

        /// <summary>   Represents an empty path. </summary>
        /// <remarks>
        ///     <para>A path is empty if it does not contain any parts.</para>
        /// </remarks>
        public static readonly NodePath Empty = new NodePath(string.Empty);


        private static readonly IEqualityComparer<NodePath> pathComparer = new PathEqualityComparer();

        /// <summary>   The parsed path data. </summary>
        [NotNull, ItemNotNull]
        private NodePathData pathData;

        /// <summary>    Initializes a new instance of <see cref="NodePath"/> using the specified path.</summary>
        /// <exception cref="ArgumentNullException">    Thrown when the <paramref name="stringPath"/> is <see
        ///                                             langword="null"/>. </exception>
        /// <exception cref="NodePathException">        Thrown when an error occurs. For example, if <paramref
        ///                                             name="stringPath"/> is not a valid path
        ///                                             or contains invalid characters. </exception>
        /// <param name="stringPath">   The absolute or relative path as a string. </param>
        public NodePath([NotNull, PathReference] string stringPath)
        {
            // A null string is rejected here rather than treated as empty, so implicit conversion
            // from a null string throws too.
            if (stringPath == null)
            {
                throw new ArgumentNullException(nameof(stringPath));
            }
            // Only the exact empty string skips parsing and becomes the empty path; any other
            // input, including whitespace, goes through validation and can throw
            // NodePathException.
            if (!stringPath.Equals(string.Empty))
            {
                ParsePath(stringPath);
            }
            else
            {
                // The empty path keeps a shared parsed value instead of parsing, so every empty
                // path reports IsEmpty as true and has a PathPartsCount of zero.
                PathData        =  NodePathData.Empty;
            }
        }

        /// <summary>   Initializes a new instance of the <see cref="NodePath"/> class. </summary>
        /// <param name="absolutePath"> The absolute path. </param>
        internal NodePath([NotNull] NodePathData absolutePath)
        {
            // This constructor skips parsing and validation entirely, so callers must pass already
            // parsed data; only null is checked.
            if (absolutePath == null)
            {
                throw new ArgumentNullException(nameof(absolutePath));
            }
            PathData = absolutePath;
        }

        /// <summary>
        ///     <para>Gets the file name of the path.<br/></para>
        ///     <para powershell="true">Eg. /pub/images/first.jpg ' this would return 'first.jpg'.</para>
        /// </summary>
        /// <value>The file name of the path.</value>
        [NotNull, PathReference]
        public string FileName => IsRootPath ? string.Empty : PathData.Name;

        /// <summary>   Gets the file name without extension. </summary>
        /// <value> A <see cref = "T:System.String" /> structure.</value>
        [NotNull, PathReference]
        public string FileNameWithoutExtension => IsRootPath ? string.Empty : PathData.NameWithoutExtension;

        /// <summary>
        ///     <para>Gets value indicating whether the path has an extension.<br/></para>
        /// </summary>
        ///   <value>true if this instance has extension; otherwise, false.
        /// </value>
        public bool HasExtension => PathData.HasExtension;

        /// <summary>
        /// The file name and the name without extension return an empty string for the root path,
        /// but this property reads the parsed data even for the root.
        /// </summary>
        [NotNull, PathReference]
        public string Extension => PathData.Extension;

        /// <summary>
        ///     <para>Gets a value indicating whether the path is empty.<br/></para>
        /// </summary>
        /// <returns>
        /// true if this instance is empty; otherwise, false.
        /// </returns>
        /// <remarks>
        ///     <para>A path is empty if and only if it's path parts sequence is empty.</para>
        /// </remarks>
        /// <seealso cref="NodePath.Empty"/>
        public bool IsEmpty => PathData.IsEmpty;

        /// <summary>   Gets the string representation of the path. </summary>
        [NotNull, PathReference]
        public string StringPath => PathData.AbsolutePath;

        /// <summary>   Gets a value indicating whether the path is the root path. </summary>
        public bool IsRootPath => PathData.IsRoot;

        /// <summary>
        ///     <para>Gets the parts of the file system directory path, that is, the list of named locations from its root
        ///     to its target.</para>
        ///     <para powershell="true">Eg. /pub/images ' Path 
        ///     has two parts - images inside pub.</para>
        /// </summary>
        /// <returns>A sequence of parts forming the file system directory path for the current instance of the <see cref="NodePath"/>
        /// class.</returns>
        /// <seealso cref="DirectorySeparator"/>
        [NotNull, ItemNotNull, PathReference]
        public IEnumerable<string> PathParts => PathData.Parts.Skip(1);

        /// <summary>   Gets the parent path of the path. </summary>
        /// <value> The full pathname of the parent file.</value>
        [NotNull]
        public NodePath ParentPath => new NodePath(PathData.Parent);
        
        /// <summary>
        ///     <para>Gets the sub-path element at the specified zero-based index.<br/></para>
        ///     <para>If you're using C# you can access individual path parts directly with
        ///     <powershell>NodePath[3]</powershell></para>
        /// </summary>
        /// <returns>
        ///     <para>The path element at the specified index.</para>
        /// </returns>
        /// <param name="index">The zero-based index of the path element to get.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the <paramref name="index"/> is out of range.</exception>
        /// <value> The <see cref = "T:System.String" />.</value>
        [NotNull]
        public string this[int index] => PathParts.ElementAt(index);


        /// <summary>   Gets path comparer. </summary>
        public static IEqualityComparer<NodePath> Comparer => pathComparer;

        /// <summary>
        ///     <para>Returns an array of invalid path name characters.</para>
        /// </summary>
        /// <returns>An array of <see
        /// cref="char"/> storing invalid characters.</returns>
        [NotNull]
        public static char[] GetInvalidFileNameChars() => invalidFileNameChars.ToArray();

        /// <summary>
        ///     <para>Gets a sum of number of file system items within the directory path, that is, how many parts
        ///     forms the path to directory.<br/></para>
        /// </summary>
        /// <returns>
        ///     <para>The count of directories inside path.</para>
        ///     <para>Might return 0.</para>
        /// </returns>
        /// <value>
        ///     <para>The total number of directories (parts) within the path or <see langword="0"/> if there are no
        ///     parts in path (i.e empty path).<br/></para>
        /// </value>
        /// <seealso cref="NodePath.PathParts"/>
        public int PathPartsCount => PathData.GetPartCount() != 0 ? PathData.GetPartCount() - 1 : 0;

        /// <summary>
        /// The form used for equality, hashing and StartsWith. The empty path maps to an empty
        /// string and the root to a single separator, so both compare consistently with other paths
        /// of the same kind.
        /// </summary>
        [NotNull, PathReference]
        private string NormalizedPath
        {
            get
            {
                // This check must come before the root check and the string helpers, which are
                // never given an empty path.
                if (IsEmpty)
                {
                    return string.Empty;
                }
                return IsRootPath ?
                    @"/" :
                    PathHelper.TrimLeadingSlash(PathHelper.EnsureTrailingSlash(StringPath));
            }
        }

        [NotNull, ItemNotNull]
        private NodePathData PathData
        {
            get => pathData;
            set => pathData = value;
        }

        #region IEnumerable<string> Members

        /// <summary>
        ///     <para>Gets the enumerator over each item of the file system path (from root to the target).</para>
        /// </summary>
        /// <remarks>
        ///     <para>If the path is empty (<see cref="NodePath.IsEmpty"/> is true), the enumeration is empty.</para>
        /// </remarks>
        [NotNull, ItemNotNull]
        public IEnumerator<string> GetEnumerator()
        {
            return PathParts.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        [NotNull, ItemCanBeNull]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>Determines whether the specified <see cref="NodePath"/> is equal to this instance.</summary>
        ///  <param name="other">The <see cref="NodePath"/> to compare with this instance.</param>
        /// <returns><see langword="true" /> if the specified <see cref="NodePath"/> is equal to this instance; otherwise, <see langword="false" />.</returns>
        public bool Equals(NodePath other)
        {
            // Comparison is ordinal and ignores case, so "/Pub/A.txt" equals "/pub/a.txt".
            // GetHashCode must agree with this rule for hashed collections to find equal paths.
            return !(other == null) && NormalizedPath.Equals(other.NormalizedPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        ///     <para>Returns a new <see cref="NodePath"/> object representing the path
        ///     from root to the directory at given <paramref name="subPathEndIndex"/> index within the path.<br/></para>
        /// </summary>
        /// <remarks>
        ///     <para>It allows to get a cut-off path.</para>
        /// </remarks>
        /// <param name="subPathEndIndex"> A <paramref name="subPathEndIndex"/> an zero based index limiting the path at some
        /// directory. The element at this end index is included in the returned path value.</param>
        /// <returns>Return a directory path part at given <paramref name="subPathEndIndex"/> index.</returns>
        /// <seealso cref="NodePath.PathParts"/>
        [NotNull]
        public NodePath GetSubPath(int subPathEndIndex)
        {
            // The parsed data holds the root as its first element (PathParts skips it), so a part
            // index is shifted by one. For /pub/images, index 0 becomes 1 and yields /pub.
            var idx = subPathEndIndex + 1;
            return new NodePath(PathData.GetSubPath(idx));
        }

        /// <summary>   Determines whether the specified System.Object, is equal to this instance. </summary>
        /// <param name="obj">  The System.Object to compare with this instance. </param>
        /// <returns>   true if the specified System.Object is equal to this instance; otherwise, false. </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Only exact NodePath instances compare equal; the class is sealed, so this type check
            // can only fail for other types.
            return obj.GetType() == GetType() && Equals((NodePath) obj);
        }

        /// <summary>
        ///     <para>Gets a new instance of <see cref="NodePath"/> with a <paramref name="pathPart"/>
        ///     appended to this <see cref="NodePath"/> instance.<br/></para>
        ///     <para powershell="true">For example:
        ///     var nodePath = NodePath("/pub/images/dotnet"); var newPath = nodePath.AddPathPart("file.png");
        ///     This will result in a new object, let's call it newPath, with the following string representation:
        ///     "/pub/images/dotnet/file.png" without changing the original object (nodePath):
        ///     "/pub/images/dotnet"</para>
        /// </summary>
        /// <remarks>
        ///     <para>The instance of the path this method was called on is not changed (<see cref="NodePath.StringPath"/>
        ///     remains unchanged).</para>
        /// </remarks>
        /// <param name="pathPart">    The path part to be appended. This must be path relative to the path instance this
        /// method is called on. </param>
        /// <returns>    A new instance of a <see cref="NodePath"/>.</returns>
        /// <seealso cref="NodePath.DirectorySeparator"/>
        [NotNull]
        public NodePath AddPathPart([NotNull] string pathPart)
        {
            // Each edit builds a new NodePath from new parsed data, so the instance it was called
            // on is never changed.
            return new NodePath(PathData.Combine(pathPart));
        }

        /// <summary>
        ///     <para>Gets a new instance of <see cref="NodePath"/> with a <paramref name="extension"/> appended to this
        ///     <see cref="NodePath"/> instance.</para>
        /// </summary>
        /// <param name="extension">    The extension to be appended. </param>
        /// <returns>    A new instance of a <see cref="NodePath"/>.</returns>
        public NodePath AddExtension([PathReference]string extension)
        {
            return new NodePath(PathData.AddExtension(extension));
        }

        /// <summary>   This function changes the current extension to the given extension. </summary>
        /// <param name="extension">    The extension. </param>
        /// <returns>   The given data converted to a NodePath. </returns>
        public NodePath ChangeExtension(string extension)
        {
            // The old extension is removed first, so the result carries one extension and not two.
            // For a.txt with "md" the result is whatever AddExtension makes of "a" and "md".
            return RemoveExtension().AddExtension(extension);
        }

        /// <summary>   Removes the extension. </summary>
        /// <returns>   The given data converted to a NodePath. </returns>
        public NodePath RemoveExtension()
        {
            // The root has no file name to cut, so it is returned as is rather than rebuilt.
            return IsRootPath ? this : new NodePath(PathData.RemoveExtension());
        }       

        
        /// <summary>
        ///     <para>Gets value indicating whether the path starts with the <paramref name="otherPath"/>.</para>
        /// </summary>
        /// <param name="otherPath">    The directory path to check. Must not be <see langword="null"/>.</param>
        /// <returns>
        ///     <para>true if this instance of the path represents a subpath of <paramref name="otherPath"/>; false if
        ///     the path and directory path do not correspond.</para>
        /// </returns>
        /// <exception cref="ArgumentNullException">    Thrown when the <paramref name="otherPath"/> is <see
        ///                                             langword="null"/>. </exception>
        /// <remarks>
        ///     <para>Empty path is considered as a subpath of other empty path only; an empty path and a
        ///     non-empty path never start with each other.</para>
        /// </remarks>
        public bool StartsWith([NotNull, PathReference] NodePath otherPath)
        {
            if (otherPath == null)
            {
                throw new ArgumentNullException(nameof(otherPath));
            }
            // Empty paths are handled apart because their normalized form is an empty string, and
            // every string starts with the empty string. Without this guard any path would start
            // with the empty path.
            if (IsEmpty || otherPath.IsEmpty)
            {
                return IsEmpty && otherPath.IsEmpty;
            }
            // Both normalized forms end with a separator, so the prefix ends at a separator
            // boundary and "/pub/images" does not start with "/pub/im".
            return NormalizedPath.StartsWith(otherPath.NormalizedPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>   Implements the equality comparison operator. </summary>
        /// <param name="left">     The left. </param>
        /// <param name="right">    The right. </param>
        /// <returns>   The result of the operation. </returns>
        public static bool operator ==(NodePath left, NodePath right)
        {
            // Equals(object, object) handles nulls and reference identity before calling the
            // override, so this operator never throws on null operands.
            return Equals(left, right);
        }

        /// <summary>   Implements the inequality comparison operator. </summary>
        /// <param name="left">     The left. </param>
        /// <param name="right">    The right. </param>
        /// <returns>   The result of the operation. </returns>
        public static bool operator !=(NodePath left, NodePath right)
        {
            return !Equals(left, right);
        }

        /// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        [NotNull]
        public override string ToString()
        {
            return StringPath;
        }

        [NotNull]
        public static explicit operator string([PathReference] NodePath path)
        {
            // A null path throws NullReferenceException here, unlike the implicit conversion in
            // the other direction, which throws ArgumentNullException.
            return path.StringPath;
        }

        [NotNull]
        public static implicit operator NodePath([NotNull, PathReference] string path)
        {
            return new NodePath(path);
        }

        /// <summary>
        ///     <para>Gets the combined paths in order of arguments.<br/></para>
        /// </summary>
        /// <param name="pathParts">    The path part strings to combine. </param>
        /// <returns>A <see cref="NodePath" /> object.</returns>
        [NotNull]
        public static NodePath Combine([NotNull, PathReference, ItemNotNull] params string[] pathParts)
        {
            // The combined result is cast to NodePath; if the helper returns a string, it goes
            // through the implicit conversion and is parsed and validated there.
            return (NodePath) PathHelper.Combine(pathParts);
        }

        /// <summary>   Determines whether the specified <paramref name="path"/> is null or empty. </summary>
        /// <param name="path"> The NodePath object. </param>
        /// <returns>
        ///     <para>true if the specified <paramref name="path"/> is null or empty; otherwise, false.</para>
        /// </returns>
        /// <seealso cref="NodePath.IsEmpty"/>
        public static bool IsNullOrEmpty(NodePath path)
        {
            return path == null || path.IsEmpty;
        }

        /// <summary>   Get hash code. </summary>
        /// <returns>   An int.</returns>
        public override int GetHashCode()
        {
            // Built on the same normalized form and case-insensitive rule as Equals, so paths
            // differing only in case hash alike; keep this in mind when changing the comparison rule.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(NormalizedPath);
        }

        [NotNull]
        internal NodePathData GetPathData()
        {
            return PathData;
        }

        /// <summary>
        /// Validation happens twice: a syntax check before parsing, then any NodePathException from
        /// parsing is turned into the same "Invalid Path" message. Callers see one error shape
        /// either way.
        /// </summary>
        private void ParsePath([PathReference] string path)
        {
            if (!PathHelper.IsRelativePath(path))
            {
                ThrowInvalidPath(path);
            }
            try
            {
                // Every parsed path is given the same fixed root name, which lets two parsed paths
                // share a root.
                PathData = NodePathData.CreateFromString(PathRootName, path);
            }
            catch (NodePathException)
            {
                ThrowInvalidPath(path);
            }
        }

        private static void ThrowInvalidPath(string path)
        {
            // Produces "Invalid Path - " followed by the input and a full stop, so "a|b" gives
            // "Invalid Path - a|b.".
            throw new NodePathException(lvfcm.rrtbw(@"{0}{1}.", "Invalid Path - ", path));
        }

        /// <summary>
        /// Holds the same rules as NodePath.Equals and GetHashCode, repeated here, so dictionaries
        /// and sets given Comparer agree with the == operator.
        /// </summary>
        private sealed class PathEqualityComparer : IEqualityComparer<NodePath>
        {
            #region IEqualityComparer<NodePath> Members

            public bool Equals(NodePath firstPath, NodePath secondPath)
            {
                if (ReferenceEquals(firstPath, secondPath))
                {
                    return true;
                }
                if (firstPath == null)
                {
                    return false;
                }
                if (secondPath == null)
                {
                    return false;
                }
                if (firstPath.GetType() != secondPath.GetType())
                {
                    return false;
                }
                return string.Equals(firstPath.NormalizedPath, secondPath.NormalizedPath, StringComparison.OrdinalIgnoreCase);
            }

            public int GetHashCode(NodePath obj)
            {
                // Throws if obj is null, since the normalized path is read without a check.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.NormalizedPath);
            }

            #endregion
        }
    }
}
