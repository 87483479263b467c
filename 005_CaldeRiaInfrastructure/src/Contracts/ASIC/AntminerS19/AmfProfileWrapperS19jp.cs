using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Foundation.Bitmain;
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
    public class AmfProfileWrapperS19jp : AmfProfileWrapper
    {
        /// <summary>
        ///     Default public constructor, because protocol buffer serializer dialect
        ///     whines about constructors that has arguments. Firmware type and the
        ///     intValue has be initialized as model specialized workaround.
        /// </summary>
        public AmfProfileWrapperS19jp()
        {
            // Only the firmware type is set; IntValue stays at its default until a deserializer or
            // caller assigns it.
            FirmwareType = AmfType.AntminerS19jp;
        }

        /// <summary>
        ///     Overloaded public constructor with additionally initializable
        ///     properties, this way the child class instances may be initialized
        ///     with basic data in the vein of singletons opposed to contexts.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="profileQueryStringName">Name of the profile query string.</param>
        public AmfProfileWrapperS19jp(AmfProfileTypeS19jp profileType, string profileQueryStringName = null)
        {
            // Ready casted intValue assigned from outside.
            ProfileType = profileType;

            // Firmware type filled out, not to let singletons to stray
            // from single firmware type.
            FirmwareType = AmfType.AntminerS19jp;

            // A null query string name is accepted and stored as is.
            ProfileQueryStringName = profileQueryStringName;
        }

        public override int[] FreqTable
        {
            // Empty because profiles are chosen by hash rate and power; each read returns a new
            // empty array, so changes made by a caller are not kept.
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
            // Three chains of 126 chips each, 378 chips in all.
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
        public AmfProfileTypeS19jp ProfileType
        {
            // The cast is unchecked, so an IntValue with no matching enum member passes through
            // unchanged.
            get { return (AmfProfileTypeS19jp) IntValue; }
            set { IntValue = (int) value; }
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profileList = new List<AmfProfile>();
            // The Disabled entry is always first and has zero hash rate and power.
            profileList.Add(CreateProfile(0, 0, 0,
                new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.Disabled), null));
            // Entries run in ascending hash rate; 65 TH at 1740 W is about 26.8 W per TH.
            profileList.Add(CreateProfileS19(65, 1740
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH65)));
            profileList.Add(CreateProfileS19(70, 1800
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH70)));
            profileList.Add(CreateProfileS19(76, 1850
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH76)));
            profileList.Add(CreateProfileS19(80, 2000
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH80)));
            profileList.Add(CreateProfileS19(83, 2150
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH83)));
            profileList.Add(CreateProfileS19(87, 2300
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH87)));
            profileList.Add(CreateProfileS19(92, 2500
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH92)));
            profileList.Add(CreateProfileS19(96, 2700
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH96)));
            profileList.Add(CreateProfileS19(100, 2970
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH100)));
            profileList.Add(CreateProfileS19(104, 3080
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH104)));
            profileList.Add(CreateProfileS19(110, 3320
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH110)));
            profileList.Add(CreateProfileS19(115, 3580
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH115)));
            profileList.Add(CreateProfileS19(120, 3670
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH120)));
            profileList.Add(CreateProfileS19(125, 3850
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH125)));
            profileList.Add(CreateProfileS19(130, 4110
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH130)));
            profileList.Add(CreateProfileS19(135, 4620
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH135)));
            profileList.Add(CreateProfileS19(140, 4880
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH140)));
            // 141 TH sits only 1 TH above the 140 TH entry but draws 160 W more; the enum member
            // name carries the same number.
            profileList.Add(CreateProfileS19(141, 5040
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH141)));
            profileList.Add(CreateProfileS19(151, 5400
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH151)));
            profileList.Add(CreateProfileS19(160, 5760
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH160)));
            // From here the steps grow by about 360 W for each 9 to 10 TH; 170 TH at 6084 W is
            // about 35.8 W per TH.
            profileList.Add(CreateProfileS19(170, 6084
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH170)));
            profileList.Add(CreateProfileS19(180, 6444
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH180)));
            profileList.Add(CreateProfileS19(189, 6804
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH189)));
            // Highest target: 199 TH at 7164 W, which is 36 W per TH.
            profileList.Add(CreateProfileS19(199, 7164
                , new AmfProfileWrapperS19jp(AmfProfileTypeS19jp.TH199)));
            return profileList;
        }
    }
}
