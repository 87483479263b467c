/*
 * Holds one Info or Warning notice (source, message, UTC time, miner id and mail/webhook targets)
 * and answers display and delivery questions about it. Every constructor runs Init first and then,
 * except the parameterless one, Setup; the miner-aware constructors also collect miner IDs into
 * PrepareMinerIdList and set AddEachMiner. The Can* methods read the global persisted
 * NotificationSettings on each call to decide which channels apply to the notice's type. GetImage,
 * GetMinerDescription and GetDateString turn the stored state into an icon, a miner text and a
 * local-time string.
 */
using CaldeRia.Components;
using CaldeRia.Entities.Settings;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace CaldeRia.Entities
{
    [Serializable]
    public class Notification
    {
        /// <summary>
        /// Loaded once when the type initializes and shared by every instance; GetImage hands out
        /// these same objects.
        /// </summary>
        public static Image WarningImage = LocalizedResources.LoadImage54();
        public static Image InfoImage = LocalizedResources.LoadImage80();
        public static Image AcknowledgedImage = LocalizedResources.LoadImage45();

        #region Constructors

        public Notification()
        {
            // XmlSerializer needs a public parameterless constructor; Init makes sure
            // PrepareMinerIdList is non-null and NotifyOnce starts as true.
            Init();
        }

        public Notification(NotificationType notificationType, string source, string description, bool notifyOnce)
        {
            Init();
            // No miner is involved here, so no IDs are prepared and no per-miner fan-out is
            // requested.
            AddEachMiner = false;
            Setup(notificationType, source, description, notifyOnce);
        }

        public Notification(NotificationType notificationType, string source, string description, bool notifyOnce, MinerBase miner)
        {
            Init();
            // A null miner leaves the list empty and AddEachMiner at its default false.
            if (miner != null)
            {
                PrepareMinerIdList.Add(miner.ID);
                AddEachMiner = true;
            }
            Setup(notificationType, source, description, notifyOnce);
        }

        public Notification(NotificationType notificationType, string source, string description, bool notifyOnce, List<MinerBase> minerList, bool addEachMiner)
        {
            Init();
            // A null list adds nothing, and duplicate miners are added as duplicate IDs.
            if (minerList != null)
                minerList.ForEach(item =>
                {
                    PrepareMinerIdList.Add(item.ID);
                }
                );
            // Applied whether or not a list was given, so AddEachMiner can be true while
            // PrepareMinerIdList is empty.
            AddEachMiner = addEachMiner;

            Setup(notificationType, source, description, notifyOnce);
        }

        #endregion

        #region Properties

        public int ID { get; set; }
        public int MinerID { get; set; }
        public string Title { get; set; }
        public DateTime TimeUtc { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public bool IsNotified { get; set; }
        public bool IsAcknowledged { get; set; }
        public NotificationType Type { get; set; }
        public string ToAddress { get; set; }
        public string WebhookUrl { get; set; }
        public string WebhookBody { get; set; }
        public string WebhookMethod { get; set; }

        /// <summary>
        /// Not serialized, so a notice loaded from XML gets true from Init rather than the saved
        /// value.
        /// </summary>
        [XmlIgnore]
        public bool NotifyOnce { get; set; }

        [XmlIgnore]
        public bool AddEachMiner { get; set; }

        [XmlIgnore]
        public bool SpecifySource { get; set; }

        [XmlIgnore]
        public List<int> PrepareMinerIdList { get; set; }

        #endregion

        private void Setup(NotificationType notificationType, string source, string description, bool notifyOnce)
        {
            Type = notificationType;
            Source = source;
            Message = description;
            NotifyOnce = notifyOnce;
            // Stamped at construction time in UTC; GetDateString converts it for display.
            TimeUtc = DateTime.UtcNow;
        }

        private void Init()
        {
            NotifyOnce = true;
            PrepareMinerIdList = new List<int>();
        }

        public Notification Clone()
        {
            // Built through the parameterless constructor, so the copy receives its own new empty
            // PrepareMinerIdList instead of sharing this one.
            return new Notification()
            {
                ID = this.ID,
                MinerID = this.MinerID,
                Title = this.Title,
                TimeUtc = this.TimeUtc,
                Source = this.Source,
                Message = this.Message,
                IsNotified = this.IsNotified,
                NotifyOnce = this.NotifyOnce,
                AddEachMiner = this.AddEachMiner,
                Type = this.Type,
                ToAddress = this.ToAddress,
                WebhookMethod = this.WebhookMethod,
                WebhookUrl = this.WebhookUrl,
                WebhookBody = this.WebhookBody
            };
        }

        public bool CanPopup()
        {
            // Any type other than Info or Warning yields false; the settings are read on every
            // call, so a changed setting takes effect on the next check.
            if ((this.Type == NotificationType.Info && PersistentConfig<ConfigData>.Data.NotificationSettings.InfoShowPopup)
                || (this.Type == NotificationType.Warning && PersistentConfig<ConfigData>.Data.NotificationSettings.WarningShowPopup))
                return true;

            return false;
        }

        /// <summary>
        /// Same rule as CanPopup, using the mail flags.
        /// </summary>
        public bool CanSendMail()
        {
            if ((this.Type == NotificationType.Info && PersistentConfig<ConfigData>.Data.NotificationSettings.InfoSendMail)
                || (this.Type == NotificationType.Warning && PersistentConfig<ConfigData>.Data.NotificationSettings.WarningSendMail))
                return true;

            return false;
        }

        /// <summary>
        /// Same rule, using the SMS flags.
        /// </summary>
        public bool CanSendSms()
        {
            if ((this.Type == NotificationType.Info && PersistentConfig<ConfigData>.Data.NotificationSettings.InfoSendSms)
                || (this.Type == NotificationType.Warning && PersistentConfig<ConfigData>.Data.NotificationSettings.WarningSendSms))
                return true;

            return false;
        }

        /// <summary>
        /// Same rule, using the Telegram flags.
        /// </summary>
        public bool CanSendTelegram()
        {
            if ((this.Type == NotificationType.Info && PersistentConfig<ConfigData>.Data.NotificationSettings.InfoSendTelegram)
                || (this.Type == NotificationType.Warning && PersistentConfig<ConfigData>.Data.NotificationSettings.WarningSendTelegram))
                return true;

            return false;
        }

        /// <summary>
        /// Same rule, using the webhook flags.
        /// </summary>
        public bool CanSendWebhook()
        {
            if ((this.Type == NotificationType.Info && PersistentConfig<ConfigData>.Data.NotificationSettings.InfoSendWebhook)
                || (this.Type == NotificationType.Warning && PersistentConfig<ConfigData>.Data.NotificationSettings.WarningSendWebhook))
                return true;

            return false;
        }

        public Image GetImage()
        {
            // Acknowledgement wins over type, so an acknowledged Warning shows AcknowledgedImage.
            if (IsAcknowledged)
                return AcknowledgedImage;

            if (Type == NotificationType.Info)
                return InfoImage;
            else if (Type == NotificationType.Warning)
                return WarningImage;

            // Reached only for a type that is neither Info nor Warning; callers must handle the
            // null.
            return null;
        }

        public string GetMinerDescription()
        {
            // When no miner is returned for MinerID, the method yields an empty string instead of
            // failing.
            var miner = AppContext.GetInstance().GetMiners().GetForId(this.MinerID);
            string minerDescription = string.Empty;
            if (miner != null)
                minerDescription = miner.GetDescription();

            return minerDescription;
        }

        public string GetDateString()
        {
            DateTime time = this.TimeUtc;
            // DateTime.ToLocalTime treats a value of Unspecified kind as UTC, so a time read back
            // without kind information still converts.
            time = time.ToLocalTime();
            // Formatted with the current culture's default date and time pattern.
            return time.ToString();
        }
    }
}
