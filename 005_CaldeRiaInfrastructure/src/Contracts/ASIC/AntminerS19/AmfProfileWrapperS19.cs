/*
 * Defines the AntminerS19 profile set. Each instance keeps one chosen profile, stored through the
 * base class's IntValue. The chain and chip counts are constants, and the frequency and voltage
 * tables are empty. GetMiningProfileList rebuilds the same 11-entry list on each call and never
 * reads the current instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    using System = global::System;
    [DataContract]
    [ProtoBuf.ProtoContract(Name = @"AmfProfileWrapperS19"), System.Serializable]
    public class AmfProfileWrapperS19 : AmfProfileWrapper
    {
        public AmfProfileWrapperS19()
        {
            FirmwareType = AmfType.AntminerS19;
        }

        /// <summary>
        /// None of the entries below pass a query string name, so every listed wrapper keeps it
        /// null.
        /// </summary>
        public AmfProfileWrapperS19(AmfProfileTypeS19 profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// Each read returns a new empty collection, here and in the two lists below; this model
        /// defines no frequency or voltage values.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();
        public override int ChainCount => 3;
        public override int ChipCount => 90;
        public override bool ListProfilePower => true;

        /// <summary>
        /// The casts are unchecked in both directions. An IntValue outside AmfProfileTypeS19 reads
        /// back as an undefined enum value rather than failing.
        /// </summary>
        public AmfProfileTypeS19 ProfileType
        {
            get => (AmfProfileTypeS19)IntValue;
            set => IntValue = (int)value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profilesList = new List<AmfProfile>();

            // Only the Disabled entry goes through the three-number CreateProfile, with all zeros.
            // The ten entries after it use CreateProfileS19 with two numbers that rise together,
            // from 78 and 2100 to 124 and 4690. Each first number matches its enum name, such as
            // 78 for TH78.
            var profile = CreateProfile(0, 0, 0, new AmfProfileWrapperS19(AmfProfileTypeS19.Disabled));
            profilesList.Add(profile);
            profile = CreateProfileS19(78, 2100, new AmfProfileWrapperS19(AmfProfileTypeS19.TH78));
            profilesList.Add(profile);
            profile = CreateProfileS19(85, 2350, new AmfProfileWrapperS19(AmfProfileTypeS19.TH85));
            profilesList.Add(profile);
            profile = CreateProfileS19(91, 2620, new AmfProfileWrapperS19(AmfProfileTypeS19.TH91));
            profilesList.Add(profile);
            profile = CreateProfileS19(99, 2950, new AmfProfileWrapperS19(AmfProfileTypeS19.TH99));
            profilesList.Add(profile);
            profile = CreateProfileS19(102, 3200, new AmfProfileWrapperS19(AmfProfileTypeS19.TH102));
            profilesList.Add(profile);
            profile = CreateProfileS19(105, 3350, new AmfProfileWrapperS19(AmfProfileTypeS19.TH105));
            profilesList.Add(profile);
            profile = CreateProfileS19(110, 3750, new AmfProfileWrapperS19(AmfProfileTypeS19.TH110));
            profilesList.Add(profile);
            profile = CreateProfileS19(115, 4000, new AmfProfileWrapperS19(AmfProfileTypeS19.TH115));
            profilesList.Add(profile);
            profile = CreateProfileS19(120, 4260, new AmfProfileWrapperS19(AmfProfileTypeS19.TH120));
            profilesList.Add(profile);
            profile = CreateProfileS19(124, 4690, new AmfProfileWrapperS19(AmfProfileTypeS19.TH124));
            profilesList.Add(profile);

            return profilesList;
        }
    }
}
