namespace bbttu;

/// <summary>
/// Each handler gets the caller's name, the directory and the error, and returns a node of the
/// matching kind.
/// </summary>
interface INodeErrorHandler
{
    vxzhb HandleNodeError(string callerName, IDirectoryNode path, ahmzz ex);

    ofwps HandleFileError(string callerName, IDirectoryNode path, ahmzz ex);

    IDirectoryNode HandleDirectoryError(string callerName, IDirectoryNode path, ahmzz ex);
}
