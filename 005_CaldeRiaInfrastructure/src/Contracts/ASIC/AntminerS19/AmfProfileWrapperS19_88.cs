/*
 * Defines the AntminerS19_88 profile set. The chosen profile is stored through the base class's
 * IntValue and exposed as AmfProfileTypeS19_88. The chain and chip counts are constants, and the
 * frequency and voltage collections are empty. GetMiningProfileList creates 16 new wrappers on
 * each call, one per entry, without touching the instance it is called on.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    using System = global::System;
    [DataContract]
    [ProtoBuf.ProtoContract(Name = @"AmfProfileWrapperS19_88"), System.Serializable]
    public class AmfProfileWrapperS19_88 : AmfProfileWrapper
    {
        #region S19_88 update

        /// <summary>
        /// Only the firmware type is fixed here; ProfileType keeps the base class's starting
        /// IntValue.
        /// </summary>
        public AmfProfileWrapperS19_88()
        {
            FirmwareType = AmfType.AntminerS19_88;
        }

        /// <summary>
        /// ProfileType is assigned first, then FirmwareType. An omitted name leaves
        /// ProfileQueryStringName null, as in every entry below.
        /// </summary>
        public AmfProfileWrapperS19_88(AmfProfileTypeS19_88 profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19_88;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// Each read builds a new empty array, and the two list properties below do the same with
        /// new empty lists.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();
        public override int ChainCount => 3;
        /// <summary>
        /// A fixed 88 for every instance, matching the class suffix.
        /// </summary>
        public override int ChipCount => 88;
        public override bool ListProfilePower => true;

        /// <summary>
        /// The casts are unchecked, so any integer in IntValue reads back, including values the
        /// enum does not name.
        /// </summary>
        public AmfProfileTypeS19_88 ProfileType
        {
            get => (AmfProfileTypeS19_88)IntValue;
            set => IntValue = (int)value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profilesList = new List<AmfProfile>();

            // Disabled uses the three-number CreateProfile with all zeros; every other entry uses
            // the two-number CreateProfileS19.
            var profile = CreateProfile(0, 0, 0, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.Disabled));
            profilesList.Add(profile);
            // The fifteen entries from here rise in both numbers, from 64 and 1500 up to 110 and
            // 4000. The first number matches the enum name, for example 64 with TH64. The step in
            // the first number varies between 2 and 4, as in 84 to 86 to 89.
            profile = CreateProfileS19(64, 1500, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH64));
            profilesList.Add(profile);
            profile = CreateProfileS19(67, 1700, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH67));
            profilesList.Add(profile);
            profile = CreateProfileS19(70, 1900, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH70));
            profilesList.Add(profile);
            profile = CreateProfileS19(73, 2100, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH73));
            profilesList.Add(profile);
            profile = CreateProfileS19(76, 2300, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH76));
            profilesList.Add(profile);
            profile = CreateProfileS19(80, 2500, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH80));
            profilesList.Add(profile);
            profile = CreateProfileS19(84, 2700, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH84));
            profilesList.Add(profile);
            profile = CreateProfileS19(86, 2950, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH86));
            profilesList.Add(profile);
            profile = CreateProfileS19(89, 3100, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH89));
            profilesList.Add(profile);
            profile = CreateProfileS19(93, 3200, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH93));
            profilesList.Add(profile);
            profile = CreateProfileS19(96, 3300, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH96));
            profilesList.Add(profile);
            profile = CreateProfileS19(100, 3400, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH100));
            profilesList.Add(profile);
            profile = CreateProfileS19(103, 3550, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH103));
            profilesList.Add(profile);
            profile = CreateProfileS19(106, 3800, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH106));
            profilesList.Add(profile);
            profile = CreateProfileS19(110, 4000, new AmfProfileWrapperS19_88(AmfProfileTypeS19_88.TH110));
            profilesList.Add(profile);

            // The result is a new list with Disabled at index 0 and the entries in ascending
            // order.
            return profilesList;
        }

        #endregion S19_88 update
    }
}
