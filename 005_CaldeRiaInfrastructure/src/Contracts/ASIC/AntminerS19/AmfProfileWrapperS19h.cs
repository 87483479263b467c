/*
 * Defines the AntminerS19h profile set. Each instance stores one AmfProfileTypeS19h in the base
 * class's IntValue and can carry a query string name. Its chain count is 4, whereas every other
 * wrapper here reports 3, and its chip count is 104. The frequency and voltage collections are
 * empty. GetMiningProfileList produces the largest list among these wrappers, 26 entries, each
 * built around a new instance of this class, without reading the instance it is called on.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    using System = global::System;
    [DataContract]
    [ProtoBuf.ProtoContract(Name = @"AmfProfileWrapperS19h"), System.Serializable]
    public class AmfProfileWrapperS19h : AmfProfileWrapper
    {
        /// <summary>
        /// Only FirmwareType is set, so the profile stays at the base class's starting IntValue.
        /// </summary>
        public AmfProfileWrapperS19h()
        {
            FirmwareType = AmfType.AntminerS19h;
        }

        /// <summary>
        /// The assignment order is ProfileType, then FirmwareType, then the name. An omitted name
        /// leaves ProfileQueryStringName null, which is the case for every entry in the list.
        /// </summary>
        public AmfProfileWrapperS19h(AmfProfileTypeS19h profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19h;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// Each read creates a new empty array; the frequency and voltage lists below also return
        /// new empty lists each time. A caller's changes to them are never kept.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();
        /// <summary>
        /// Constants for every instance, whatever the chosen profile.
        /// </summary>
        public override int ChainCount => 4;
        public override int ChipCount => 104;
        public override bool ListProfilePower => true;

        /// <summary>
        /// The casts do no range check, so IntValue may hold a number with no named
        /// AmfProfileTypeS19h and still read back.
        /// </summary>
        public AmfProfileTypeS19h ProfileType
        {
            get => (AmfProfileTypeS19h)IntValue;
            set => IntValue = (int)value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profilesList = new List<AmfProfile>();

            // Disabled is built with CreateProfileS19 and two zeros, the same method used for
            // every entry after it.
            var profile = CreateProfileS19(0, 0, new AmfProfileWrapperS19h(AmfProfileTypeS19h.Disabled));
            profilesList.Add(profile);
            // The 25 entries from here rise in both numbers, from 89 and 2500 up to 218 and 9500.
            // Each first number matches its enum name, for example 89 with TH89. The first number
            // mostly steps by about 5, with larger jumps near the top, such as 198 to 206.
            profile = CreateProfileS19(89, 2500, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH89));
            profilesList.Add(profile);
            profile = CreateProfileS19(94, 2730, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH94));
            profilesList.Add(profile);
            profile = CreateProfileS19(99, 3000, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH99));
            profilesList.Add(profile);
            profile = CreateProfileS19(104, 3200, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH104));
            profilesList.Add(profile);
            profile = CreateProfileS19(110, 3530, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH110));
            profilesList.Add(profile);
            profile = CreateProfileS19(115, 3790, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH115));
            profilesList.Add(profile);
            profile = CreateProfileS19(120, 4020, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH120));
            profilesList.Add(profile);
            profile = CreateProfileS19(125, 4430, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH125));
            profilesList.Add(profile);
            profile = CreateProfileS19(131, 4710, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH131));
            profilesList.Add(profile);
            profile = CreateProfileS19(136, 4950, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH136));
            profilesList.Add(profile);
            profile = CreateProfileS19(142, 5230, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH142));
            profilesList.Add(profile);
            profile = CreateProfileS19(146, 5580, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH146));
            profilesList.Add(profile);
            profile = CreateProfileS19(152, 5930, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH152));
            profilesList.Add(profile);
            profile = CreateProfileS19(157, 6350, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH157));
            profilesList.Add(profile);
            // From this entry on, the second number grows by 200 to 400 per step (6780, 7150,
            // 7500, ...), flattening to 150 and 200 at the last steps, from 8850 to 9000 to 9300.
            profile = CreateProfileS19(162, 6780, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH162));
            profilesList.Add(profile);
            profile = CreateProfileS19(167, 7150, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH167));
            profilesList.Add(profile);
            profile = CreateProfileS19(172, 7500, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH172));
            profilesList.Add(profile);
            profile = CreateProfileS19(177, 7850, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH177));
            profilesList.Add(profile);
            profile = CreateProfileS19(183, 8200, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH183));
            profilesList.Add(profile);
            profile = CreateProfileS19(187, 8450, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH187));
            profilesList.Add(profile);
            profile = CreateProfileS19(192, 8650, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH192));
            profilesList.Add(profile);
            profile = CreateProfileS19(198, 8850, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH198));
            profilesList.Add(profile);
            profile = CreateProfileS19(206, 9000, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH206));
            profilesList.Add(profile);
            profile = CreateProfileS19(211, 9300, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH211));
            profilesList.Add(profile);
            profile = CreateProfileS19(218, 9500, new AmfProfileWrapperS19h(AmfProfileTypeS19h.TH218));
            profilesList.Add(profile);

            // Each call returns a new list, with Disabled at index 0 and the 25 entries in
            // ascending order.
            return profilesList;
        }
    }
}
