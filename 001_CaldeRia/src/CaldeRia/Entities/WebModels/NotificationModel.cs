/*
 * One notification as sent to the web client: the miner's name, title, UTC time and its local-time
 * string, source, message, and acknowledged and warning flags.
 */
using System;

namespace CaldeRia.Entities.WebModels
{
    public class NotificationModel
    {
        public NotificationModel()
        {
        }

        public int ID { get; set; }
        public string MinerName { get; set; }
        public string Title { get; set; }
        public DateTime TimeUtc { get; set; }
        public string Time { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
        public bool IsAcknowledged { get; set; }
        public bool IsWarning { get; set; }
    }
}
