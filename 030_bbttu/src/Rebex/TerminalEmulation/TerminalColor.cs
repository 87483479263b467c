/*
 * Sixteen int color indices. Values 0 to 7 are the normal colors, and adding 8 gives the light
 * variant, as Red 1 becomes LightRed 9 and Black 0 becomes DarkGray 8.
 */
namespace Rebex.TerminalEmulation;

public static class TerminalColor
{
    public const int Black = 0;
    public const int Red = 1;
    public const int Green = 2;
    public const int Yellow = 3;
    public const int Blue = 4;
    public const int Magenta = 5;
    public const int Cyan = 6;
    public const int LightGray = 7;
    public const int DarkGray = 8;
    public const int LightRed = 9;
    public const int LightGreen = 10;
    public const int LightYellow = 11;
    public const int LightBlue = 12;
    public const int LightMagenta = 13;
    public const int LightCyan = 14;
    public const int White = 15;
}
