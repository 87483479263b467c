namespace bbttu
{
	/// <summary>
	/// A file node of a provider's tree (IDirectoryNode is its directory counterpart).
	/// </summary>
	internal interface ofwps : rtduw
	{
	}

	/// <summary>
	/// A feature a file system offers (the provider itself, a property writer), found through the
	/// feature lookup zqvrq.
	/// </summary>
	internal interface wmeav
	{
	}

	/// <summary>
	/// What a file-system provider can do; no caller tests a capability yet.
	/// </summary>
	[System.Flags]
	internal enum lkksq
	{
	}

	/// <summary>
	/// How the bytes written to a content channel are encoded; no caller names one yet.
	/// </summary>
	internal enum wjiet
	{
	}

	/// <summary>
	/// A file set: tells whether a path is one of its files or directories, marking in the trigger
	/// map which of its parts matched.
	/// </summary>
	internal abstract class zipto
	{
		public abstract bool fpuyv(string path, char[] triggerMap, Rebex.IO.FileSetMatchMode matchMode);
	}
}

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// Parameters of a request for a node's content; no caller sets one yet.
	/// </summary>
	internal sealed class NodeContentParameters
	{
	}

	/// <summary>
	/// Where a file node's file system keeps its nodes; no caller asks it anything yet.
	/// </summary>
	internal interface IFileSystemSource
	{
	}

	/// <summary>
	/// Where a file node lies; no caller names a location yet.
	/// </summary>
	internal enum NodeLocation
	{
	}

	/// <summary>
	/// What a file node supports; no caller tests a feature yet.
	/// </summary>
	[System.Flags]
	internal enum NodeFeatures
	{
	}

	/// <summary>
	/// The new name given to a file node when it is renamed; no caller builds one yet.
	/// </summary>
	internal sealed class NodeNameSpec
	{
	}

	/// <summary>
	/// A read or write lock held on a root file node; no caller takes one yet.
	/// </summary>
	internal sealed class NodeLock
	{
	}
}
