/*
 * Holds a signature hash algorithm and turns it into an unmanaged zegqj.rtanh structure whose
 * single set field points to the algorithm's name. CreateInfo builds that name through jytsp.sphcv
 * and stores its handle, and CreatePointer calls the info provider and copies the struct into
 * AllocHGlobal memory. Both providers are wrapped by CacheFirstInvocation, and the implicit
 * conversions expose the struct, its unmanaged address or the handle that owns that address.
 * Dispose releases whichever handles were created, and later accessors throw
 * ObjectDisposedException.
 */
namespace bbttu {
    using Rebex.Security.Certificates;
    using System;
    using System.Security;

    [SecuritySafeCritical]
    internal class qyqwh : IDisposable {
        [SecuritySafeCritical]
        public qyqwh(SignatureHashAlgorithm hashingAlgorithm) {
            hashAlgorithm = hashingAlgorithm;
            infoProvider = new System.Func<zegqj.rtanh>(this.CreateInfo);
            infoProvider = Rebex.RebexPatcher.CacheFirstInvocation<zegqj.rtanh>(infoProvider);
            // CreatePointer calls infoProvider, so requesting the pointer also builds the struct.
            pointerProvider = Rebex.RebexPatcher.CacheFirstInvocation<IntPtr>(new System.Func<IntPtr>(this.CreatePointer));
            isDisposed = false;
        }

        public Rebex.Security.Certificates.SignatureHashAlgorithm datak {
            get {
                ThrowIfDisposed();
                return hashAlgorithm;
            }
        }

        [SecuritySafeCritical]
        public void Dispose() {
            // Repeated calls return here, so the handles are not disposed twice by this method.
            if (isDisposed) {
                return;
            }
            // Each handle is null until its provider has run, so it may never have been created.
            if (algorithmHandle != null) {
                algorithmHandle.Dispose();
            }
            if (infoHandle != null) {
                infoHandle.Dispose();
            }
            isDisposed = true;
        }

        public zegqj.rtanh fsbud() {
            ThrowIfDisposed();
            return infoProvider.Invoke();
        }

        public static implicit operator zegqj.rtanh(qyqwh managedInfo) {
            if (managedInfo == null) {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.fsbud();
        }

        public static implicit operator IntPtr(qyqwh managedInfo) {
            if (managedInfo == null) {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.ywgah();
        }

        /// <summary>
        /// Gives callers the handle owning the unmanaged struct copy rather than the raw pointer.
        /// </summary>
        public static implicit operator zegqj.wejep(qyqwh managedInfo) {
            if (managedInfo == null) {
                throw new ArgumentNullException("managedInfo");
            }
            // Run for its side effect: it makes CreatePointer set infoHandle, which is null before
            // the first call.
            managedInfo.ywgah();
            return managedInfo.infoHandle;
        }

        public IntPtr ywgah() {
            ThrowIfDisposed();
            return pointerProvider.Invoke();
        }

        private zegqj.rtanh CreateInfo() {
            this.AllocateAlgorithmName();
            zegqj.rtanh info = default(zegqj.rtanh);
            // Only the raw address is kept in the struct; algorithmHandle still holds the handle
            // object.
            info.wmnhw = algorithmHandle.DangerousGetHandle();
            return info;
        }

        private void ThrowIfDisposed() {
            if (isDisposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void AllocateAlgorithmName() {
            // The name comes from the enum's ToString result, for example "SHA256" for that
            // member.
            algorithmHandle = new zegqj.wejep(jytsp.sphcv(datak.ToString()));
        }

        private IntPtr CreatePointer() {
            var info = infoProvider.Invoke();
            infoHandle = new zegqj.wejep(System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf<zegqj.rtanh>(info)));
            // false skips freeing earlier contents, since the newly allocated block holds none.
            System.Runtime.InteropServices.Marshal.StructureToPtr<zegqj.rtanh>(info, infoHandle.DangerousGetHandle(), false);
            return infoHandle.DangerousGetHandle();
        }
        private readonly Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm;

        private readonly System.Func<zegqj.rtanh> infoProvider;

        private readonly System.Func<IntPtr> pointerProvider;

        private bool isDisposed;

        private zegqj.wejep algorithmHandle;

        private zegqj.wejep infoHandle;
    }
}
