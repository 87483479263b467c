/*
 * Gives one hardware variant its firmware type, a shape of three chains of 108 chips, empty
 * frequency and voltage tables, and a menu of 21 profiles. A wrapper's chosen profile is the
 * base's IntValue read through ProfileType. GetMiningProfileList allocates the list and a separate
 * wrapper per entry on each call, so no two entries or calls share instances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AmfProfileWrapperT19h : AmfProfileWrapper
    {
        /// <summary>
        /// Sets only FirmwareType, leaving IntValue and ProfileQueryStringName to the base.
        /// </summary>
        public AmfProfileWrapperT19h()
        {
            FirmwareType = AmfType.AntminerT19h;
        }

        /// <summary>
        /// The query string name is optional, and entries built in GetMiningProfileList leave it
        /// null.
        /// </summary>
        public AmfProfileWrapperT19h(AmfProfileTypeT19h profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerT19h;
            ProfileQueryStringName = profileQueryStringName;
        }

        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();

        public override int ChainCount => 3;

        /// <summary>
        /// A constant chip count that does not change with the profile.
        /// </summary>
        public override int ChipCount => 108;

        public override bool ListProfilePower => true;

        public AmfProfileTypeT19h ProfileType
        {
            // An unchecked cast: an IntValue with no AmfProfileTypeT19h member still returns, as
            // an unnamed value.
            get => (AmfProfileTypeT19h) IntValue;
            set => IntValue = (int) value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profiles = new List<AmfProfile>();

            // Disabled comes first, with both arguments zero.
            profiles.Add(CreateProfileS19(0, 0, new AmfProfileWrapperT19h(AmfProfileTypeT19h.Disabled)));
            // After Disabled, the first argument rises by 5 or 6 and the second by 180 to 230. For
            // example, 95 with 3560 is followed by 100 with 3750, a step of 5 and 190.
            profiles.Add(CreateProfileS19(95, 3560, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH95)));
            profiles.Add(CreateProfileS19(100, 3750, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH100)));
            profiles.Add(CreateProfileS19(106, 3970, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH106)));
            profiles.Add(CreateProfileS19(111, 4160, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH111)));
            profiles.Add(CreateProfileS19(116, 4350, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH116)));
            profiles.Add(CreateProfileS19(121, 4530, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH121)));
            profiles.Add(CreateProfileS19(126, 4720, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH126)));
            profiles.Add(CreateProfileS19(131, 4910, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH131)));
            profiles.Add(CreateProfileS19(137, 5130, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH137)));
            profiles.Add(CreateProfileS19(142, 5320, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH142)));
            profiles.Add(CreateProfileS19(147, 5510, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH147)));
            profiles.Add(CreateProfileS19(152, 5700, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH152)));
            profiles.Add(CreateProfileS19(157, 5880, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH157)));
            profiles.Add(CreateProfileS19(163, 6110, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH163)));
            profiles.Add(CreateProfileS19(168, 6300, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH168)));
            profiles.Add(CreateProfileS19(173, 6480, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH173)));
            profiles.Add(CreateProfileS19(178, 6670, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH178)));
            profiles.Add(CreateProfileS19(183, 6860, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH183)));
            profiles.Add(CreateProfileS19(188, 7050, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH188)));
            // This is the last and highest row; the list ascends in both arguments throughout.
            profiles.Add(CreateProfileS19(194, 7270, new AmfProfileWrapperT19h(AmfProfileTypeT19h.TH194)));
            return profiles;
        }
    }
}
