using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.ProfitSwitching.Profile
{
    /// <summary>
    /// A group of profit profiles, each with the number of devices it stands for. Where one
    /// profile is needed, the group stands for its first one.
    /// </summary>
    [Serializable]
    public class ProfitGroup : Configurable<ProfitGroup>, IProfitProfile
    {
        public ProfitGroup()
        {
        }

        public ProfitGroup(ProfitGroup copy)
        {
            this.CopyFromClone(copy);
        }

        public string Description { get; set; }

        public List<ProfileCount> ProfileCountList { get; set; } = new List<ProfileCount>();

        public ProfitProfileType Type => ProfitProfileType.Group;

        /// <summary>
        /// The algorithm settings of the group's first profile; empty for a group with none.
        /// </summary>
        public List<AlgorithmSettings> AlgorithmSettingsList
        {
            get
            {
                if (ProfileCountList?.Count > 0)
                {
                    var profile = ObjectContainer.Get<IProfitProfileCM>().GetById(ProfileCountList[0].ProfileId);
                    if (profile != null)
                    {
                        return profile.AlgorithmSettingsList;
                    }
                }
                return new List<AlgorithmSettings>();
            }
        }

        public override ProfitGroup Clone()
        {
            return new ProfitGroup(this);
        }

        public override void CopyFromClone(ProfitGroup clone)
        {
            base.CopyFromClone(clone);
            this.Description = clone.Description;
            this.ProfileCountList = clone.ProfileCountList.Select(d => new ProfileCount { ProfileId = d.ProfileId, Count = d.Count }).ToList();
        }

        public override string GetDescription()
        {
            return this.Description;
        }
    }

    /// <summary>
    /// One profile of a profit group and how many devices it stands for.
    /// </summary>
    [Serializable]
    public class ProfileCount
    {
        public int ProfileId { get; set; }

        public int Count { get; set; }
    }
}
