/*
 * Holds one client's local settings and copies them into and out of a ConfigData object.
 * UpdateConfigData pushes the GUI, appearance and status-bar coin settings into a ConfigData, and
 * UpdateConfigClient pulls the same values back, field for field. Both methods create
 * StatusCoinSettings when it is null, so either call can change this object even when it only
 * reads from it. A freshly constructed instance already has an Info log level and non-null GUI and
 * appearance settings.
 */
using System;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Ui;
using System.Collections.Generic;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Application.Config
{
    [Serializable]
    public sealed class ConfigClient
    {
        /// <summary>
        /// The empty constructor leaves every property at its initializer value, so ServerName,
        /// LastUsername and StatusCoinSettings start out null.
        /// </summary>
        public ConfigClient()
        {
        }

        public string ServerName { get; set; }

        public string LastUsername { get; set; }

        public LogLevel LogLevel { get; set; } = LogLevel.Info;

        public GuiSettings GuiSettings { get; set; } = new GuiSettings();

        public AppearanceSettings AppearanceSettings { get; set; } = new AppearanceSettings();

        /// <summary>
        /// Has no initializer, so it stays null until one of the update methods creates it.
        /// </summary>
        public StatusCoinSettings StatusCoinSettings { get; set; }

        /// <summary>
        /// Starts as an empty list; neither update method reads or writes it.
        /// </summary>
        public List<int> NotifiedList { get; set; } = new List<int>();

        /// <summary>
        /// Copies this client's settings into data. Neither data nor data.CoinSettings may be null,
        /// or the property accesses below throw NullReferenceException.
        /// </summary>
        public void UpdateConfigData(ConfigData data)
        {
            // A null GuiSettings or AppearanceSettings leaves the value already in data untouched
            // rather than clearing it.
            if (GuiSettings != null)
            {
                data.GuiSettings = GuiSettings;
            }

            if (AppearanceSettings != null)
            {
                data.AppearanceSettings = AppearanceSettings;
            }

            // Creating the object here changes this client: after the call StatusCoinSettings is
            // never null, and data receives the new object's default coin values.
            if (StatusCoinSettings == null)
            {
                StatusCoinSettings = new StatusCoinSettings();
            }

            // The limit and the twenty numbered coin slots are copied one by one onto
            // data.CoinSettings rather than replacing that object.
            data.CoinSettings.LimitCoinsStatusBar = StatusCoinSettings.LimitCoinsStatusBar;

            data.CoinSettings.StatusCoin1 = StatusCoinSettings.StatusCoin1;
            data.CoinSettings.StatusCoin2 = StatusCoinSettings.StatusCoin2;
            data.CoinSettings.StatusCoin3 = StatusCoinSettings.StatusCoin3;
            data.CoinSettings.StatusCoin4 = StatusCoinSettings.StatusCoin4;
            data.CoinSettings.StatusCoin5 = StatusCoinSettings.StatusCoin5;
            data.CoinSettings.StatusCoin6 = StatusCoinSettings.StatusCoin6;
            data.CoinSettings.StatusCoin7 = StatusCoinSettings.StatusCoin7;
            data.CoinSettings.StatusCoin8 = StatusCoinSettings.StatusCoin8;
            data.CoinSettings.StatusCoin9 = StatusCoinSettings.StatusCoin9;
            data.CoinSettings.StatusCoin10 = StatusCoinSettings.StatusCoin10;

            data.CoinSettings.StatusCoin11 = StatusCoinSettings.StatusCoin11;
            data.CoinSettings.StatusCoin12 = StatusCoinSettings.StatusCoin12;
            data.CoinSettings.StatusCoin13 = StatusCoinSettings.StatusCoin13;
            data.CoinSettings.StatusCoin14 = StatusCoinSettings.StatusCoin14;
            data.CoinSettings.StatusCoin15 = StatusCoinSettings.StatusCoin15;
            data.CoinSettings.StatusCoin16 = StatusCoinSettings.StatusCoin16;
            data.CoinSettings.StatusCoin17 = StatusCoinSettings.StatusCoin17;
            data.CoinSettings.StatusCoin18 = StatusCoinSettings.StatusCoin18;
            data.CoinSettings.StatusCoin19 = StatusCoinSettings.StatusCoin19;
            data.CoinSettings.StatusCoin20 = StatusCoinSettings.StatusCoin20;
        }

        /// <summary>
        /// Copies the settings in data back onto this client; this is the reverse of
        /// UpdateConfigData.
        /// </summary>
        public void UpdateConfigClient(ConfigData data)
        {
            // Unlike UpdateConfigData, these two assignments have no null check, so a null in data
            // replaces the client's current value with null.
            this.GuiSettings = data.GuiSettings;
            this.AppearanceSettings = data.AppearanceSettings;

            // An existing StatusCoinSettings is reused, so only its fields change and the object
            // itself is kept.
            if (this.StatusCoinSettings == null)
            {
                this.StatusCoinSettings = new StatusCoinSettings();
            }

            this.StatusCoinSettings.LimitCoinsStatusBar = data.CoinSettings.LimitCoinsStatusBar;

            this.StatusCoinSettings.StatusCoin1 = data.CoinSettings.StatusCoin1;
            this.StatusCoinSettings.StatusCoin2 = data.CoinSettings.StatusCoin2;
            this.StatusCoinSettings.StatusCoin3 = data.CoinSettings.StatusCoin3;
            this.StatusCoinSettings.StatusCoin4 = data.CoinSettings.StatusCoin4;
            this.StatusCoinSettings.StatusCoin5 = data.CoinSettings.StatusCoin5;
            this.StatusCoinSettings.StatusCoin6 = data.CoinSettings.StatusCoin6;
            this.StatusCoinSettings.StatusCoin7 = data.CoinSettings.StatusCoin7;
            this.StatusCoinSettings.StatusCoin8 = data.CoinSettings.StatusCoin8;
            this.StatusCoinSettings.StatusCoin9 = data.CoinSettings.StatusCoin9;
            this.StatusCoinSettings.StatusCoin10 = data.CoinSettings.StatusCoin10;

            this.StatusCoinSettings.StatusCoin11 = data.CoinSettings.StatusCoin11;
            this.StatusCoinSettings.StatusCoin12 = data.CoinSettings.StatusCoin12;
            this.StatusCoinSettings.StatusCoin13 = data.CoinSettings.StatusCoin13;
            this.StatusCoinSettings.StatusCoin14 = data.CoinSettings.StatusCoin14;
            this.StatusCoinSettings.StatusCoin15 = data.CoinSettings.StatusCoin15;
            this.StatusCoinSettings.StatusCoin16 = data.CoinSettings.StatusCoin16;
            this.StatusCoinSettings.StatusCoin17 = data.CoinSettings.StatusCoin17;
            this.StatusCoinSettings.StatusCoin18 = data.CoinSettings.StatusCoin18;
            this.StatusCoinSettings.StatusCoin19 = data.CoinSettings.StatusCoin19;
            this.StatusCoinSettings.StatusCoin20 = data.CoinSettings.StatusCoin20;
        }
    }
}
