using System;
using Rebex.IO.FileSystem;
using System.Collections.Generic;

namespace bbttu;

/// <summary>
/// Most operations come in two forms: one takes a node (rtduw) and one takes a path (eeseo).
/// </summary>
interface IFileSystemProvider : wmeav, INodeErrorHandler, System.IDisposable, INodeResolver
{
    string Name { get; }
    lkksq Capabilities { get; }
    object Tag { get; set; }
    /// <summary>
    /// Node and path forms are paired, so a change to one needs the same change to its partner.
    /// </summary>
    rtduw CreateDirectory(rtduw parent, rtduw name);
    rtduw CreateDirectoryAtPath(eeseo parent, rtduw name);
    rtduw CreateFile(rtduw parent, string name);
    rtduw CreateFileAtPath(eeseo parent, string name);
    /// <summary>
    /// Copy and Move return a node for the result; use it rather than the source.
    /// </summary>
    rtduw Copy(rtduw source, rtduw target);
    rtduw CopyToPath(rtduw source, eeseo target);
    rtduw CopyFromPath(eeseo source, rtduw target);
    rtduw Move(rtduw source, rtduw target);
    rtduw MovePaths(eeseo source, eeseo target);
    rtduw MoveFromPath(eeseo source, rtduw target);
    rtduw MoveToPath(rtduw source, eeseo target);
    rtduw Delete(rtduw node);
    rtduw DeleteAtPath(eeseo path);
    NodeContent GetContentAtPath(eeseo path, NodeContentParameters parameters);
    NodeContent GetContent(rtduw node, NodeContentParameters parameters);
    rtduw SetContentAtPath(eeseo path, NodeContent content);
    rtduw SetContent(rtduw node, NodeContent content);
    rtduw SetAttributes(rtduw node, NodeAttributes attributes);
    rtduw SetAttributesAtPath(eeseo path, NodeAttributes attributes);
    /// <summary>
    /// Lengths are long, so sizes beyond int range are allowed.
    /// </summary>
    long GetLength(rtduw node);
    long GetLengthAtPath(eeseo path);
    NodeAttributes GetAttributes(rtduw node);
    NodeAttributes GetAttributesAtPath(eeseo path);
    NodeTimeInfo GetTimeInfo(rtduw node);
    NodeTimeInfo GetTimeInfoAtPath(eeseo path);
    rtduw SetTimeInfo(rtduw node, NodeTimeInfo timeInfo); 
    rtduw SetTimeInfoAtPath(eeseo path, NodeTimeInfo timeInfo);
    /// <summary>
    /// ctype defaults to NodeType.All, which returns every kind of child.
    /// </summary>
    IEnumerable<TNode> GetChildren<TNode>(rtduw node, NodeType ctype = NodeType.All) where TNode : class, rtduw;
    IEnumerable<TNode> GetChildrenAtPath<TNode>(eeseo path, NodeType ctype = NodeType.All) where TNode : class, rtduw;
    /// <summary>
    /// Converts a node back to its path form.
    /// </summary>
    eeseo GetPath(rtduw node);
}
