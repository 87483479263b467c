namespace Rebex.IO.FileSystem
{
    /// <summary>
    /// Represents the allowed content access for the node – read-only, write-only or all.
    /// </summary>
    /// <remarks>
    /// This enumeration has a <see cref="T:System.FlagsAttribute" /> attribute that allows a bitwise combination
    /// of its member values.
    /// </remarks>
    [System.Flags]
    public enum NodeContentAccess
    {
        /// <summary>The content is read-only.</summary>
        Read = 1,

        /// <summary>The content is write-only.</summary>
        Write = 2,

        /// <summary>The content is read-write.</summary>
        ReadWrite = Write | Read, // 0x00000003
    }
}
