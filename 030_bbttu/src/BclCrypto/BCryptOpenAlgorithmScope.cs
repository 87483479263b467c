using System;
using System.Security;
namespace bbttu
{
    /// <summary>
    /// An exception safety resource handler for BCrypt algorithm handle.
    /// </summary>
    [SecuritySafeCritical]
    internal sealed class vrakk : IDisposable
    {
        /// <summary>
        /// The safe algorithm handle.
        /// </summary>
        private readonly zegqj.xvqdo algorithmHandle;

        /// <summary>
        /// The algorithm name.
        /// </summary>
        private readonly ooipp algorithmName;

        /// <summary>
        /// The disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptOpenAlgorithmScope"/> class.
        /// </summary>
        /// <param name="algorithmName">Name of the algorithm.</param>
        public vrakk(ooipp algorithmName)
            : this(algorithmName, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptOpenAlgorithmScope"/> class.
        /// </summary>
        /// <param name="algorithmName">Name of the algorithm.</param>
        /// <param name="flags">Optional flags (deprecated).</param>
        public vrakk(ooipp algorithmName, uint flags)
        {
            this.algorithmName = algorithmName;
            // A failing status throws here, before the curve is set and before the object exists,
            // so no handle is kept to dispose.
            zegqj.fqxbx(zegqj.BCryptOpenAlgorithmProvider(out algorithmHandle, algorithmName.wknsn, null, flags));
            // Must follow opening the provider, since the curve property is set on the open
            // handle.
            ConfigureNamedCurve();
            disposed = false;
        }

        /// <summary>
        /// Determines how free all resources.
        /// </summary>
        public void Dispose()
        {
            // Repeated Dispose calls are ignored; the handle is closed once.
            if (disposed)
            {
                return;
            }

            Dispose(true);
            disposed = true;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="BCryptOpenAlgorithmScope"/> to the safe algorithm handle.
        /// </summary>
        /// <param name="algorithm">The algorithm.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator zegqj.xvqdo(vrakk algorithm)
        {
            return algorithm.algorithmHandle;
        }

        /// <summary>
        /// Configures the named curve if given algorithm is curved.
        /// </summary>
        private void ConfigureNamedCurve()
        {
            if (!algorithmName.ivceh())
            {
                return;
            }

            // BCrypt string properties are UTF-16, so the curve name is encoded as Unicode bytes.
            var curveName = System.Text.Encoding.Unicode.GetBytes(algorithmName.auiwi);
            zegqj.fqxbx(zegqj.BCryptSetProperty(algorithmHandle, @"ECCCurveName", curveName, curveName.Length, 0u));
        }

        /// <summary>
        /// Closes resource.
        /// </summary>
        /// <param name="disposing">The disposing.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                algorithmHandle.Dispose();
            }
        }
    }
}
