/*
 * Implements Ed25519 signing and verification over SHA-512, using hfcvk arithmetic modulo
 * FieldPrime. A key holds a 32-byte private seed, a 32-byte encoded public key, or both. The
 * derived scalar, public point and public encoding are computed lazily through
 * EnsurePrivateKeyData and EnsurePublicKeyData and cached in PrivateKeyData and PublicKeyData.
 * Once both caches exist, CheckKeyPair requires the decoded public point to match the one derived
 * from the seed. Signing and verification use the static point helpers: double-and-add scalar
 * multiplication in extended projective coordinates, and an encoding that stores y with the sign
 * of x in the top bit.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class Ed25519Key : qwuda, gpzzo
    {
        /// <summary>
        /// Cache filled by EnsurePrivateKeyData: the clamped scalar, the full 64-byte SHA-512 of
        /// the seed (signing uses its second half as the nonce prefix), the point scalar·BasePoint
        /// and that point's 32-byte encoding.
        /// </summary>
        private class PrivateKeyData
        {
            public hfcvk Scalar { get; private set; }

            public byte[] Hash { get; private set; }

            public ExtendedPoint PublicPoint { get; private set; }

            public byte[] PublicKey { get; private set; }

            public PrivateKeyData(hfcvk s, byte[] h, ExtendedPoint A, byte[] pubKey)
            {
                this.Scalar = s;
                this.Hash = h;
                this.PublicPoint = A;
                this.PublicKey = pubKey;
            }
        }

        /// <summary>
        /// Holds the decoded public point. It is filled by decoding the public key bytes, or copied
        /// from PrivateKeyData when the public key is derived from the seed.
        /// </summary>
        private class PublicKeyData
        {
            public ExtendedPoint Point { get; private set; }

            public PublicKeyData(ExtendedPoint A)
            {
                this.Point = A;
            }
        }

        /// <summary>
        /// Hashes the first 32 bytes of the seed; the constructor guarantees the seed is exactly 32
        /// bytes.
        /// </summary>
        private class SecretData
        {
            public byte[] Secret { get; private set; }

            public byte[] Hash { get; private set; }

            public SecretData(byte[] secret)
            {
                this.Secret = secret;
                this.Hash = Ed25519Key.Sha512(secret, 0, 32);
            }
        }

        /// <summary>
        /// Point in extended projective coordinates: affine x = X/Z and y = Y/Z, and T carries
        /// X·Y/Z for AddPoints. Every point built from affine values uses Z = 1 and T = x·y.
        /// </summary>
        private struct ExtendedPoint
        {
            /// <summary>
            /// Affine (0, 1), the neutral element, and the start value of MultiplyPoint.
            /// </summary>
            public static readonly ExtendedPoint Identity = new ExtendedPoint(0, 1, 1, 0);

            public hfcvk X;

            public hfcvk Y;

            public hfcvk Z;

            public hfcvk T;

            public ExtendedPoint(hfcvk x, hfcvk y, hfcvk z, hfcvk t)
            {
                this = default(ExtendedPoint);
                this.X = x;
                this.Y = y;
                this.Z = z;
                this.T = t;
            }

            /// <summary>
            /// Compares projectively by cross-multiplying: the points are equal when X1·Z2 − X2·Z1
            /// and Y1·Z2 − Y2·Z1 are both zero modulo FieldPrime. So representations with different
            /// Z compare equal, and T is not compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                ExtendedPoint other = (ExtendedPoint)obj;
                if (Ed25519Key.Mod(this.X * other.Z - other.X * this.Z) != 0)
                {
                    return false;
                }
                if (Ed25519Key.Mod(this.Y * other.Z - other.Y * this.Z) != 0)
                {
                    return false;
                }
                return true;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public override string ToString()
            {
                return this.ToString("X");
            }

            /// <summary>
            /// Prints the four raw coordinates, unreduced and not normalised to Z = 1, each through
            /// sqcou with the given format.
            /// </summary>
            public string ToString(string format)
            {
                return string.Format("[\n  {0},\n  {1},\n  {2},\n  {3}\n]", new object[]
                {
                    ghloh.sqcou(this.X, format),
                    ghloh.sqcou(this.Y, format),
                    ghloh.sqcou(this.Z, format),
                    ghloh.sqcou(this.T, format)
                });
            }
        }

        private class KeyFactory : jfjxq
        {
            /// <summary>
            /// Builds a key with the result of ixduy as the private bytes and peith as the public
            /// bytes; each must be 32 bytes or null, as the constructor checks.
            /// </summary>
            public qwuda scizm(PrivateKeyInfo privateKey)
            {
                return new Ed25519Key(privateKey.ixduy(), privateKey.peith());
            }

            /// <summary>
            /// Public-only key: signing with it throws "Private key is required."
            /// </summary>
            public qwuda spiid(PublicKeyInfo publicKey)
            {
                return new Ed25519Key(null, publicKey.ToBytes());
            }

            public qwuda ebkvx()
            {
                // New key from the 32 bytes mohcr returns; its public key is derived only when
                // first requested.
                return new Ed25519Key(CryptoHelper.mohcr(32), null);
            }
        }

        private const int KeySizeBits = 256;

        private byte[] privateKey;

        private byte[] publicKey;

        private PrivateKeyData privateKeyData;

        private PublicKeyData publicKeyData;

        private static readonly hfcvk FieldPrime;

        private static readonly hfcvk CurveD;

        private static readonly hfcvk GroupOrder;

        private static readonly hfcvk SqrtMinusOne;

        private static readonly hfcvk BaseY;

        private static readonly hfcvk BaseX;

        private static readonly ExtendedPoint BasePoint;

        /// <summary>
        /// Public key bytes. When none were supplied, they are derived from the seed and
        /// publicKeyData is filled from the derived point, so no decoding or pair check is needed
        /// for that case.
        /// </summary>
        internal byte[] ookyg
        {
            get
            {
                if (this.publicKey == null)
                {
                    this.publicKey = this.ComputePublicKey();
                    this.publicKeyData = new PublicKeyData(this.privateKeyData.PublicPoint);
                }
                return this.publicKey;
            }
        }

        string qwuda.khhzs
        {
            get
            {
                return "ed25519-sha512";
            }
        }

        AsymmetricKeyAlgorithmId qwuda.srwya
        {
            get
            {
                return AsymmetricKeyAlgorithmId.EdDsa;
            }
        }

        int qwuda.KeySize
        {
            get
            {
                return 256;
            }
        }

        /// <summary>
        /// At least one key must be given, each exactly 32 bytes. Nothing is derived or validated
        /// here, so an undecodable public key or a mismatched pair only fails on first use.
        /// </summary>
        public Ed25519Key(byte[] privateKey, byte[] publicKey)
        {
            if (privateKey == null && publicKey == null)
            {
                throw new ArgumentException("At least one key has to be specified.");
            }
            if (privateKey != null && privateKey.Length != 32)
            {
                throw new ArgumentException("Private key has invalid length.");
            }
            if (publicKey != null && publicKey.Length != 32)
            {
                throw new ArgumentException("Public key has invalid length.");
            }
            this.privateKey = privateKey;
            this.publicKey = publicKey;
        }

        CspParameters qwuda.kfbim()
        {
            return null;
        }

        /// <summary>
        /// Exports the public key, deriving it from the seed if needed; both export methods tag the
        /// key with the same object identifier.
        /// </summary>
        PublicKeyInfo qwuda.eiasw()
        {
            return new PublicKeyInfo(AlgorithmIdentifier.sxxjd((ObjectIdentifier)"1.3.101.112", (ObjectIdentifier)"1.3.101.112"), this.ookyg);
        }

        /// <summary>
        /// Requires the seed; sjeli.mkehd builds the private structure from the seed and the public
        /// key bytes, and option is not read.
        /// </summary>
        PrivateKeyInfo qwuda.backv(bool option)
        {
            if (this.privateKey == null)
            {
                throw new CryptographicException("Private key is not available.");
            }
            return new PrivateKeyInfo(AlgorithmIdentifier.sxxjd((ObjectIdentifier)"1.3.101.112", (ObjectIdentifier)"1.3.101.112"), sjeli.mkehd(this.privateKey, this.ookyg), this.ookyg, new AsymmetricKeyAlgorithmId?(AsymmetricKeyAlgorithmId.EdDsa));
        }

        /// <summary>
        /// Deterministic signing: r = SHA-512(second half of seed hash ‖ data) mod GroupOrder and R
        /// = r·BasePoint. Then k = SHA-512(R ‖ A ‖ data) mod GroupOrder and S = (r + k·scalar) mod
        /// GroupOrder. The result is the 32-byte R followed by S, so the same key and data always
        /// give the same signature.
        /// </summary>
        byte[] gpzzo.pgwxj(byte[] data, HashingAlgorithmId hashAlgorithm)
        {
            switch (hashAlgorithm)
            {
                case HashingAlgorithmId.SHA512:
                    {
                        // Throws for a public-only key.
                        this.EnsurePrivateKeyData();
                        byte[] hash = this.privateKeyData.Hash;
                        hfcvk scalar = this.privateKeyData.Scalar;
                        byte[] publicKey = this.privateKeyData.PublicKey;
                        byte[] array = new byte[32 + data.Length];
                        Buffer.BlockCopy(hash, 32, array, 0, 32);
                        Buffer.BlockCopy(data, 0, array, 32, data.Length);
                        hfcvk r = Ed25519Key.HashToScalar(array);
                        byte[] encodedR = Ed25519Key.EncodePoint(Ed25519Key.MultiplyPoint(r, Ed25519Key.BasePoint));
                        array = new byte[encodedR.Length + publicKey.Length + data.Length];
                        encodedR.CopyTo(array, 0);
                        // EncodePoint always returns 32 bytes, so A starts at offset 32 and data
                        // at 64.
                        publicKey.CopyTo(array, 32);
                        Buffer.BlockCopy(data, 0, array, 64, data.Length);
                        hfcvk k = Ed25519Key.HashToScalar(array);
                        hfcvk s = (r + k * scalar).uiotj(Ed25519Key.GroupOrder);
                        // The array is new, so any S bytes that qoids does not write stay zero.
                        byte[] signature = new byte[64];
                        encodedR.CopyTo(signature, 0);
                        ghloh.qoids(s, signature, 32);
                        return signature;
                    }
            }
            throw new CryptographicException("Only SHA-512 is supported.");
        }

        /// <summary>
        /// Checks S·BasePoint = R + k·A with k = SHA-512(R ‖ A ‖ data) mod GroupOrder. A wrong
        /// length, an undecodable R, or S outside [0, GroupOrder) return false instead of throwing.
        /// </summary>
        bool gpzzo.tyvor(byte[] data, HashingAlgorithmId hashAlgorithm, byte[] signature)
        {
            switch (hashAlgorithm)
            {
                case HashingAlgorithmId.SHA512:
                    if (signature.Length != 64)
                    {
                        return false;
                    }
                    else
                    {
                        // ookyg may derive the public key from the seed; GetPublicPoint throws if
                        // stored public key bytes do not decode or do not match the seed.
                        byte[] publicKey = this.ookyg;
                        ExtendedPoint publicPoint = this.GetPublicPoint();
                        ExtendedPoint pointR;
                        bool decoded = Ed25519Key.TryDecodePoint(signature, 0, out pointR);
                        hfcvk s = Ed25519Key.DecodeNumber(signature, 32, 32);
                        // S must be reduced; otherwise S and S + GroupOrder would both pass the
                        // point check.
                        if (!decoded || s < (hfcvk)0 || s >= Ed25519Key.GroupOrder)
                        {
                            return false;
                        }
                        else
                        {
                            byte[] array = new byte[64 + data.Length];
                            Buffer.BlockCopy(signature, 0, array, 0, 32);
                            Buffer.BlockCopy(publicKey, 0, array, 32, 32);
                            Buffer.BlockCopy(data, 0, array, 64, data.Length);
                            hfcvk k = Ed25519Key.HashToScalar(array);
                            ExtendedPoint left = Ed25519Key.MultiplyPoint(s, Ed25519Key.BasePoint);
                            ExtendedPoint product = Ed25519Key.MultiplyPoint(k, publicPoint);
                            ExtendedPoint right = Ed25519Key.AddPoints(pointR, product);
                            // Equals compares projectively, so the two sides need not share a Z.
                            return left.Equals(right);
                        }
                    }
            }
            throw new CryptographicException("Only SHA-512 is supported.");
        }

        private ExtendedPoint GetPublicPoint()
        {
            this.EnsurePublicKeyData();
            return this.publicKeyData.Point;
        }

        /// <summary>
        /// Reads ookyg first, which for a seed-only key already fills publicKeyData from the
        /// derived point. Otherwise the stored bytes are decoded once, and an invalid encoding
        /// throws. CheckKeyPair then compares the result with the seed-derived point, if that has
        /// been built.
        /// </summary>
        private void EnsurePublicKeyData()
        {
            byte[] encoded = this.ookyg;
            if (this.publicKeyData != null)
            {
                return;
            }
            ExtendedPoint point;
            if (Ed25519Key.TryDecodePoint(encoded, 0, out point))
            {
                this.publicKeyData = new PublicKeyData(point);
            }
            else
            {
                throw new CryptographicException("Public key is invalid.");
            }
            this.CheckKeyPair();
        }

        private byte[] ComputePublicKey()
        {
            this.EnsurePrivateKeyData();
            return this.privateKeyData.PublicKey;
        }

        /// <summary>
        /// Builds the private cache once: hash the seed, clamp the scalar, compute A =
        /// scalar·BasePoint and encode it. CheckKeyPair runs last, so a public key decoded earlier
        /// is compared with this A.
        /// </summary>
        private void EnsurePrivateKeyData()
        {
            if (this.privateKeyData != null)
            {
                return;
            }
            if (this.privateKey == null)
            {
                throw new CryptographicException("Private key is required.");
            }
            SecretData secret = new SecretData(this.privateKey);
            hfcvk s = Ed25519Key.GetSecretScalar(secret);
            ExtendedPoint A = Ed25519Key.MultiplyPoint(s, Ed25519Key.BasePoint);
            byte[] pubKey = Ed25519Key.EncodePoint(A);
            this.privateKeyData = new PrivateKeyData(s, secret.Hash, A, pubKey);
            this.CheckKeyPair();
        }

        /// <summary>
        /// Does nothing until both caches exist, so a mismatch surfaces in whichever of the two
        /// Ensure methods runs second.
        /// </summary>
        private void CheckKeyPair()
        {
            if (this.privateKeyData == null || this.publicKeyData == null)
            {
                return;
            }
            if (!this.publicKeyData.Point.Equals(this.privateKeyData.PublicPoint))
            {
                throw new CryptographicException("Public key does not correspond to the private key.");
            }
        }

        private static hfcvk Mod(hfcvk value)
        {
            return value.uiotj(Ed25519Key.FieldPrime);
        }

        /// <summary>
        /// Fermat inversion: value^(FieldPrime − 2) mod FieldPrime; an input of zero gives zero.
        /// </summary>
        private static hfcvk Invert(hfcvk value)
        {
            return value.hrgyb(Ed25519Key.FieldPrime - 2, Ed25519Key.FieldPrime);
        }

        private static byte[] Sha512(byte[] data)
        {
            return Ed25519Key.Sha512(data, 0, data.Length);
        }

        private static byte[] Sha512(byte[] data, int offset, int count)
        {
            return HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA512, data, offset, count);
        }

        private static hfcvk DecodeNumber(byte[] data)
        {
            return Ed25519Key.DecodeNumber(data, 0, data.Length, null);
        }

        private static hfcvk DecodeNumber(byte[] data, int offset, int count)
        {
            return Ed25519Key.DecodeNumber(data, offset, count, null);
        }

        /// <summary>
        /// With a modifier, the bytes are copied first and the modifier edits only the copy, so the
        /// caller's array (such as the cached seed hash) keeps its bytes. jbghu then reads count
        /// bytes from offset.
        /// </summary>
        private static hfcvk DecodeNumber(byte[] array, int offset, int count, Action<byte[]> modifier)
        {
            byte[] source = array;
            if (modifier != null)
            {
                byte[] array2 = new byte[count];
                Buffer.BlockCopy(array, offset, array2, 0, count);
                offset = 0;
                modifier(array2);
                source = array2;
            }
            return hfcvk.jbghu(source, offset, count, 1);
        }

        /// <summary>
        /// Reduces the 64-byte SHA-512 digest modulo GroupOrder, giving a scalar in [0,
        /// GroupOrder).
        /// </summary>
        private static hfcvk HashToScalar(byte[] data)
        {
            return Ed25519Key.DecodeNumber(Ed25519Key.Sha512(data)).uiotj(Ed25519Key.GroupOrder);
        }

        /// <summary>
        /// Addition in extended coordinates using 2·CurveD, with a = (Y1−X1)(Y2−X2), b =
        /// (Y1+X1)(Y2+X2), c = 2d·T1·T2 and d = 2·Z1·Z2. With E = b−a, F = d−c, G = d+c and H =
        /// b+a, the sum is (EF, GH, FG, EH). The returned coordinates are left unreduced; each
        /// later use multiplies them inside Mod.
        /// </summary>
        private static ExtendedPoint AddPoints(ExtendedPoint p, ExtendedPoint q)
        {
            hfcvk x1 = p.X;
            hfcvk y1 = p.Y;
            hfcvk z1 = p.Z;
            hfcvk t1 = p.T;
            hfcvk x2 = q.X;
            hfcvk y2 = q.Y;
            hfcvk z2 = q.Z;
            hfcvk t2 = q.T;
            hfcvk a = Ed25519Key.Mod((y1 - x1) * (y2 - x2));
            hfcvk b = Ed25519Key.Mod((y1 + x1) * (y2 + x2));
            hfcvk c = Ed25519Key.Mod(t1 * 2 * Ed25519Key.CurveD * t2);
            hfcvk d = Ed25519Key.Mod(z1 * 2 * z2);
            hfcvk e = b - a;
            hfcvk f = d - c;
            hfcvk g = d + c;
            hfcvk h = b + a;
            return new ExtendedPoint(e * f, g * h, f * g, e * h);
        }

        /// <summary>
        /// Reads only X, Y and Z and computes a fresh T, so the result does not depend on the
        /// input's T.
        /// </summary>
        private static ExtendedPoint DoublePoint(ExtendedPoint p)
        {
            hfcvk x = p.X;
            hfcvk y = p.Y;
            hfcvk z = p.Z;
            hfcvk left = Ed25519Key.Mod(x * x);
            hfcvk right = Ed25519Key.Mod(y * y);
            hfcvk right2 = Ed25519Key.Mod(2 * z * z);
            hfcvk right3 = Ed25519Key.Mod(x + y);
            hfcvk sum = left + right;
            hfcvk e = sum - Ed25519Key.Mod(right3 * right3);
            hfcvk difference = left - right;
            hfcvk right4 = right2 + difference;
            return new ExtendedPoint(Ed25519Key.Mod(e * right4), Ed25519Key.Mod(difference * sum), Ed25519Key.Mod(right4 * difference), Ed25519Key.Mod(e * sum));
        }

        /// <summary>
        /// Right-to-left double-and-add. For scalar 6 (binary 110): bit 0 is clear, so P only
        /// doubles to 2P; bit 1 adds 2P and doubles to 4P; bit 2 adds 4P, giving 6P. A zero or
        /// negative scalar returns Identity.
        /// </summary>
        private static ExtendedPoint MultiplyPoint(hfcvk scalar, ExtendedPoint point)
        {
            ExtendedPoint result = ExtendedPoint.Identity;
            while (scalar > (hfcvk)0)
            {
                if (ghloh.nwsdz(scalar))
                {
                    result = Ed25519Key.AddPoints(result, point);
                }
                point = Ed25519Key.DoublePoint(point);
                scalar >>= 1;
            }
            return result;
        }

        /// <summary>
        /// Throwing form of TryRecoverX, used by the static constructor for the base point.
        /// </summary>
        private static hfcvk RecoverX(hfcvk y, bool negative)
        {
            hfcvk result;
            if (!Ed25519Key.TryRecoverX(y, negative, out result))
            {
                throw new CryptographicException("Cannot decode X-coordinate.");
            }
            return result;
        }

        /// <summary>
        /// Solves x² = (y² − 1)/(CurveD·y² + 1). The candidate is xx^((FieldPrime+3)/8); if its
        /// square misses xx, it is multiplied by SqrtMinusOne, and if it still misses, no x exists.
        /// The root is negated when its nwsdz result disagrees with the requested sign. y must be
        /// below FieldPrime.
        /// </summary>
        private static bool TryRecoverX(hfcvk y, bool negative, out hfcvk x)
        {
            x = 0;
            if (y >= Ed25519Key.FieldPrime)
            {
                return false;
            }
            hfcvk xx = (y * y - 1) * Ed25519Key.Invert(Ed25519Key.CurveD * y * y + 1);
            // x = 0 has no negative form, so a set sign bit with zero x is rejected.
            if (xx == 0)
            {
                if (negative)
                {
                    return false;
                }
                return true;
            }
            hfcvk candidate = xx.hrgyb((Ed25519Key.FieldPrime + 3) / 8, Ed25519Key.FieldPrime);
            if (Ed25519Key.Mod(candidate * candidate - xx) != 0)
            {
                candidate = Ed25519Key.Mod(candidate * Ed25519Key.SqrtMinusOne);
            }
            if (Ed25519Key.Mod(candidate * candidate - xx) != 0)
            {
                return false;
            }
            if (ghloh.nwsdz(candidate) != negative)
            {
                candidate = Ed25519Key.FieldPrime - candidate;
            }
            x = candidate;
            return true;
        }

        /// <summary>
        /// Normalises to affine with one inversion of Z. It writes y into 32 bytes via nuujo and
        /// stores the nwsdz result for x in bit 7 of byte 31.
        /// </summary>
        private static byte[] EncodePoint(ExtendedPoint point)
        {
            hfcvk zInverse = Ed25519Key.Invert(point.Z);
            hfcvk x = Ed25519Key.Mod(point.X * zInverse);
            hfcvk y = Ed25519Key.Mod(point.Y * zInverse);
            byte[] array = new byte[32];
            ghloh.nuujo(y, array);
            if (ghloh.nwsdz(x))
            {
                array[31] |= 128;
            }
            return array;
        }

        /// <summary>
        /// Reverses EncodePoint: throws if fewer than 32 bytes follow offset, then takes the sign
        /// bit from byte 31 and clears it in a copy before decoding y. It recovers x and confirms
        /// the point with IsOnCurve; on failure, point is Identity and the result is false.
        /// </summary>
        private static bool TryDecodePoint(byte[] data, int offset, out ExtendedPoint point)
        {
            int end = offset + 32;
            int length = data.Length;
            if (end > length)
            {
                throw new CryptographicException("Invalid data.");
            }
            bool negative = false;
            hfcvk y = Ed25519Key.DecodeNumber(data, offset, 32, delegate(byte[] bytes)
            {
                negative = (bytes[31] & 128) == 128;
                bytes[31] &= 127;
            });
            hfcvk x;
            if (Ed25519Key.TryRecoverX(y, negative, out x) && Ed25519Key.IsOnCurve(x, y))
            {
                point = new ExtendedPoint(x, y, 1, Ed25519Key.Mod(x * y));
                return true;
            }
            point = ExtendedPoint.Identity;
            return false;
        }

        /// <summary>
        /// Curve equation −x² + y² = 1 + CurveD·x²·y², checked modulo FieldPrime.
        /// </summary>
        private static bool IsOnCurve(hfcvk x, hfcvk y)
        {
            hfcvk xx = x * x;
            hfcvk yy = y * y;
            return Ed25519Key.Mod(yy - xx - 1 - Ed25519Key.CurveD * xx * yy) == 0;
        }

        /// <summary>
        /// Clamps a copy of the hash's first 32 bytes: clears bit 7 and sets bit 6 of byte 31, and
        /// clears the low three bits of byte 0. The cached hash keeps its original bytes for the
        /// nonce prefix.
        /// </summary>
        private static hfcvk GetSecretScalar(SecretData secret)
        {
            byte[] hash = secret.Hash;
            return Ed25519Key.DecodeNumber(hash, 0, 32, delegate(byte[] bytes)
            {
                bytes[31] &= 127;
                bytes[31] |= 64;
                bytes[0] &= 248;
            });
        }

        /// <summary>
        /// Returns a KeyFactory only when FIPS-only mode is off and rehyg.soptk parses the name as
        /// EdDsa with 256 bits; in every other case the result is null.
        /// </summary>
        internal static jfjxq ajxzb(string algorithmName)
        {
            if (CryptoHelper.UseFipsAlgorithmsOnly)
            {
                return null;
            }
            AsymmetricKeyAlgorithmId algorithm;
            int keySize;
            if (!rehyg.soptk(algorithmName, out algorithm, out keySize))
            {
                return null;
            }
            if (algorithm == AsymmetricKeyAlgorithmId.EdDsa && keySize == KeySizeBits)
            {
                return new KeyFactory();
            }
            return null;
        }

        /// <summary>
        /// FieldPrime is set first because Mod and Invert read it, and every later constant depends
        /// on them. CurveD = −121665/121666 and BaseY = 4/5, both modulo FieldPrime. BaseX is the
        /// non-negative root for BaseY, and GroupOrder is hrpzg to the 252nd power plus the decimal
        /// constant parsed by bwixl.
        /// </summary>
        static Ed25519Key()
        {
            hfcvk prime = ghloh.dwoxn(hfcvk.hrpzg, 255) - 19;
            Ed25519Key.FieldPrime = prime;
            Ed25519Key.CurveD = Ed25519Key.Mod((-121665) * Ed25519Key.Invert(121666));
            Ed25519Key.GroupOrder = ghloh.dwoxn(hfcvk.hrpzg, 252) + ghloh.bwixl("27742317777372353535851937790883648493");
            // TryRecoverX multiplies by this when the first square-root candidate fails.
            Ed25519Key.SqrtMinusOne = hfcvk.hrpzg.hrgyb((Ed25519Key.FieldPrime - 1) / 4, Ed25519Key.FieldPrime);
            Ed25519Key.BaseY = Ed25519Key.Mod(4 * Ed25519Key.Invert(5));
            Ed25519Key.BaseX = Ed25519Key.RecoverX(Ed25519Key.BaseY, false);
            Ed25519Key.BasePoint = new ExtendedPoint(Ed25519Key.BaseX, Ed25519Key.BaseY, 1, Ed25519Key.Mod(Ed25519Key.BaseX * Ed25519Key.BaseY));
        }
    }
}
