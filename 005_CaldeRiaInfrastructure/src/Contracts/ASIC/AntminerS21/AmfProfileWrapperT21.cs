/*
 * Defines the AmfType.AntminerT21 wrapper, which has the same three chains and 108 chips as the
 * S21 wrapper and a longer profile catalogue. ProfileType is kept in the inherited IntValue.
 * GetMiningProfileList creates one new wrapper per entry, so every catalogue item knows its own
 * ProfileType. The frequency and voltage collections are empty for this type.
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
    public class AmfProfileWrapperT21 : AmfProfileWrapper
    {
        public AmfProfileWrapperT21() { FirmwareType = AmfType.AntminerT21; }
        /// <summary>
        /// profileQueryStringName is optional, and no catalogue entry passes one, so each listed
        /// wrapper has it set to null.
        /// </summary>
        public AmfProfileWrapperT21(AmfProfileTypeT21 profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerT21;
            ProfileQueryStringName = profileQueryStringName;
        }


        /// <summary>
        /// Fresh empty collections are returned on every call; nothing is cached.
        /// </summary>
        public override int[] FreqTable { get { return new int[] { }; } }
        public override List<int> MiningProfileFreq { get { return new List<int>(); } }
        public override List<int> MiningProfileVolt { get { return new List<int>(); } }
        public override int ChainCount => 3;
        public override int ChipCount => 108;
        public override bool ListProfilePower => true;

        /// <summary>
        /// Stored in the base IntValue; the cast accepts any int, whether or not it is a defined
        /// member.
        /// </summary>
        public AmfProfileTypeT21 ProfileType { get { return (AmfProfileTypeT21)this.IntValue; } set { this.IntValue = (int)value; } }

        public override List<AmfProfile> GetMiningProfileList()
        {
            List<AmfProfile> result = new List<AmfProfile>();
            // Disabled comes first with zeros. The rows from TH113 to TH243 carry exactly the same
            // pairs as the S21 catalogue; for example, TH200 gives 200 and 3480 in both.
            result.Add(CreateProfileS19(0, 0, new AmfProfileWrapperT21(AmfProfileTypeT21.Disabled)));
            result.Add(CreateProfileS19(113, 1960, new AmfProfileWrapperT21(AmfProfileTypeT21.TH113)));
            result.Add(CreateProfileS19(119, 2060, new AmfProfileWrapperT21(AmfProfileTypeT21.TH119)));
            result.Add(CreateProfileS19(125, 2180, new AmfProfileWrapperT21(AmfProfileTypeT21.TH125)));
            result.Add(CreateProfileS19(131, 2290, new AmfProfileWrapperT21(AmfProfileTypeT21.TH131)));
            result.Add(CreateProfileS19(137, 2390, new AmfProfileWrapperT21(AmfProfileTypeT21.TH137)));
            result.Add(CreateProfileS19(144, 2500, new AmfProfileWrapperT21(AmfProfileTypeT21.TH144)));
            result.Add(CreateProfileS19(150, 2600, new AmfProfileWrapperT21(AmfProfileTypeT21.TH150)));
            result.Add(CreateProfileS19(156, 2730, new AmfProfileWrapperT21(AmfProfileTypeT21.TH156)));
            result.Add(CreateProfileS19(162, 2830, new AmfProfileWrapperT21(AmfProfileTypeT21.TH162)));
            result.Add(CreateProfileS19(169, 2940, new AmfProfileWrapperT21(AmfProfileTypeT21.TH169)));
            result.Add(CreateProfileS19(175, 3040, new AmfProfileWrapperT21(AmfProfileTypeT21.TH175)));
            result.Add(CreateProfileS19(181, 3150, new AmfProfileWrapperT21(AmfProfileTypeT21.TH181)));
            result.Add(CreateProfileS19(187, 3270, new AmfProfileWrapperT21(AmfProfileTypeT21.TH187)));
            result.Add(CreateProfileS19(193, 3370, new AmfProfileWrapperT21(AmfProfileTypeT21.TH193)));
            result.Add(CreateProfileS19(200, 3480, new AmfProfileWrapperT21(AmfProfileTypeT21.TH200)));
            result.Add(CreateProfileS19(206, 3750, new AmfProfileWrapperT21(AmfProfileTypeT21.TH206)));
            result.Add(CreateProfileS19(212, 3870, new AmfProfileWrapperT21(AmfProfileTypeT21.TH212)));
            result.Add(CreateProfileS19(218, 4100, new AmfProfileWrapperT21(AmfProfileTypeT21.TH218)));
            result.Add(CreateProfileS19(224, 4320, new AmfProfileWrapperT21(AmfProfileTypeT21.TH224)));
            result.Add(CreateProfileS19(231, 4480, new AmfProfileWrapperT21(AmfProfileTypeT21.TH231)));
            result.Add(CreateProfileS19(237, 4630, new AmfProfileWrapperT21(AmfProfileTypeT21.TH237)));
            result.Add(CreateProfileS19(243, 4750, new AmfProfileWrapperT21(AmfProfileTypeT21.TH243)));
            // Six entries beyond the S21 range, TH249 to TH280, continue the ascending order, with
            // the second argument reaching 5610.
            result.Add(CreateProfileS19(249, 4900, new AmfProfileWrapperT21(AmfProfileTypeT21.TH249)));
            result.Add(CreateProfileS19(255, 5030, new AmfProfileWrapperT21(AmfProfileTypeT21.TH255)));
            result.Add(CreateProfileS19(262, 5170, new AmfProfileWrapperT21(AmfProfileTypeT21.TH262)));
            result.Add(CreateProfileS19(268, 5300, new AmfProfileWrapperT21(AmfProfileTypeT21.TH268)));
            result.Add(CreateProfileS19(274, 5430, new AmfProfileWrapperT21(AmfProfileTypeT21.TH274)));
            result.Add(CreateProfileS19(280, 5610, new AmfProfileWrapperT21(AmfProfileTypeT21.TH280)));

            // A new list of 29 items is built on each call.
            return result;
        }

    }
}
