using CaldeRia.Components;
using System;

namespace CaldeRia.Entities.Settings
{
    /// <summary>
    /// Stores the software edition, email and registration code.
    /// </summary>
    [Serializable]
    public class RegistrationSettings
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

        #endregion Properties
    }
}
