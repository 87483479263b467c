namespace Rebex.IO
{
    /// <summary>
    /// Specifies date and times of the file/directory.
    /// </summary>
    /// <remarks>
    /// This enumeration has a <see cref="T:System.FlagsAttribute" /> attribute that allows a bitwise
    /// combination of its member values.
    /// </remarks>
    [System.Flags]
    public enum ItemDateTimes
    {
        /// <summary>No date and time.</summary>
        None = 0,

        /// <summary>Item creation date and time.</summary>
        CreationTime = 1,

        /// <summary>Item last write date and time.</summary>
        LastWriteTime = 2,

        /// <summary>Item last access date and time.</summary>
        LastAccessTime = 4,

        /// <summary>All three date and times.</summary>
        All = LastAccessTime | LastWriteTime | CreationTime, // 0x00000007
    }
}
