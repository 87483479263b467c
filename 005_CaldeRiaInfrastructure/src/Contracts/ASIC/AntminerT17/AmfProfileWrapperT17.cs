/*
 * Supplies the AmfType.AntminerT17 wrapper with three chains, 90 chips, and a catalogue built
 * through CreateProfile. Every tuned catalogue wrapper carries a query-string name, and some
 * entries pass an extra fifth argument. The frequency and voltage collections are empty, and
 * ProfileType is stored in the inherited IntValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerT17
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AmfProfileWrapperT17 : AmfProfileWrapper
    {
        public AmfProfileWrapperT17() { FirmwareType = AmfType.AntminerT17; }
        /// <summary>
        /// profileQueryStringName defaults to null, as in the Disabled entry, which passes none.
        /// </summary>
        public AmfProfileWrapperT17(AmfProfileTypeT17 profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerT17;
            ProfileQueryStringName = profileQueryStringName;
        }


        public override int[] FreqTable { get { return new int[] { }; } }
        public override List<int> MiningProfileFreq { get { return new List<int>(); } }
        public override List<int> MiningProfileVolt { get { return new List<int>(); } }
        public override int ChainCount => 3;
        public override int ChipCount => 90;
        public override bool ListProfilePower => true;

        /// <summary>
        /// An unchecked cast over the base IntValue.
        /// </summary>
        public AmfProfileTypeT17 ProfileType { get { return (AmfProfileTypeT17)this.IntValue; } set { this.IntValue = (int)value; } }

        public override List<AmfProfile> GetMiningProfileList()
        {
            List<AmfProfile> result = new List<AmfProfile>();
            // Disabled gets zeros and no query-string name.
            result.Add(CreateProfile(0, 0, 0, new AmfProfileWrapperT17(AmfProfileTypeT17.Disabled)));
            // Every non-Disabled row passes 0 as the second argument. The first argument is the
            // suffix divided by ten (TH360 gives 36), and the query-string name is Tuning followed
            // by that suffix.
            result.Add(CreateProfile(36, 0, 1570, new AmfProfileWrapperT17(AmfProfileTypeT17.TH360, "Tuning360")));
            result.Add(CreateProfile(38, 0, 1760, new AmfProfileWrapperT17(AmfProfileTypeT17.TH380, "Tuning380")));
            // In this catalogue, only TH400 and TH500 pass the extra RestoreSettings argument.
            result.Add(CreateProfile(40, 0, 1850, new AmfProfileWrapperT17(AmfProfileTypeT17.TH400,"Tuning400"), "RestoreSettings"));
            result.Add(CreateProfile(42, 0, 2050, new AmfProfileWrapperT17(AmfProfileTypeT17.TH420, "Tuning420")));
            result.Add(CreateProfile(45, 0, 2350, new AmfProfileWrapperT17(AmfProfileTypeT17.TH450, "Tuning450")));
            result.Add(CreateProfile(48, 0, 2530, new AmfProfileWrapperT17(AmfProfileTypeT17.TH480, "Tuning480")));      
            result.Add(CreateProfile(50, 0, 2615, new AmfProfileWrapperT17(AmfProfileTypeT17.TH500, "Tuning500"), "RestoreSettings"));
            result.Add(CreateProfile(51, 0, 2720, new AmfProfileWrapperT17(AmfProfileTypeT17.TH510, "Tuning510")));
            result.Add(CreateProfile(52, 0, 2830, new AmfProfileWrapperT17(AmfProfileTypeT17.TH520, "Tuning520")));
            // The third argument climbs from 1570 to 2910 at this last row.
            result.Add(CreateProfile(54, 0, 2910, new AmfProfileWrapperT17(AmfProfileTypeT17.TH540, "Tuning540")));

            return result;
        }
    }
}
