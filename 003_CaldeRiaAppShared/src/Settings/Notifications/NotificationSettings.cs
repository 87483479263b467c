/*
 * Versioned options for notification popups and for sending info and warning messages by mail,
 * SMS, Telegram or webhook, together with popup placement, sound, transparency, display time and
 * an SMS hourly limit. HasSmsNumber and HasWebhookUrl report whether the matching target string is
 * set.
 */
using GARVARO.Infrastructure.GUI.Entities;
using System;
using CaldeRia.Infrastructure.Components;
using System.Drawing;

namespace CaldeRia.App.Shared.Settings.Notifications
{
    [Serializable]
    public sealed class NotificationSettings : ConfigVersion
    {
        #region Properties

        public LocationType LocationType = LocationType.BottomRight;
        /// <summary>
        /// Point.Empty is the origin, (0, 0).
        /// </summary>
        public Point Location = Point.Empty;
        public bool InfoShowPopup = true;
        public bool WarningShowPopup = true;
        public bool IncludeSystemMessages = true;
        public bool KeepOpen;
        public bool InfoSendMail;
        public bool InfoSendSms;
        public bool InfoSendTelegram;
        public bool InfoSendWebhook;
        public bool WarningSendMail;
        public bool WarningSendSms;
        public bool WarningSendTelegram;
        public bool WarningSendWebhook;
        public bool PlaySound;
        /// <summary>
        /// The sound file name and the webhook method are read through StringLookup.cxm;
        /// WebhooksUrl starts empty and SmsToNumber starts null.
        /// </summary>
        public string SoundFilename = StringLookup.cxm(-1533273632);
        public int TransparancyNext = 70;
        public int DisplayTime = 7;
        public string SmsToNumber;
        public int SmsLimitPerHour = 4;
        public string WebhooksMethod = StringLookup.cxm(-1533174288);
        public string WebhooksUrl = string.Empty;

        #endregion Properties

        /// <summary>
        /// False for null and for an empty string. Any other text, including whitespace alone,
        /// counts as a number.
        /// </summary>
        public bool HasSmsNumber()
        {
            bool hasNumber = false;

            if(!string.IsNullOrEmpty(this.SmsToNumber))
            {
                hasNumber = true;
            }

            return hasNumber;
        }

        /// <summary>
        /// Follows the same rule for WebhooksUrl: only null or empty gives false, so a URL of
        /// spaces alone returns true.
        /// </summary>
        public bool HasWebhookUrl()
        {
            bool hasUrl = false;

            if(!string.IsNullOrEmpty(this.WebhooksUrl))
            {
                hasUrl = true;
            }

            return hasUrl;
        }
    
        /// <summary>
        /// Point is a struct, so changing the clone's Location leaves the original's Location as it
        /// was.
        /// </summary>
        public NotificationSettings Clone()
        {
            NotificationSettings clone = (NotificationSettings)this.MemberwiseClone();
            return clone;
        }
}
}
