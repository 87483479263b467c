/*
 * Defines the AntminerS19i profile set. It keeps one AmfProfileTypeS19i per instance through the
 * base class's IntValue, reports 3 chains and 80 chips, and exposes empty frequency and voltage
 * collections. GetMiningProfileList rebuilds an 11-entry list of new wrappers on every call.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    using System = global::System;
    [DataContract]
    [ProtoBuf.ProtoContract(Name = @"AmfProfileWrapperS19i"), System.Serializable]
    public class AmfProfileWrapperS19i : AmfProfileWrapper
    {
        #region S19i update

        /// <summary>
        /// Only the firmware type is fixed; ProfileType reads the base class's starting IntValue.
        /// </summary>
        public AmfProfileWrapperS19i()
        {
            FirmwareType = AmfType.AntminerS19i;
        }

        /// <summary>
        /// No entry below passes a name, so listed wrappers keep ProfileQueryStringName null.
        /// </summary>
        public AmfProfileWrapperS19i(AmfProfileTypeS19i profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19i;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// New empty collections on each read, here and in the two lists below; this model supplies
        /// no frequency or voltage values.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();
        public override int ChainCount => 3;
        public override int ChipCount => 80;
        public override bool ListProfilePower => true;

        /// <summary>
        /// The casts are unchecked both ways, so an out-of-range IntValue reads back as an
        /// undefined enum value.
        /// </summary>
        public AmfProfileTypeS19i ProfileType
        {
            get => (AmfProfileTypeS19i)IntValue;
            set => IntValue = (int)value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profilesList = new List<AmfProfile>();

            // Disabled uses the three-number CreateProfile with zeros, ahead of ten
            // CreateProfileS19 entries.
            var profile = CreateProfile(0, 0, 0, new AmfProfileWrapperS19i(AmfProfileTypeS19i.Disabled));
            profilesList.Add(profile);
            // The entries rise in both numbers, from 82 and 2700 to 115 and 4300. The first number
            // matches its enum name, such as 82 for TH82.
            profile = CreateProfileS19(82, 2700, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH82));
            profilesList.Add(profile);
            profile = CreateProfileS19(85, 2850, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH85));
            profilesList.Add(profile);
            profile = CreateProfileS19(89, 2900, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH89));
            profilesList.Add(profile);
            profile = CreateProfileS19(92, 3050, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH92));
            profilesList.Add(profile);
            profile = CreateProfileS19(96, 3200, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH96));
            profilesList.Add(profile);
            profile = CreateProfileS19(99, 3350, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH99));
            profilesList.Add(profile);
            profile = CreateProfileS19(104, 3500, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH104));
            profilesList.Add(profile);
            profile = CreateProfileS19(107, 3700, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH107));
            profilesList.Add(profile);
            profile = CreateProfileS19(112, 4000, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH112));
            profilesList.Add(profile);
            profile = CreateProfileS19(115, 4300, new AmfProfileWrapperS19i(AmfProfileTypeS19i.TH115));
            profilesList.Add(profile);

            // A new list is returned on each call, with Disabled first.
            return profilesList;
        }

        #endregion S19i update
    }
}
