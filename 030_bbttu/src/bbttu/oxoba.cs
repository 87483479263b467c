/*
 * Holds a signature hash algorithm and salt size and turns them into an unmanaged zegqj.tfjsi
 * structure. CreateInfo converts the algorithm's name into a handle through jytsp.sphcv and puts
 * that pointer and the salt size into the struct. CreatePointer calls the info provider, copies
 * the struct into AllocHGlobal memory and returns its address. Both providers are wrapped by
 * CacheFirstInvocation, and the implicit conversions give callers the struct, its address or the
 * handle holding it. Dispose releases whichever handles exist, after which most members throw
 * ObjectDisposedException.
 */
namespace bbttu {
    using Rebex.Security.Certificates;
    using System;
    using System.Security;

    [SecuritySafeCritical]
    internal class oxoba : IDisposable {
        [SecuritySafeCritical]
        public oxoba(SignatureHashAlgorithm hashingAlgorithm, int saltSize) {
            hashAlgorithm = hashingAlgorithm;
            saltLength = saltSize;
            infoProvider = new System.Func<zegqj.tfjsi>(this.CreateInfo);
            infoProvider = Rebex.RebexPatcher.CacheFirstInvocation<zegqj.tfjsi>(infoProvider);
            // The pointer provider calls infoProvider itself, so the struct is built before it is
            // copied to unmanaged memory.
            pointerProvider = Rebex.RebexPatcher.CacheFirstInvocation<IntPtr>(new System.Func<IntPtr>(this.CreatePointer));
            isDisposed = false;
        }

        public Rebex.Security.Certificates.SignatureHashAlgorithm ofjyn {
            get {
                ThrowIfDisposed();
                return hashAlgorithm;
            }
        }
        /// <summary>
        /// This getter skips ThrowIfDisposed, so it still returns the salt size after Dispose.
        /// </summary>
        public int jdtid {
            get {
                return saltLength;
            }
        }
        [SecuritySafeCritical]
        public void Dispose() {
            // A second Dispose returns here, so the handles are disposed at most once through this
            // method.
            if (isDisposed) {
                return;
            }
            // The handles stay null until the providers have been invoked, so they are checked
            // before disposal.
            if (algorithmHandle != null) {
                algorithmHandle.Dispose();
            }
            if (infoHandle != null) {
                infoHandle.Dispose();
            }
            isDisposed = true;
        }

        public zegqj.tfjsi joszv() {
            ThrowIfDisposed();
            return infoProvider.Invoke();
        }

        public static implicit operator zegqj.tfjsi(oxoba managedInfo) {
            if (managedInfo == null) {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.joszv();
        }

        public static implicit operator IntPtr(oxoba managedInfo) {
            if (managedInfo == null) {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.kqegn();
        }

        /// <summary>
        /// Returns the handle that owns the unmanaged copy of the struct, not the struct itself.
        /// </summary>
        public static implicit operator zegqj.wejep(oxoba managedInfo) {
            if (managedInfo == null) {
                throw new ArgumentNullException("managedInfo");
            }
            // kqegn is called for its side effect: it runs CreatePointer, which sets infoHandle;
            // before that call the field is null.
            managedInfo.kqegn();
            return managedInfo.infoHandle;
        }

        public IntPtr kqegn() {
            ThrowIfDisposed();
            return pointerProvider.Invoke();
        }

        private zegqj.tfjsi CreateInfo() {
            this.AllocateAlgorithmName();
            zegqj.tfjsi info = default(zegqj.tfjsi);
            // The struct holds the raw pointer taken from algorithmHandle, not the handle object
            // itself.
            info.unoek = algorithmHandle.DangerousGetHandle();
            info.dxtlm = jdtid;
            return info;
        }

        private void ThrowIfDisposed() {
            if (isDisposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void AllocateAlgorithmName() {
            algorithmHandle = new zegqj.wejep(jytsp.sphcv(ofjyn.ToString()));
        }

        private IntPtr CreatePointer() {
            var info = infoProvider.Invoke();
            // The buffer size comes from the marshaled size of the struct, which can differ from
            // its managed size.
            infoHandle = new zegqj.wejep(System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf<zegqj.tfjsi>(info)));
            // false tells the marshaler not to free old contents first, since the block was just
            // allocated and holds no prior struct.
            System.Runtime.InteropServices.Marshal.StructureToPtr<zegqj.tfjsi>(info, infoHandle.DangerousGetHandle(), false);
            return infoHandle.DangerousGetHandle();
        }
        private readonly Rebex.Security.Certificates.SignatureHashAlgorithm hashAlgorithm;

        private readonly int saltLength;

        private readonly System.Func<zegqj.tfjsi> infoProvider;

        private readonly System.Func<IntPtr> pointerProvider;

        private bool isDisposed;

        private zegqj.wejep algorithmHandle;

        private zegqj.wejep infoHandle;
    }
}
