using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.App.Shared.Mining.MinerGroups;
using CaldeRia.Infrastructure.Components.Asic.Firmware;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    /// <summary>
    /// The miners, hosts and groups of the program, the miner commands of the command facade, the ASIC
    /// batch commands, and the per-miner rule variables.
    /// </summary>
    public class MinerProvider : IMinerProvider
    {
        IMinerCmdFacade cmdFacade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(true, true, false, false, null);

        public List<IMinerBase> GetAll()
        {
            return ObjectContainer.Get<IMinerCollection>().GetAllMiners().Cast<IMinerBase>().ToList();
        }

        public List<IMinerBase> GetAllForHost(IHost host)
        {
            return ObjectContainer.Get<IMinerCollection>().GetAllMiners().Where(m => m.GetEffectiveHost()?.ID == host.ID).Cast<IMinerBase>().ToList();
        }

        public IMinerBase GetByName(string name)
        {
            return ObjectContainer.Get<IMinerCollection>().GetAllMiners().Find(m => m.GetDescription() == name);
        }

        public void Restart(IMinerBase miner)
        {
            cmdFacade.Restart(cmdFacade.ByMiner((MinerBase)miner));
        }

        public void Start(IMinerBase miner)
        {
            cmdFacade.Start(cmdFacade.ByMiner((MinerBase)miner));
        }

        public void StartAndPrioritize(IMinerBase miner, int topPriorityPoolId)
        {
            cmdFacade.StartAndPrioritize(cmdFacade.ByMiner((MinerBase)miner), topPriorityPoolId);
        }

        public void Stop(IMinerBase miner)
        {
            cmdFacade.Stop(cmdFacade.ByMiner((MinerBase)miner));
        }

        public void ApiCommand(IMinerBase miner, string command, string parameters)
        {
            cmdFacade.ApiCommand(cmdFacade.ByMiner((MinerBase)miner), command, parameters);
        }

        public int AntminerGetFrequency(IMinerBase miner)
        {
            return (int)(((MinerBase)miner).StatusUpdate?.StatsStatus?.Frequency ?? 0);
        }

        /// <summary> Sends the frequency as a batch command; true once it is sent. </summary>
        public bool AntminerSetFrequency(IMinerBase miner, string sshUsername, string sshPassword, int frequency)
        {
            var command = new BatchSetPropertiesCommand { Username = sshUsername, Password = sshPassword, SetFrequency = true, Frequency = frequency };
            RunBatch(new List<IMinerBase> { miner }, command);
            return true;
        }

        public string GetMinerVariable(IMinerBase miner, string name)
        {
            return ((MinerBase)miner).RuleData.GetValue(name);
        }

        public void SetMinerVariable(IMinerBase miner, string name, string value)
        {
            ((MinerBase)miner).RuleData.SetValue(name, value);
        }

        public double GetMinerVariableDouble(IMinerBase miner, string name)
        {
            double value;
            return double.TryParse(GetMinerVariable(miner, name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public void SetMinerVariableDouble(IMinerBase miner, string name, double value)
        {
            SetMinerVariable(miner, name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public List<string> GetVariablesStartsWith(IMinerBase miner, string nameStartsWith)
        {
            return ((MinerBase)miner).RuleData.GetAsList().Select(p => p.Key).Where(k => k.StartsWith(nameStartsWith, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public void RemoveVariablesStartsWith(IMinerBase miner, string nameStartsWith)
        {
            GetVariablesStartsWith(miner, nameStartsWith).ForEach(((MinerBase)miner).RuleData.RemoveVariable);
        }

        /// <summary> The revenue per day in BTC of the miner's coin at the hashrate, less the power cost of its profile. </summary>
        public double CalculateBtcProfit(IMinerBase miner, double hashrate, double powerUsage)
        {
            var minerBase = (MinerBase)miner;
            CoinBase coin = minerBase.GetCurrentCoinIdentifier();
            CoinStats stats = coin == null ? null : ObjectContainer.Get<ICoinStore>().GetStats(coin);
            double revenue = stats == null ? 0 : ObjectContainer.Get<ICoinCalculator>().StaticRevenuePerDayInBtc(hashrate, stats);
            var profile = ObjectContainer.Get<IProfitProfileCM>().GetGenericProfile(minerBase.ProfitProfileId, minerBase.ProfitProfileType);
            return revenue - ObjectContainer.Get<IProfitCalculator>().GetPowerCostPerDayBtc(profile, powerUsage);
        }

        public string GetCurrentFirmwareProfileName(IMinerBase miner)
        {
            return ((MinerBase)miner).StatusUpdate?.FirmwareStatus?.ProfileWrapper?.ProfileQueryStringName;
        }

        /// <summary> The profiles of an autotune file (JSON), with the power each draws on the hardware. </summary>
        public List<AutotuneInfo> LoadAutotuneProfiles(KnownHardware hardware, string fileContent)
        {
            return new AutotuneProfiles().Load(hardware, fileContent);
        }

        public string GetParentMinerGroupName(IMinerBase miner)
        {
            return ObjectContainer.Get<IMinerGroupManager>().GetParentMinerGroupName((MinerBase)miner);
        }

        /// <summary> The address expression takes each miner's variables, so each gets its own address. </summary>
        public void SetNetwork(List<IMinerBase> minerList, bool isStatic, string ipAddressExpr, string netMask, string defaultGateway, string dnsServer)
        {
            var command = new BatchAntminerNetworkCommand
            {
                UpdateIpSettings = true,
                IsStatic = isStatic,
                IpAddress = ipAddressExpr,
                NetMask = netMask,
                DefaultGateway = defaultGateway,
                DnsServer = dnsServer,
                IpPerMinerList = minerList.Cast<MinerBase>().Select(m => new HostnamePerMiner { ID = m.ID, Hostname = m.ReplaceVariables(ipAddressExpr, true) }).ToList()
            };
            RunBatch(minerList, command);
        }

        public MinerGroup GetMinerGroupById(int groupId)
        {
            return ObjectContainer.Get<IMinerGroupCM>().GetById(groupId);
        }

        public MinerGroup GetMinerGroupByName(string groupDesc)
        {
            return ObjectContainer.Get<IMinerGroupCM>().GetAll().Find(g => g.GetDescription() == groupDesc);
        }

        public HashSet<MinerBase> GetMinerSetByGroupId(int groupId)
        {
            return ObjectContainer.Get<IMinerGroupManager>().GetMinerSet(groupId).Miners;
        }

        public void PauseMining(List<IMinerBase> minerList, int waitTimePerBatch, int waitTimePerMiner)
        {
            RunBatch(minerList, new BatchAmfPropertyCommand { PropertyType = AntminerWebPropertyType.SleepMode, Value = true, WaitTimePerBatch = waitTimePerBatch, WaitTimePerMiner = waitTimePerMiner });
        }

        public void ResumeMining(List<IMinerBase> minerList, int waitTimePerBatch, int waitTimePerMiner)
        {
            RunBatch(minerList, new BatchAmfPropertyCommand { PropertyType = AntminerWebPropertyType.SleepMode, Value = false, WaitTimePerBatch = waitTimePerBatch, WaitTimePerMiner = waitTimePerMiner });
        }

        /// <summary> The power property set false is the low power mode. </summary>
        public void LowPowerMode(List<IMinerBase> minerList, int waitTimePerBatch, int waitTimePerMiner)
        {
            RunBatch(minerList, new BatchAmfPropertyCommand { PropertyType = AntminerWebPropertyType.Power, Value = false, WaitTimePerBatch = waitTimePerBatch, WaitTimePerMiner = waitTimePerMiner });
        }

        public bool IsExternalMiner(IMinerBase miner)
        {
            return miner is ExternalMiner;
        }

        public List<IHost> GetAllHosts()
        {
            return ObjectContainer.Get<IHostCM>().GetAll().Cast<IHost>().ToList();
        }

        private static void RunBatch(List<IMinerBase> minerList, BatchMinerCommand command)
        {
            ObjectContainer.Get<IBatchCS>().RunCommand(minerList.Cast<MinerBase>().ToList(), command, ObjectContainer.Get<ISecurityManager>()?.AuditSystem);
        }
    }
}
