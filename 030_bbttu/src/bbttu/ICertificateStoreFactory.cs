/*
 * Builds qwuda instances, either empty or from a Rebex private or public key; RebexPkcs is an
 * alias for the Rebex Pkcs namespace.
 */
using RebexPkcs = Rebex.Security.Cryptography.Pkcs;

namespace bbttu;

interface ICertificateStoreFactory
{
    qwuda CreateEmpty();

    qwuda CreateFromPrivateKey(RebexPkcs::PrivateKeyInfo privateKeyInfo);

    qwuda CreateFromPublicKey(RebexPkcs::PublicKeyInfo publicKeyInfo);
}
