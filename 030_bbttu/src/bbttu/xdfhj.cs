/*
 * Holds a hash algorithm id and an optional label byte array and turns them into an unmanaged
 * zegqj.jbzlx structure. CreateInfo allocates the algorithm name through jytsp.sphcv and the label
 * through AllocHGlobal, then fills the struct with both pointers and the label length.
 * CreatePointer calls the info provider and copies that struct into AllocHGlobal memory, and both
 * providers are wrapped by CacheFirstInvocation. The implicit conversions expose the struct, its
 * address or its owning handle. Dispose frees the name, label and struct handles that exist, and
 * later accessors throw ObjectDisposedException.
 */
namespace bbttu {
    using System;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Security;
    using Rebex.Security.Certificates;
    using Rebex.Security.Cryptography;
    [SecuritySafeCritical]
    internal sealed class xdfhj : IDisposable {
        [SecuritySafeCritical]
        public xdfhj(HashingAlgorithmId hashingAlgorithm, byte[] label) {
            hashingAlgorithmId = hashingAlgorithm;
            // A null label becomes an empty array, so later reads of vyrhi.Length never see null.
            // The array passed in is stored without copying.
            labelBytes = (label ?? new byte[0]);
            infoProvider = new System.Func<zegqj.jbzlx>(this.CreateInfo);
            infoProvider = Rebex.RebexPatcher.CacheFirstInvocation<zegqj.jbzlx>(infoProvider);
            pointerProvider = Rebex.RebexPatcher.CacheFirstInvocation<IntPtr>(this.CreatePointer);
            isDisposed = false;
        }

        /// <summary>
        /// Calls infoProvider first, so the name and label are allocated before the struct is
        /// copied to unmanaged memory.
        /// </summary>
        private IntPtr CreatePointer() {
            var info = infoProvider.Invoke();
            infoHandle = new zegqj.wejep(Marshal.AllocHGlobal(Marshal.SizeOf<zegqj.jbzlx>(info)));
            Marshal.StructureToPtr<zegqj.jbzlx>(info, infoHandle.DangerousGetHandle(), false);
            return this.infoHandle.DangerousGetHandle();
        }

        /// <summary>
        /// Used when there is no label, giving the same result as passing null or an empty array.
        /// </summary>
        public xdfhj(HashingAlgorithmId hashingAlgorithm) : this(hashingAlgorithm, new byte[0]) { }

        public HashingAlgorithmId wkfmn {
            get {
                ThrowIfDisposed();
                return hashingAlgorithmId;
            }
        }
        public byte[] vyrhi {
            get {
                ThrowIfDisposed();
                // Returns the stored array itself, so changes made by a caller alter the label
                // used by later calls.
                return labelBytes;
            }
        }
        [SecuritySafeCritical]
        public void Dispose() {
            if (isDisposed) {
                return;
            }
            if (algorithmHandle != null) {
                algorithmHandle.Dispose();
            }
            // labelHandle can wrap IntPtr.Zero when the label is empty.
            if (labelHandle != null) {
                labelHandle.Dispose();
            }
            if (infoHandle != null) {
                infoHandle.Dispose();
            }
            isDisposed = true;
        }

        public zegqj.jbzlx levka() {
            ThrowIfDisposed();
            return infoProvider.Invoke();
        }

        public static implicit operator zegqj.jbzlx(xdfhj managedInfo) {
            if (managedInfo == null) {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.levka();
        }

        public static implicit operator IntPtr(xdfhj managedInfo) {
            if (managedInfo == null) {
                throw new ArgumentNullException("managedInfo");
            }
            return managedInfo.emwxq();
        }

        public static implicit operator zegqj.wejep(xdfhj managedInfo) {
            if (managedInfo == null) {
                throw new ArgumentNullException("managedInfo");
            }
            // Called for its side effect of setting infoHandle, which stays null until
            // CreatePointer has run.
            managedInfo.emwxq();
            return managedInfo.infoHandle;
        }

        public IntPtr emwxq() {
            ThrowIfDisposed();
            return pointerProvider.Invoke();
        }

        /// <summary>
        /// Both allocations must happen before their handles are read below; otherwise
        /// algorithmHandle and labelHandle would still be null.
        /// </summary>
        private zegqj.jbzlx CreateInfo() {
            AllocateAlgorithmName();
            AllocateLabel();
            var info = new zegqj.jbzlx();
            info.evjfl = algorithmHandle.DangerousGetHandle();
            info.bwvqp = labelHandle.DangerousGetHandle();
            // The length goes with the label pointer; for a three-byte label it is 3, and for an
            // empty label it is 0 with a zero pointer.
            info.memat = vyrhi.Length;
            return info;
        }

        private void ThrowIfDisposed() {
            if (isDisposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void AllocateAlgorithmName() {
            algorithmHandle = new zegqj.wejep(jytsp.sphcv(wkfmn.ToString()));
        }

        private void AllocateLabel() {
            // An empty label allocates nothing and stores a zero pointer, so the struct gets
            // IntPtr.Zero and a length of 0.
            if (vyrhi.Length == 0) {
                labelHandle = new zegqj.wejep(IntPtr.Zero);
                return;
            }
            // Allocates exactly Length bytes and copies every label byte into them.
            labelHandle = new zegqj.wejep(Marshal.AllocHGlobal(vyrhi.Length));
            Marshal.Copy(vyrhi, 0, labelHandle.DangerousGetHandle(), vyrhi.Length);
        }
        private readonly System.Func<zegqj.jbzlx> infoProvider;

        private readonly Rebex.Security.Cryptography.HashingAlgorithmId hashingAlgorithmId;

        private readonly byte[] labelBytes;

        private readonly System.Func<IntPtr> pointerProvider;

        private bool isDisposed;

        private zegqj.wejep algorithmHandle;

        private zegqj.wejep labelHandle;

        private zegqj.wejep infoHandle;
    }
}
