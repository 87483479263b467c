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
    [ProtoBuf.ProtoContract()]
    [Serializable]
    public class AmfProfileWrapperS19p : AmfProfileWrapper
    {
        /// <summary>
        ///     Default public constructor, because protocol buffer serializer dialect
        ///     whines about constructors that has arguments. Firmware type and the
        ///     intValue has be initialized as model specialized workaround.
        /// </summary>
        public AmfProfileWrapperS19p()
        {
            // Only the firmware type is set; IntValue stays at its default until it is assigned.
            FirmwareType = AmfType.AntminerS19p;
        }

        /// <summary>
        ///     Overloaded public constructor with additionally initializable
        ///     properties, this way the child class instances may be initialized
        ///     with basic data in the vein of singletons opposed to contexts.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="profileQueryStringName">Name of the profile query string.</param>
        public AmfProfileWrapperS19p(AmfProfileTypeS19p profileType, string profileQueryStringName = null)
        {
            // Ready casted intValue assigned from outside.
            ProfileType = profileType;

            // Firmware type filled out, not to let singletons to stray
            // from single firmware type.
            FirmwareType = AmfType.AntminerS19p;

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
            // Three chains of 114 chips each, 342 chips in all.
            get { return 3; }
        }

        public override int ChipCount
        {
            get { return 114; }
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
        public AmfProfileTypeS19p ProfileType
        {
            // The cast is unchecked, so an IntValue with no matching enum member passes through
            // unchanged.
            get { return (AmfProfileTypeS19p) IntValue; }
            set { IntValue = (int) value; }
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profileList = new List<AmfProfile>();
            // The Disabled entry is built with CreateProfileS19 at zero hash rate and zero power.
            profileList.Add(CreateProfileS19(0, 0,
                new AmfProfileWrapperS19p(AmfProfileTypeS19p.Disabled)));
            // Steps are 5 or 6 TH with power rising 150 or 180 W; 57 TH at 1680 W is about 29.5 W
            // per TH.
            profileList.Add(CreateProfileS19(57, 1680
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH57)));
            profileList.Add(CreateProfileS19(62, 1830
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH62)));
            profileList.Add(CreateProfileS19(67, 2010
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH67)));
            profileList.Add(CreateProfileS19(73, 2160
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH73)));
            profileList.Add(CreateProfileS19(78, 2310
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH78)));
            profileList.Add(CreateProfileS19(83, 2490
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH83)));
            profileList.Add(CreateProfileS19(89, 2640
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH89)));
            profileList.Add(CreateProfileS19(94, 2790
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH94)));
            profileList.Add(CreateProfileS19(99, 2970
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH99)));
            profileList.Add(CreateProfileS19(105, 3120
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH105)));
            profileList.Add(CreateProfileS19(110, 3270
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH110)));
            // Near the middle: 115 TH at 3450 W is exactly 30 W per TH.
            profileList.Add(CreateProfileS19(115, 3450
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH115)));
            profileList.Add(CreateProfileS19(121, 3600
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH121)));
            profileList.Add(CreateProfileS19(126, 3750
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH126)));
            profileList.Add(CreateProfileS19(131, 3930
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH131)));
            profileList.Add(CreateProfileS19(136, 4080
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH136)));
            profileList.Add(CreateProfileS19(142, 4230
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH142)));
            profileList.Add(CreateProfileS19(147, 4410
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH147)));
            profileList.Add(CreateProfileS19(152, 4560
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH152)));
            profileList.Add(CreateProfileS19(158, 4710
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH158)));
            profileList.Add(CreateProfileS19(163, 4890
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH163)));
            profileList.Add(CreateProfileS19(168, 5040
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH168)));
            profileList.Add(CreateProfileS19(174, 5190
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH174)));
            profileList.Add(CreateProfileS19(179, 5370
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH179)));
            // Top profile: 184 TH at 5520 W is exactly 30 W per TH, so the whole list holds close
            // to that ratio.
            profileList.Add(CreateProfileS19(184, 5520
                , new AmfProfileWrapperS19p(AmfProfileTypeS19p.TH184)));
            return profileList;
        }
    }
}
