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
    public class AmfProfileWrapperS19kp : AmfProfileWrapper
    {
        /// <summary>
        ///     Default public constructor, because protocol buffer serializer dialect
        ///     whines about constructors that has arguments. Firmware type and the
        ///     intValue has be initialized as model specialized workaround.
        /// </summary>
        public AmfProfileWrapperS19kp()
        {
            // Only the firmware type is set; IntValue stays at its default until it is assigned.
            FirmwareType = AmfType.AntminerS19kp;
        }

        /// <summary>
        ///     Overloaded public constructor with additionally initializable
        ///     properties, this way the child class instances may be initialized
        ///     with basic data in the vein of singletons opposed to contexts.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="profileQueryStringName">Name of the profile query string.</param>
        public AmfProfileWrapperS19kp(AmfProfileTypeS19kp profileType, string profileQueryStringName = null)
        {
            // Ready casted intValue assigned from outside.
            ProfileType = profileType;

            // Firmware type filled out, not to let singletons to stray
            // from single firmware type.
            FirmwareType = AmfType.AntminerS19kp;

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
            // Three chains of only 77 chips each, 231 in all, the fewest of these models.
            get { return 3; }
        }

        public override int ChipCount
        {
            get { return 77; }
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
        public AmfProfileTypeS19kp ProfileType
        {
            // The cast is unchecked, so an IntValue with no matching enum member passes through
            // unchanged.
            get { return (AmfProfileTypeS19kp) IntValue; }
            set { IntValue = (int) value; }
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profileList = new List<AmfProfile>();
            // The Disabled entry is built with CreateProfileS19 at zero hash rate and zero power.
            profileList.Add(CreateProfileS19(0, 0,
                new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.Disabled)));
            // Steps are about 5 TH and 130 W each, with a few of 160 W; 80 TH at 2050 W is about
            // 25.6 W per TH.
            profileList.Add(CreateProfileS19(80, 2050
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH80)));
            profileList.Add(CreateProfileS19(85, 2180
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH85)));
            profileList.Add(CreateProfileS19(90, 2310
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH90)));
            profileList.Add(CreateProfileS19(95, 2470
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH95)));
            profileList.Add(CreateProfileS19(100, 2600
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH100)));
            profileList.Add(CreateProfileS19(105, 2730
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH105)));
            profileList.Add(CreateProfileS19(111, 2860
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH111)));
            profileList.Add(CreateProfileS19(116, 2990
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH116)));
            profileList.Add(CreateProfileS19(121, 3120
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH121)));
            profileList.Add(CreateProfileS19(126, 3270
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH126)));
            // The middle of the range stays near 26 W per TH; 131 TH at 3400 W is about 26.0 W per
            // TH.
            profileList.Add(CreateProfileS19(131, 3400
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH131)));
            profileList.Add(CreateProfileS19(136, 3530
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH136)));
            profileList.Add(CreateProfileS19(142, 3660
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH142)));
            profileList.Add(CreateProfileS19(147, 3790
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH147)));
            profileList.Add(CreateProfileS19(152, 3920
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH152)));
            profileList.Add(CreateProfileS19(157, 4080
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH157)));
            profileList.Add(CreateProfileS19(162, 4210
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH162)));
            profileList.Add(CreateProfileS19(167, 4340
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH167)));
            profileList.Add(CreateProfileS19(173, 4470
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH173)));
            profileList.Add(CreateProfileS19(178, 4600
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH178)));
            profileList.Add(CreateProfileS19(183, 4730
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH183)));
            // Top profile: 188 TH at 4860 W is about 25.9 W per TH, so efficiency barely changes
            // across the whole list.
            profileList.Add(CreateProfileS19(188, 4860
                , new AmfProfileWrapperS19kp(AmfProfileTypeS19kp.TH188)));
            return profileList;
        }
    }
}
