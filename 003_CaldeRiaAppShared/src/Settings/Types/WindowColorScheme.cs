/*
 * Window color schemes, numbered 0 to 4, with Blue2 last.
 */
namespace CaldeRia.App.Shared.Settings.Types
{
    public enum WindowColorScheme
    {
        Blue = 0,
        Silver = 1,
        Black = 2,
        DarkBlue = 3,
        Blue2 = 4
    }
}
