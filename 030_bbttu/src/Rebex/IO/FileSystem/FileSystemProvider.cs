namespace Rebex.IO.FileSystem
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Base abstract class for all File system providers.
	/// </summary>
	public abstract class FileSystemProvider : bbttu.zqvrq, IDisposable
	{
		#region Fields (1) 

		private bool disposed;

		#endregion Fields 
		#region Public Methods (2) 

		/// <summary>
		/// Server-side method called to create a child file system. Child file system is file system
		/// with its file system root equal to the <paramref name="directoryPath"/>.
		/// </summary>
		public abstract FileSystemProvider CreateChildFileSystem(NodePath directoryPath);

		/// <summary>
		/// Releases all resources used by the <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>.
		/// </summary>
		public void Dispose()
		{
			// A second call does nothing. The flag is set only after Dispose(true) returns, so if
			// that throws, a later call runs disposal again.
			if (disposed) return;

			Dispose(true);
			GC.SuppressFinalize(this);

			disposed = true;
		}
		#endregion Public Methods 
		#region Protected Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the <see cref="Rebex.IO.FileSystem.FileSystemProvider"/> class.
		/// </summary>
		protected FileSystemProvider()
		{
			disposed = false;
		}
		#endregion Protected Constructors 
		#region Internal Methods (1) 

		/// <summary>
		/// By default there are no children, so lookup covers only this instance and no children
		/// are disposed.
		/// </summary>
		internal virtual IEnumerable<bbttu.zqvrq> igkhs()
		{
			return new bbttu.zqvrq[0];
		}
		#endregion Internal Methods 
		#region Private Methods (3) 

		/// <summary>
		/// Resolves an interface from this provider first, then from child providers in igkhs
		/// order. Returns null if no provider supplies it.
		/// </summary>
		TInterface bbttu.zqvrq.sljuu<TInterface>()
		{
			var result = this as TInterface;
			if (result == null) result = FindInChildProviders<TInterface>();
			return result;
		}
		/// <summary>
		/// Each child is queried through its own sljuu, so the search descends recursively and the
		/// first non-null match wins.
		/// </summary>
		private TInterface FindInChildProviders<TInterface>() where TInterface : class
		{
			return
				this.igkhs().Select(provider => provider.sljuu<TInterface>()).FirstOrDefault(
					testedProvider => testedProvider != null);
		}
		private void DisposeChildProviders()
		{
			foreach (var provider in this.igkhs())
			{
				var disposable = provider.sljuu<IDisposable>();
				if (disposable != null) disposable.Dispose();
			}
		}
		#endregion Private Methods 
		#region Protected Methods (1) 

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Rebex.IO.FileSystem.FileSystemProvider"/>
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// 	<see langword="true"/> to release both managed and unmanaged resources;
		/// 	<see langword="false"/> to release only unmanaged resources.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			// Children are disposed only on the managed path.
			if (!disposing) return;

			DisposeChildProviders();
		}
		#endregion Protected Methods 
	}
}
