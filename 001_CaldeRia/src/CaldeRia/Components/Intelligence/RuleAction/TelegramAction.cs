/*
 * Sends a Telegram message through the cloud service when a rule fires, prefixing the configured
 * Message with a summary of the triggered miners. The copy constructor backs Clone, and Execute
 * blocks on the send before reporting success.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Components.Intelligence.Properties;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Cloud.MessageModels;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.App.Shared.Rules;

namespace CaldeRia.Components.Intelligence.RuleAction
{
    [Serializable]
    public class TelegramAction : RuleActionBase
    {
        public TelegramAction()
        {
        }

        public TelegramAction(TelegramAction copy)
            : base(copy)
        {
            Message = copy.Message;
        }

        public string Message { get; set; }

        public override object Clone() { return new TelegramAction(this); }

        public override string GetDescription()
        {
            return "List miners to Telegram.";
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, CaldeRia.Infrastructure.Contracts.Audit.AuditUser auditUser)
        {
            List<MinerBase> minerList = inputList.ToMinerList();
            string minerDescription = string.Empty;
            MinerBase miner = null;

            // With three miners the prefix becomes "<first description> and 2 other(s): "; with
            // none, only Message is sent and miner stays null.
            if (minerList.Count > 0)
            {
                minerDescription = minerList[0].GetDescription();
                miner = minerList[0];
            }
            if (minerList.Count > 1)
            {
                minerDescription += " and " + (minerList.Count - 1) + " other(s)";
            }
            if (!string.IsNullOrEmpty(minerDescription))
            {
                minerDescription += ": ";
            }

            string message = minerDescription + Message;

            // Wait blocks until the asynchronous send ends, so Execute returns true only if it
            // completes without throwing.
            AppContext.Instance.CaldeRiaCloudService.SendMessageAsync(MessageType.Telegram, null, message, null, null, miner).Wait();
            return true;
        }
    }
}
