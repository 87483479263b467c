/*
 * Describes one mining software package: identifier, name, user-defined flag, download address,
 * and the algorithms and device types it lists. The constructor creates empty algorithm and
 * dual-algorithm lists, while DeviceTypeList stays null until assigned.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class MiningSoftwareModel
    {
        private string _downloadUrl;
        private List<string> algorithmList;
        private List<string> _dualAlgorithmList;
        private List<string> _deviceTypeList;

        public MiningSoftwareModel()
        {
            this.AlgorithmList = new List<string>();
            this.DualAlgorithmList = new List<string>();
        }

        [DataMember(Name = "id")]
        public string ID { get; set; }

        public string Name { get; set; }

        public bool UserDefined { get; set; }

        public string DownloadUrl
        {
            get { return this._downloadUrl; }
            set { this._downloadUrl = value; }
        }

        public List<string> AlgorithmList
        {
            get { return this.algorithmList; }
            set { this.algorithmList = value; }
        }

        public List<string> DualAlgorithmList
        {
            get { return this._dualAlgorithmList; }
            set { this._dualAlgorithmList = value; }
        }

        /// <summary>
        /// Unlike the two algorithm lists, this one is not created by the constructor, so readers
        /// must handle null.
        /// </summary>
        public List<string> DeviceTypeList
        {
            get { return this._deviceTypeList; }
            set { this._deviceTypeList = value; }
        }
    }
}
