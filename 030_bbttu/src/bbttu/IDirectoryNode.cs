using System.Collections.Generic;

namespace bbttu;

/// <summary>
/// Represents node as collection of nodes
/// </summary>
interface IDirectoryNode : rtduw, IEnumerable<rtduw>
{
    /// <summary>Get the subdirectory nodes</summary>
    IEnumerable<IDirectoryNode> GetSubdirectories();

    /// <summary>Get the file nodes</summary>
    IEnumerable<ofwps> GetFiles();

    /// <summary>Get the subnode of this directory with the specified name</summary>
    rtduw GetChild(rtduw name);

    /// <summary>
    /// Returns the provider whose operations act on this directory and its children.
    /// </summary>
    IFileSystemProvider GetFileSystem();
}
