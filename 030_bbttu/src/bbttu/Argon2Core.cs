/*
 * Computes an Argon2 hash on little-endian platforms only. ComputeHash checks the configuration,
 * then hashes every parameter and input into a 72-byte seed, and from that seed HashVariableLength
 * derives the first two 1024-byte blocks of each lane. The remaining blocks are then filled pass
 * by pass, slice by slice and lane by lane. For each block, ComputeReferenceIndex turns a 64-bit
 * pseudo-random value into the index of an earlier block; that value comes either from an address
 * block built by FillBlock or from the previous block's first qword. FillBlockWithXor then mixes
 * the reference and previous blocks into the current one through Permute. The last blocks of all
 * lanes are XORed together and stretched into outputHash, and every working buffer is cleared in
 * finally blocks before it goes back to zkwcs.
 */
namespace bbttu
{
    /// <summary>
    /// Apart from BlockIndexZero and BlockIndexOne, which ComputeHash only reads, each call keeps
    /// all of its working data in buffers it gets from zpvfs during that call.
    /// </summary>
    internal static class Argon2Core
    {
        public const int MinDegreeOfParallelism = 1;
        /// <summary>
        /// This is 2^24 - 1 = 16777215, the same bound quoted in ParallelismOutOfRangeMessage;
        /// ComputeHash rejects lane counts above it.
        /// </summary>
        public const int MaxDegreeOfParallelism = (1 << 24) - 1;
        /// <summary>
        /// Each lane is split into this many slices per pass. The slice loop in ComputeHash runs to
        /// it, and the shifts by 2 (multiply by 4) that derive syncPointsCount and memoryLaneLength
        /// assume the same 4.
        /// </summary>
        public const int SyncPoints = 4;
        public const int MinOutputLength = 4;
        public const int LastSliceIndex = 3;
        public const int PrefilledBlocksPerLane = 2;
        public const int BlockSize = 1024;
        /// <summary>
        /// A 1024-byte block holds 128 qwords. The mask of 127 serves two purposes: it picks a
        /// qword inside an address block, and in the length guards a length greater than 127 means
        /// the array holds at least one full block.
        /// </summary>
        public const int QwordsInBlock = BlockSize / 8;
        public const int QwordsInBlockMask = QwordsInBlock - 1;
        public const int MinIterations = 1;
        /// <summary>
        /// This value is written into the initial hash after t and before the type, so changing it
        /// changes every output.
        /// </summary>
        public const uint Version = 0x13;
        /// <summary>
        /// 8 * 8 = 64 bytes. It is the digest length of the initial hash and the cut-off for the
        /// short path in HashVariableLength.
        /// </summary>
        public const int PrehashDigestLength = sizeof(System.UInt64) * 8;
        /// <summary>
        /// 64 + 2 * 4 = 72 bytes: the 64-byte digest, then a 4-byte block index at offset 64, then
        /// a 4-byte lane index at offset 68.
        /// </summary>
        public const int PrehashSeedLength = PrehashDigestLength + 2 * sizeof(System.Int32);
        /// <summary>
        /// These name the qword positions that ComputeHash fills in inputBlock with the literal
        /// indices 0 to 6; position 6 is the counter that is bumped before each new address block.
        /// </summary>
        public const int AddressPassIndex = 0;
        public const int AddressLaneIndex = 1;
        public const int AddressSliceIndex = 2;
        public const int AddressMemoryIndex = 3;
        public const int AddressIterationsIndex = 4;
        public const int AddressTypeIndex = 5;
        public const int AddressCounterIndex = 6;

        /// <summary>
        /// These are the 4-byte little-endian encodings of 0 and 1. They are copied to seed offset
        /// 64 so the first and second block of each lane hash differently.
        /// </summary>
        public static readonly jaimz<byte> BlockIndexOne;
        public static readonly jaimz<byte> BlockIndexZero;

        public const string BigEndianNotSupportedMessage = "Argon2 is not supported on big endian platforms.";
        public const string ParallelismOutOfRangeMessage = "DegreeOfParallelim property must have a value between 1 and 16777215";
        public const string OutputHashTooShortMessage = "Argument 'outputHash' must have a length greater than 4.";
        public const string IterationsOutOfRangeMessage = "Iterations property must have a value greater than 0.";

        /// <summary>
        /// Keeps the low 32 bits of a qword. Permute uses it for the 32x32-bit products, and
        /// ComputeReferenceIndex uses it for the low half of the pseudo-random value.
        /// </summary>
        private const ulong LowMask = 0xFFFFFFFF;
        private const int InitialBlockCount = 2;
        private const int DataIndependentSliceCount = 2;
        private const int SliceIndexMask = 3;
        private const int NextSliceOffset = 1;

        /// <summary>
        /// Because this is a type initializer, a big-endian runtime gets the NotSupportedException
        /// wrapped in a TypeInitializationException on first use of Argon2Core. The check matters
        /// because blocks are moved between byte arrays and ulong arrays with Buffer.BlockCopy,
        /// whose byte order follows the platform.
        /// </summary>
        static Argon2Core()
        {
            if (!System.BitConverter.IsLittleEndian)
            {
                throw new System.NotSupportedException(BigEndianNotSupportedMessage);
            }

            // Each buffer is sizeof(Int32) = 4 bytes, enough for one value written by
            // LittleEndianWriter.
            BlockIndexZero = (jaimz<byte>) new byte[sizeof(System.Int32)];
            BlockIndexOne = (jaimz<byte>) new byte[sizeof(System.Int32)];

            LittleEndianWriter.WriteUInt32(BlockIndexZero.yhthe, 0);
            LittleEndianWriter.WriteUInt32(BlockIndexOne.yhthe, 1);
        }

        /// <summary>
        /// Throws before allocating anything when the configuration is null, parallelism is outside
        /// 1..16777215, outputHash is shorter than 4 bytes, or Iterations is below 1. Otherwise it
        /// writes exactly outputHash.tbbfx bytes into outputHash. Empty password, secret, salt or
        /// associated data are still hashed, each preceded by its length of 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ComputeHash(jaimz<byte> password, jaimz<byte> secret, jaimz<byte> salt,
            jaimz<byte> associatedData, BclCrypto.Argon2Configuration argon2Configuration, jaimz<byte> outputHash)
        {
            if (argon2Configuration == null)
            {
                throw new System.ArgumentNullException("argon2Configuration");
            }

            if (argon2Configuration.DegreeOfParallelism < 1 || argon2Configuration.DegreeOfParallelism > MaxDegreeOfParallelism)
            {
                throw new System.ArgumentOutOfRangeException("argon2Configuration", ParallelismOutOfRangeMessage);
            }

            // Only lengths below sizeof(UInt32) = 4 are rejected, so a 4-byte output passes this
            // check.
            if (outputHash.tbbfx < sizeof(System.UInt32))
            {
                throw new System.ArgumentOutOfRangeException("outputHash", OutputHashTooShortMessage);
            }

            if (argon2Configuration.Iterations < 1)
            {
                throw new System.ArgumentOutOfRangeException("argon2Configuration", IterationsOutOfRangeMessage);
            }

            // calculate segment length
            var lanes = argon2Configuration.DegreeOfParallelism;
            var memorySize = argon2Configuration.MemorySizeInKB;
            // This is a floor of 8 blocks (KB) per lane. For example, 4 lanes with MemorySizeInKB
            // = 10 are raised to 32.
            var memoryBlocksCount = lanes << 3;

            if (memorySize < memoryBlocksCount)
            {
                memorySize = memoryBlocksCount; // enforce minimal memoryBlocksCount
            }

            var syncPointsCount = lanes << 2;
            // Integer division drops any remainder. For example, memorySize 1000 with 4 lanes
            // gives syncPointsCount 16, segmentLength 62, memoryLaneLength 248 and memoryCount
            // 992, so 8 KB go unused.
            var segmentLength = memorySize / syncPointsCount;
            var memoryLaneLength = segmentLength << 2;
            var memoryCount = memoryLaneLength * lanes;

            // in blocks
            var blocksPerSegment = memoryLaneLength >> 2;

            // 1. Memory allocation
            var blockArray = qlpdc<jaimz<System.UInt64>>.qegsd.zpvfs(memoryCount);
            var blocks = qtshy.srmpd<jaimz<System.UInt64>>(blockArray, 0, memoryCount);

            // create a list of array segments to memory blocks
            for (var i = 0; i < blocks.tbbfx; i++)
            {
                blocks[i] = qtshy.rwkdq<System.UInt64>(qlpdc<System.UInt64>.qegsd.zpvfs(QwordsInBlock), 0, QwordsInBlock);
                var block = blocks[i];
                rjzzk.uevgd<System.UInt64>(block.yhthe);
            }

            // This 4-byte scratch buffer is reused for every length and parameter fed into the
            // initial hash, so each value must be written right before it is hashed.
            var numberBuffer = qlpdc<System.Byte>.qegsd.zpvfs(sizeof(System.Int32));
            var numberBytes = qtshy.wtdov<System.Byte>(numberBuffer, 0, sizeof(System.Int32));
            var seedBuffer = qlpdc<System.Byte>.qegsd.zpvfs(PrehashSeedLength);
            var seed = qtshy.srmpd<System.Byte>(seedBuffer, 0, PrehashSeedLength);

            // For nlaew.sixiu and nlaew.lcwzt, references come from generated address blocks for
            // some or all segments, so three extra 128-qword buffers are needed. For any other
            // type they stay null and the useAddressBlock path is never taken.
            var isDataIndependentAddressing = argon2Configuration.Type == nlaew.sixiu || argon2Configuration.Type == nlaew.lcwzt;
            System.UInt64[] addressBuffer = null, inputBuffer = null, zeroBuffer = null;
            jaimz<System.UInt64> addressBlock = jaimz<System.UInt64>.ytorw;
            jaimz<System.UInt64> inputBlock = jaimz<System.UInt64>.ytorw;
            jaimz<System.UInt64> zeroBlock = jaimz<System.UInt64>.ytorw;

            if (isDataIndependentAddressing)
            {
                addressBuffer = qlpdc<System.UInt64>.qegsd.zpvfs(QwordsInBlock);
                addressBlock = qtshy.srmpd<System.UInt64>(addressBuffer, 0, QwordsInBlock);

                inputBuffer = qlpdc<System.UInt64>.qegsd.zpvfs(QwordsInBlock);
                inputBlock = qtshy.srmpd<System.UInt64>(inputBuffer, 0, QwordsInBlock);

                zeroBuffer = qlpdc<System.UInt64>.qegsd.zpvfs(QwordsInBlock);
                zeroBlock = qtshy.srmpd<System.UInt64>(zeroBuffer, 0, QwordsInBlock);

                // fill with zero
                rjzzk.uevgd<System.UInt64>(zeroBlock);
            }

            // The state is created with a 64-byte digest length; that length fills seed[0..64].
            var hashState = Blake2bCore.oxwed(jaimz<byte>.ytorw, PrehashDigestLength);
            try
            {
                // 2. Initial hashing
                // H0 <- H(p, tau, m, t, v, y, |P|, P, |S|, S, |K|, K, |X|, X)

                // p: Degree of parallelism
                LittleEndianWriter.WriteUInt32(numberBytes, (System.UInt32) argon2Configuration.DegreeOfParallelism);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // Tau: the number of bytes of the hash outputHash
                LittleEndianWriter.WriteUInt32(numberBytes, (System.UInt32) outputHash.tbbfx);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // m: the amount of memory (in kilobytes) to use. 
                LittleEndianWriter.WriteUInt32(numberBytes, (System.UInt32) argon2Configuration.MemorySizeInKB);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // t: the number of passes to compute
                LittleEndianWriter.WriteUInt32(numberBytes, (System.UInt32) argon2Configuration.Iterations);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // v: version number
                LittleEndianWriter.WriteUInt32(numberBytes, Version);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // Argon2 type
                LittleEndianWriter.WriteUInt32(numberBytes, (System.UInt32) argon2Configuration.Type);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // Password length (in bytes) 
                LittleEndianWriter.WriteUInt32(numberBytes, (System.UInt32) password.tbbfx);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // Password
                Blake2bCore.lsjug(ref hashState, password);

                // Nonce length (in bytes)
                LittleEndianWriter.WriteUInt32(numberBytes, (System.UInt32) salt.tbbfx);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // Nonce 
                Blake2bCore.lsjug(ref hashState, salt);

                // Key length (in bytes)
                LittleEndianWriter.WriteUInt32(numberBytes, (System.UInt32) secret.tbbfx);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // Key
                Blake2bCore.lsjug(ref hashState, secret);

                // Associated data length (in bytes) 
                LittleEndianWriter.WriteUInt32(numberBytes, (System.UInt32) associatedData.tbbfx);
                Blake2bCore.lsjug(ref hashState, numberBytes);

                // associated data
                Blake2bCore.lsjug(ref hashState, associatedData);

                // The digest goes into the first PrehashDigestLength bytes of seed; bytes 64..71
                // are filled per block just below.
                Blake2bCore.ijadv(ref hashState, seed.ovner(0, PrehashDigestLength));

                // 3. Filling first blocks 
                var blockIndexBytes = BlockIndexZero.yhthe;
                // The four bytes of BlockIndexZero go to seed offset 64. They stay there for every
                // lane of the first-block loop, while only the lane index at offset 68 changes.
                blockIndexBytes.prgdw(seed.lblgx(PrehashDigestLength));
                // 68 = 64 + 4, the lane-index field. Writes through this slice change the seed
                // that HashVariableLength reads.
                var laneIndexSlice = seed.lblgx(68);
                // Lane i's first block is the 1024-byte variable-length hash of seed = digest || 0
                // || i, all little endian.
                for (var i = 0; i < lanes; i++)
                {
                    LittleEndianWriter.WriteUInt32(laneIndexSlice, (System.UInt32) i);
                    var firstBlock = blocks[i * memoryLaneLength];
                    // HashVariableLength writes bytes into firstBlockBytes.cusjn. When jcasj is
                    // set, those bytes are copied back into the block's qword array in finally.
                    // That step is needed for the block to receive the hash; little endian makes
                    // byte k of the hash the k-th byte of the qwords.
                    var firstBlockBytes = PooledArrays.hfzbb(firstBlock, true);
                    try
                    {
                        HashVariableLength(seed, qtshy.srmpd<byte>(firstBlockBytes.cusjn, 0, BlockSize));
                    }
                    finally
                    {
                        if (firstBlockBytes.jcasj)
                        {
                            System.Buffer.BlockCopy(firstBlockBytes.cusjn, 0, firstBlock.lnuqj, 0, BlockSize);
                        }

                        firstBlockBytes.zghpn();
                    }
                }

                // The same loop again with block index 1 at offset 64, filling the second block of
                // every lane. The lane index at offset 68 is rewritten each time.
                blockIndexBytes = BlockIndexOne.yhthe;
                blockIndexBytes.prgdw(seed.lblgx(PrehashDigestLength));
                for (var i = 0; i < lanes; i++)
                {
                    LittleEndianWriter.WriteUInt32(laneIndexSlice, (System.UInt32) i);
                    var secondBlock = blocks[i * memoryLaneLength + 1];
                    var secondBlockBytes = PooledArrays.hfzbb(secondBlock, true);
                    try
                    {
                        HashVariableLength(seed, qtshy.srmpd<byte>(secondBlockBytes.cusjn, 0, BlockSize));
                    }
                    finally
                    {
                        if (secondBlockBytes.jcasj)
                        {
                            System.Buffer.BlockCopy(secondBlockBytes.cusjn, 0, secondBlock.lnuqj, 0, BlockSize);
                        }

                        secondBlockBytes.zghpn();
                    }
                }

                // 4. Filling all rest blocks
                for (int pass = 0; pass < argon2Configuration.Iterations; pass++)
                {
                    for (var slice = 0; slice < SyncPoints; slice++)
                    {
                        for (var lane = 0; lane < lanes; lane++)
                        {
                            // nlaew.sixiu always takes its pseudo-random values from address
                            // blocks. nlaew.lcwzt does so only in the first two slices of pass 0;
                            // everywhere else the previous block supplies them.
                            var useAddressBlock = argon2Configuration.Type == nlaew.sixiu
                                || (argon2Configuration.Type == nlaew.lcwzt && pass == 0 && slice < 2);

                            if (useAddressBlock)
                            {
                                // Address generation restarts for each segment: inputBlock holds
                                // pass, lane, slice, total block count, iterations and type, and a
                                // counter at index 6 that starts at 0.
                                rjzzk.uevgd<System.UInt64>(addressBlock);
                                rjzzk.uevgd<System.UInt64>(inputBlock);

                                inputBlock[0] = (System.UInt64) pass;
                                inputBlock[1] = (System.UInt64) lane;
                                inputBlock[2] = (System.UInt64) slice;
                                inputBlock[3] = (System.UInt64) memoryCount;
                                inputBlock[4] = (System.UInt64) argon2Configuration.Iterations;
                                inputBlock[5] = (System.UInt64) argon2Configuration.Type;
                            }

                            var inputIndex = 0;

                            // The first two blocks of each lane already exist, so the walk starts
                            // at startAt 2. The first address block is built here because the
                            // in-loop regeneration only fires when startAt & 127 is 0, which never
                            // happens at startAt 2.
                            if (pass == 0 && slice == 0)
                            {
                                inputIndex = 2; // we have already generated the first two blocks
                                if (isDataIndependentAddressing)
                                {
                                    // The counter becomes 1. The address block is then G(0, G(0,
                                    // inputBlock)); the second call can pass addressBlock as both
                                    // input and output because FillBlock reads each qword before
                                    // it writes that qword.
                                    inputBlock[6]++;
                                    FillBlock(zeroBlock, inputBlock, addressBlock);
                                    FillBlock(zeroBlock, addressBlock, addressBlock);
                                }
                            }

                            // For example, lane 1, slice 2, segmentLength 256 and laneLength 1024
                            // give 1024 + 512 + 0 = 1536, and previousOffset 1535, the last block
                            // of slice 1 in the same lane.
                            var currentOffset = lane * memoryLaneLength + slice * segmentLength + inputIndex;

                            var previousOffset = currentOffset - 1;

                            var startAt = inputIndex;
                            ulong pseudoRandom;
                            int indexInBlock, referenceOffset;

                            // startAt is the position inside the segment. It also goes to
                            // ComputeReferenceIndex as index, which counts the blocks already done
                            // in this segment.
                            while (startAt < blocksPerSegment)
                            {
                                // the first block of a lane follows the last block of that lane
                                if (startAt == 0 && slice == 0)
                                {
                                    previousOffset += memoryLaneLength;
                                }

                                if (useAddressBlock)
                                {
                                    // One address block supplies 128 pseudo-random qwords. When
                                    // startAt reaches a multiple of 128 (0, 128, 256, ...), the
                                    // counter is bumped and a new address block is generated.
                                    indexInBlock = startAt & QwordsInBlockMask;
                                    if (indexInBlock == 0)
                                    {
                                        inputBlock[6]++;
                                        FillBlock(zeroBlock, inputBlock, addressBlock);
                                        FillBlock(zeroBlock, addressBlock, addressBlock);
                                    }

                                    pseudoRandom = addressBlock[indexInBlock];
                                }
                                else
                                {
                                    // On data-dependent segments the first qword of the block just
                                    // written picks the reference. That makes the references
                                    // depend on the password-derived contents.
                                    var previousBlock = blocks[previousOffset].yhthe;
                                    pseudoRandom = previousBlock[0];
                                }

                                // The segmentLength parameter receives blocksPerSegment and
                                // laneLength receives memoryLaneLength. The result is an absolute
                                // index into blockArray in the flat lane layout.
                                referenceOffset = ComputeReferenceIndex(pseudoRandom, pass, slice, lane, startAt, blocksPerSegment,
                                    memoryLaneLength, lanes);

                                // The current block becomes current XOR R XOR Permute(R), where R
                                // = reference XOR previous. In pass 0 the current block starts at
                                // zero, so this equals the plain compression result.
                                FillBlockWithXor(blockArray[referenceOffset].yhthe, blockArray[previousOffset].yhthe, blockArray[currentOffset].yhthe);
                                startAt += 1;
                                // The block just filled becomes the previous block for the next
                                // position, and currentOffset moves one block forward.
                                previousOffset = currentOffset++;
                            }
                        }
                    }
                }

                // 5. Finalization
                var finalBlock = blockArray[memoryLaneLength - 1].lnuqj;

                for (var i = 1; i < lanes; i++)
                {
                    var laneLastBlock = blockArray[(i * memoryLaneLength) + (memoryLaneLength - 1)].lnuqj;

                    for (var j = 0; j < QwordsInBlock; j++)
                    {
                        finalBlock[j] ^= laneLastBlock[j];
                    }
                }

                // The final 1024 bytes are stretched to outputHash.tbbfx bytes by
                // HashVariableLength.
                var finalBlockBytes = PooledArrays.hfzbb(qtshy.wtdov<System.UInt64>(finalBlock, 0, QwordsInBlock), true);
                try
                {
                    HashVariableLength(qtshy.wtdov<byte>(finalBlockBytes.cusjn, 0, BlockSize), outputHash);
                }
                finally
                {
                    finalBlockBytes.zghpn();
                }
            }
            finally
            {
                // This runs even when hashing throws. Seed, block and scratch buffers are cleared
                // with Array.Clear before being passed to zkwcs, so no password-derived bytes
                // remain in them.
                hashState.rkvow();

                System.Array.Clear(seedBuffer, 0, seedBuffer.Length);
                qlpdc<System.Byte>.qegsd.zkwcs(seedBuffer, false);

                // Each block's own 128-qword array is cleared and released first; after that, the
                // outer array that held them is cleared and released.
                using (var enumerator = blocks.oghbu())
                {
                    while (enumerator.MoveNext())
                    {
                        var block = enumerator.Current;
                        System.Array.Clear(block.lnuqj, 0, block.lnuqj.Length);
                        qlpdc<System.UInt64>.qegsd.zkwcs(block.lnuqj, false);
                    }
                }

                System.Array.Clear(blockArray, 0, blockArray.Length);
                qlpdc<jaimz<System.UInt64>>.qegsd.zkwcs(blockArray, false);

                System.Array.Clear(numberBuffer, 0, numberBuffer.Length);
                qlpdc<System.Byte>.qegsd.zkwcs(numberBuffer, false);

                // The address, input and zero buffers exist only when isDataIndependentAddressing
                // is true; otherwise they are null and must be skipped.
                if (isDataIndependentAddressing)
                {
                    System.Array.Clear(addressBuffer, 0, addressBuffer.Length);
                    qlpdc<System.UInt64>.qegsd.zkwcs(addressBuffer, false);
                    System.Array.Clear(inputBuffer, 0, inputBuffer.Length);
                    qlpdc<System.UInt64>.qegsd.zkwcs(inputBuffer, false);
                    System.Array.Clear(zeroBuffer, 0, zeroBuffer.Length);
                    qlpdc<System.UInt64>.qegsd.zkwcs(zeroBuffer, false);
                }
            }
        }

        /// <summary>
        /// The high 32 bits of pseudoRandom pick the lane and the low 32 bits pick a block inside
        /// an allowed window. In the same lane the window is the finished blocks before the
        /// previous one; in another lane it is the finished segments. Squaring the low half skews
        /// choices toward the newest blocks in the window.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static System.Int32 ComputeReferenceIndex(System.UInt64 pseudoRandom, System.Int32 pass, System.Int32 slice,
            System.Int32 lane, System.Int32 index, System.Int32 segmentLength,
            System.Int32 laneLength, System.Int32 lanes)
        {
            var high = (System.UInt32) (pseudoRandom >> 32);

            var sameLane = false;
            var firstPass = pass == 0;
            // For example, high = 7 with 4 lanes gives lane 3.
            var referenceLane = (System.Int32) (high % lanes);

            if (lane == referenceLane)
            {
                sameLane = true;
            }

            // In pass 0, slice 0 no other lane has a finished segment, so the lane is forced to
            // the current one.
            if (firstPass && slice == 0)
            {
                referenceLane = lane;
                sameLane = true;
            }

            // In pass 0 the window is the slices already finished. In later passes it is the three
            // slices other than the current one, starting right after it and wrapping through the
            // modulo at the end. For example, with slice 1 the window starts at 2 * segmentLength
            // and covers slices 2, 3 and 0.
            var referenceAreaSize = (firstPass ? slice : 3) * segmentLength;
            var startPosition = firstPass ? 0 : ((slice + 1) & 3) * segmentLength;

            // In the same lane the blocks already written in the current segment are also allowed,
            // and one is subtracted below because the previous block is excluded.
            if (sameLane)
            {
                referenceAreaSize += index;
            }

            // In another lane at index 0, that lane's last finished block is dropped from the
            // window.
            if (sameLane || index == 0)
            {
                referenceAreaSize -= 1;
            }

            // Worked example: pass 0, slice 0, index 5 gives an area of 0 + 5 - 1 = 4. A low half
            // of 0 gives relativePosition 1 and position 3. A low half of 0xFFFFFFFF gives
            // (0xFFFFFFFE * 4) >> 32 = 3, plus 1 = 4, and position 0. The result therefore stays
            // within blocks 0..3.
            var relativePosition = pseudoRandom & LowMask;
            relativePosition *= relativePosition;
            relativePosition >>= 32;

            relativePosition *= (ulong) referenceAreaSize;
            relativePosition >>= 32;

            relativePosition++;

            var laneStart = referenceLane * laneLength;
            // Counting back from the end of the window keeps the newest blocks most likely. The
            // modulo by laneLength wraps windows in later passes that run past the end of the
            // lane.
            var position = (ulong) startPosition + (ulong) referenceAreaSize - relativePosition;

            return laneStart + ((System.Int32) (position % (ulong) laneLength));
        }

        /// <summary>
        /// Computes next = R XOR Permute(R) with R = reference XOR previous, overwriting next;
        /// ComputeHash uses it only to build address blocks. If any of the three arrays holds fewer
        /// than 128 qwords, next is left untouched.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static void FillBlock(jaimz<System.UInt64> reference, jaimz<System.UInt64> previous,
            jaimz<System.UInt64> next)
        {
            var referenceQwords = reference.lnuqj;
            var previousQwords = previous.lnuqj;
            var nextQwords = next.lnuqj;

            var state = qlpdc<System.UInt64>.qegsd.zpvfs(QwordsInBlock);

            try
            {
                if ((uint) referenceQwords.Length > QwordsInBlockMask && (uint) previousQwords.Length > QwordsInBlockMask && (uint) nextQwords.Length > QwordsInBlockMask)
                {
                    // Each loop iteration handles 16 qwords, so 8 iterations cover the block.
                    // Every qword is read from reference and previous before next is written at
                    // that position, which lets next be the same array as previous.
                    for (int i = 0; i < QwordsInBlock;)
                    {
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];

                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] = state[i++];
                    }

                    // The original R is still in next, so XORing the permuted state in gives R XOR
                    // Permute(R).
                    Permute(state);

                    for (int j = 0; j < QwordsInBlock;)
                    {
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];

                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                    }
                }
            }
            finally
            {
                System.Array.Clear(state, 0, state.Length);
                qlpdc<System.UInt64>.qegsd.zkwcs(state, false);
            }
        }

        /// <summary>
        /// Same as FillBlock, except the old contents of next are kept and XORed in: next becomes
        /// next XOR R XOR Permute(R). This is what lets later passes mix into blocks written by
        /// earlier passes.
        /// </summary>
        private static void FillBlockWithXor(jaimz<System.UInt64> reference, jaimz<System.UInt64> previous,
            jaimz<System.UInt64> next)
        {
            var referenceQwords = reference.lnuqj;
            var previousQwords = previous.lnuqj;
            var nextQwords = next.lnuqj;

            var state = qlpdc<System.UInt64>.qegsd.zpvfs(QwordsInBlock);

            try
            {
                if ((uint) referenceQwords.Length > QwordsInBlockMask && (uint) previousQwords.Length > QwordsInBlockMask && (uint) nextQwords.Length > QwordsInBlockMask)
                {
                    for (int i = 0; i < QwordsInBlock;)
                    {
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];

                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                        state[i] = referenceQwords[i] ^ previousQwords[i];
                        nextQwords[i] ^= state[i++];
                    }

                    // state holds R while next already holds old XOR R; adding Permute(R)
                    // completes the update.
                    Permute(state);

                    for (int j = 0; j < QwordsInBlock;)
                    {
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];

                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                        nextQwords[j] ^= state[j++];
                    }
                }
            }
            finally
            {
                System.Array.Clear(state, 0, state.Length);
                qlpdc<System.UInt64>.qegsd.zkwcs(state, false);
            }
        }


        /// <summary>
        /// Mixes a 128-qword block in place: first each of the 8 rows of 16 consecutive qwords,
        /// then each of the 8 column pairs. Arrays shorter than 128 qwords are returned unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static void Permute(System.UInt64[] block)
        {
            if ((uint) block.Length <= QwordsInBlockMask)
            {
                return;
            }

            // A row is the 16 qwords row .. row + 15, for row = 0, 16, ..., 112.
            for (var row = 0; row < QwordsInBlock; row += 16)
            {
                var v15 = block[row + 15];
                var v0 = block[row];
                var v1 = block[row + 1];
                var v2 = block[row + 2];
                var v3 = block[row + 3];
                var v4 = block[row + 4];
                var v5 = block[row + 5];
                var v6 = block[row + 6];
                var v7 = block[row + 7];
                var v8 = block[row + 8];
                var v9 = block[row + 9];
                var v10 = block[row + 10];
                var v11 = block[row + 11];
                var v12 = block[row + 12];
                var v13 = block[row + 13];
                var v14 = block[row + 14];

                // Each 12-line group mixes four words: a += b + 2 * lo(a) * lo(b), then XOR and
                // rotate by 32, 24, 16 and 63 bits. The product uses the low 32 bits of each word,
                // so it fits in 64 bits, and the wraparound of the additions is intended.
                v0 += v4 + 2 * (v0 & LowMask) * (v4 & LowMask);
                v12 ^= v0;
                // Right rotation by 32. The two shifted parts share no bits, so XOR joins them
                // exactly as OR would.
                v12 = (v12 >> 32) ^ (v12 << 32);
                v8 += v12 + 2 * (v8 & LowMask) * (v12 & LowMask);
                v4 ^= v8;
                v4 = (v4 >> 24) ^ (v4 << 40);
                v0 += v4 + 2 * (v0 & LowMask) * (v4 & LowMask);
                v12 ^= v0;
                v12 = (v12 >> 16) ^ (v12 << 48);
                v8 += v12 + 2 * (v8 & LowMask) * (v12 & LowMask);
                v4 ^= v8;
                v4 = (v4 >> 63) ^ (v4 << 1);

                v1 += v5 + 2 * (v1 & LowMask) * (v5 & LowMask);
                v13 ^= v1;
                v13 = (v13 >> 32) ^ (v13 << 32);
                v9 += v13 + 2 * (v9 & LowMask) * (v13 & LowMask);
                v5 ^= v9;
                v5 = (v5 >> 24) ^ (v5 << 40);
                v1 += v5 + 2 * (v1 & LowMask) * (v5 & LowMask);
                v13 ^= v1;
                v13 = (v13 >> 16) ^ (v13 << 48);
                v9 += v13 + 2 * (v9 & LowMask) * (v13 & LowMask);
                v5 ^= v9;
                v5 = (v5 >> 63) ^ (v5 << 1);

                v2 += v6 + 2 * (v2 & LowMask) * (v6 & LowMask);
                v14 ^= v2;
                v14 = (v14 >> 32) ^ (v14 << 32);
                v10 += v14 + 2 * (v10 & LowMask) * (v14 & LowMask);
                v6 ^= v10;
                v6 = (v6 >> 24) ^ (v6 << 40);
                v2 += v6 + 2 * (v2 & LowMask) * (v6 & LowMask);
                v14 ^= v2;
                v14 = (v14 >> 16) ^ (v14 << 48);
                v10 += v14 + 2 * (v10 & LowMask) * (v14 & LowMask);
                v6 ^= v10;
                v6 = (v6 >> 63) ^ (v6 << 1);

                v3 += v7 + 2 * (v3 & LowMask) * (v7 & LowMask);
                v15 ^= v3;
                v15 = (v15 >> 32) ^ (v15 << 32);
                v11 += v15 + 2 * (v11 & LowMask) * (v15 & LowMask);
                v7 ^= v11;
                v7 = (v7 >> 24) ^ (v7 << 40);
                v3 += v7 + 2 * (v3 & LowMask) * (v7 & LowMask);
                v15 ^= v3;
                v15 = (v15 >> 16) ^ (v15 << 48);
                v11 += v15 + 2 * (v11 & LowMask) * (v15 & LowMask);
                v7 ^= v11;
                v7 = (v7 >> 63) ^ (v7 << 1);

                // After the four column groups (v0, v4, v8, v12 and the next three), these four
                // groups mix the diagonals: v0 with v5, v10 and v15, and so on.
                v0 += v5 + 2 * (v0 & LowMask) * (v5 & LowMask);
                v15 ^= v0;
                v15 = (v15 >> 32) ^ (v15 << 32);
                v10 += v15 + 2 * (v10 & LowMask) * (v15 & LowMask);
                v5 ^= v10;
                v5 = (v5 >> 24) ^ (v5 << 40);
                v0 += v5 + 2 * (v0 & LowMask) * (v5 & LowMask);
                v15 ^= v0;
                v15 = (v15 >> 16) ^ (v15 << 48);
                v10 += v15 + 2 * (v10 & LowMask) * (v15 & LowMask);
                v5 ^= v10;
                v5 = (v5 >> 63) ^ (v5 << 1);

                v1 += v6 + 2 * (v1 & LowMask) * (v6 & LowMask);
                v12 ^= v1;
                v12 = (v12 >> 32) ^ (v12 << 32);
                v11 += v12 + 2 * (v11 & LowMask) * (v12 & LowMask);
                v6 ^= v11;
                v6 = (v6 >> 24) ^ (v6 << 40);
                v1 += v6 + 2 * (v1 & LowMask) * (v6 & LowMask);
                v12 ^= v1;
                v12 = (v12 >> 16) ^ (v12 << 48);
                v11 += v12 + 2 * (v11 & LowMask) * (v12 & LowMask);
                v6 ^= v11;
                v6 = (v6 >> 63) ^ (v6 << 1);

                v2 += v7 + 2 * (v2 & LowMask) * (v7 & LowMask);
                v13 ^= v2;
                v13 = (v13 >> 32) ^ (v13 << 32);
                v8 += v13 + 2 * (v8 & LowMask) * (v13 & LowMask);
                v7 ^= v8;
                v7 = (v7 >> 24) ^ (v7 << 40);
                v2 += v7 + 2 * (v2 & LowMask) * (v7 & LowMask);
                v13 ^= v2;
                v13 = (v13 >> 16) ^ (v13 << 48);
                v8 += v13 + 2 * (v8 & LowMask) * (v13 & LowMask);
                v7 ^= v8;
                v7 = (v7 >> 63) ^ (v7 << 1);

                v3 += v4 + 2 * (v3 & LowMask) * (v4 & LowMask);
                v14 ^= v3;
                v14 = (v14 >> 32) ^ (v14 << 32);
                v9 += v14 + 2 * (v9 & LowMask) * (v14 & LowMask);
                v4 ^= v9;
                v4 = (v4 >> 24) ^ (v4 << 40);
                v3 += v4 + 2 * (v3 & LowMask) * (v4 & LowMask);
                v14 ^= v3;
                v14 = (v14 >> 16) ^ (v14 << 48);
                v9 += v14 + 2 * (v9 & LowMask) * (v14 & LowMask);
                v4 ^= v9;
                v4 = (v4 >> 63) ^ (v4 << 1);

                block[row] = v0;
                block[row + 1] = v1;
                block[row + 2] = v2;
                block[row + 3] = v3;
                block[row + 4] = v4;
                block[row + 5] = v5;
                block[row + 6] = v6;
                block[row + 7] = v7;
                block[row + 8] = v8;
                block[row + 9] = v9;
                block[row + 10] = v10;
                block[row + 11] = v11;
                block[row + 12] = v12;
                block[row + 13] = v13;
                block[row + 14] = v14;
                block[row + 15] = v15;
            }

            // A column pair is the two adjacent qwords at column and column + 1 in each of the 8
            // rows. For column = 0, 2, ..., 14 that gives 16 qwords spaced 16 apart, mixed with
            // the same round as the rows.
            for (var column = 0; column < 16; column += 2)
            {
                var v15 = block[column + 113];
                var v0 = block[column];
                var v1 = block[column + 1];
                var v2 = block[column + 16];
                var v3 = block[column + 17];
                var v4 = block[column + 32];
                var v5 = block[column + 33];
                var v6 = block[column + 48];
                var v7 = block[column + 49];
                var v8 = block[column + 64];
                var v9 = block[column + 65];
                var v10 = block[column + 80];
                var v11 = block[column + 81];
                var v12 = block[column + 96];
                var v13 = block[column + 97];
                var v14 = block[column + 112];

                v0 += v4 + 2 * (v0 & LowMask) * (v4 & LowMask);
                v12 ^= v0;
                v12 = (v12 >> 32) ^ (v12 << 32);
                v8 += v12 + 2 * (v8 & LowMask) * (v12 & LowMask);
                v4 ^= v8;
                v4 = (v4 >> 24) ^ (v4 << 40);
                v0 += v4 + 2 * (v0 & LowMask) * (v4 & LowMask);
                v12 ^= v0;
                v12 = (v12 >> 16) ^ (v12 << 48);
                v8 += v12 + 2 * (v8 & LowMask) * (v12 & LowMask);
                v4 ^= v8;
                v4 = (v4 >> 63) ^ (v4 << 1);

                v1 += v5 + 2 * (v1 & LowMask) * (v5 & LowMask);
                v13 ^= v1;
                v13 = (v13 >> 32) ^ (v13 << 32);
                v9 += v13 + 2 * (v9 & LowMask) * (v13 & LowMask);
                v5 ^= v9;
                v5 = (v5 >> 24) ^ (v5 << 40);
                v1 += v5 + 2 * (v1 & LowMask) * (v5 & LowMask);
                v13 ^= v1;
                v13 = (v13 >> 16) ^ (v13 << 48);
                v9 += v13 + 2 * (v9 & LowMask) * (v13 & LowMask);
                v5 ^= v9;
                v5 = (v5 >> 63) ^ (v5 << 1);

                v2 += v6 + 2 * (v2 & LowMask) * (v6 & LowMask);
                v14 ^= v2;
                v14 = (v14 >> 32) ^ (v14 << 32);
                v10 += v14 + 2 * (v10 & LowMask) * (v14 & LowMask);
                v6 ^= v10;
                v6 = (v6 >> 24) ^ (v6 << 40);
                v2 += v6 + 2 * (v2 & LowMask) * (v6 & LowMask);
                v14 ^= v2;
                v14 = (v14 >> 16) ^ (v14 << 48);
                v10 += v14 + 2 * (v10 & LowMask) * (v14 & LowMask);
                v6 ^= v10;
                v6 = (v6 >> 63) ^ (v6 << 1);

                v3 += v7 + 2 * (v3 & LowMask) * (v7 & LowMask);
                v15 ^= v3;
                v15 = (v15 >> 32) ^ (v15 << 32);
                v11 += v15 + 2 * (v11 & LowMask) * (v15 & LowMask);
                v7 ^= v11;
                v7 = (v7 >> 24) ^ (v7 << 40);
                v3 += v7 + 2 * (v3 & LowMask) * (v7 & LowMask);
                v15 ^= v3;
                v15 = (v15 >> 16) ^ (v15 << 48);
                v11 += v15 + 2 * (v11 & LowMask) * (v15 & LowMask);
                v7 ^= v11;
                v7 = (v7 >> 63) ^ (v7 << 1);

                v0 += v5 + 2 * (v0 & LowMask) * (v5 & LowMask);
                v15 ^= v0;
                v15 = (v15 >> 32) ^ (v15 << 32);
                v10 += v15 + 2 * (v10 & LowMask) * (v15 & LowMask);
                v5 ^= v10;
                v5 = (v5 >> 24) ^ (v5 << 40);
                v0 += v5 + 2 * (v0 & LowMask) * (v5 & LowMask);
                v15 ^= v0;
                v15 = (v15 >> 16) ^ (v15 << 48);
                v10 += v15 + 2 * (v10 & LowMask) * (v15 & LowMask);
                v5 ^= v10;
                v5 = (v5 >> 63) ^ (v5 << 1);

                v1 += v6 + 2 * (v1 & LowMask) * (v6 & LowMask);
                v12 ^= v1;
                v12 = (v12 >> 32) ^ (v12 << 32);
                v11 += v12 + 2 * (v11 & LowMask) * (v12 & LowMask);
                v6 ^= v11;
                v6 = (v6 >> 24) ^ (v6 << 40);
                v1 += v6 + 2 * (v1 & LowMask) * (v6 & LowMask);
                v12 ^= v1;
                v12 = (v12 >> 16) ^ (v12 << 48);
                v11 += v12 + 2 * (v11 & LowMask) * (v12 & LowMask);
                v6 ^= v11;
                v6 = (v6 >> 63) ^ (v6 << 1);

                v2 += v7 + 2 * (v2 & LowMask) * (v7 & LowMask);
                v13 ^= v2;
                v13 = (v13 >> 32) ^ (v13 << 32);
                v8 += v13 + 2 * (v8 & LowMask) * (v13 & LowMask);
                v7 ^= v8;
                v7 = (v7 >> 24) ^ (v7 << 40);
                v2 += v7 + 2 * (v2 & LowMask) * (v7 & LowMask);
                v13 ^= v2;
                v13 = (v13 >> 16) ^ (v13 << 48);
                v8 += v13 + 2 * (v8 & LowMask) * (v13 & LowMask);
                v7 ^= v8;
                v7 = (v7 >> 63) ^ (v7 << 1);

                v3 += v4 + 2 * (v3 & LowMask) * (v4 & LowMask);
                v14 ^= v3;
                v14 = (v14 >> 32) ^ (v14 << 32);
                v9 += v14 + 2 * (v9 & LowMask) * (v14 & LowMask);
                v4 ^= v9;
                v4 = (v4 >> 24) ^ (v4 << 40);
                v3 += v4 + 2 * (v3 & LowMask) * (v4 & LowMask);
                v14 ^= v3;
                v14 = (v14 >> 16) ^ (v14 << 48);
                v9 += v14 + 2 * (v9 & LowMask) * (v14 & LowMask);
                v4 ^= v9;
                v4 = (v4 >> 63) ^ (v4 << 1);

                // The values go back to the positions they were read from, so the row step's
                // output feeds the column step.
                block[column] = v0;
                block[column + 1] = v1;
                block[column + 16] = v2;
                block[column + 17] = v3;
                block[column + 32] = v4;
                block[column + 33] = v5;
                block[column + 48] = v6;
                block[column + 49] = v7;
                block[column + 64] = v8;
                block[column + 65] = v9;
                block[column + 80] = v10;
                block[column + 81] = v11;
                block[column + 96] = v12;
                block[column + 97] = v13;
                block[column + 112] = v14;
                block[column + 113] = v15;
            }
        }


        /// <summary>
        /// Fills output with a hash of any length over the 4-byte little-endian output length
        /// followed by input. Up to 64 bytes this is one hash with digest length output.tbbfx.
        /// Longer outputs are built from a chain of 64-byte hashes, each keeping only its first 32
        /// bytes, and a final hash covers whatever is left.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static void HashVariableLength(jaimz<System.Byte> input, jaimz<System.Byte> output)
        {
            // Argon2 Hash function
            // the output length is written as a little endian array
            var lengthBuffer = qlpdc<byte>.qegsd.zpvfs(sizeof(System.UInt32));

            var lengthBytes = qtshy.srmpd<byte>(lengthBuffer, 0, sizeof(System.UInt32));
            // The output length itself goes into the hash, so different requested lengths give
            // unrelated outputs rather than prefixes of each other.
            LittleEndianWriter.WriteUInt32(lengthBytes, (System.UInt32) output.tbbfx);

            if (output.tbbfx <= PrehashDigestLength)
            {
                var shortState = Blake2bCore.oxwed(jaimz<byte>.ytorw, output.tbbfx);
                try
                {
                    Blake2bCore.lsjug(ref shortState, lengthBytes);
                    Blake2bCore.lsjug(ref shortState, input);
                    Blake2bCore.ijadv(ref shortState, output);
                }
                finally
                {
                    System.Array.Clear(lengthBuffer, 0, lengthBuffer.Length);
                    qlpdc<byte>.qegsd.zkwcs(lengthBuffer, false);
                    shortState.rkvow();
                }

                return;
            }

            // rounds = ceil(toHashLength / 32) - 2  
            var rounds = ((output.tbbfx + 31) >> 5) - 2;
            // The first 64-byte hash lands at 0..63. Only bytes 0..31 survive, because the next
            // hash overwrites from 32 onward.
            var currentOutput = output.ovner(0, PrehashDigestLength);
            var currentInput = input;

            var state = Blake2bCore.oxwed(jaimz<byte>.ytorw, PrehashDigestLength);
            try
            {
                Blake2bCore.lsjug(ref state, lengthBytes);
                Blake2bCore.lsjug(ref state, currentInput);
                Blake2bCore.ijadv(ref state, currentOutput);
                // From here on each hash takes the whole previous 64-byte result as input, with no
                // length prefix.
                currentInput = currentOutput;

                // The next window starts at 32. It is shorter than 64 only when fewer than 64
                // bytes remain. For example, output 65 leaves 33 bytes, so the final hash writes
                // 33 bytes at 32..64 and the loop never runs.
                var firstLength = System.Math.Min(PrehashDigestLength, output.tbbfx - 32);
                currentOutput = output.ovner(32, firstLength);

                // Each round hashes the current window and then moves 32 bytes further. The last
                // window is cut to the bytes remaining, so the final hash after the loop writes
                // exactly up to the end of output.
                for (int round = 1, offset = PrehashDigestLength; round < rounds; round++, offset += 32)
                {
                    Blake2bCore.gntyr(currentInput, jaimz<byte>.ytorw, currentOutput);
                    currentInput = currentOutput;

                    var length = System.Math.Min(PrehashDigestLength, output.tbbfx - offset);
                    currentOutput = output.ovner(offset, length);
                }
            }
            finally
            {
                System.Array.Clear(lengthBuffer, 0, lengthBuffer.Length);
                qlpdc<byte>.qegsd.zkwcs(lengthBuffer, false);
                state.rkvow();
            }

            // This final call hashes the last 64-byte result into the last window, whose length
            // was set above. It runs after the finally block, which is possible because it needs
            // neither lengthBuffer nor state.
            Blake2bCore.gntyr(currentInput, jaimz<byte>.ytorw, currentOutput);
        }

        internal class LittleEndianWriter
        {
            public static void WriteUInt32(jaimz<byte> destination, uint value)
            {
                // The value is written into destination's lnuqj array at position mlcbp. That is
                // why a slice such as laneIndexSlice, taken from seed, updates the seed bytes that
                // are hashed afterwards.
                sjeli.gjlvr(destination.lnuqj, destination.mlcbp, value);
            }
        }
    }
}
