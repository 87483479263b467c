/*
 * Configures one hardware variant on AmfProfileWrapper with a fixed firmware type, three chains of
 * 80 chips, empty frequency and voltage tables, and eight listed profiles. The chosen profile is
 * kept as an int in the base's IntValue.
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
    public class AmfProfileWrapperS19plus : AmfProfileWrapper
    {
        /// <summary>
        /// Sets only FirmwareType; IntValue and ProfileQueryStringName are not touched.
        /// </summary>
        public AmfProfileWrapperS19plus()
        {
            FirmwareType = AmfType.AntminerS19plus;
        }

        public AmfProfileWrapperS19plus(AmfProfileTypeS19plus profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19plus;
            ProfileQueryStringName = profileQueryStringName;
        }

        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();

        public override int ChainCount => 3;

        public override int ChipCount => 80;

        /// <summary>
        /// ListProfilePower is fixed to true, and the three collection overrides above return new
        /// empty instances on each read.
        /// </summary>
        public override bool ListProfilePower => true;

        public AmfProfileTypeS19plus ProfileType
        {
            // The cast has no check, so an IntValue outside the enum yields an unnamed member
            // instead of an exception.
            get => (AmfProfileTypeS19plus) IntValue;
            set => IntValue = (int) value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profiles = new List<AmfProfile>();

            profiles.Add(CreateProfile(0, 0, 0, new AmfProfileWrapperS19plus(AmfProfileTypeS19plus.Disabled)));
            // Each row pairs the number in the enum name with a second value, and both ascend: 78
            // with 2850 up to 110 with 3880. The step in the second value varies from 75 (3250 to
            // 3325) to 225 (3655 to 3880).
            profiles.Add(CreateProfileS19(78, 2850, new AmfProfileWrapperS19plus(AmfProfileTypeS19plus.TH78)));
            profiles.Add(CreateProfileS19(85, 3050, new AmfProfileWrapperS19plus(AmfProfileTypeS19plus.TH85)));
            profiles.Add(CreateProfileS19(91, 3250, new AmfProfileWrapperS19plus(AmfProfileTypeS19plus.TH91)));
            profiles.Add(CreateProfileS19(95, 3325, new AmfProfileWrapperS19plus(AmfProfileTypeS19plus.TH95)));
            profiles.Add(CreateProfileS19(99, 3465, new AmfProfileWrapperS19plus(AmfProfileTypeS19plus.TH99)));
            profiles.Add(CreateProfileS19(105, 3655, new AmfProfileWrapperS19plus(AmfProfileTypeS19plus.TH105)));
            profiles.Add(CreateProfileS19(110, 3880, new AmfProfileWrapperS19plus(AmfProfileTypeS19plus.TH110)));
            return profiles;
        }

    }
}
