using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.Notifications
{
    [Serializable]
    public sealed class SmtpServerSettings : ConfigVersion
    {
        /// <summary>
        /// Address that notification mails are sent to.
        /// </summary>
        public string ToAddress = string.Empty;

        public SmtpServerSettings Clone()
        {
            return (SmtpServerSettings)this.MemberwiseClone();
        }
    }
}
