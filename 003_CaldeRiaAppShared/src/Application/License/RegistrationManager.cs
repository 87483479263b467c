/*
 * Revalidates the stored licence key and validates new registrations by delegating to the
 * UpdateLicenseManager resolved from ObjectContainer. RevalidateLicense is a blocking wrapper
 * around RevalidateLicenseAsync, and registrationSettings and PrepareReg come from
 * RegistrationManagerBase.
 */
using System.Threading.Tasks;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.AppHost;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;

namespace CaldeRia.App.Shared.Application.License
{
    public class RegistrationManager : RegistrationManagerBase, IRegistrationManager
    {
        public RegistrationManager() { }

        /// <summary>
        /// Runs the validation on the thread pool and blocks on its Result, showing the network
        /// indicator while it waits.
        /// </summary>
        public bool RevalidateLicense(bool includeLimits = true)
        {
            NetworkIndicator.ShowDefault(true);
            var result = Task.Run(() => RevalidateLicenseAsync(includeLimits)).Result;
            NetworkIndicator.HideAll();

            return result;
        }

        /// <summary>
        /// Validates registrationSettings.LicenseKey on the thread pool, so the caller can await it
        /// instead of blocking.
        /// </summary>
        public Task<bool> RevalidateLicenseAsync(bool includeLimits = true)
        {
            return Task.Run(() => ObjectContainer.Get<UpdateLicenseManager>().ValidateLicense(registrationSettings.LicenseKey, includeLimits));
        }

        /// <summary>
        /// PrepareReg is handed to ValidateNewRegistration, which decides when to call it.
        /// </summary>
        public Task<RegistrationResult> ValidateRegistrationAsync(RegistrationSettings reg, bool onlineRegistration = false)
        {
            return ObjectContainer.Get<UpdateLicenseManager>().ValidateNewRegistration(reg, PrepareReg,onlineRegistration);
        }
    }
}
