/*
 * Defines the AntminerS19a profile set. It stores the chosen AmfProfileTypeS19a through the base
 * class's IntValue, reports 3 chains and 72 chips, and has empty frequency and voltage
 * collections. GetMiningProfileList rebuilds an 11-entry list of new wrappers on each call.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    using System = global::System;
    [DataContract]
    [ProtoBuf.ProtoContract(Name = @"AmfProfileWrapperS19a"), System.Serializable]
    public class AmfProfileWrapperS19a : AmfProfileWrapper
    {
        #region S19a update

        /// <summary>
        /// Sets only FirmwareType; no profile is chosen, so IntValue keeps the base class's
        /// starting value.
        /// </summary>
        public AmfProfileWrapperS19a()
        {
            FirmwareType = AmfType.AntminerS19a;
        }

        /// <summary>
        /// None of the listed entries passes a name, so their ProfileQueryStringName stays null.
        /// </summary>
        public AmfProfileWrapperS19a(AmfProfileTypeS19a profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19a;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// A new empty array on every read, and below it new empty lists, so this model exposes no
        /// frequency or voltage values.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();
        public override int ChainCount => 3;
        public override int ChipCount => 72;
        public override bool ListProfilePower => true;

        /// <summary>
        /// The casts are unchecked in both directions. An out-of-range IntValue yields an undefined
        /// AmfProfileTypeS19a rather than an error.
        /// </summary>
        public AmfProfileTypeS19a ProfileType
        {
            get => (AmfProfileTypeS19a)IntValue;
            set => IntValue = (int)value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profilesList = new List<AmfProfile>();

            // Disabled goes through the three-number CreateProfile with zeros, ahead of the ten
            // CreateProfileS19 entries.
            var profile = CreateProfile(0, 0, 0, new AmfProfileWrapperS19a(AmfProfileTypeS19a.Disabled));
            profilesList.Add(profile);
            // The entries rise in both numbers, from 80 and 2100 to 110 and 3640. Each first
            // number equals its enum name, such as 80 for TH80.
            profile = CreateProfileS19(80, 2100, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH80));
            profilesList.Add(profile);
            profile = CreateProfileS19(83, 2300, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH83));
            profilesList.Add(profile);
            profile = CreateProfileS19(86, 2500, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH86));
            profilesList.Add(profile);
            profile = CreateProfileS19(90, 2710, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH90));
            profilesList.Add(profile);
            profile = CreateProfileS19(93, 2850, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH93));
            profilesList.Add(profile);
            profile = CreateProfileS19(96, 3000, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH96));
            profilesList.Add(profile);
            profile = CreateProfileS19(100, 3150, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH100));
            profilesList.Add(profile);
            profile = CreateProfileS19(103, 3320, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH103));
            profilesList.Add(profile);
            profile = CreateProfileS19(106, 3460, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH106));
            profilesList.Add(profile);
            profile = CreateProfileS19(110, 3640, new AmfProfileWrapperS19a(AmfProfileTypeS19a.TH110));
            profilesList.Add(profile);

            // Each call returns its own list, with Disabled first.
            return profilesList;
        }

        #endregion S19a update
    }
}
