/*
 * Exposes a single read-only availability flag.
 */
namespace bbttu;

interface IAvailabilityInfo
{
    bool IsAvailable { get; }
}
