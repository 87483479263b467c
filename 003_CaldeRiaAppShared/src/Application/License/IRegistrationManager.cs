/*
 * Declares the registration and edition contract. It exposes the CloudUser, SoftwareEdition and
 * registration state, together with edition checks, edition and subscription names, and miner
 * limits. It also covers user registration and license revalidation in both synchronous and
 * asynchronous forms. ValidateRegistrationAsync reports a RegistrationResult, and the Registered
 * event lets listeners react.
 */
using System;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Cloud.License;

namespace CaldeRia.App.Shared.Application.License
{
    public interface IRegistrationManager
    {
        CloudUser CloudUser { get; }

        SoftwareEdition Edition { get; }

        bool IsRegistered { get; }

        event EventHandler Registered;

        bool CanUseCloudOrWarn();

        bool CanUseFeatureOrWarn(SoftwareEdition editionRequired);

        SoftwareEdition GetEditionFromCode(string regCode);

        string GetEditionName(bool includeExpire = false);

        int GetMinerLimitForCurrentEdition();

        int GetRemainingMinersForCurrentEdition();

        string GetRequirementString(SoftwareEdition editionRequired);

        /// <summary>
        /// plusCount defaults to -1, so callers may leave it out.
        /// </summary>
        string GetSubscriptionName(SoftwareEdition se, int plusCount = -1);

        string GetLicensePublicKey();

        bool HasEditionOrAbove(SoftwareEdition editionRequired);

        bool IsProductSubscription();

        bool IsTrialLicense();

        void RegisterUser(RegistrationSettings reg);

        /// <summary>
        /// Both revalidation forms default includeLimits to true.
        /// </summary>
        bool RevalidateLicense(bool includeLimits = true);

        Task<bool> RevalidateLicenseAsync(bool includeLimits = true);

        Task<RegistrationResult> ValidateRegistrationAsync(RegistrationSettings reg, bool onlineRegistration = false);
    }
}
