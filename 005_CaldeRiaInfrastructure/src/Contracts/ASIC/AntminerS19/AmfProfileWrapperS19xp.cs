/*
 * Sets up one hardware variant on AmfProfileWrapper: a fixed firmware type, three chains of 110
 * chips, empty frequency and voltage data, and 16 profiles. ProfileType is an enum view over the
 * base's IntValue. Each profile entry built by GetMiningProfileList carries a new wrapper set to
 * its own member.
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
    public class AmfProfileWrapperS19xp : AmfProfileWrapper
    {
        public AmfProfileWrapperS19xp()
        {
            FirmwareType = AmfType.AntminerS19xp;
        }

        /// <summary>
        /// Builds a wrapper that already points at one profile. GetMiningProfileList uses this form
        /// without a query string name.
        /// </summary>
        public AmfProfileWrapperS19xp(AmfProfileTypeS19xp profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19xp;
            ProfileQueryStringName = profileQueryStringName;
        }

        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();

        public override int ChainCount => 3;

        /// <summary>
        /// A fixed chip count, independent of the profile selected.
        /// </summary>
        public override int ChipCount => 110;

        public override bool ListProfilePower => true;

        public AmfProfileTypeS19xp ProfileType
        {
            // Reads the raw int, so an out-of-range value yields an unnamed AmfProfileTypeS19xp
            // rather than an error.
            get => (AmfProfileTypeS19xp) IntValue;
            set => IntValue = (int) value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profiles = new List<AmfProfile>();

            // The zero-argument Disabled row stays first. The list is rebuilt on each call, so
            // changing a returned list does not affect the next call.
            profiles.Add(CreateProfileS19(0, 0, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.Disabled)));
            // First arguments step by 6 to 8 and match each enum name. The second goes from 2100
            // at 97 to 5700 at 200, about 2.7 times, while the first grows about 2.1 times.
            profiles.Add(CreateProfileS19(97, 2100, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH97)));
            profiles.Add(CreateProfileS19(104, 2300, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH104)));
            profiles.Add(CreateProfileS19(111, 2480, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH111)));
            profiles.Add(CreateProfileS19(119, 2660, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH119)));
            profiles.Add(CreateProfileS19(127, 2880, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH127)));
            profiles.Add(CreateProfileS19(134, 3000, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH134)));
            profiles.Add(CreateProfileS19(142, 3280, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH142)));
            profiles.Add(CreateProfileS19(149, 3550, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH149)));
            profiles.Add(CreateProfileS19(156, 3780, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH156)));
            profiles.Add(CreateProfileS19(164, 4000, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH164)));
            profiles.Add(CreateProfileS19(171, 4350, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH171)));
            profiles.Add(CreateProfileS19(177, 4700, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH177)));
            profiles.Add(CreateProfileS19(185, 5050, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH185)));
            profiles.Add(CreateProfileS19(192, 5350, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH192)));
            profiles.Add(CreateProfileS19(200, 5700, new AmfProfileWrapperS19xp(AmfProfileTypeS19xp.TH200)));
            return profiles;
        }
    }
}
