using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Foundation.Bitmain;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19;
using CaldeRia.Infrastructure.Contracts.Profiles;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    /// <summary>
    ///     Aggregate logic for getting a list of mining profiles.
    ///     Typically one would go to the settings pages and find
    ///     a list of miner specific overclocking profiles.
    /// </summary>
    [DataContract]
    [ProtoBuf.ProtoContract]
    [Serializable]
    public class AmfProfileWrapperS19jpa : AmfProfileWrapper
    {
        /// <summary>
        ///     Default public constructor, because protocol buffer serializer dialect
        ///     whines about constructors that has arguments. Firmware type and the
        ///     intValue has be initialized as model specialized workaround.
        /// </summary>
        public AmfProfileWrapperS19jpa()
        {
            // Only the firmware type is set; IntValue stays at its default until it is assigned.
            FirmwareType = AmfType.AntminerS19jpa;
        }

        /// <summary>
        ///     Overloaded public constructor with additionally initializable
        ///     properties, this way the child class instances may be initialized
        ///     with basic data in the vein of singletons opposed to contexts.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="profileQueryStringName">Name of the profile query string.</param>
        public AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa profileType, string profileQueryStringName = null)
        {
            // Ready casted intValue assigned from outside.
            ProfileType = profileType;

            // Firmware type filled out, not to let singletons to stray
            // from single firmware type.
            FirmwareType = AmfType.AntminerS19jpa;

            // A null query string name is accepted and stored as is.
            ProfileQueryStringName = profileQueryStringName;
        }

        public override int[] FreqTable
        {
            // Empty because profiles are chosen by hash rate and power; each read returns a new
            // instance.
            get { return new int[] {}; }
        }

        public override List<int> MiningProfileFreq
        {
            get { return new List<int>(); }
        }

        public override List<int> MiningProfileVolt
        {
            get { return new List<int>(); }
        }

        public override int ChainCount
        {
            // Same layout as the S19jp entry: three chains of 126 chips.
            get { return 3; }
        }

        public override int ChipCount
        {
            get { return 126; }
        }

        public override bool ListProfilePower
        {
            // True so each profile's power draw is listed with its hash rate.
            get { return true; }
        }

        /// <summary>
        ///     Handles mapping of the intValue for DataContract.
        /// </summary>
        /// <value>
        ///     The type of the profile.
        /// </value>
        public AmfProfileTypeS19jpa ProfileType
        {
            // The cast is unchecked, so an IntValue with no matching enum member passes through
            // unchanged.
            get { return (AmfProfileTypeS19jpa) IntValue; }
            set { IntValue = (int) value; }
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profileList = new List<AmfProfile>();
            // The Disabled entry comes first with all values zero.
            profileList.Add(CreateProfile(0, 0, 0,
                new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.Disabled), null));
            // Unlike the S19 helper, this uses CreateProfile with 0 as the second argument and a
            // null last argument, the same shape as the Disabled entry. The enum member TH760 is
            // paired with a hash rate of 76.
            profileList.Add(CreateProfile(76, 0, 1850
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH760), null));
            profileList.Add(CreateProfile(80, 0, 2000
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH800), null));
            // TH960 is paired with 96, following the same pattern as TH760 and TH800; later
            // members such as TH100 match the value directly.
            profileList.Add(CreateProfile(96, 0, 2700
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH960), null));
            // From 100 TH up, the hash rate and power pairs match the S19jp list, for example 100
            // TH at 2970 W.
            profileList.Add(CreateProfile(100, 0, 2970
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH100), null));
            profileList.Add(CreateProfile(104, 0, 3080
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH104), null));
            profileList.Add(CreateProfile(110, 0, 3320
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH110), null));
            profileList.Add(CreateProfile(115, 0, 3580
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH115), null));
            profileList.Add(CreateProfile(120, 0, 3670
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH120), null));
            profileList.Add(CreateProfile(125, 0, 3850
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH125), null));
            profileList.Add(CreateProfile(130, 0, 4110
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH130), null));
            profileList.Add(CreateProfile(135, 0, 4620
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH135), null));
            // Top profile: 140 TH at 4880 W is about 34.9 W per TH.
            profileList.Add(CreateProfile(140, 0, 4880
                , new AmfProfileWrapperS19jpa(AmfProfileTypeS19jpa.TH140), null));
            return profileList;
        }
    }
}
