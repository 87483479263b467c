/*
 * Holds the profile catalog and fixed shape for one hardware variant: three chains of 180 chips, a
 * set firmware type, no frequency or voltage tables, and 18 profiles. A wrapper's selected profile
 * is the base's IntValue seen through the ProfileType enum. GetMiningProfileList returns a new
 * list whose entries each carry a new wrapper for their own enum member, with no query string
 * name.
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
    public class AmfProfileWrapperS19pph : AmfProfileWrapper
    {
        /// <summary>
        /// Only FirmwareType is assigned, so IntValue and ProfileQueryStringName stay as the base
        /// sets them.
        /// </summary>
        public AmfProfileWrapperS19pph()
        {
            FirmwareType = AmfType.AntminerS19pph;
        }

        public AmfProfileWrapperS19pph(AmfProfileTypeS19pph profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19pph;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// A new empty array on every read; an empty table is what this variant reports.
        /// </summary>
        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();

        public override int ChainCount => 3;

        public override int ChipCount => 180;

        public override bool ListProfilePower => true;

        public AmfProfileTypeS19pph ProfileType
        {
            // There is no range check: any int in IntValue casts to AmfProfileTypeS19pph, whether
            // named or not.
            get => (AmfProfileTypeS19pph) IntValue;
            set => IntValue = (int) value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profiles = new List<AmfProfile>();

            // Disabled is the first entry, built through CreateProfileS19 with zeros.
            profiles.Add(CreateProfileS19(0, 0, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.Disabled)));
            // The first argument equals the enum name's number and climbs by 4 to 6 per row. The
            // second climbs unevenly: only 15 from 2965 to 2980, but 370 from 2980 to 3350.
            profiles.Add(CreateProfileS19(126, 2965, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH126)));
            profiles.Add(CreateProfileS19(132, 2980, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH132)));
            profiles.Add(CreateProfileS19(137, 3350, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH137)));
            profiles.Add(CreateProfileS19(143, 3560, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH143)));
            profiles.Add(CreateProfileS19(147, 3750, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH147)));
            profiles.Add(CreateProfileS19(153, 3890, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH153)));
            profiles.Add(CreateProfileS19(158, 4085, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH158)));
            profiles.Add(CreateProfileS19(164, 4320, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH164)));
            profiles.Add(CreateProfileS19(170, 4500, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH170)));
            profiles.Add(CreateProfileS19(175, 4650, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH175)));
            profiles.Add(CreateProfileS19(181, 4980, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH181)));
            profiles.Add(CreateProfileS19(186, 5160, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH186)));
            profiles.Add(CreateProfileS19(192, 5350, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH192)));
            profiles.Add(CreateProfileS19(197, 5580, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH197)));
            profiles.Add(CreateProfileS19(203, 5870, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH203)));
            profiles.Add(CreateProfileS19(208, 6190, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH208)));
            profiles.Add(CreateProfileS19(213, 6500, new AmfProfileWrapperS19pph(AmfProfileTypeS19pph.TH213)));
            return profiles;
        }
        
    }
}
