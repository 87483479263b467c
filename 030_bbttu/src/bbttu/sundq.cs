/*
 * Inspects the top-level elements of a DER SEQUENCE without parsing their contents, to guess which
 * private key format and algorithm a buffer holds. zlfpe decodes the buffer with a fresh instance.
 * Its imspx records each element's tag and the element count. The result is then classified from
 * the first three tags and the count.
 */
namespace bbttu
{
    internal class sundq : dghzq
    {
        /// <summary>
        /// Only the first four tags are kept, while tagCount counts every element; with nine
        /// elements tagCount is 9 and tags holds elements 0 to 3.
        /// </summary>
        private txldd[] tags = new txldd[4];
        private int tagCount;

        public static bool zlfpe(byte[] data, int length, out Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.nawft format, out Rebex.Security.Certificates.KeyAlgorithm algorithm, out string hint)
        {
            sundq pkcsKeyVersionHint = new sundq();

            DerDecoder.xkdkz(
                pkcsKeyVersionHint,
                data,
                0,
                length);

            // Defaults are assigned after decoding, so a false return from the early checks
            // reports format oupzv, algorithm Unsupported and a null hint.
            hint = null;
            algorithm = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
            format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.nawft.oupzv;

            // An element 0 tagged sfufm leads to the three-tag checks; the two-element branch
            // below only applies otherwise.
            if (pkcsKeyVersionHint.tags[0] == txldd.sfufm)
            {
                if (pkcsKeyVersionHint.tagCount < 3)
                {
                    return false;
                }

                if (pkcsKeyVersionHint.tags[1] == txldd.sfufm)
                {
                    if (pkcsKeyVersionHint.tags[2] != txldd.sfufm)
                    {
                        return false;
                    }

                    // Three sfufm tags select format ytdhe; the element count then picks the
                    // algorithm: exactly 6 means DSA, 9 or more RSA, and 3 to 5, 7 or 8 give
                    // false.
                    hint = "";
                    format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.nawft.ytdhe;

                    if (pkcsKeyVersionHint.tagCount == 6)
                    {
                        algorithm = Rebex.Security.Certificates.KeyAlgorithm.DSA;
                        return true;
                    }

                    if (pkcsKeyVersionHint.tagCount < 9)
                    {
                        return false;
                    }

                    algorithm = Rebex.Security.Certificates.KeyAlgorithm.RSA;
                    return true;
                }

                // When element 1 is not sfufm, element 2 must be xwouo for format tnrnd, with the
                // algorithm left Unsupported.
                if (pkcsKeyVersionHint.tags[2] != txldd.xwouo)
                {
                    return false;
                }

                format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.nawft.tnrnd;
                algorithm = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
                return true;
            }
            else if (pkcsKeyVersionHint.tagCount == 2)
            {
                // With exactly two elements, the second tag decides: xwouo gives tprqd, nucjc
                // gives oupzv, and any other tag falls through to false.
                if (pkcsKeyVersionHint.tags[1] == txldd.xwouo)
                {
                    format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.nawft.tprqd;
                    algorithm = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
                    return true;
                }
                else if (pkcsKeyVersionHint.tags[1] == txldd.nucjc)
                {
                    format = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.nawft.oupzv;
                    algorithm = Rebex.Security.Certificates.KeyAlgorithm.Unsupported;
                    return true;
                }
            }

            return false;
        }

        #region dghzq

        void dghzq.uwbbg(txldd tag, bool repeats, int nesting)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, repeats);
        }

        dghzq dghzq.imspx(txldd tag, bool isLast, int pos)
        {
            // Set on each call, so after decoding it holds the last position plus one, the number
            // of elements seen.
            this.tagCount = pos + 1;

            if (pos < 4)
            {
                this.tags[pos] = tag;
            }

            // Returning null supplies no child parser for any element; only its tag is recorded.
            return null;
        }

        void dghzq.jadec(byte[] buffer, int start, int length)
        {
        }

        void dghzq.puphh()
        {
        }

        public void pujiw(DerEncoder writer)
        {
        }

        #endregion
    }
}
