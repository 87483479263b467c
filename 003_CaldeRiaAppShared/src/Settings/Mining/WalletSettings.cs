/*
 * Versioned wallet option holding a single flag that starts true, with a memberwise Clone.
 */
using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.Mining
{
    [Serializable]
    public class WalletSettings : ConfigVersion
    {
        public WalletSettings()
        {
        }

        public bool IncludeProfitSwitchingWallets = true;
    
        public WalletSettings Clone()
        {
            WalletSettings clone = (WalletSettings)this.MemberwiseClone();
            return clone;
        }
}
}
