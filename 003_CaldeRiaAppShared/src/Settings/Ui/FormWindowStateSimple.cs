/*
 * A reduced window state set: normal, minimized or maximized, numbered 0 to 2.
 */
namespace CaldeRia.App.Shared.Settings.Ui
{
    public enum FormWindowStateSimple
    {
        Normal = 0,
        Minimized = 1,
        Maximized = 2
    }
}
