/*
 * Supplies the profile data for AmfType.AntminerS21: a wrapper whose ProfileType is stored in the
 * inherited IntValue, fixed chain and chip counts, and a catalogue of selectable profiles.
 * GetMiningProfileList builds that catalogue by creating a new wrapper for each entry, so every
 * listed profile carries its own ProfileType. The frequency and voltage members return empty
 * collections, so nothing is tuned through them for this type.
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
    public class AmfProfileWrapperS21 : AmfProfileWrapper
    {
        public AmfProfileWrapperS21() { FirmwareType = AmfType.AntminerS21; }
        /// <summary>
        /// The optional query-string name defaults to null and is stored as given, without any
        /// check.
        /// </summary>
        public AmfProfileWrapperS21(AmfProfileTypeS21 profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS21;
            ProfileQueryStringName = profileQueryStringName;
        }


        /// <summary>
        /// Each of these three getters returns a fresh empty collection on every call, so a caller
        /// that adds to one changes nothing for later calls.
        /// </summary>
        public override int[] FreqTable { get { return new int[] { }; } }
        public override List<int> MiningProfileFreq { get { return new List<int>(); } }
        public override List<int> MiningProfileVolt { get { return new List<int>(); } }
        public override int ChainCount => 3;
        public override int ChipCount => 108;
        public override bool ListProfilePower => true;

        /// <summary>
        /// Backed by the base IntValue, so setting ProfileType overwrites it; the cast does not
        /// check that the int names a defined member.
        /// </summary>
        public AmfProfileTypeS21 ProfileType { get { return (AmfProfileTypeS21)this.IntValue; } set { this.IntValue = (int)value; } }

        public override List<AmfProfile> GetMiningProfileList()
        {
            List<AmfProfile> result = new List<AmfProfile>();
            // Disabled comes first with both numbers at zero. The rest follow in ascending order:
            // the first argument matches the enum member's numeric suffix (TH113 gets 113), and
            // the second rises on each row, from 1960 up to 4750.
            result.Add(CreateProfileS19(0, 0, new AmfProfileWrapperS21(AmfProfileTypeS21.Disabled)));
            result.Add(CreateProfileS19(113, 1960, new AmfProfileWrapperS21(AmfProfileTypeS21.TH113)));
            result.Add(CreateProfileS19(119, 2060, new AmfProfileWrapperS21(AmfProfileTypeS21.TH119)));
            result.Add(CreateProfileS19(125, 2180, new AmfProfileWrapperS21(AmfProfileTypeS21.TH125)));
            result.Add(CreateProfileS19(131, 2290, new AmfProfileWrapperS21(AmfProfileTypeS21.TH131)));
            result.Add(CreateProfileS19(137, 2390, new AmfProfileWrapperS21(AmfProfileTypeS21.TH137)));
            result.Add(CreateProfileS19(144, 2500, new AmfProfileWrapperS21(AmfProfileTypeS21.TH144)));
            result.Add(CreateProfileS19(150, 2600, new AmfProfileWrapperS21(AmfProfileTypeS21.TH150)));
            result.Add(CreateProfileS19(156, 2730, new AmfProfileWrapperS21(AmfProfileTypeS21.TH156)));
            result.Add(CreateProfileS19(162, 2830, new AmfProfileWrapperS21(AmfProfileTypeS21.TH162)));
            result.Add(CreateProfileS19(169, 2940, new AmfProfileWrapperS21(AmfProfileTypeS21.TH169)));
            result.Add(CreateProfileS19(175, 3040, new AmfProfileWrapperS21(AmfProfileTypeS21.TH175)));
            result.Add(CreateProfileS19(181, 3150, new AmfProfileWrapperS21(AmfProfileTypeS21.TH181)));
            result.Add(CreateProfileS19(187, 3270, new AmfProfileWrapperS21(AmfProfileTypeS21.TH187)));
            result.Add(CreateProfileS19(193, 3370, new AmfProfileWrapperS21(AmfProfileTypeS21.TH193)));
            result.Add(CreateProfileS19(200, 3480, new AmfProfileWrapperS21(AmfProfileTypeS21.TH200)));
            result.Add(CreateProfileS19(206, 3750, new AmfProfileWrapperS21(AmfProfileTypeS21.TH206)));
            result.Add(CreateProfileS19(212, 3870, new AmfProfileWrapperS21(AmfProfileTypeS21.TH212)));
            result.Add(CreateProfileS19(218, 4100, new AmfProfileWrapperS21(AmfProfileTypeS21.TH218)));
            result.Add(CreateProfileS19(224, 4320, new AmfProfileWrapperS21(AmfProfileTypeS21.TH224)));
            result.Add(CreateProfileS19(231, 4480, new AmfProfileWrapperS21(AmfProfileTypeS21.TH231)));
            result.Add(CreateProfileS19(237, 4630, new AmfProfileWrapperS21(AmfProfileTypeS21.TH237)));
            result.Add(CreateProfileS19(243, 4750, new AmfProfileWrapperS21(AmfProfileTypeS21.TH243)));

            // A new list is built on every call.
            return result;
        }

    }
}
