/*
 * Defines building blocks for key handling and node-based parsing. PrivateKeyHandle is an abstract
 * base for private keys that can sign, decrypt and describe themselves, and it releases its
 * resources once, from either Dispose or the finalizer. KeyContainerCleanup keeps a copy of
 * CspParameters so it can later hand them to yilia.vxeuy. The three node classes implement dghzq.
 * Two of them wrap another dghzq and add a tag. BinaryNode collects the bytes it receives into a
 * MemoryStream between uwbbg and puphh, and the finished array is what its pujiw passes to
 * DerEncoder.ofzph.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using bbttu;

namespace Rebex.Internal
{
    internal abstract class PrivateKeyHandle : IDisposable
    {
        private bool disposed;

        public abstract Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo GetPrivateKeyInfo(bool p0);
        public abstract CspParameters GetCspParameters();
        public abstract bool CanSign(xvmkt p0);
        public abstract byte[] Sign(byte[] p0, xvmkt p1);
        public abstract bool CanDecrypt(ulokb p0);
        public abstract byte[] Decrypt(byte[] p0, ulokb p1);
        protected abstract void DisposeCore();

        /// <summary>
        /// Derived classes call this before using the key, so any use after Dispose or finalization
        /// fails with a CryptographicException.
        /// </summary>
        protected void EnsureNotDisposed()
        {
            if (disposed)
            {
                throw new CryptographicException("Key has been disposed.");
            }
        }

        /// <summary>
        /// The finalizer runs DisposeCore as well, so a derived DisposeCore may run on the
        /// finalizer thread.
        /// </summary>
        ~PrivateKeyHandle()
        {
            ReleaseKey();
        }

        public void Dispose()
        {
            ReleaseKey();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set only after DisposeCore returns. If DisposeCore throws, the handle stays
        /// undisposed and a later Dispose calls DisposeCore again.
        /// </summary>
        private void ReleaseKey()
        {
            if (disposed)
            {
                return;
            }
            DisposeCore();
            disposed = true;
        }

        protected PrivateKeyHandle()
        {
        }
    }

    [RequiresPlatformSpecificCode("windows")]
    internal class KeyContainerCleanup : IDisposable
    {
        private readonly int providerType;
        private readonly string providerName;
        private readonly string containerName;
        private readonly int keyNumber;
        private readonly CspProviderFlags flags;
        private bool deleteOnDispose;

        /// <summary>
        /// The fields are copied here, so changing the passed CspParameters afterwards does not
        /// change what Cleanup later passes on.
        /// </summary>
        public KeyContainerCleanup(CspParameters parameters)
        {
            providerType = parameters.ProviderType;
            providerName = parameters.ProviderName;
            containerName = parameters.KeyContainerName;
            keyNumber = parameters.KeyNumber;
            flags = parameters.Flags;
            deleteOnDispose = true;
        }

        /// <summary>
        /// Passing false stops both Dispose and the finalizer from calling yilia.vxeuy.
        /// </summary>
        public void SetDeleteOnDispose(bool value)
        {
            deleteOnDispose = value;
        }

        ~KeyContainerCleanup()
        {
            Cleanup(false);
        }

        public void Dispose()
        {
            Cleanup(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing argument is ignored, so disposal and finalization do the same thing. A new
        /// CspParameters is rebuilt from the saved fields for each call.
        /// </summary>
        private void Cleanup(bool disposing)
        {
            if (deleteOnDispose)
            {
                yilia.vxeuy(new CspParameters
                {
                    ProviderType = providerType,
                    ProviderName = providerName,
                    KeyContainerName = containerName,
                    KeyNumber = keyNumber,
                    Flags = flags
                }, false);
            }
        }
    }

    internal class ImplicitTaggedNode : dghzq
    {
        private dghzq inner;
        private readonly int tag;
        private readonly txldd innerType;

        internal dghzq Inner
        {
            get
            {
                return inner;
            }
        }

        public int Tag
        {
            get
            {
                return tag;
            }
        }

        public ImplicitTaggedNode(dghzq inner, int tag, txldd type)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }
            this.inner = inner;
            this.tag = tag;
            innerType = type;
        }

        /// <summary>
        /// The incoming p0 is checked against txldd.sdwwn. The inner node is then started with its
        /// own stored type in place of p0.
        /// </summary>
        public void uwbbg(txldd p0, bool p1, int p2)
        {
            DerDecoder.livxh(txldd.sdwwn, p0, p1);
            inner.uwbbg(innerType, p1, p2);
        }

        public dghzq imspx(txldd p0, bool p1, int p2)
        {
            return inner.imspx(p0, p1, p2);
        }

        public void jadec(byte[] p0, int p1, int p2)
        {
            inner.jadec(p0, p1, p2);
        }

        public void puphh()
        {
            inner.puphh();
        }

        /// <summary>
        /// Encodes the inner node under this node's tag through DerEncoder.pqokk, and does not call
        /// the inner node's own pujiw here.
        /// </summary>
        void dghzq.pujiw(DerEncoder p0)
        {
            p0.pqokk(tag, inner);
        }
    }

    internal class ExplicitTaggedNode : ExplicitlyTaggedElement, dghzq
    {
        private readonly dghzq inner;
        private bool constructed;

        public ExplicitTaggedNode(dghzq inner, int tag) : base(inner, tag)
        {
            this.inner = inner;
        }

        /// <summary>
        /// Records whether the element is constructed. That flag decides which of imspx and jadec
        /// is allowed afterwards.
        /// </summary>
        void dghzq.uwbbg(txldd p0, bool p1, int p2)
        {
            constructed = p1;
            DerDecoder.livxh(txldd.sdwwn, p0, true);
        }

        dghzq dghzq.imspx(txldd p0, bool p1, int p2)
        {
            // Child content is accepted only when both the recorded flag and the caller's p1 are
            // true.
            if (!constructed || !p1)
            {
                throw new CryptographicException("Unable to parse explicit node.");
            }
            // This binds to the imspx inherited from ExplicitlyTaggedElement, not to this explicit implementation,
            // so it does not recurse.
            return imspx(p0, p1, p2);
        }

        void dghzq.jadec(byte[] p0, int p1, int p2)
        {
            // Raw bytes are forwarded to the inner node only for a primitive (non-constructed)
            // element.
            if (constructed)
            {
                throw new CryptographicException("Unable to parse explicit node.");
            }
            inner.jadec(p0, p1, p2);
        }
    }

    internal class BinaryNode : tdrpv, dghzq, IComparable<BinaryNode>
    {
        private byte[] data;
        private MemoryStream buffer;
        private tdrpv contentNode;

        public BinaryNode(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.data = data;
        }

        internal BinaryNode()
        {
        }

        /// <summary>
        /// Only data is cloned, so the copy does not share the array. An unfinished buffer is not
        /// carried over, and a node built without data gives a copy whose data is null.
        /// </summary>
        public BinaryNode Duplicate()
        {
            BinaryNode copy = new BinaryNode();
            if (data != null)
            {
                copy.data = (byte[])data.Clone();
            }
            return copy;
        }

        /// <summary>
        /// Replaces any earlier buffer. jadec depends on this call having happened, because buffer
        /// is null until then.
        /// </summary>
        public void uwbbg(txldd p0, bool p1, int p2)
        {
            buffer = new MemoryStream();
        }

        /// <summary>
        /// A single ContentSink is created lazily and reused. Nested content of any depth therefore
        /// writes into this node's buffer.
        /// </summary>
        public dghzq imspx(txldd p0, bool p1, int p2)
        {
            if (contentNode == null)
            {
                contentNode = new ContentSink(this);
            }
            return contentNode;
        }

        public void jadec(byte[] p0, int p1, int p2)
        {
            buffer.Write(p0, p1, p2);
        }

        /// <summary>
        /// Turns the collected bytes into data and clears the parse state, after which Value
        /// returns data again.
        /// </summary>
        public virtual void puphh()
        {
            data = buffer.ToArray();
            buffer.Close();
            buffer = null;
            contentNode = null;
        }

        /// <summary>
        /// While parsing is in progress this returns a fresh snapshot of the buffer, and afterwards
        /// it returns the stored array itself.
        /// </summary>
        public byte[] Value
        {
            get
            {
                if (buffer != null)
                {
                    return buffer.ToArray();
                }
                return data;
            }
        }

        void dghzq.pujiw(DerEncoder p0)
        {
            p0.ofzph(data);
        }

        /// <summary>
        /// Orders nulls first, then compares bytes as unsigned values, and a shorter prefix comes
        /// before a longer one. For example, {1,2} against {1,2,0} gives a negative result by
        /// length, and {2} against {1,9} gives a positive result at the first byte.
        /// </summary>
        int IComparable<BinaryNode>.CompareTo(BinaryNode other)
        {
            byte[] left = Value;
            byte[] right = other != null ? other.Value : null;
            if (left == null)
            {
                if (right != null)
                {
                    return -1;
                }
                return 0;
            }
            if (right == null)
            {
                return 1;
            }
            int count = Math.Min(left.Length, right.Length);
            for (int i = 0; i < count; i++)
            {
                int result = left[i].CompareTo(right[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            return left.Length.CompareTo(right.Length);
        }

        /// <summary>
        /// Passes nested content bytes to its owner. Its start, end and encode methods do nothing,
        /// so it writes no output of its own.
        /// </summary>
        private class ContentSink : tdrpv, dghzq
        {
            private readonly BinaryNode owner;

            public void uwbbg(txldd p0, bool p1, int p2)
            {
            }

            public ContentSink(BinaryNode outer)
            {
                owner = outer;
            }

            /// <summary>
            /// Returns itself, so deeper nesting still ends up in the same owner.
            /// </summary>
            public dghzq imspx(txldd p0, bool p1, int p2)
            {
                return this;
            }

            public void jadec(byte[] p0, int p1, int p2)
            {
                owner.jadec(p0, p1, p2);
            }

            public void puphh()
            {
            }

            void dghzq.pujiw(DerEncoder p0)
            {
            }
        }
    }
}
