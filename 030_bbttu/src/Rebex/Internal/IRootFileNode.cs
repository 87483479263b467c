/*
 * Adds a Root accessor, Reload, and separate read and write locks to a file node.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Rebex;
using Rebex.IO;
using Rebex.IO.FileSystem;

namespace Rebex.Internal {
	internal interface IRootFileNode : IFileNode, IEnumerable<IFileNode>, System.Collections.IEnumerable {
		IFileNode Root { get; }
		IFileNode Reload();
		NodeLock LockRead();
		NodeLock LockWrite();
	}
}
