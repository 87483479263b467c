/*
 * Reports whether optional algorithms can run here by trying each one. Each check is a private
 * method passed through otjxd.wwsbz into a Func<bool> held in a static field, and the public
 * methods only invoke those delegates. The checks build a 1024-bit Diffie-Hellman algorithm, open
 * a vrakk provider for ooipp.nfcli, and create a brainpoolp256r1 ECDSA algorithm, turning failures
 * into false. ShouldSkipEmptyTransform is used separately by BCryptSymmetricTransform to return
 * zero early for empty buffers when either cpvbk flag is set.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace bbttu
{
    internal static class AlgorithmsAvailability
    {
        private const string NotFoundStatusCode = "C0000225";

        /// <summary>
        /// Returns null when PublicKeyAlgorithmDescriptor.leosl finds no descriptor for the "dh" name with this key size,
        /// because of the null-conditional call.
        /// </summary>
        public static tzayd CreateDhAlgorithm(int keySize)
        {
            return (tzayd)PublicKeyAlgorithmDescriptor
                .leosl(lvfcm.sxrxy("dh", keySize.ToString()))
                ?.kzbif();
        }

        public static bool IsDhSupported(int keySize)
        {
            // The && short-circuits, so the DH delegate is invoked only when CngKeySize.usmhr
            // accepts the key size.
            return CngKeySize.usmhr(keySize) && dhAvailability.Invoke();
        }

        private static readonly System.Func<bool> dhAvailability =
            otjxd.wwsbz(new System.Func<bool>(CheckDhSupport));

        private static bool CheckDhSupport()
        {
            try
            {
                // Any throw counts as unsupported. A null result from CreateDhAlgorithm also
                // counts, because calling afjuf on it throws NullReferenceException, which the
                // catch swallows.
                using (var algorithm = CreateDhAlgorithm(1024))
                {
                    algorithm.afjuf(true);
                }

                return true;
            }
            catch
            {
                // ignored
            }

            return false;
        }

        private static readonly System.Func<bool> providerAvailability = otjxd.wwsbz(CheckProviderSupport);

        private static bool CheckProviderSupport()
        {
            try
            {
                // Only construction and disposal of the provider are exercised, and any exception
                // means the provider is unavailable.
                using (new vrakk(ooipp.nfcli))
                {
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool ShouldSkipEmptyTransform(byte[] input, byte[] output)
        {
            // With neither flag set, nothing is ever skipped. With one set, only a call where both
            // arrays have length zero is skipped, whatever the offsets and counts.
            if (!cpvbk.cycfy && !cpvbk.rjwoa) return false;
            return input.Length == 0 &&
                   output.Length == 0;
        }

        public static bool IsProviderAvailable()
        {
            return providerAvailability.Invoke();
        }

        public static bool IsBrainpoolSupported()
        {
            return brainpoolAvailability.Invoke();
        }

        private static readonly System.Func<bool> brainpoolAvailability =
            otjxd.wwsbz(new System.Func<bool>(CheckBrainpoolSupport));

        private static bool CheckBrainpoolSupport()
        {
            try
            {
                // With cpvbk.rjwoa set, brainpool is reported unsupported without attempting
                // anything.
                if (cpvbk.rjwoa) return false;
                var algDescr = PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-brainpoolp256r1");
                if (algDescr == null)
                    return false;

                using (var ellipticCurveAlgorithm = algDescr
                           .kzbif()
                )
                {
                    ellipticCurveAlgorithm.eiasw();
                    return true;
                }
            }
            catch (CryptographicException ex)
            {
                // Only a CryptographicException whose message contains NotFoundStatusCode means
                // unsupported. Other cryptographic exceptions are rethrown, and other exception
                // types are not caught here.
                if (ex.Message.Contains(NotFoundStatusCode))
                    return false;

                throw;
            }
        }
    }
}
