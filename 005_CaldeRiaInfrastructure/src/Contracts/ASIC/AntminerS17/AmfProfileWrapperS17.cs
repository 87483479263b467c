using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS17
{

    /// <summary>
    /// Profiles are selected by fixed firmware name strings passed to the constructor; these
    /// strings are kept as given and must stay unique within the list.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AmfProfileWrapperS17 : AmfProfileWrapper
    {
        public AmfProfileWrapperS17()
        {
            FirmwareType = AmfType.AntminerS17;
        }

        public AmfProfileWrapperS17(AmfProfileTypeS17 profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS17;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// Empty because selection goes by name, not by frequency or voltage tables.
        /// </summary>
        public override int[] FreqTable
        {
            get
            {
                return new int[0];
            }
        }
        public override List<int> MiningProfileFreq
        {
            get
            {
                return new List<int>();
            }
        }
        public override List<int> MiningProfileVolt
        {
            get
            {
                return new List<int>();
            }
        }

        public override int ChainCount { get { return 3; } }

        public override int ChipCount { get { return 144; } }

        public override bool ListProfilePower
        {
            get
            {
                return true;
            }
        }

        public AmfProfileTypeS17 ProfileType
        {
            get
            {
                return (AmfProfileTypeS17)IntValue;
            }
            set
            {
                IntValue = (int)value;
            }
        }

        /// <summary>
        /// Power sits in the boost-on slot with zero for boost-off. The Disabled entry has no name,
        /// so GetProfileIdByName(null) matches it. Entries must stay in ascending hashrate for
        /// GetHighestProfileQueryStringName.
        /// </summary>
        public override List<AmfProfile> GetMiningProfileList()
        {
            List<AmfProfile> profileList = new List<AmfProfile>();
            profileList.Add(CreateProfile(0, 0, 0, new AmfProfileWrapperS17(AmfProfileTypeS17.Disabled)));
            profileList.Add(CreateProfile(38, 0, 960, new AmfProfileWrapperS17(AmfProfileTypeS17.TH380, "651508015")));
            profileList.Add(CreateProfile(43, 0, 1210, new AmfProfileWrapperS17(AmfProfileTypeS17.TH430, "651508037")));
            profileList.Add(CreateProfile(48, 0, 1485, new AmfProfileWrapperS17(AmfProfileTypeS17.TH480, "651508091")));
            profileList.Add(CreateProfile(53, 0, 1750, new AmfProfileWrapperS17(AmfProfileTypeS17.TH530, "651508369")));
            // The trailing argument fills RequiresVersion; only some profiles set it, and the rest
            // are left null.
            profileList.Add(CreateProfile(55, 0, 1860, new AmfProfileWrapperS17(AmfProfileTypeS17.TH550, "651508359"), "651508413"));
            profileList.Add(CreateProfile(58, 0, 2100, new AmfProfileWrapperS17(AmfProfileTypeS17.TH580, "651508391")));
            profileList.Add(CreateProfile(60, 0, 2240, new AmfProfileWrapperS17(AmfProfileTypeS17.TH600, "651508445"), "651508413"));
            profileList.Add(CreateProfile(62, 0, 2480, new AmfProfileWrapperS17(AmfProfileTypeS17.TH620, "651508467")));
            profileList.Add(CreateProfile(63, 0, 2550, new AmfProfileWrapperS17(AmfProfileTypeS17.TH630, "651508457"), "651508413"));
            profileList.Add(CreateProfile(65, 0, 2680, new AmfProfileWrapperS17(AmfProfileTypeS17.TH650, "651508255")));
            profileList.Add(CreateProfile(67, 0, 2850, new AmfProfileWrapperS17(AmfProfileTypeS17.TH670, "651508277")));
            profileList.Add(CreateProfile(70, 0, 3050, new AmfProfileWrapperS17(AmfProfileTypeS17.TH700, "651508267")));
            profileList.Add(CreateProfile(72, 0, 3240, new AmfProfileWrapperS17(AmfProfileTypeS17.TH720, "651508289")));
            profileList.Add(CreateProfile(74, 0, 3480, new AmfProfileWrapperS17(AmfProfileTypeS17.TH740, "651508343")));
            profileList.Add(CreateProfile(77, 0, 3630, new AmfProfileWrapperS17(AmfProfileTypeS17.TH770, "651508333")));
            profileList.Add(CreateProfile(80, 0, 3800, new AmfProfileWrapperS17(AmfProfileTypeS17.TH800, "651508611")));
            return profileList;
        }
    }
}
