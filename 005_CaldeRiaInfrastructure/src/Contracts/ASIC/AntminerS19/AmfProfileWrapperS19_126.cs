/*
 * Defines the AntminerS19_126 profile set. Each instance holds one AmfProfileTypeS19_126, stored
 * in the base class's IntValue, along with an optional query string name. The chain and chip
 * counts are constants, and the frequency and voltage collections are empty. GetMiningProfileList
 * returns a fresh 15-entry list, with each entry wrapping a new instance of this class.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    using System = global::System;
    [DataContract]
    [ProtoBuf.ProtoContract(Name = @"AmfProfileWrapperS19_126"), System.Serializable]
    public class AmfProfileWrapperS19_126 : AmfProfileWrapper
    {
        #region S19_126 update

        /// <summary>
        /// Only FirmwareType is set, so the profile value stays at whatever the base class starts
        /// IntValue with.
        /// </summary>
        public AmfProfileWrapperS19_126()
        {
            FirmwareType = AmfType.AntminerS19_126;
        }

        /// <summary>
        /// The default of null for profileQueryStringName is what every entry in
        /// GetMiningProfileList relies on, since none of them passes a name.
        /// </summary>
        public AmfProfileWrapperS19_126(AmfProfileTypeS19_126 profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19_126;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// Each access allocates a new empty array or list, so nothing written by a caller persists
        /// between reads.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();
        public override int ChainCount => 3;
        /// <summary>
        /// A fixed 126 for every instance, regardless of the chosen profile.
        /// </summary>
        public override int ChipCount => 126;
        public override bool ListProfilePower => true;

        /// <summary>
        /// Reads and writes go straight through IntValue with unchecked casts, so changing
        /// ProfileType changes IntValue and the reverse.
        /// </summary>
        public AmfProfileTypeS19_126 ProfileType
        {
            get => (AmfProfileTypeS19_126)IntValue;
            set => IntValue = (int)value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profilesList = new List<AmfProfile>();

            // The Disabled entry is built with CreateProfileS19 and two zeros, whereas
            // AmfProfileWrapperS19 builds its Disabled entry with the three-number CreateProfile.
            var profile = CreateProfileS19(0, 0, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.Disabled));
            profilesList.Add(profile);
            // The fourteen entries from here on rise in both numbers, from 67 and 1630 to 130 and
            // 4700. The first number steps by 4 or 5 (67, 71, 76, 81, ...) and matches the enum
            // name, for example 67 with TH67.
            profile = CreateProfileS19(67, 1630, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH67));
            profilesList.Add(profile);
            profile = CreateProfileS19(71, 1780, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH71));
            profilesList.Add(profile);
            profile = CreateProfileS19(76, 1920, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH76));
            profilesList.Add(profile);
            profile = CreateProfileS19(81, 2103, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH81));
            profilesList.Add(profile);
            profile = CreateProfileS19(86, 2270, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH86));
            profilesList.Add(profile);
            profile = CreateProfileS19(91, 2475, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH91));
            profilesList.Add(profile);
            profile = CreateProfileS19(96, 2710, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH96));
            profilesList.Add(profile);
            profile = CreateProfileS19(101, 2900, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH101));
            profilesList.Add(profile);
            profile = CreateProfileS19(105, 3095, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH105));
            profilesList.Add(profile);
            profile = CreateProfileS19(110, 3310, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH110));
            profilesList.Add(profile);
            profile = CreateProfileS19(115, 3600, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH115));
            profilesList.Add(profile);
            profile = CreateProfileS19(120, 3900, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH120));
            profilesList.Add(profile);
            profile = CreateProfileS19(125, 4300, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH125));
            profilesList.Add(profile);
            profile = CreateProfileS19(130, 4700, new AmfProfileWrapperS19_126(AmfProfileTypeS19_126.TH130));
            profilesList.Add(profile);
            // A new list is returned on every call, with Disabled at index 0 followed by the
            // entries in ascending order.
            return profilesList;
        }

        #endregion S19_126 update
    }
}
