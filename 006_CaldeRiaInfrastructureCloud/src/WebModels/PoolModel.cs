/*
 * Describes one pool entry as held in a miner's PoolList: identity, status, additional and
 * priority sub-models, progress, coin name, and flags for which pool actions are allowed. The
 * sub-models start null, and the constructor sets nothing.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class PoolModel
    {
        private int _id;
        private string _name;
        private string _description;
        private StatusInfoModel _statusInfo;
        private AdditionalInfoModel _additionalInfo;
        private PriorityInfoModel _priorityInfo;
        private string _coinName;

        public PoolModel()
        {
        }

        [DataMember(Name = "id")]
        public int ID
        {
            get { return this._id; }
            set { this._id = value; }
        }

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// Description is excluded from both Newtonsoft.Json and data contract serialization, so it
        /// is never written out or filled from input.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [IgnoreDataMember]
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        public StatusInfoModel StatusInfo
        {
            get { return this._statusInfo; }
            set { this._statusInfo = value; }
        }

        public AdditionalInfoModel AdditionalInfo
        {
            get { return this._additionalInfo; }
            set { this._additionalInfo = value; }
        }

        public PriorityInfoModel PriorityInfo
        {
            get { return this._priorityInfo; }
            set { this._priorityInfo = value; }
        }

        public ProgressInfoModel ProgressInfo { get; set; }

        public string CoinName
        {
            get { return this._coinName; }
            set { this._coinName = value; }
        }

        /// <summary>
        /// These action flags are plain bools that default to false, unlike MinerModel's nullable
        /// Can* flags, so an unset flag reads as not allowed.
        /// </summary>
        public bool CanRemove { get; set; }

        public bool CanDisable { get; set; }

        public bool CanEnable { get; set; }

        public bool CanPrioritize { get; set; }
    }
}
