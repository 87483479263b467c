using System;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Cloud.License;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Application.License
{
    /// <summary>
    /// The registered edition and its limits, as the last licence check left them. Until a check
    /// accepts the licence the program runs as its unregistered edition, Free.
    /// </summary>
    public abstract class RegistrationManagerBase
    {
        /// <summary>
        /// Miner slots of the unregistered edition. No edition's limit stands anywhere else: the
        /// setup of a first profit miner asks for one free slot, so the unregistered edition has one.
        /// </summary>
        public const int UnregisteredMinerLimit = 1;

        protected RegistrationSettings registrationSettings => ObjectContainer.Get<ConfigData>().RegistrationSettings;

        public CloudUser CloudUser { get; } = new CloudUser();

        /// <summary> Registered only while the last licence check accepted the licence. </summary>
        public bool IsRegistered => ObjectContainer.Get<UpdateLicenseManager>()?.LicenseValid == true;

        public SoftwareEdition Edition => IsRegistered ? registrationSettings.Edition : SoftwareEdition.Free;

        public event EventHandler Registered;

        /// <summary>
        /// The registration as it goes to the check: its fields trimmed, the stored settings left as
        /// they are.
        /// </summary>
        protected RegistrationSettings PrepareReg(RegistrationSettings reg)
        {
            return new RegistrationSettings
            {
                Edition = reg.Edition,
                Email = reg.Email?.Trim(),
                RegistrationCode = reg.RegistrationCode?.Trim(),
                LicenseKey = reg.LicenseKey?.Trim()
            };
        }

        /// <summary>
        /// The registration code's format is not in the program, so no code maps to an edition
        /// before the licence check has accepted it.
        /// </summary>
        public SoftwareEdition GetEditionFromCode(string regCode)
        {
            return SoftwareEdition.Free;
        }

        public string GetEditionName(bool includeExpire = false)
        {
            return GetSubscriptionName(Edition, IsRegistered ? CloudUser.LicenseMinerLimit : -1);
        }

        /// <summary> The unregistered edition's limit, else the limit the licence check gave. </summary>
        public int GetMinerLimitForCurrentEdition()
        {
            return IsRegistered ? CloudUser.LicenseMinerLimit : UnregisteredMinerLimit;
        }

        public int GetRemainingMinersForCurrentEdition()
        {
            return Math.Max(0, GetMinerLimitForCurrentEdition() - ObjectContainer.Get<ILicenseManager>().GetLicenseUsageCount());
        }

        public string GetRequirementString(SoftwareEdition editionRequired)
        {
            return Loc.GetStringColonSpace("CA_License") + GetSubscriptionName(editionRequired);
        }

        /// <summary> UltimatePlus is named with its miner count when one is given. </summary>
        public string GetSubscriptionName(SoftwareEdition se, int plusCount = -1)
        {
            return se == SoftwareEdition.UltimatePlus && plusCount > 0 ? se + " " + plusCount : se.ToString();
        }

        /// <summary>
        /// The key that signs the licence check's answers. The program holds none, so no answer
        /// can be verified and none is accepted.
        /// </summary>
        public string GetLicensePublicKey()
        {
            return null;
        }

        public bool HasEditionOrAbove(SoftwareEdition editionRequired)
        {
            return (int)Edition >= (int)editionRequired;
        }

        public bool IsProductSubscription()
        {
            return Edition == SoftwareEdition.ProductSubscription;
        }

        public bool IsTrialLicense()
        {
            return IsRegistered && CloudUser.CloudAccountStatus?.IsTrial == true;
        }

        public bool CanUseFeatureOrWarn(SoftwareEdition editionRequired)
        {
            if (HasEditionOrAbove(editionRequired))
                return true;
            Logger.LogWarning(GetRequirementString(editionRequired));
            return false;
        }

        /// <summary> The cloud services sign in with the registration's e-mail address. </summary>
        public bool CanUseCloudOrWarn()
        {
            if (!string.IsNullOrEmpty(registrationSettings.Email))
                return true;
            Logger.LogWarning(GetRequirementString(SoftwareEdition.Free));
            return false;
        }

        /// <summary>
        /// Stores a registration the check has accepted and tells the listeners; a refused one is
        /// not stored.
        /// </summary>
        public void RegisterUser(RegistrationSettings reg)
        {
            if (ObjectContainer.Get<UpdateLicenseManager>().LicenseValid != true)
                return;
            ObjectContainer.Get<ConfigData>().RegistrationSettings = reg;
            Registered?.Invoke(this, EventArgs.Empty);
        }
    }
}
