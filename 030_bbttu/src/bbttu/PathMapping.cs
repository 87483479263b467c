using System;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// Provides virtual/physical path mapping.
	/// </summary>
	internal struct PathMapping
	{
		#region Data members

		private readonly string virtualPath;
		private readonly string physicalRoot;
		/// <summary>
		/// The separators of this info are used to turn virtual separators into physical ones.
		/// </summary>
		private readonly qcvgi fileSystemInfo;

		private string physicalPath;

		#endregion

		#region Properties

		/// <summary>
		/// Gets a virtual path.
		/// </summary>
		public string VirtualPath
		{
			get { return virtualPath; }
		}

		/// <summary>
		/// Gets a physical path.
		/// </summary>
		public string PhysicalPath
		{
			get
			{
				// Do a lazy initialization if necessary.
				if (physicalPath == null)
				{
					// The leading slash is removed first, because Path.Combine drops the root when
					// the second part is rooted.
					string path = virtualPath.StartsWith("/") ? virtualPath.Substring(1) : virtualPath;

					physicalPath = Path.Combine(physicalRoot, path);
					// hvrdr is replaced with ozyxu throughout the combined path, so this also
					// applies to any such character inside physicalRoot.
					physicalPath = physicalPath.Replace(fileSystemInfo.hvrdr, fileSystemInfo.ozyxu);
				}

				return physicalPath;
			}
		}

		#endregion

		#region Construction

		/// <summary>
		/// The second argument is stored as the physical root. Because this is a struct, a copy
		/// taken before the first PhysicalPath read computes the path again on its own.
		/// </summary>
		public PathMapping(string path, string virtualRoot, qcvgi info)
		{
			this.virtualPath = path;
			this.physicalRoot = virtualRoot;
			this.fileSystemInfo = info;
			this.physicalPath = null;
		}

		#endregion
	}
}
