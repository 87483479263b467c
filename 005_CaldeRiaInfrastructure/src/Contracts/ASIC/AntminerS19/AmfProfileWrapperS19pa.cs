/*
 * Describes one hardware variant's tuning options on top of AmfProfileWrapper: a fixed firmware
 * type, three chains of 114 chips, empty frequency and voltage tables, and an eight-entry profile
 * menu. The chosen profile is kept in the base's IntValue and exposed as an enum through
 * ProfileType.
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
    public class AmfProfileWrapperS19pa : AmfProfileWrapper
    {
        public AmfProfileWrapperS19pa()
        {
            FirmwareType = AmfType.AntminerS19pa;
        }

        public AmfProfileWrapperS19pa(AmfProfileTypeS19pa profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19pa;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// Each read allocates a new empty array, so a caller that fills the one it got does not
        /// affect later reads.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();

        public override int ChainCount => 3;

        public override int ChipCount => 114;

        public override bool ListProfilePower => true;

        public AmfProfileTypeS19pa ProfileType
        {
            // The cast is unchecked, so an IntValue that matches no member comes back as an
            // unnamed enum value, not an error.
            get => (AmfProfileTypeS19pa) IntValue;
            set => IntValue = (int) value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profiles = new List<AmfProfile>();

            // Disabled is built with the three-argument CreateProfile and zeros. The rest use
            // CreateProfileS19, whose first argument equals the number in the enum name and whose
            // second rises with it, from 3500 at 110 to 6200 at 161.
            profiles.Add(CreateProfile(0, 0, 0, new AmfProfileWrapperS19pa(AmfProfileTypeS19pa.Disabled)));
            profiles.Add(CreateProfileS19(110, 3500, new AmfProfileWrapperS19pa(AmfProfileTypeS19pa.TH110)));
            profiles.Add(CreateProfileS19(121, 3800, new AmfProfileWrapperS19pa(AmfProfileTypeS19pa.TH121)));
            profiles.Add(CreateProfileS19(132, 4300, new AmfProfileWrapperS19pa(AmfProfileTypeS19pa.TH132)));
            profiles.Add(CreateProfileS19(141, 4800, new AmfProfileWrapperS19pa(AmfProfileTypeS19pa.TH141)));
            profiles.Add(CreateProfileS19(145, 5400, new AmfProfileWrapperS19pa(AmfProfileTypeS19pa.TH145)));
            profiles.Add(CreateProfileS19(153, 5800, new AmfProfileWrapperS19pa(AmfProfileTypeS19pa.TH153)));
            profiles.Add(CreateProfileS19(161, 6200, new AmfProfileWrapperS19pa(AmfProfileTypeS19pa.TH161)));
            return profiles;
        }

    }
}
