/*
 * Basic colors span indices 0 to 15, like TerminalColor, and extended indices begin right after,
 * at 16.
 */
namespace bbttu;

static class ColorIndexLimits
{
    internal const int LastBasicColor = 15;
    internal const int ExtendedColorOffset = 16;
}
