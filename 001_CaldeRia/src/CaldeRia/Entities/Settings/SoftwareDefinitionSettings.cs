/*
 * Serializable holder of one SoftwareDefinition with an enabled flag, starting enabled, with a new
 * definition and a LastUpdate of DateTime.MinValue.
 */
using CaldeRia.Infrastructure.Entities.Engines;
using System;

namespace CaldeRia.Entities.Settings
{
    [Serializable]
    public class SoftwareDefinitionSettings
    {
        #region Constructors

        public SoftwareDefinitionSettings()
        {
        }

        #endregion Constructors

        #region Properties

        public bool Enabled = true;
        public DateTime LastUpdate = DateTime.MinValue;

        public SoftwareDefinition SoftwareDefinition = new SoftwareDefinition();

        #endregion Properties
    }
}
