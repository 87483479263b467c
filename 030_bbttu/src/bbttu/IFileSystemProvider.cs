/*
 * File system contract that combines lookup through INodeResolver, error callbacks through
 * INodeErrorHandler, disposal and wmeav. It adds create, copy, move, delete, content, attribute,
 * time and child listing operations. Each mutating operation returns an rtduw, path forms take
 * NodePathData where node forms take rtduw, and GetPath maps a node back to its NodePathData.
 */
using System;
using Rebex.IO.FileSystem;
using System.Collections.Generic;

namespace bbttu;

/// <summary>
/// Most operations come in two forms: one takes a node (rtduw) and one takes a path (NodePathData).
/// </summary>
interface IFileSystemProvider : wmeav, INodeErrorHandler, System.IDisposable, INodeResolver
{
    string Name { get; }
    lkksq Capabilities { get; }
    object Tag { get; set; }
    /// <summary>
    /// Directory names are passed as rtduw, but file names in CreateFile and CreateFileAtPath are
    /// passed as string.
    /// </summary>
    rtduw CreateDirectory(rtduw parent, rtduw name);
    rtduw CreateDirectoryAtPath(NodePathData parent, rtduw name);
    rtduw CreateFile(rtduw parent, string name);
    rtduw CreateFileAtPath(NodePathData parent, string name);
    rtduw Copy(rtduw source, rtduw target);
    rtduw CopyToPath(rtduw source, NodePathData target);
    rtduw CopyFromPath(NodePathData source, rtduw target);
    rtduw Move(rtduw source, rtduw target);
    /// <summary>
    /// MovePaths takes paths on both sides, while MoveFromPath and MoveToPath put a path on one
    /// side and a node on the other.
    /// </summary>
    rtduw MovePaths(NodePathData source, NodePathData target);
    rtduw MoveFromPath(NodePathData source, rtduw target);
    rtduw MoveToPath(rtduw source, NodePathData target);
    rtduw Delete(rtduw node);
    rtduw DeleteAtPath(NodePathData path);
    NodeContent GetContentAtPath(NodePathData path, NodeContentParameters parameters);
    NodeContent GetContent(rtduw node, NodeContentParameters parameters);
    rtduw SetContentAtPath(NodePathData path, NodeContent content);
    rtduw SetContent(rtduw node, NodeContent content);
    rtduw SetAttributes(rtduw node, NodeAttributes attributes);
    rtduw SetAttributesAtPath(NodePathData path, NodeAttributes attributes);
    long GetLength(rtduw node);
    long GetLengthAtPath(NodePathData path);
    NodeAttributes GetAttributes(rtduw node);
    NodeAttributes GetAttributesAtPath(NodePathData path);
    NodeTimeInfo GetTimeInfo(rtduw node);
    NodeTimeInfo GetTimeInfoAtPath(NodePathData path);
    rtduw SetTimeInfo(rtduw node, NodeTimeInfo timeInfo); 
    rtduw SetTimeInfoAtPath(NodePathData path, NodeTimeInfo timeInfo);
    /// <summary>
    /// TNode must be a class implementing rtduw; ctype defaults to NodeType.All when omitted.
    /// </summary>
    IEnumerable<TNode> GetChildren<TNode>(rtduw node, NodeType ctype = NodeType.All) where TNode : class, rtduw;
    IEnumerable<TNode> GetChildrenAtPath<TNode>(NodePathData path, NodeType ctype = NodeType.All) where TNode : class, rtduw;
    NodePathData GetPath(rtduw node);
}
