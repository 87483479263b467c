/*
 * Supplies the AmfType.AntminerS9 wrapper: a frequency table, two equal-length default frequency
 * and voltage lists, fixed chain and chip counts, and a profile catalogue. Unlike the S21-family
 * wrappers, it fills FreqTable, MiningProfileFreq and MiningProfileVolt, and it sets
 * ListAsicBoostPower instead of ListProfilePower. It builds its catalogue with CreateProfile,
 * which takes a fractional first argument and two further numbers. ProfileType is kept in the
 * inherited IntValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AmfProfileWrapperS9 : AmfProfileWrapper
    {
        public AmfProfileWrapperS9() { FirmwareType = AmfType.AntminerS9; }
        /// <summary>
        /// Takes the shared AmfProfileType enum rather than a model-specific one, and has no
        /// query-string name parameter.
        /// </summary>
        public AmfProfileWrapperS9(AmfProfileType profileType) { ProfileType = profileType; FirmwareType = AmfType.AntminerS9; }


        /// <summary>
        /// Values ascend in steps of 25 up to 400, then in irregular steps of 2 to 7 up to 800,
        /// then in steps of 25 again up to 1175. A new array is built on each read.
        /// </summary>
        public override int[] FreqTable { get { return new int[] { 100, 125, 150, 175, 200, 225, 250, 275, 300, 325, 350, 375, 400, 404, 406, 408, 412, 416, 418, 420, 425, 429, 431, 433, 437, 441, 443, 445, 450, 454, 456, 458, 462, 466, 468, 470, 475, 479, 481, 483, 487, 491, 493, 495, 500, 504, 506, 508, 512, 516, 518, 520, 525, 529, 531, 533, 537, 543, 550, 556, 562, 568, 575, 581, 587, 593, 600, 606, 612, 618, 625, 631, 637, 643, 650, 656, 662, 668, 675, 681, 687, 693, 700, 706, 712, 718, 725, 731, 737, 743, 750, 756, 762, 768, 775, 781, 787, 793, 800, 825, 850, 875, 900, 925, 950, 975, 1000, 1025, 1050, 1075, 1100, 1125, 1150, 1175 }; } }
        /// <summary>
        /// Both default lists hold 19 entries, and each frequency here also appears in FreqTable.
        /// The value 700 is listed twice, at indexes 7 and 8.
        /// </summary>
        public override List<int> MiningProfileFreq { get { var result = new List<int>(); result.Add(475); result.Add(500); result.Add(550); result.Add(600); result.Add(631); result.Add(650); result.Add(675); result.Add(700); result.Add(700); result.Add(725); result.Add(750); result.Add(775); result.Add(800); result.Add(825); result.Add(850); result.Add(875); result.Add(900); result.Add(925); result.Add(950); return result; } }
        /// <summary>
        /// At indexes 7 and 8, where the frequency list repeats 700, the values are 860 and 880.
        /// Index 7 is the only point where this list drops; elsewhere it never decreases.
        /// </summary>
        public override List<int> MiningProfileVolt { get { var result = new List<int>(); result.Add(860); result.Add(860); result.Add(870); result.Add(870); result.Add(880); result.Add(880); result.Add(880); result.Add(860); result.Add(880); result.Add(880); result.Add(890); result.Add(900); result.Add(920); result.Add(920); result.Add(940); result.Add(940); result.Add(940); result.Add(940); result.Add(940); return result; } }
        public override int ChainCount => 3;
        public override int ChipCount => 189;

        public override bool ListAsicBoostPower => true;

        /// <summary>
        /// An unchecked enum cast over the base IntValue.
        /// </summary>
        public AmfProfileType ProfileType { get { return (AmfProfileType)this.IntValue; } set { this.IntValue = (int)value; } }

        public override List<AmfProfile> GetMiningProfileList()
        {
            List<AmfProfile> result = new List<AmfProfile>();
            // After Disabled, each first argument is the enum suffix divided by ten (TH147 gives
            // 14.7). The second and third arguments both rise row by row, and the third stays
            // below the second in every row (2100 against 2410 at TH200).
            result.Add(CreateProfile(0, 0, 0, new AmfProfileWrapperS9(AmfProfileType.Disabled)));
            result.Add(CreateProfile(10.0, 1020, 875,  new AmfProfileWrapperS9(AmfProfileType.TH100)));
            result.Add(CreateProfile(10.5, 1050, 920,  new AmfProfileWrapperS9(AmfProfileType.TH105)));
            result.Add(CreateProfile(11.8, 1175, 1035, new AmfProfileWrapperS9(AmfProfileType.TH118)));
            result.Add(CreateProfile(12.9, 1280, 1100, new AmfProfileWrapperS9(AmfProfileType.TH129)));
            result.Add(CreateProfile(13.5, 1380, 1210, new AmfProfileWrapperS9(AmfProfileType.TH135)));
            result.Add(CreateProfile(14.0, 1420, 1245, new AmfProfileWrapperS9(AmfProfileType.TH140)));    
            result.Add(CreateProfile(14.5, 1470, 1285, new AmfProfileWrapperS9(AmfProfileType.TH145)));
            result.Add(CreateProfile(14.7, 1480, 1290, new AmfProfileWrapperS9(AmfProfileType.TH147)));
            result.Add(CreateProfile(15.0, 1530, 1330, new AmfProfileWrapperS9(AmfProfileType.TH150)));
            result.Add(CreateProfile(15.5, 1600, 1380, new AmfProfileWrapperS9(AmfProfileType.TH155)));
            result.Add(CreateProfile(16.0, 1780, 1465, new AmfProfileWrapperS9(AmfProfileType.TH160)));
            result.Add(CreateProfile(16.5, 1840, 1590, new AmfProfileWrapperS9(AmfProfileType.TH165)));
            result.Add(CreateProfile(17.0, 1960, 1695, new AmfProfileWrapperS9(AmfProfileType.TH170)));
            result.Add(CreateProfile(17.5, 2025, 1745, new AmfProfileWrapperS9(AmfProfileType.TH175)));
            result.Add(CreateProfile(18.0, 2100, 1810, new AmfProfileWrapperS9(AmfProfileType.TH180)));
            result.Add(CreateProfile(18.5, 2220, 1900, new AmfProfileWrapperS9(AmfProfileType.TH185)));
            result.Add(CreateProfile(19.0, 2310, 1985, new AmfProfileWrapperS9(AmfProfileType.TH190)));
            result.Add(CreateProfile(19.5, 2370, 2035, new AmfProfileWrapperS9(AmfProfileType.TH195)));
            result.Add(CreateProfile(20.0, 2410, 2100, new AmfProfileWrapperS9(AmfProfileType.TH200)));         

            return result;
        }

    }
}
