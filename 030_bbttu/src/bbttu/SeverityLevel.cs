/*
 * Five ordered levels from Lowest 1 to Highest 5; the value 0 has no name.
 */
#pragma warning disable 1591
namespace bbttu;

enum SeverityLevel
{
    Lowest = 1,
    Low = 2,
    Normal = 3,
    High = 4,
    Highest = 5
}
