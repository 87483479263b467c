/*
 * Describes one firmware profile for a nine-chain ASIC model and supplies that model's fixed
 * tuning tables. Both constructors set FirmwareType, so every instance reports the same firmware,
 * including one a serializer builds through the parameterless constructor. The selected profile is
 * kept in the base class's IntValue and is exposed as the typed ProfileType. GetMiningProfileList
 * builds the selectable profiles, each wrapping a fresh instance of this class. MiningProfileFreq
 * and MiningProfileVolt give per-profile values that line up by index.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerT9p
{
    [DataContract]
    [ProtoContract]
    [Serializable]
    public class AmfProfileWrapperT9p : AmfProfileWrapper
    {
        /// <summary>
        /// Used by serializers and by callers that set ProfileType later; ProfileType reads
        /// whatever IntValue already holds.
        /// </summary>
        public AmfProfileWrapperT9p()
        {
            FirmwareType = AmfType.AntminerT9p;
        }

        public AmfProfileWrapperT9p(AmfProfileTypeT9p profileType)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerT9p;
        }

        public override int[] FreqTable
        {
            get
            {
                // A new array is returned on each get, so a caller that edits it changes only its
                // own copy. Values rise strictly from 100 to 1175: steps of 25 up to 400, small
                // uneven steps between 400 and 800, then steps of 25 again.
                return new[]
                {
                    100, 125, 150, 175, 200, 225, 250, 275, 300, 325, 350, 375, 400, 404, 406, 408, 412, 416, 418, 420,
                    425, 429, 431, 433, 437, 441, 443, 445, 450, 454, 456, 458, 462, 466, 468, 470, 475, 479, 481, 483,
                    487, 491, 493, 495, 500, 504, 506, 508, 512, 516, 518, 520, 525, 529, 531, 533, 537, 543, 550, 556,
                    562, 568, 575, 581, 587, 593, 600, 606, 612, 618, 625, 631, 637, 643, 650, 656, 662, 668, 675, 681,
                    687, 693, 700, 706, 712, 718, 725, 731, 737, 743, 750, 756, 762, 768, 775, 781, 787, 793, 800, 825,
                    850, 875, 900, 925, 950, 975, 1000, 1025, 1050, 1075, 1100, 1125, 1150, 1175
                };
            }
        }


        /// <summary>
        /// Sixteen entries, index-aligned with MiningProfileVolt. The trailing comments pair each
        /// index with the hashrate figure of the matching GetMiningProfileList entry, which sits
        /// one position later because Disabled comes first. Example: index 0 gives 450 here and 800
        /// in MiningProfileVolt, matching the 8.30 profile.
        /// </summary>
        public override List<int> MiningProfileFreq
        {
            get
            {
                var list = new List<int>();
                list.Add(450);  // 8.3 0
                list.Add(475);  // 8.7 1
                list.Add(500);  // 9.2 2
                list.Add(525);  // 9.7 3
                list.Add(550);  // 10.1 4
                list.Add(575);  // 10.7 5
                list.Add(600);  // 11 6
                list.Add(625);  // 11.5 7
                list.Add(650);  // 12 8
                list.Add(675);  // 12.5 9
                list.Add(700);  // 13 10
                list.Add(725);  // 13.4 11
                list.Add(750);  // 13.8 12
                list.Add(775);  // 14.3 13
                list.Add(800);  // 14.7 14
                list.Add(825);  // 15.2 15
                return list;
            }
        }

        /// <summary>
        /// Built fresh on each get. Values never decrease along the index, and keeping exactly
        /// sixteen entries keeps them aligned with MiningProfileFreq.
        /// </summary>
        public override List<int> MiningProfileVolt
        {
            get
            {
                var list = new List<int>();
                list.Add(800);  // 8.3 0
                list.Add(800);  // 8.7 1
                list.Add(800);  // 9.2 2
                list.Add(800);  // 9.7 3
                list.Add(810);  // 10.1 4
                list.Add(810);  // 10.7 5
                list.Add(820);  // 11 6
                list.Add(820);  // 11.5 7
                list.Add(830);  // 12 8
                list.Add(830);  // 12.5 9
                list.Add(840);  // 13 10
                list.Add(840);  // 13.4 11
                list.Add(850);  // 13.8 12
                list.Add(860);  // 14.3 13
                list.Add(860);  // 14.7 14
                list.Add(860);  // 15.2 15
                return list;
            }
        }

        public override int ChainCount
        {
            get { return 9; }
        }

        public override int ChipCount
        {
            // Written as 9 * 18 to match the nine chains ChainCount reports, giving 162 chips.
            get { return 9 * 18; }
        }
        public override bool ListAsicBoostPower
        {
            get { return true; }
        }

        /// <summary>
        /// Stored as the inherited IntValue, so the enum round-trips through whatever serializes
        /// IntValue. An int that names no enum member comes back as that raw value cast to the
        /// enum.
        /// </summary>
        public AmfProfileTypeT9p ProfileType
        {
            get { return (AmfProfileTypeT9p)IntValue; }
            set { IntValue = (int)value; }
        }

        /// <summary>
        /// Builds a new list of seventeen profiles on every call: Disabled with all zeros first,
        /// then the sixteen hashrate steps in ascending order. Each entry wraps its own new
        /// AmfProfileWrapperT9p, so changing one profile's wrapper leaves the others untouched.
        /// </summary>
        public override List<AmfProfile> GetMiningProfileList()
        {
            var list = new List<AmfProfile>();
            list.Add(CreateProfile(0, 0, 0, new AmfProfileWrapperT9p(AmfProfileTypeT9p.Disabled)));
            list.Add(CreateProfile(8.30, 927, 810, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH83)));
            list.Add(CreateProfile(8.70, 972, 855, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH87)));
            list.Add(CreateProfile(9.20, 1025, 900, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH92)));
            list.Add(CreateProfile(9.70, 1080, 955, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH97)));
            list.Add(CreateProfile(10.10, 1170, 1025, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH101)));
            list.Add(CreateProfile(10.70, 1225, 1070, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH107)));
            list.Add(CreateProfile(11.00, 1310, 1160, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH110)));
            list.Add(CreateProfile(11.50, 1370, 1200, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH115)));
            list.Add(CreateProfile(12.00, 1470, 1300, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH120)));
            list.Add(CreateProfile(12.50, 1520, 1330, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH125)));   
            list.Add(CreateProfile(13.00, 1620, 1430, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH130)));
            list.Add(CreateProfile(13.40, 1680, 1485, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH134)));
            list.Add(CreateProfile(13.80, 1800, 1580, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH138)));
            list.Add(CreateProfile(14.30, 1910, 1680, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH143)));
            list.Add(CreateProfile(14.70, 1970, 1730, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH147)));
            list.Add(CreateProfile(15.20, 2040, 1790, new AmfProfileWrapperT9p(AmfProfileTypeT9p.TH152)));

            return list;
        }
    }
}
