using System;

namespace bbttu
{
    /// <summary>
    /// Memory pooled arrays support.
    /// </summary>
    internal static class PooledArrays
    {
        /// <summary>
        /// The minimum array size = a power of 2.
        /// </summary>
        public const int MinBit = 7;

        /// <summary>
        /// Number of buckets = 2^bucketCountBits
        /// </summary>
        public const int BucketCountBits = 3;

        /// <summary>
        /// Off by default, so every rent copies into a pooled array. When set, a byte array at an
        /// aligned offset is reinterpreted instead, and the wrapper then has no Pool, so Release
        /// does nothing for it.
        /// </summary>
        public static bool ReinterpretAligned = false;

        private static readonly qlpdc<byte> bytePool;
        private static readonly qlpdc<ulong> uint64Pool;
        private static readonly qlpdc<uint> uint32Pool;

        static PooledArrays()
        {
            // The three pools are built once, the first time the class is used, and are shared by
            // every caller.
            uint64Pool = qlpdc<ulong>.gsjok(1048576, 50);
            uint32Pool = qlpdc<uint>.gsjok(1048576, 50);
            bytePool = qlpdc<byte>.gsjok(1048576, 50);
        }

        /// <summary>Rents a UInt64 array for the given bytes (RentUInt64).</summary>
        public static mxsyh xwqth(byte[] bytes, int byteOffset, int byteCount, bool copy)
            => RentUInt64(bytes, byteOffset, byteCount, copy);

        /// <summary>Rents a UInt32 array for the given bytes (RentUInt32).</summary>
        public static efpks aydyf(byte[] bytes, int byteOffset, int byteCount, bool copy)
            => RentUInt32(bytes, byteOffset, byteCount, copy);

        /// <summary>Rents a byte array for the given words (RentBytes).</summary>
        public static RentedByteArray hfzbb(jaimz<ulong> elements, bool copy)
            => RentBytes(elements, copy);

        /// <summary>
        /// Rents a UInt64 array for the given bytes.
        /// </summary>
        /// <param name="bytes">The source bytes that contan the pattern.</param>
        /// <param name="byteOffset">The pattern offset.</param>
        /// <param name="byteCount">The pattern byte count.</param>
        /// <param name="copy">
        /// Whether to copy the pattern into the rented array.
        /// </param>
        /// <returns>Rented array wraper.</returns>
        public static mxsyh RentUInt64(byte[] bytes, int byteOffset, int byteCount, bool copy)
        {
            // A null source or a zero count returns the default wrapper. Items and Pool are both
            // null, and IsPooled is false.
            if (bytes is null || byteCount == 0) return default;

            if (!ReinterpretAligned) return CopyToUInt64(bytes, byteOffset, byteCount, copy);

            // Only offsets that are a multiple of 8 take the reinterpreted path. For example,
            // offset 12 leaves low bits 4 and falls back to copying.
            if ((byteOffset & 7) != 0)
                return CopyToUInt64(bytes, byteOffset, byteCount, copy);

            var pu64 = new ydbzf
                { aqcba = bytes };

            return new mxsyh
                { Items = pu64.msjpb };
        }

        /// <summary>
        /// Rents the given count array wraper.
        /// </summary>
        /// <param name="elements">The source array with elements to be copied.</param>
        /// <param name="elementsOffset">Offset in <paramref name="elements"/>.</param>
        /// <param name="elementsCount">Number of elements to take from <paramref name="elements"/>.</param>
        /// <param name="copy">
        /// Whether to copy the elements into the rented array.
        /// </param>
        /// <returns></returns>
        public static RentedByteArray RentBytes(
            ulong[] elements, int elementsOffset, int elementsCount, bool copy)
        {
            if (elements is null || elementsCount == 0) return default;

            return CopyToBytes(elements, elementsOffset, elementsCount, copy);
        }

        public static RentedByteArray RentBytes(jaimz<ulong> elements, bool copy)
            => RentBytes(elements.lnuqj, elements.mlcbp, elements.tbbfx, copy);

        public static efpks RentUInt32(
            byte[] bytes, int byteOffset, int byteCount, bool copy)
        {
            if (bytes is null || byteCount == 0) return default;

            if (!ReinterpretAligned) return CopyToUInt32(bytes, byteOffset, byteCount, copy);

            // Only offsets that are a multiple of 4 take the reinterpreted path. For example,
            // offset 6 leaves low bits 2 and falls back to copying.
            if ((byteOffset & 3) != 0)
                return CopyToUInt32(bytes, byteOffset, byteCount, copy);

            var pu32 = new ydbzf
                { aqcba = bytes };

            return new efpks
                { Items = pu32.diezl };
        }

        private static mxsyh CopyToUInt64(
            byte[] bytes, int byteOffset, int byteCount, bool copy)
        {
            // The element count is the byte count divided by 8, so 64 bytes give 8 elements.
            var arrLen = byteCount >> 3;

            var uis = uint64Pool.zpvfs(arrLen);
            if (copy)
                Buffer.BlockCopy(bytes, byteOffset, uis, 0, byteCount);

            return new mxsyh
                { Items = uis, Pool = uint64Pool };
        }

        private static efpks CopyToUInt32(
            byte[] bytes, int byteOffset, int byteCount, bool copy)
        {
            // The element count is the byte count divided by 4, so 64 bytes give 16 elements.
            var arrLen = byteCount >> 2;

            var uis = uint32Pool.zpvfs(arrLen);
            if (copy)
                Buffer.BlockCopy(bytes, byteOffset, uis, 0, byteCount);

            return new efpks
                { Items = uis, Pool = uint32Pool };
        }

        private static RentedByteArray CopyToBytes(
            ulong[] elements, int elementsOffset, int elementsCount, bool copy)
        {
            // The byte count is the element count times 8, so 5 elements give 40 bytes.
            var byteCount = elementsCount << 3;

            var bytesCopy = bytePool.zpvfs(byteCount);
            if (copy)
                Buffer.BlockCopy(elements, elementsOffset << 3, bytesCopy, 0, byteCount);

            return new RentedByteArray
                { Items = bytesCopy, Pool = bytePool };
        }
    }

    /// <summary>
    /// Holds an array rented from Pool until Release hands it back. A default value has a null Pool
    /// and means nothing was rented.
    /// </summary>
    internal struct mxsyh : IEquatable<mxsyh>
    {
        public ulong[] Items;
        public qlpdc<ulong> Pool;

        public bool IsPooled => !(Pool is null);

        public ulong[] rmmbz => Items;
        public bool xjiqb => IsPooled;
        public void krobj() => Release();

        public void Release()
        {
            // A wrapper with no pool, either default or reinterpreted, is left untouched.
            if (Pool is null) return;

            // Zeroing before the return keeps old contents from showing up in the next rent from
            // the same pool.
            System.Array.Clear(Items, 0, Items.Length);
            Pool.zkwcs(Items, false);
            // Only this copy of the struct loses the reference. Copies taken before Release still
            // point at the returned array.
            Items = null;
        }

        /// <summary>
        /// Two wrappers are equal when they hold the same array and the same pool. Arrays compare
        /// by reference.
        /// </summary>
        public bool Equals(mxsyh other)
            => object.Equals(Items, other.Items)
            && object.Equals(Pool, other.Pool);

        public override bool Equals(object obj)
            => !ReferenceEquals(obj, null)
            && obj is mxsyh other && Equals(other);

        /// <summary>
        /// 397 mixes the two hashes, and null parts count as 0. Default wrappers therefore hash
        /// alike, matching Equals.
        /// </summary>
        public override int GetHashCode()
            => (Items?.GetHashCode() ?? 0) * 397
               ^ (Pool?.GetHashCode() ?? 0);
    }

    /// <summary>
    /// Same rent and release contract as mxsyh, for uint arrays.
    /// </summary>
    internal struct efpks : IEquatable<efpks>
    {
        public uint[] Items;
        public qlpdc<uint> Pool;

        public bool IsPooled => !(Pool is null);

        public uint[] hgciv => Items;
        public bool xpros => IsPooled;
        public void kbzzs() => Release();

        public void Release()
        {
            if (Pool is null) return;

            System.Array.Clear(Items, 0, Items.Length);
            Pool.zkwcs(Items, false);
            Items = null;
        }

        public bool Equals(efpks other)
            => object.Equals(Items, other.Items)
               && object.Equals(Pool, other.Pool);

        public override bool Equals(object obj)
            => !ReferenceEquals(obj, null)
               && obj is efpks other && Equals(other);

        public override int GetHashCode()
            => (Items?.GetHashCode() ?? 0) * 397
               ^ (Pool?.GetHashCode() ?? 0);
    }

    /// <summary>
    /// Same rent and release contract as mxsyh, for byte arrays.
    /// </summary>
    internal struct RentedByteArray : IEquatable<RentedByteArray>
    {
        public byte[] Items;
        public qlpdc<byte> Pool;

        public bool IsPooled => !(Pool is null);

        public byte[] cusjn => Items;
        public bool jcasj => IsPooled;
        public void zghpn() => Release();

        public void Release()
        {
            if (Pool is null) return;

            System.Array.Clear(Items, 0, Items.Length);
            Pool.zkwcs(Items, false);
            Items = null;
        }

        public bool Equals(RentedByteArray other)
            => object.Equals(Items, other.Items)
               && object.Equals(Pool, other.Pool);

        public override bool Equals(object obj)
            => !ReferenceEquals(obj, null)
               && obj is RentedByteArray other && Equals(other);

        public override int GetHashCode()
            => (Items?.GetHashCode() ?? 0) * 397
               ^ (Pool?.GetHashCode() ?? 0);
    }
}
