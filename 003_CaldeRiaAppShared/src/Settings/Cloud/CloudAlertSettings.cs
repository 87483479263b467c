using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.Cloud
{
    [Serializable]
    public sealed class CloudAlertSettings : ConfigVersion
    {
        /// <summary>
        /// Alert sent by the cloud when this installation stops reporting, after AlertTime minutes.
        /// </summary>
        public bool Unavailable;
        public int AlertTime = 15;
        public bool Mail;
        public bool Sms;
        public bool Telegram;
        public bool UseCustomMail;
        public string CustomMail = string.Empty;
        public bool UseCustomSms;
        public string CustomSms = string.Empty;

        /// <summary>
        /// True when every alert field equals the one of the given copy.
        /// </summary>
        public bool EqualsClone(CloudAlertSettings clone)
        {
            return clone != null && clone.Unavailable == this.Unavailable && clone.AlertTime == this.AlertTime
                && clone.Mail == this.Mail && clone.Sms == this.Sms && clone.Telegram == this.Telegram
                && clone.UseCustomMail == this.UseCustomMail && clone.CustomMail == this.CustomMail
                && clone.UseCustomSms == this.UseCustomSms && clone.CustomSms == this.CustomSms;
        }

        public CloudAlertSettings Clone()
        {
            return (CloudAlertSettings)this.MemberwiseClone();
        }
    }
}
