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
    public class AmfProfileWrapperS19jpp : AmfProfileWrapper
    {
        /// <summary>
        ///     Default public constructor, because protocol buffer serializer dialect
        ///     whines about constructors that has arguments. Firmware type and the
        ///     intValue has be initialized as model specialized workaround.
        /// </summary>
        public AmfProfileWrapperS19jpp()
        {
            // Only the firmware type is set; IntValue stays at its default until it is assigned.
            FirmwareType = AmfType.AntminerS19jpp;
        }

        /// <summary>
        ///     Overloaded public constructor with additionally initializable
        ///     properties, this way the child class instances may be initialized
        ///     with basic data in the vein of singletons opposed to contexts.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="profileQueryStringName">Name of the profile query string.</param>
        public AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp profileType, string profileQueryStringName = null)
        {
            // Ready casted intValue assigned from outside.
            ProfileType = profileType;

            // Firmware type filled out, not to let singletons to stray
            // from single firmware type.
            FirmwareType = AmfType.AntminerS19jpp;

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
            // Three chains of 120 chips each, 360 chips in all.
            get { return 3; }
        }

        public override int ChipCount
        {
            get { return 120; }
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
        public AmfProfileTypeS19jpp ProfileType
        {
            // The cast is unchecked, so an IntValue with no matching enum member passes through
            // unchanged.
            get { return (AmfProfileTypeS19jpp) IntValue; }
            set { IntValue = (int) value; }
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profileList = new List<AmfProfile>();
            // Here Disabled is built with CreateProfileS19 at zero hash rate and zero power, not
            // with CreateProfile as in the S19j, S19jp, S19jpa and S19jplus lists.
            profileList.Add(CreateProfileS19(0, 0,
                new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.Disabled)));
            // 80 TH at 1900 W is about 23.8 W per TH. Power rises by 150 W per step up to 2950 W,
            // then by 300 W per step.
            profileList.Add(CreateProfileS19(80, 1900
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH80)));
            profileList.Add(CreateProfileS19(85, 2050
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH85)));
            profileList.Add(CreateProfileS19(87, 2200
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH87)));
            profileList.Add(CreateProfileS19(89, 2350
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH89)));
            profileList.Add(CreateProfileS19(94, 2500
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH94)));
            // The gap from 94 to 103 TH (9 TH) costs only 150 W, the same power step as the 2 TH
            // gaps below it.
            profileList.Add(CreateProfileS19(103, 2650
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH103)));
            profileList.Add(CreateProfileS19(108, 2800
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH108)));
            profileList.Add(CreateProfileS19(112, 2950
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH112)));
            profileList.Add(CreateProfileS19(116, 3200
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH116)));
            profileList.Add(CreateProfileS19(122, 3500
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH122)));
            profileList.Add(CreateProfileS19(126, 3800
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH126)));
            profileList.Add(CreateProfileS19(131, 4100
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH131)));
            profileList.Add(CreateProfileS19(135, 4400
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH135)));
            profileList.Add(CreateProfileS19(140, 4700
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH140)));
            profileList.Add(CreateProfileS19(145, 5000
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH145)));
            profileList.Add(CreateProfileS19(149, 5300
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH149)));
            profileList.Add(CreateProfileS19(154, 5600
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH154)));
            // Top profile: 159 TH at 5900 W is about 37.1 W per TH.
            profileList.Add(CreateProfileS19(159, 5900
                , new AmfProfileWrapperS19jpp(AmfProfileTypeS19jpp.TH159)));
            return profileList;
        }
    }
}
