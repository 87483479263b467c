/*
 * Exposes the current ColorMode so UI code can pick theme colors.
 */
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.MiningUi.Theme
{
    public interface IThemeManagerColor
    {
        ColorMode GetColorMode();
    }
}
