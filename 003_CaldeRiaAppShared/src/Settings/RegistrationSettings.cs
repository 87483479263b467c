using CaldeRia.Infrastructure.Cloud.License;
using CaldeRia.Infrastructure.Components;
using System;

namespace CaldeRia.App.Shared.Settings
{
    /// <summary>
    /// Stores the software edition, email and registration code.
    /// </summary>
    [Serializable]
    public class RegistrationSettings : ConfigVersion
    {
        #region Constructors

        /// <summary>
        /// A parameterless constructor lets serializers build an instance before filling in
        /// properties.
        /// </summary>
        public RegistrationSettings()
        {
        }

        #endregion Constructors

        #region Properties

        public SoftwareEdition Edition { get; set; }
        public string Email { get; set; }
        public string RegistrationCode { get; set; }
        public string LicenseKey { get; set; }

        #endregion Properties
    
        /// <summary>
        /// The e-mail address escaped for use inside a URL; empty when none is set.
        /// </summary>
        public string GetUrlSafeEmail()
        {
            return Uri.EscapeDataString(this.Email ?? string.Empty);
        }
}
}
