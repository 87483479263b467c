using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerL3p
{
    /// <summary>
    /// L3p profiles are driven by frequency and voltage tables rather than by firmware profile
    /// names, so none of these wrappers carries a ProfileQueryStringName.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AmfProfileWrapperL3p : AmfProfileWrapper
    {
        public AmfProfileWrapperL3p()
        {
            FirmwareType = AmfType.AntminerL3p;
        }

        public AmfProfileWrapperL3p(AmfProfileTypeL3p profileType)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerL3p;
        }

        public override bool ListProfilePower
        {
            get
            {
                return true;
            }
        }

        public override bool SupportAsicBoost
        {
            get
            {
                return false;
            }
        }

        public override bool SupportFullReboot
        {
            get
            {
                return false;
            }
        }

        public override bool ChipHashDecimals
        {
            get
            {
                return true;
            }
        }

        public override MetricPrefix HashUnit
        {
            get
            {
                return MetricPrefix.Mega;
            }
        }

        /// <summary>
        /// A new array is built on every read, so callers may modify the result without affecting
        /// other readers.
        /// </summary>
        public override int[] FreqTable
        {
            get
            {
                return new int[] { 100, 106, 112, 118, 125, 131, 137, 142, 148, 154, 160, 166, 172, 178, 184, 190, 196, 200, 206, 212, 217, 223, 229, 235, 242, 248, 254, 260, 267, 273, 279, 285, 294, 300, 306, 312, 319, 325, 331, 338, 344, 350, 353, 356, 359, 362, 366, 369, 375, 378, 381, 384, 387, 391, 394, 397, 400, 406, 412, 419, 425, 431, 437, 438, 444, 450, 456, 462, 469, 475, 481, 487, 494, 500, 506, 512, 519, 525, 531, 537, 544, 550, 556, 562, 569, 575, 581, 587, 588, 594, 600, 606, 612, 619, 625, 631, 637, 638, 644, 650 };
            }
        }
        /// <summary>
        /// The MiningProfileFreq and MiningProfileVolt lists hold eight entries each, matched by
        /// index, one per non-disabled profile in GetMiningProfileList. Adding a profile means
        /// extending both lists in step.
        /// </summary>
        public override List<int> MiningProfileFreq
        {
            get
            {
                List<int> miningProfileFreq = new List<int>();

                miningProfileFreq.Add(384);
                miningProfileFreq.Add(384);
                miningProfileFreq.Add(412);
                miningProfileFreq.Add(462);
                miningProfileFreq.Add(475);
                miningProfileFreq.Add(531);
                miningProfileFreq.Add(550);
                miningProfileFreq.Add(550);
                
                return miningProfileFreq;
            }
        }
        public override List<int> MiningProfileVolt
        {
            get
            {
                List<int> miningProfileVolt = new List<int>();
                miningProfileVolt.Add(2);
                miningProfileVolt.Add(8);
                miningProfileVolt.Add(10);
                miningProfileVolt.Add(12);
                miningProfileVolt.Add(14);
                miningProfileVolt.Add(18);
                miningProfileVolt.Add(22);
                miningProfileVolt.Add(22);
                return miningProfileVolt;
            }
        }

        public override int ChainCount { get { return 4; } }

        public override int ChipCount { get { return 288; } }

        /// <summary>
        /// Casts IntValue directly, so a stored value outside the enum, such as Unknown, yields an
        /// undefined enum value instead of an error.
        /// </summary>
        public AmfProfileTypeL3p ProfileType
        {
            get
            {
                return (AmfProfileTypeL3p)IntValue;
            }
            set
            {
                IntValue = (int)value;
            }
        }

        /// <summary>
        /// Only boost-off power is given because this model reports SupportAsicBoost as false.
        /// Entries go in ascending hashrate, which GetHighestProfileQueryStringName depends on.
        /// </summary>
        public override List<AmfProfile> GetMiningProfileList()
        {
            List<AmfProfile> profileList = new List<AmfProfile>();
            profileList.Add(CreateProfile(0, 0, 0, new AmfProfileWrapperL3p(AmfProfileTypeL3p.Disabled)));

            profileList.Add(CreateProfile(500, 620, 0, new AmfProfileWrapperL3p(AmfProfileTypeL3p.MH500)));
            profileList.Add(CreateProfile(505, 720, 0, new AmfProfileWrapperL3p(AmfProfileTypeL3p.MH505))); 
            profileList.Add(CreateProfile(540, 795, 0, new AmfProfileWrapperL3p(AmfProfileTypeL3p.MH540)));
            profileList.Add(CreateProfile(605, 915, 0, new AmfProfileWrapperL3p(AmfProfileTypeL3p.MH605)));
            profileList.Add(CreateProfile(625, 970, 0, new AmfProfileWrapperL3p(AmfProfileTypeL3p.MH625)));
            profileList.Add(CreateProfile(645, 1140, 0, new AmfProfileWrapperL3p(AmfProfileTypeL3p.MH645)));
            profileList.Add(CreateProfile(690, 1270, 0, new AmfProfileWrapperL3p(AmfProfileTypeL3p.MH690)));
            profileList.Add(CreateProfile(715, 1285, 0, new AmfProfileWrapperL3p(AmfProfileTypeL3p.MH715)));
            return profileList;
        }
    }
}
