/*
 * Plain data holder for a profile: a hashrate, two power figures for asicBoost off and on, the
 * wrapper it belongs to, and a required version string. Each is a property over a private field,
 * with no checks on set.
 */
namespace CaldeRia.Infrastructure.Contracts.ASIC
{
    public class AmfProfile
    {
        #region Public Properties

        public double Hashrate
        {
            get { return hashrate; }
            set { hashrate = value; }
        }

        public int AsicBoostPowerOff
        {
            get { return asicBoostPowerOff; }
            set { asicBoostPowerOff = value; }
        }

        public int AsicBoostPowerOn
        {
            get { return asicBoostPowerOn; }
            set { asicBoostPowerOn = value; }
        }

        public AmfProfileWrapper ProfileWrapper
        {
            get { return profileWrapper; }
            set { profileWrapper = value; }
        }

        public string RequiresVersion
        {
            get { return requiresVersion; }
            set { requiresVersion = value; }
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Until set, the numbers read 0 and the wrapper and version read null.
        /// </summary>
        private double hashrate;
        private int    asicBoostPowerOff;
        private int    asicBoostPowerOn;
        /// <summary>
        /// Holds whatever reference is assigned; changes made to that wrapper elsewhere show
        /// through here.
        /// </summary>
        private AmfProfileWrapper profileWrapper;
        private string requiresVersion;
        #endregion
    }
}
