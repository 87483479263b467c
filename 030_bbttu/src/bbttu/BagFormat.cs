/*
 * Selects PKCS#12 or PKCS#8, with 0 kept as Invalid.
 */
namespace bbttu;

enum BagFormat
{
    Invalid = 0,
    Pkcs12 = 1,
    Pkcs8 = 2
}
