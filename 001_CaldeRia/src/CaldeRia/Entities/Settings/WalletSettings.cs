using System;

namespace CaldeRia.Entities.Settings
{
    /// <summary>
    /// Options for how wallets are gathered.
    /// </summary>
    [Serializable]
    public class WalletSettings
    {
        public WalletSettings()
        {
        }

        /// <summary>
        /// Defaults to including wallets that come from profit switching.
        /// </summary>
        public bool IncludeProfitSwitchingWallets = true;
    }
}
