using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.WebModels;
using CaldeRia.Infrastructure.Cloud.CommandModels;
using CaldeRia.Infrastructure.Cloud.ConfigModels;
using CaldeRia.Infrastructure.Cloud.WebModels;
using GARVARO.Infrastructure;
using Newtonsoft.Json;

namespace CaldeRia.App.Shared.Cloud.CommandProcessor
{
    /// <summary>
    /// Item changes sent from the web: the command's web model is applied to the item of its id
    /// (a new item when the id names none), saved, and the item's id returned; a removal returns 0.
    /// Each command takes the collection managers the container holds at that moment.
    /// </summary>
    public partial class WebCommandProcessor
    {
        /// <summary>
        /// The command's model: its parameter object, else its parameters read as JSON.
        /// </summary>
        private static T GetModel<T>(WebCommand command) where T : class
        {
            return command.ParametersObject as T ?? JsonConvert.DeserializeObject<T>(command.CommandParameters ?? string.Empty);
        }

        private int MinersCommands(WebCommand command, UserGroup userGroup)
        {
            switch (command.CommandType)
            {
                case WebCommandType.ManagedMinerUpdate:
                    return ModelReconstruct(GetModel<ManagedMinerModelProvider>(command), ObjectContainer.Get<IManagedMinerCM>()).ID;
                case WebCommandType.ManagedMinerRemove:
                    ModelRemove(GetModel<IdNameModel>(command).ID, ObjectContainer.Get<IManagedMinerCM>());
                    break;
                case WebCommandType.ExternalMinerUpdate:
                    return ModelReconstruct(GetModel<ExternalMinerModelProvider>(command), ObjectContainer.Get<IExternalMinerCM>()).ID;
                case WebCommandType.ExternalMinerRemove:
                    ModelRemove(GetModel<IdNameModel>(command).ID, ObjectContainer.Get<IExternalMinerCM>());
                    break;
            }
            return 0;
        }

        private int TemplatesCommands(WebCommand command, UserGroup userGroup)
        {
            var templateManager = ObjectContainer.Get<IManagedTemplateCM>();
            if (command.CommandType == WebCommandType.ManagedTemplateUpdate)
                return ModelReconstruct(GetModel<ManagedMinerModelProvider>(command), templateManager).ID;
            if (command.CommandType == WebCommandType.ManagedTemplateRemove)
                ModelRemove(GetModel<IdNameModel>(command).ID, templateManager);
            return 0;
        }

        private int RulesCommands(WebCommand command, UserGroup userGroup)
        {
            var ruleManager = ObjectContainer.Get<IUserRuleCM>();
            if (command.CommandType == WebCommandType.RuleUpdate)
                return ModelReconstruct(GetModel<RuleModelProvider>(command), ruleManager).ID;
            if (command.CommandType == WebCommandType.RuleRemove)
                ModelRemove(GetModel<IdNameModel>(command).ID, ruleManager);
            return 0;
        }

        /// <summary>
        /// The cloud's own alert (this installation unreachable), in the form the program uploads it:
        /// an address of its own turns the custom one on. Saving has the cloud manager upload it again.
        /// </summary>
        private int NotificationsCommands(WebCommand command, UserGroup userGroup)
        {
            if (command.CommandType == WebCommandType.AlertSettingsUpdate)
            {
                var config = ObjectContainer.Get<ConfigData>();
                var model = JsonConvert.DeserializeObject<ConfigUpload>(command.CommandParameters);
                var alerts = config.InterfaceSettings.CloudAlertSettings;
                alerts.AlertTime = model.AlertTime;
                alerts.Mail = !string.IsNullOrEmpty(model.AlertMail);
                alerts.UseCustomMail = alerts.Mail && model.AlertMail != config.SmtpServerSettings.ToAddress;
                alerts.CustomMail = alerts.UseCustomMail ? model.AlertMail : alerts.CustomMail;
                alerts.Sms = !string.IsNullOrEmpty(model.AlertSms);
                alerts.UseCustomSms = alerts.Sms && model.AlertSms != config.NotificationSettings.SmsToNumber;
                alerts.CustomSms = alerts.UseCustomSms ? model.AlertSms : alerts.CustomSms;
                alerts.Telegram = model.AlertTelegram;
                alerts.Unavailable = alerts.Mail || alerts.Sms || alerts.Telegram;
                ObjectContainer.Get<IApplContext>().SaveForceUiThread();
            }
            return 0;
        }

        private int OtherCommands(WebCommand command, UserGroup userGroup)
        {
            switch (command.CommandType)
            {
                case WebCommandType.SinglePoolUpdate:
                    return ModelReconstruct(GetModel<SinglePoolModelProvider>(command), ObjectContainer.Get<ISinglePoolCM>()).ID;
                case WebCommandType.SinglePoolRemove:
                    ModelRemove(GetModel<IdNameModel>(command).ID, ObjectContainer.Get<ISinglePoolCM>());
                    break;
                case WebCommandType.GroupPoolUpdate:
                    return ModelReconstruct(GetModel<GroupPoolModelProvider>(command), ObjectContainer.Get<IGroupPoolCM>()).ID;
                case WebCommandType.GroupPoolRemove:
                    ModelRemove(GetModel<IdNameModel>(command).ID, ObjectContainer.Get<IGroupPoolCM>());
                    break;
                case WebCommandType.HostUpdate:
                    return ModelReconstruct(GetModel<HostModelProvider>(command), ObjectContainer.Get<IHostCM>()).ID;
                case WebCommandType.HostRemove:
                    ModelRemove(GetModel<IdNameModel>(command).ID, ObjectContainer.Get<IHostCM>());
                    break;
                case WebCommandType.MinerTagUpdate:
                    return ModelReconstruct(GetModel<MinerTagModelProvider>(command), ObjectContainer.Get<ITagCM>()).ID;
                case WebCommandType.MinerTagRemove:
                    ModelRemove(GetModel<IdNameModel>(command).ID, ObjectContainer.Get<ITagCM>());
                    break;
                case WebCommandType.MinerGroupUpdate:
                    return ModelReconstruct(GetModel<MinerGroupModelProvider>(command), ObjectContainer.Get<IMinerGroupCM>()).ID;
                case WebCommandType.MinerGroupRemove:
                    ModelRemove(GetModel<IdNameModel>(command).ID, ObjectContainer.Get<IMinerGroupCM>());
                    break;
            }
            return 0;
        }
    }
}
