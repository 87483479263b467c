/*
 * Defines the AmfType.AntminerS9Dual wrapper. It reuses the S9 frequency table and default
 * frequency and voltage lists but doubles the hardware counts: six chains and 378 chips, against
 * the S9's 3 and 189. It also sets NumberOfCores to 114. Unlike the other wrappers here, it does
 * not override GetMiningProfileList, so the base implementation applies.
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
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public class AmfProfileWrapperS9Dual : AmfProfileWrapper
    {
        public AmfProfileWrapperS9Dual() { FirmwareType = AmfType.AntminerS9Dual; }
        public AmfProfileWrapperS9Dual(AmfProfileTypeS9Dual profileType) { ProfileType = profileType; FirmwareType = AmfType.AntminerS9Dual; }


        /// <summary>
        /// These values are identical to the S9 values, but each class holds its own copy, so a
        /// change to one list is not picked up by the other.
        /// </summary>
        public override int[] FreqTable { get { return new int[] { 100, 125, 150, 175, 200, 225, 250, 275, 300, 325, 350, 375, 400, 404, 406, 408, 412, 416, 418, 420, 425, 429, 431, 433, 437, 441, 443, 445, 450, 454, 456, 458, 462, 466, 468, 470, 475, 479, 481, 483, 487, 491, 493, 495, 500, 504, 506, 508, 512, 516, 518, 520, 525, 529, 531, 533, 537, 543, 550, 556, 562, 568, 575, 581, 587, 593, 600, 606, 612, 618, 625, 631, 637, 643, 650, 656, 662, 668, 675, 681, 687, 693, 700, 706, 712, 718, 725, 731, 737, 743, 750, 756, 762, 768, 775, 781, 787, 793, 800, 825, 850, 875, 900, 925, 950, 975, 1000, 1025, 1050, 1075, 1100, 1125, 1150, 1175 }; } }
        public override List<int> MiningProfileFreq { get { var result = new List<int>(); result.Add(475); result.Add(500); result.Add(550); result.Add(600); result.Add(631); result.Add(650); result.Add(675); result.Add(700); result.Add(700); result.Add(725); result.Add(750); result.Add(775); result.Add(800); result.Add(825); result.Add(850); result.Add(875); result.Add(900); result.Add(925); result.Add(950); return result; } }
        public override List<int> MiningProfileVolt { get { var result = new List<int>(); result.Add(860); result.Add(860); result.Add(870); result.Add(870); result.Add(880); result.Add(880); result.Add(880); result.Add(860); result.Add(880); result.Add(880); result.Add(890); result.Add(900); result.Add(920); result.Add(920); result.Add(940); result.Add(940); result.Add(940); result.Add(940); result.Add(940); return result; } }
        public override int ChainCount => 6;
        public override int ChipCount => 378;
        public override int NumberOfCores => 114;

        /// <summary>
        /// Stored in the base IntValue through an unchecked cast.
        /// </summary>
        public AmfProfileTypeS9Dual ProfileType { get { return (AmfProfileTypeS9Dual)this.IntValue; } set { this.IntValue = (int)value; } }
    }
}
