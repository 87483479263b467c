/*
 * Describes one hardware variant's fixed shape and profile menu over AmfProfileWrapper: a set
 * firmware type, three chains of 204 chips, no frequency or voltage tables, and twelve profiles.
 * The selected member is kept in the base's IntValue through ProfileType.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AmfProfileWrapperS19xph : AmfProfileWrapper
    {
        /// <summary>
        /// Sets just FirmwareType; IntValue and ProfileQueryStringName are left alone.
        /// </summary>
        public AmfProfileWrapperS19xph()
        {
            FirmwareType = AmfType.AntminerS19xph;
        }

        public AmfProfileWrapperS19xph(AmfProfileTypeS19xph profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19xph;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// Each of these three reads hands back a new empty collection.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();

        public override int ChainCount => 3;

        public override int ChipCount => 204;

        public override bool ListProfilePower => true;

        public AmfProfileTypeS19xph ProfileType
        {
            // A plain cast of IntValue, so an unlisted int returns as an unnamed enum value.
            get => (AmfProfileTypeS19xph) IntValue;
            set => IntValue = (int) value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profiles = new List<AmfProfile>();

            // Disabled sits first with both CreateProfileS19 arguments zero, and every other row
            // gets its own new wrapper.
            profiles.Add(CreateProfileS19(0, 0, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.Disabled)));
            // Both columns ascend, from 200 with 4200 up to 282 with 6350. The first argument
            // matches the enum name, with steps of 8 at the low end, 12 from 266 to 278, and 4
            // from 278 to 282.
            profiles.Add(CreateProfileS19(200, 4200, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH200)));
            profiles.Add(CreateProfileS19(208, 4400, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH208)));
            profiles.Add(CreateProfileS19(216, 4550, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH216)));
            profiles.Add(CreateProfileS19(225, 4600, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH225)));
            profiles.Add(CreateProfileS19(233, 4850, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH233)));
            profiles.Add(CreateProfileS19(241, 5050, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH241)));
            profiles.Add(CreateProfileS19(249, 5200, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH249)));
            profiles.Add(CreateProfileS19(256, 5345, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH256)));
            profiles.Add(CreateProfileS19(266, 5780, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH266)));
            profiles.Add(CreateProfileS19(278, 6140, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH278)));
            profiles.Add(CreateProfileS19(282, 6350, new AmfProfileWrapperS19xph(AmfProfileTypeS19xph.TH282)));
            return profiles;
        }
    }
}
