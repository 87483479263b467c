/*
 * Describes one node of a browsable file-system tree: its identity, location, kind, size,
 * attributes and times, plus operations to read and replace content and to create, copy, move,
 * rename and delete. The node enumerates as a sequence of IFileNode. Most mutating calls return an
 * IFileNode, so callers can continue with the node handed back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Rebex;
using Rebex.IO;
using Rebex.IO.FileSystem;
using Rebex.Security.Cryptography;

namespace Rebex.Internal {
	internal interface IFileNode : IEnumerable<IFileNode>, System.Collections.IEnumerable {
		IFileSystemSource FileSystem { get; }
		string Name { get; }
		string Path { get; }
		string DisplayPath { get; }
		NodeLocation Location { get; }
		NodeType Kind { get; }
		IFileNode Parent { get; }
		bool IsFile { get; }
		bool IsDirectory { get; }
		bool IsRoot { get; }
		bool Exists { get; }
		long Length { get; }
		NodeAttributes Attributes { get; }
		NodeTimeInfo TimeInfo { get; }
		bool IsValid { get; }
		object Tag { get; set; }
		NodeFeatures Features { get; }

		IEnumerable<IFileNode> GetChildren();
		IEnumerable<IFileNode> GetChildren(NodeType type);
		NodeContent GetContent(NodeContentParameters parameters);
		IFileNode CreateDirectory();
		IFileNode CreateFile();
		IFileNode GetChild(string name);
		IFileNode CopyTo(IFileNode target);
		IFileNode MoveTo(IFileNode target);
		IFileNode SetContent(NodeContent content);
		IFileNode SetAttributes(NodeAttributes attributes);
		IFileNode SetTimeInfo(NodeTimeInfo timeInfo);
		/// <summary>
		/// Delete reports its outcome as a bool rather than returning a node.
		/// </summary>
		bool Delete();
		IFileNode Rename(NodeNameSpec newName);
		bool Contains(Func<IFileNode, bool> predicate);
	}
}
