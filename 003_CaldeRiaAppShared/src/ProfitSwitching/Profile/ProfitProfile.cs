using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.App.Shared.ProfitSwitching.Profile
{
    /// <summary>
    /// A profit-switching profile: the hashrate of each algorithm on the device it describes, the
    /// engines it may use, its power cost and the pool services it may switch between.
    /// </summary>
    [Serializable]
    public class ProfitProfile : Configurable<ProfitProfile>, IProfitProfile
    {
        public ProfitProfile()
        {
        }

        public ProfitProfile(ProfitProfile copy)
        {
            this.CopyFromClone(copy);
        }

        public string Description { get; set; }

        public ProfitProfilePredefinedType PredefinedType { get; set; }

        public List<AlgorithmSettings> AlgorithmSettingsList { get; set; } = new List<AlgorithmSettings>();

        public List<ProfitEngineSettings> ProfitEngineList { get; set; } = new List<ProfitEngineSettings>();

        /// <summary>
        /// When set, PowerCost replaces the global power cost for miners of this profile.
        /// </summary>
        public bool OverridePowerCost { get; set; }

        public double PowerCost { get; set; }

        /// <summary>
        /// When set, AdditionalPower watts are added to the measured draw (fans, risers, ...).
        /// </summary>
        public bool AddPower { get; set; }

        public double AdditionalPower { get; set; }

        public bool EnableIgnorePools { get; set; }

        public SwitchingProfile SwitchingProfile { get; set; } = new SwitchingProfile();

        public ProfitProfileType Type => ProfitProfileType.Single;

        public override ProfitProfile Clone()
        {
            return new ProfitProfile(this);
        }

        public override void CopyFromClone(ProfitProfile clone)
        {
            base.CopyFromClone(clone);
            this.Description = clone.Description;
            this.PredefinedType = clone.PredefinedType;
            this.AlgorithmSettingsList = clone.AlgorithmSettingsList.Select(d => (AlgorithmSettings)d.Clone()).ToList();
            this.ProfitEngineList = clone.ProfitEngineList.Select(d => (ProfitEngineSettings)d.Clone()).ToList();
            this.OverridePowerCost = clone.OverridePowerCost;
            this.PowerCost = clone.PowerCost;
            this.AddPower = clone.AddPower;
            this.AdditionalPower = clone.AdditionalPower;
            this.EnableIgnorePools = clone.EnableIgnorePools;
            this.SwitchingProfile = new SwitchingProfile();
            this.SwitchingProfile.CopyFrom(clone.SwitchingProfile ?? new SwitchingProfile());
        }

        public override string GetDescription()
        {
            return this.Description;
        }

        /// <summary>
        /// The enabled algorithm settings of the profile; none without a profile.
        /// </summary>
        public static List<AlgorithmSettings> GetEffectiveAlgorithmSettingsList(IProfitProfile profile)
        {
            return profile?.AlgorithmSettingsList?.Where(a => a.Enabled).ToList() ?? new List<AlgorithmSettings>();
        }
    }
}
