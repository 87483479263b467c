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
    public class AmfProfileWrapperS19jplus : AmfProfileWrapper
    {
        /// <summary>
        ///     Default public constructor, because protocol buffer serializer dialect
        ///     whines about constructors that has arguments. Firmware type and the
        ///     intValue has be initialized as model specialized workaround.
        /// </summary>
        public AmfProfileWrapperS19jplus()
        {
            // Only the firmware type is set; IntValue stays at its default until it is assigned.
            FirmwareType = AmfType.AntminerS19jplus;
        }

        /// <summary>
        ///     Overloaded public constructor with additionally initializable
        ///     properties, this way the child class instances may be initialized
        ///     with basic data in the vein of singletons opposed to contexts.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="profileQueryStringName">Name of the profile query string.</param>
        public AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus profileType, string profileQueryStringName = null)
        {
            // Ready casted intValue assigned from outside.
            ProfileType = profileType;

            // Firmware type filled out, not to let singletons to stray
            // from single firmware type.
            FirmwareType = AmfType.AntminerS19jplus;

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
            // Three chains of 108 chips each, the same layout as S19j.
            get { return 3; }
        }

        public override int ChipCount
        {
            get { return 108; }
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
        public AmfProfileTypeS19jplus ProfileType
        {
            // The cast is unchecked, so an IntValue with no matching enum member passes through
            // unchanged.
            get { return (AmfProfileTypeS19jplus) IntValue; }
            set { IntValue = (int) value; }
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profileList = new List<AmfProfile>();
            // The Disabled entry comes first with all values zero.
            profileList.Add(CreateProfile(0, 0, 0,
                new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.Disabled), null));
            // 74 TH at 2340 W is about 31.6 W per TH; the list is in the order it will be shown.
            profileList.Add(CreateProfileS19(74, 2340
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH74)));
            profileList.Add(CreateProfileS19(78, 2520
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH78)));
            profileList.Add(CreateProfileS19(82, 2674
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH82)));
            profileList.Add(CreateProfileS19(86, 2800
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH86)));
            profileList.Add(CreateProfileS19(90, 3043
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH90)));
            profileList.Add(CreateProfileS19(94, 3200
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH94)));
            profileList.Add(CreateProfileS19(99, 3375
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH99)));
            profileList.Add(CreateProfileS19(103, 3609
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH103)));
            profileList.Add(CreateProfileS19(107, 3855
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH107)));
            profileList.Add(CreateProfileS19(111, 4050
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH111)));
            profileList.Add(CreateProfileS19(115, 4300
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH115)));
            profileList.Add(CreateProfileS19(119, 4550
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH119)));
            // The hash rate jumps from 119 to 154 and 158, then falls back to 132, while power
            // keeps rising by 250 to 400 W per step. The list order follows power, not hash rate,
            // so anything that assumes ascending hash rate will not hold here.
            profileList.Add(CreateProfileS19(154, 4800
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH154)));
            profileList.Add(CreateProfileS19(158, 5100
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH158)));
            profileList.Add(CreateProfileS19(132, 5450
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH132)));
            profileList.Add(CreateProfileS19(136, 5800
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH136)));
            profileList.Add(CreateProfileS19(140, 6200
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH140)));
            profileList.Add(CreateProfileS19(144, 6600
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH144)));
            // Last entry: 148 TH at 7000 W.
            profileList.Add(CreateProfileS19(148, 7000
                , new AmfProfileWrapperS19jplus(AmfProfileTypeS19jplus.TH148)));
            return profileList;
        }
    }
}
