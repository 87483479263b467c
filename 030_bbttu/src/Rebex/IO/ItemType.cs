namespace Rebex.IO
{
    /// <summary>Specifies the type of a file system item.</summary>
    internal enum ItemType
    {
        /// <summary>Specifies a file.</summary>
        File,

        /// <summary>Specifies a directory.</summary>
        Directory,

        /// <summary>Specifies a file/directory in path represents a device.</summary>
        Device,

        /// <summary>Specifies a file/directory that is offline.</summary>
        Offline,
    }
}
