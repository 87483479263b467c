using CaldeRia.Infrastructure.Contracts.ASIC;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Asic
{
    /// <summary>
    /// Display text of an AMF mining profile: the hashrate and power of the matching profile of
    /// the firmware's list.
    /// </summary>
    public static class AmfProfileTypes
    {
        public static string GetDisplayName(AmfProfileWrapper profileWrapper)
        {
            if (profileWrapper != null)
            {
                foreach (AmfProfile profile in profileWrapper.GetMiningProfileList())
                {
                    if (profile.ProfileWrapper.IntValue == profileWrapper.IntValue)
                    {
                        int power = profile.AsicBoostPowerOn > 0 ? profile.AsicBoostPowerOn : profile.AsicBoostPowerOff;
                        return string.Format("{0} {1}H/s, {2} W", profile.Hashrate, profileWrapper.HashUnit, power);
                    }
                }
            }

            return Loc.GetString(LStrings.Unknown);
        }
    }
}
