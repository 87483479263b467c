namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Allows to specify what type of nodes should be handled by the select the operation - all, directories only or files only.
    /// </summary>
    /// <remarks>
    /// This enumeration has a <see cref="T:System.FlagsAttribute" /> attribute that allows a bitwise combination
    /// of its member values.
    /// </remarks>
    [System.Flags]
    public enum NodeType
    {
        /// <summary>The named type.</summary>
        None = 0,

        /// <summary>The named type.</summary>
        File = 2,

        /// <summary>The named type.</summary>
        Directory = 4,

        /// <summary>The named type.</summary>
        Link = 8,

        /// <summary>The named type.</summary>
        All = -1, // 0xFFFFFFFF
    }
}
