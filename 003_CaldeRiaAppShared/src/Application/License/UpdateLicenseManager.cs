using System;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Cloud.License;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Application.License
{
    /// <summary>
    /// Checks licence keys and new registrations: the registration's fields, the blocked mail
    /// domains, then the licence check service, whose answer decides. After each check the
    /// configuration's miner limit is set from the edition the check leaves.
    /// </summary>
    public class UpdateLicenseManager
    {
        private readonly Func<RegistrationSettings, RegistrationResult> checkOnline;

        /// <summary>
        /// checkOnline asks the licence check service about a registration and gives its answer as
        /// one of the RegistrationResult values.
        /// </summary>
        public UpdateLicenseManager(Func<RegistrationSettings, RegistrationResult> checkOnline)
        {
            this.checkOnline = checkOnline;
        }

        /// <summary> Whether the last check accepted the licence; null before the first check. </summary>
        public bool? LicenseValid { get; private set; }

        public RegistrationResult LastResult { get; private set; } = RegistrationResult.UnknownError;

        public bool ValidateLicense(string licenseKey, bool includeLimits)
        {
            var reg = ObjectContainer.Get<ConfigData>().RegistrationSettings;
            var result = Check(new RegistrationSettings { Email = reg.Email, RegistrationCode = reg.RegistrationCode, LicenseKey = licenseKey });
            if (includeLimits)
                ObjectContainer.Get<ConfigData>().MinerLimit = ObjectContainer.Get<IRegistrationManager>().GetMinerLimitForCurrentEdition();
            return result == RegistrationResult.Success;
        }

        public Task<RegistrationResult> ValidateNewRegistration(RegistrationSettings reg, Func<RegistrationSettings, RegistrationSettings> prepareReg, bool onlineRegistration)
        {
            return Task.Run(() =>
            {
                var result = Check(prepareReg(reg));
                ObjectContainer.Get<ConfigData>().MinerLimit = ObjectContainer.Get<IRegistrationManager>().GetMinerLimitForCurrentEdition();
                return result;
            });
        }

        private RegistrationResult Check(RegistrationSettings reg)
        {
            RegistrationResult result;
            if (string.IsNullOrEmpty(reg.LicenseKey) && (string.IsNullOrEmpty(reg.Email) || string.IsNullOrEmpty(reg.RegistrationCode)))
                result = RegistrationResult.ChecksumError;
            else if (new BlockedMailAddresses().IsBlocked(reg.Email))
                result = RegistrationResult.BLCheckError;
            else
            {
                try
                {
                    result = checkOnline(reg);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, false, "License check");
                    result = RegistrationResult.UnknownError;
                }
            }

            LastResult = result;
            LicenseValid = result == RegistrationResult.Success;
            if (result != RegistrationResult.Success)
                Logger.LogWarning("License check: " + result);
            return result;
        }
    }
}
