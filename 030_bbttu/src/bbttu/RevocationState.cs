/*
 * Four states as distinct bits 1, 2, 4 and 8; no member is 0, so default(RevocationState) is
 * unnamed.
 */
namespace bbttu;

enum RevocationState
{
    Revoked = 1,

    NotRevoked = 2,

    Unknown = 4,

    NotChecked = 8,
}
