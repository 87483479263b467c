/*
 * Defines the AntminerS19ap profile set. One AmfProfileTypeS19ap is kept per instance via the base
 * class's IntValue, with an optional query string name. The chain and chip counts are constants,
 * and the frequency and voltage collections are empty. GetMiningProfileList returns 15 entries,
 * each wrapping a new instance of this class and independent of the caller's instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    using System = global::System;
    [DataContract]
    [ProtoBuf.ProtoContract(Name = @"AmfProfileWrapperS19ap"), System.Serializable]
    public class AmfProfileWrapperS19ap : AmfProfileWrapper
    {
        #region S19ap update

        /// <summary>
        /// Only the firmware type is fixed; ProfileType reflects whatever IntValue the base class
        /// starts with.
        /// </summary>
        public AmfProfileWrapperS19ap()
        {
            FirmwareType = AmfType.AntminerS19ap;
        }

        /// <summary>
        /// ProfileType is written before FirmwareType. A null name is the default, and every entry
        /// in the list uses it.
        /// </summary>
        public AmfProfileWrapperS19ap(AmfProfileTypeS19ap profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19ap;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// Every read allocates a new empty array, and the two lists below are likewise new and
        /// empty on each read.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();
        public override int ChainCount => 3;
        /// <summary>
        /// A fixed 100 for every instance, independent of the profile.
        /// </summary>
        public override int ChipCount => 100;
        public override bool ListProfilePower => true;

        /// <summary>
        /// Unchecked casts mean any IntValue reads back, even a number AmfProfileTypeS19ap does not
        /// define.
        /// </summary>
        public AmfProfileTypeS19ap ProfileType
        {
            get => (AmfProfileTypeS19ap)IntValue;
            set => IntValue = (int)value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profilesList = new List<AmfProfile>();

            // The Disabled entry is built with CreateProfileS19 and two zeros, the same method as
            // the entries after it.
            var profile = CreateProfileS19(0, 0, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.Disabled));
            profilesList.Add(profile);
            // The fourteen entries rise in both numbers, from 100 and 2800 to 162 and 5770. The
            // first number matches the enum name, for example 100 with TH100 and 162 with TH162.
            profile = CreateProfileS19(100, 2800, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH100));
            profilesList.Add(profile);
            profile = CreateProfileS19(105, 2990, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH105));
            profilesList.Add(profile);
            profile = CreateProfileS19(110, 3200, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH110));
            profilesList.Add(profile);
            profile = CreateProfileS19(115, 3360, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH115));
            profilesList.Add(profile);
            profile = CreateProfileS19(120, 3560, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH120));
            profilesList.Add(profile);
            profile = CreateProfileS19(125, 3775, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH125));
            profilesList.Add(profile);
            profile = CreateProfileS19(130, 4000, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH130));
            profilesList.Add(profile);
            profile = CreateProfileS19(134, 4230, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH134));
            profilesList.Add(profile);
            profile = CreateProfileS19(138, 4520, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH138));
            profilesList.Add(profile);
            profile = CreateProfileS19(143, 4750, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH143));
            profilesList.Add(profile);
            profile = CreateProfileS19(148, 5000, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH148));
            profilesList.Add(profile);
            profile = CreateProfileS19(153, 5280, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH153));
            profilesList.Add(profile);
            profile = CreateProfileS19(158, 5520, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH158));
            profilesList.Add(profile);
            profile = CreateProfileS19(162, 5770, new AmfProfileWrapperS19ap(AmfProfileTypeS19ap.TH162));
            profilesList.Add(profile);

            // A new list on each call, with Disabled at index 0 and the entries in ascending order
            // after it.
            return profilesList;
        }

        #endregion S19ap update
    }
}
