/*
 * Three error callbacks, each given the caller name, an IDirectoryNode and a FileSystemException.
 * They return an rtduw, an ofwps or an IDirectoryNode respectively.
 */
using Rebex.IO.FileSystem;

namespace bbttu;

interface INodeErrorHandler
{
    rtduw HandleNodeError(string callerName, IDirectoryNode path, FileSystemException ex);

    ofwps HandleFileError(string callerName, IDirectoryNode path, FileSystemException ex);

    IDirectoryNode HandleDirectoryError(string callerName, IDirectoryNode path, FileSystemException ex);
}
