/*
 * Sends one webhook message through the cloud service that summarises every triggered miner, using
 * a configurable URL, HTTP method and text prefix. Execute builds the message, sends it and waits
 * for the send to finish before returning.
 */
using System;
using CaldeRia.Components.Intelligence.Properties;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Cloud.MessageModels;
using System.Text;
using CaldeRia.App.Shared.Rules;

namespace CaldeRia.Components.Intelligence.RuleAction
{
    [Serializable]
    public class WebhookAction: RuleActionBase
    {
        /// <summary>
        /// HTTP method a new action uses until it is changed.
        /// </summary>
        public const string DefaultMethod = "POST";

        public WebhookAction()
            : base()
        {
            Method = DefaultMethod;
        }

        public WebhookAction(WebhookAction copy)
            : base(copy)
        {
            this.Url = copy.Url;
            this.Method = copy.Method;
            this.Body = copy.Body;
        }

        public string Url { get; set; }

        public string Method { get; set; }

        public string Body { get; set; }

        #region RuleActionBase Members

        public override object Clone()
        {
            return new WebhookAction(this);
        }

        public override string GetDescription()
        {
            return "Webhook";
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, CaldeRia.Infrastructure.Contracts.Audit.AuditUser auditUser)
        {
            List<MinerBase> minerList = inputList.ToMinerList();
            // Stays null when no miners were triggered, and the message is still sent, carrying
            // only the prefix.
            MinerBase firstMiner = null;
            if(minerList.Count > 0)
            {
                firstMiner = minerList[0];
            }

            StringBuilder minerDescriptionSB = new StringBuilder();
            minerList.ForEach(miner =>
            {
                minerDescriptionSB.AppendLine(miner.GetDescription());
            });

            // With Body "Alert" and miners described as "A" and "B", the message is "Alert: "
            // followed by A and B, each ended by a line break.
            string body = Body + ": " + minerDescriptionSB.ToString();

            // Wait blocks the rule thread until the asynchronous send completes, so later actions
            // run only after the message has been handed off, and errors from the send surface
            // here.
            AppContext.Instance.CaldeRiaCloudService.SendMessageAsync(MessageType.Webhook, Url, body, null, Method, firstMiner).Wait();

            return true;
        }

        #endregion
    }
}
