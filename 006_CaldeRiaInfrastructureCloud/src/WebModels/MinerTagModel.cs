/*
 * Describes a miner tag for web calls, implementing IWebParam with a nullable ID, a description
 * and a color string.
 */
using CaldeRia.Infrastructure.Cloud.CommandModels;
using System;

using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class MinerTagModel : IWebParam
    {
        private int? _id;
        private string _description;
        private string _color;

        public MinerTagModel()
        {
        }

        /// <summary>
        /// ID is nullable, so a tag without an identifier carries null rather than 0.
        /// </summary>
        [DataMember(Name = "id")]
        public int? ID
        {
            get { return this._id; }
            set { this._id = value; }
        }

        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        public String Color
        {
            get { return this._color; }
            set { this._color = value; }
        }
    }
}
