/*
 * Holds one notification tied to a miner, implementing ISharedNotification: the miner's id and
 * name, title, source, message, timestamp, and acknowledged and warning flags. Every property is a
 * plain get/set over a backing field except ID, which is an auto-property. Nothing validates or
 * links the values.
 */
using CaldeRia.Infrastructure.Shared.Mining;
using System;

using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class NotificationModel : ISharedNotification
    {
        private int _minerId;
        private string _minerName;
        private string _title;
        private DateTime _timeUtc;
        private string _time;
        private string _source;
        private string _message;
        private bool _isAcknowledged;
        private bool _isWarning;

        public NotificationModel()
        {
        }

        [DataMember(Name = "id")]
        public int ID { get; set; }

        /// <summary>
        /// MinerID defaults to 0 when unset; nothing here checks that it matches MinerName.
        /// </summary>
        public int MinerID
        {
            get { return this._minerId; }
            set { this._minerId = value; }
        }

        public string MinerName
        {
            get { return this._minerName; }
            set { this._minerName = value; }
        }

        public string Title
        {
            get { return this._title; }
            set { this._title = value; }
        }

        /// <summary>
        /// TimeUtc and Time are stored separately; setting one does not update the other, so
        /// whoever fills the model sets both.
        /// </summary>
        public DateTime TimeUtc
        {
            get { return this._timeUtc; }
            set { this._timeUtc = value; }
        }

        public string Time
        {
            get { return this._time; }
            set { this._time = value; }
        }

        public string Source
        {
            get { return this._source; }
            set { this._source = value; }
        }

        public string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }

        /// <summary>
        /// IsAcknowledged and IsWarning both default to false.
        /// </summary>
        public bool IsAcknowledged
        {
            get { return this._isAcknowledged; }
            set { this._isAcknowledged = value; }
        }

        public bool IsWarning
        {
            get { return this._isWarning; }
            set { this._isWarning = value; }
        }
    }
}
