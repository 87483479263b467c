/*
 * Looks up nodes by NodePathData, one or many at a time, optionally by type, where TNode must be a
 * class implementing rtduw. It also tests existence and validity and returns the root.
 */
using System.Collections.Generic;

namespace bbttu;

interface INodeResolver
{
    IEnumerable<rtduw> GetNodes(IEnumerable<NodePathData> paths);
    IEnumerable<TNode> GetNodesOfType<TNode>(IEnumerable<NodePathData> paths) where TNode : class, rtduw;
    rtduw GetNode(NodePathData path);
    TNode GetNodeOfType<TNode>(NodePathData path) where TNode : class, rtduw;
    bool Exists(NodePathData path);
    bool IsValid(rtduw node);
    IDirectoryNode GetRoot();
}
