using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.CommandProcessing;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleAction
{
    /// <summary>
    /// Sends one miner command (start, stop, restart, reboot, pool change, API or remote command,
    /// ...) to the triggered miners.
    /// </summary>
    [Serializable]
    public class MinerCommandAction : RuleActionBase
    {
        public MinerCommandAction()
            : base()
        {
        }

        public MinerCommandAction(MinerCommandAction copy)
            : base(copy)
        {
            this.MinerCommandType = copy.MinerCommandType;
            this.PoolId = copy.PoolId;
            this.Command = copy.Command;
            this.Parameters = copy.Parameters;
        }

        public MinerCommandPropertyType MinerCommandType { get; set; }

        /// <summary>
        /// The pool switched to by ChangeSinglePool and ChangeGroupPool.
        /// </summary>
        public int PoolId { get; set; }

        /// <summary>
        /// The command of ApiCommand, RemoteCommand and RemoteAdminCommand, or the keys of SendKeys.
        /// </summary>
        public string Command { get; set; }

        public string Parameters { get; set; }

        public override object Clone()
        {
            return new MinerCommandAction(this);
        }

        public override string GetDescription()
        {
            return Loc.GetStringColonSpace("MinerCommandActionDescription") + Loc.GetString("MinerCommandPropertyType." + MinerCommandType);
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, AuditUser auditUser)
        {
            List<MinerBase> miners = inputList.ToMinerList();
            IMinerCmdFacade facade = ObjectContainer.Get<IMinerCmdFacadeFactory>().Create(true, true, false, false, auditUser);

            switch (MinerCommandType)
            {
                case MinerCommandPropertyType.Start:
                    facade.Start(miners);
                    break;
                case MinerCommandPropertyType.Stop:
                    facade.Stop(miners);
                    break;
                case MinerCommandPropertyType.Restart:
                    facade.Restart(miners);
                    break;
                case MinerCommandPropertyType.Reboot:
                    facade.Reboot(miners);
                    break;
                case MinerCommandPropertyType.ChangeSinglePool:
                    facade.PoolSwitchToSingle(miners, PoolId);
                    break;
                case MinerCommandPropertyType.ChangeGroupPool:
                    facade.PoolSwitchToGroup(miners, PoolId);
                    break;
                case MinerCommandPropertyType.ApiCommand:
                    facade.ApiCommand(miners, Command, Parameters);
                    break;
                case MinerCommandPropertyType.RemoteCommand:
                    facade.RemoteCommand(miners, Command, Parameters);
                    break;
                case MinerCommandPropertyType.RemoteAdminCommand:
                    facade.RemoteAdminCommand(miners, Command, Parameters);
                    break;
                case MinerCommandPropertyType.CleanupSoftware:
                    facade.CleanupSoftware(miners);
                    break;
                case MinerCommandPropertyType.SendKeys:
                    facade.SendKeys(miners, Command);
                    break;
                case MinerCommandPropertyType.Shutdown:
                    facade.Shutdown(miners);
                    break;
                default:
                    return false;
            }

            return true;
        }
    }
}
