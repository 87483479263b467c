/*
 * Supplies the profile catalogue and fixed hardware counts for AmfType.AntminerS21h: three chains,
 * 216 chips, and 21 catalogue entries. ProfileType lives in the inherited IntValue.
 * GetMiningProfileList pairs each catalogue value with a fresh wrapper holding that ProfileType.
 * The frequency and voltage members are empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS21
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AmfProfileWrapperS21h : AmfProfileWrapper
    {
        public AmfProfileWrapperS21h() { FirmwareType = AmfType.AntminerS21h; }
        /// <summary>
        /// Sets ProfileType before FirmwareType; profileQueryStringName stays null unless a value
        /// is given.
        /// </summary>
        public AmfProfileWrapperS21h(AmfProfileTypeS21h profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS21h;
            ProfileQueryStringName = profileQueryStringName;
        }


        /// <summary>
        /// These three getters return new empty collections on each call, as in the other
        /// S21-family wrappers.
        /// </summary>
        public override int[] FreqTable { get { return new int[] { }; } }
        public override List<int> MiningProfileFreq { get { return new List<int>(); } }
        public override List<int> MiningProfileVolt { get { return new List<int>(); } }
        public override int ChainCount => 3;
        /// <summary>
        /// Twice the 108 used by the S21 and T21 wrappers, with the same three chains.
        /// </summary>
        public override int ChipCount => 216;

        public override bool ListProfilePower => true;

        /// <summary>
        /// Reads and writes the base IntValue through an unchecked enum cast, so an undefined int
        /// comes back as an unnamed AmfProfileTypeS21h value.
        /// </summary>
        public AmfProfileTypeS21h ProfileType { get { return (AmfProfileTypeS21h)this.IntValue; } set { this.IntValue = (int)value; } }

        public override List<AmfProfile> GetMiningProfileList()
        {
            List<AmfProfile> result = new List<AmfProfile>();
            // Disabled leads with zeros. After it, the first argument equals the member's suffix
            // (TH148 gets 148), and both arguments climb on each row, the second from 2500 up to
            // 6300 at TH383.
            result.Add(CreateProfileS19(0, 0, new AmfProfileWrapperS21h(AmfProfileTypeS21h.Disabled)));
            result.Add(CreateProfileS19(148, 2500, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH148)));
            result.Add(CreateProfileS19(160, 2700, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH160)));
            result.Add(CreateProfileS19(173, 2900, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH173)));
            result.Add(CreateProfileS19(185, 3120, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH185)));
            result.Add(CreateProfileS19(197, 3300, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH197)));
            result.Add(CreateProfileS19(210, 3450, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH210)));
            result.Add(CreateProfileS19(222, 3620, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH222)));
            result.Add(CreateProfileS19(235, 3850, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH235)));
            result.Add(CreateProfileS19(247, 4000, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH247)));
            result.Add(CreateProfileS19(259, 4160, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH259)));
            result.Add(CreateProfileS19(272, 4370, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH272)));
            result.Add(CreateProfileS19(284, 4580, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH284)));
            result.Add(CreateProfileS19(297, 4780, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH297)));
            result.Add(CreateProfileS19(309, 4980, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH309)));
            result.Add(CreateProfileS19(321, 5360, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH321)));
            result.Add(CreateProfileS19(334, 5450, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH334)));
            result.Add(CreateProfileS19(346, 5600, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH346)));
            result.Add(CreateProfileS19(359, 5800, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH359)));
            result.Add(CreateProfileS19(371, 6050, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH371)));
            result.Add(CreateProfileS19(383, 6300, new AmfProfileWrapperS21h(AmfProfileTypeS21h.TH383)));

            // Returns a newly built list, so a caller can modify it without affecting later calls.
            return result;
        }

    }
}
