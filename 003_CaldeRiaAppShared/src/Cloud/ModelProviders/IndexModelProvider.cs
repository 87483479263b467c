using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.MiningUi.Presentation;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// The miner list of the cloud upload, by miner group, of the miners the user group sees, and
    /// the rules a remote command may run on them.
    /// </summary>
    public class IndexModelProvider : IndexModel
    {
        private readonly bool justMachineState;
        private readonly bool includePools;
        private readonly bool includeDisabled;
        private int minerCount;

        /// <summary>
        /// justMachineState leaves speed and coin out, as an upload without remote access carries
        /// only the state of the machines.
        /// </summary>
        public IndexModelProvider(bool justMachineState, bool includePools, bool includeDisabled)
        {
            this.justMachineState = justMachineState;
            this.includePools = includePools;
            this.includeDisabled = includeDisabled;
        }

        public void Populate(UserGroup userGroup, bool canMove)
        {
            List<MinerBase> miners = ObjectContainer.Get<ISecurityManager>().FilterMiners(ObjectContainer.Get<IMinerCollection>().GetAllMiners(), userGroup);
            minerCount = miners.Count;
            CanMove = canMove;
            HasPoolOperations = includePools;
            foreach (var byGroup in miners.Where(m => m.Enabled || includeDisabled).GroupBy(m => m.GroupID).OrderBy(g => g.Key))
            {
                var group = new MinerGroupModel { ID = byGroup.Key, Name = ObjectContainer.Get<IMinerGroupCM>().GetById(byGroup.Key)?.GetDescription() };
                foreach (MinerBase miner in byGroup)
                    group.MinerList.Add(ToModel(miner, userGroup));
                GroupList.Add(group);
                GroupSortList.Add(byGroup.Key);
            }
            // The rules a remote command may run on miners (RuleExecute names one of these).
            if (!justMachineState)
            {
                foreach (var rule in ObjectContainer.Get<IRuleCS>().GetManualTriggerRules())
                    ManualActionList.Add(new ManualActionModel { ID = rule.ID, Name = rule.GetDescription() });
                CanManualAction = ManualActionList.Count > 0;
            }
        }

        /// <summary> The miners counted against the licence: all the user group sees, disabled ones too. </summary>
        public int GetMinerLicenseUsage() => minerCount;

        private MinerModel ToModel(MinerBase miner, UserGroup userGroup)
        {
            var presentation = new MinerPresentation(miner, userGroup);
            var model = new MinerModel
            {
                ID = miner.ID,
                Name = miner.GetDescription(),
                Hostname = miner.GetHostname(),
                GroupID = miner.GroupID,
                MinerType = miner.Type.ToString(),
                Algorithm = miner.LastKnownAlgorithm,
                Enabled = miner.Enabled,
                IsRunning = miner.IsRunningState,
                StatusInfo = presentation.GetStatus(false)
            };
            if (!justMachineState)
            {
                model.CoinInfo = presentation.GetCoinInfo();
                model.SpeedInfo = presentation.GetSpeed(model.CoinInfo);
            }
            if (includePools)
                model.Pool = miner.StatusUpdate?.PoolStatusList?.FirstOrDefault()?.Url;
            return model;
        }
    }
}
