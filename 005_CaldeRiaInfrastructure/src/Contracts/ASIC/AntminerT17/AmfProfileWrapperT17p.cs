/*
 * Describes the AmfType.AntminerT17p wrapper, which follows the T17 layout but has ChipCount 132
 * instead of 90 and fourteen tuned profiles plus Disabled. GetMiningProfileList creates a new
 * wrapper for every entry, and each tuned entry names a Tuning query string. The frequency and
 * voltage collections are empty, and ProfileType is stored in the inherited IntValue.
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
    public class AmfProfileWrapperT17p : AmfProfileWrapper
    {
        public AmfProfileWrapperT17p() { FirmwareType = AmfType.AntminerT17p; }
        /// <summary>
        /// Sets ProfileType, then FirmwareType, then the query-string name, which stays null if
        /// omitted.
        /// </summary>
        public AmfProfileWrapperT17p(AmfProfileTypeT17p profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerT17p;
            ProfileQueryStringName = profileQueryStringName;
        }


        /// <summary>
        /// New empty collections are returned on every read.
        /// </summary>
        public override int[] FreqTable { get { return new int[] { }; } }
        public override List<int> MiningProfileFreq { get { return new List<int>(); } }
        public override List<int> MiningProfileVolt { get { return new List<int>(); } }
        public override int ChainCount => 3;
        public override int ChipCount => 132;
        public override bool ListProfilePower => true;

        /// <summary>
        /// The cast does not check that IntValue names a defined AmfProfileTypeT17p member.
        /// </summary>
        public AmfProfileTypeT17p ProfileType { get { return (AmfProfileTypeT17p)this.IntValue; } set { this.IntValue = (int)value; } }

        public override List<AmfProfile> GetMiningProfileList()
        {
            List<AmfProfile> result = new List<AmfProfile>();
            result.Add(CreateProfile(0, 0, 0, new AmfProfileWrapperT17p(AmfProfileTypeT17p.Disabled)));
            // The first argument is the suffix divided by ten (TH350 gives 35), the second is 0
            // throughout, and the third rises from 1150 to 3850.
            result.Add(CreateProfile(35, 0, 1150, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH350,"Tuning350")));
            // Five rows here pass RestoreSettings: TH400, TH480, TH550, TH630 and TH680. All the
            // others omit it.
            result.Add(CreateProfile(40, 0, 1350, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH400, "Tuning400"), "RestoreSettings"));
            result.Add(CreateProfile(44, 0, 1615, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH440, "Tuning440")));
            result.Add(CreateProfile(48, 0, 1800, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH480, "Tuning480"), "RestoreSettings"));
            result.Add(CreateProfile(53, 0, 2180, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH530, "Tuning530")));
            result.Add(CreateProfile(55, 0, 2310, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH550, "Tuning550"), "RestoreSettings"));
            result.Add(CreateProfile(57, 0, 2500, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH570, "Tuning570")));
            result.Add(CreateProfile(61, 0, 2850, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH610, "Tuning610")));
            result.Add(CreateProfile(63, 0, 2960, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH630, "Tuning630"), "RestoreSettings"));
            result.Add(CreateProfile(66, 0, 3200, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH660, "Tuning660")));
            result.Add(CreateProfile(68, 0, 3350, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH680, "Tuning680"), "RestoreSettings"));
            result.Add(CreateProfile(70, 0, 3600, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH700, "Tuning700")));
            result.Add(CreateProfile(73, 0, 3720, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH730, "Tuning730")));
            result.Add(CreateProfile(75, 0, 3850, new AmfProfileWrapperT17p(AmfProfileTypeT17p.TH750, "Tuning750")));

            // A fresh list of 15 items is built on each call.
            return result;
        }
    }
}
