using System.Collections.Generic;

namespace bbttu;

interface INodeResolver
{
    /// <summary>
    /// Resolves many paths at once; the typed forms filter on TNode.
    /// </summary>
    IEnumerable<rtduw> GetNodes(IEnumerable<eeseo> paths);
    IEnumerable<TNode> GetNodesOfType<TNode>(IEnumerable<eeseo> paths) where TNode : class, rtduw;
    rtduw GetNode(eeseo path);
    TNode GetNodeOfType<TNode>(eeseo path) where TNode : class, rtduw;
    /// <summary>
    /// Tests whether a path exists, where IsValid tests an existing node.
    /// </summary>
    bool Exists(eeseo path);
    bool IsValid(rtduw node);
    IDirectoryNode GetRoot();
}
