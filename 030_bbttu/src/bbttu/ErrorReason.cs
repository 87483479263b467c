/*
 * Classifies an error as transmission, protocol or other; Transmission is the default value 0.
 */
namespace bbttu;

enum ErrorReason
{
    Transmission = 0,

    Protocol = 1,

    Other = 2
}
