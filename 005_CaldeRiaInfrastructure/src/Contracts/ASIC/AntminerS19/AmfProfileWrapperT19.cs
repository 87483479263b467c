/*
 * Defines a hardware variant's constants and nine-entry profile menu on AmfProfileWrapper: a fixed
 * firmware type, three chains of 90 chips, and empty frequency and voltage tables. The chosen
 * profile is stored as an int in IntValue and read back through ProfileType.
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
    public class AmfProfileWrapperT19 : AmfProfileWrapper
    {
        /// <summary>
        /// Sets FirmwareType only; no profile is chosen here beyond what IntValue already holds.
        /// </summary>
        public AmfProfileWrapperT19()
        {
            FirmwareType = AmfType.AntminerT19;
        }

        public AmfProfileWrapperT19(AmfProfileTypeT19 profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerT19;
            ProfileQueryStringName = profileQueryStringName;
        }

        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();

        public override int ChainCount => 3;

        public override int ChipCount => 90;

        public override bool ListProfilePower => true;

        public AmfProfileTypeT19 ProfileType
        {
            get => (AmfProfileTypeT19) IntValue;
            // Writes the enum's underlying int, so IntValue reflects the last ProfileType set.
            set => IntValue = (int) value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profiles = new List<AmfProfile>();

            // Disabled uses the three-argument CreateProfile with zeros; the other rows use
            // CreateProfileS19.
            profiles.Add(CreateProfile(0, 0, 0, new AmfProfileWrapperT19(AmfProfileTypeT19.Disabled)));
            // First arguments equal the numbers in the enum names and rise by 5 to 8. The second
            // rises unevenly: 686 from 2800 to 3486, but 201 from 4468 to 4669.
            profiles.Add(CreateProfileS19(70, 2400, new AmfProfileWrapperT19(AmfProfileTypeT19.TH70)));
            profiles.Add(CreateProfileS19(77, 2800, new AmfProfileWrapperT19(AmfProfileTypeT19.TH77)));
            profiles.Add(CreateProfileS19(85, 3486, new AmfProfileWrapperT19(AmfProfileTypeT19.TH85)));
            profiles.Add(CreateProfileS19(90, 3800, new AmfProfileWrapperT19(AmfProfileTypeT19.TH90)));
            profiles.Add(CreateProfileS19(98, 4073, new AmfProfileWrapperT19(AmfProfileTypeT19.TH98)));
            profiles.Add(CreateProfileS19(105, 4468, new AmfProfileWrapperT19(AmfProfileTypeT19.TH105)));
            profiles.Add(CreateProfileS19(112, 4669, new AmfProfileWrapperT19(AmfProfileTypeT19.TH112)));
            profiles.Add(CreateProfileS19(120, 4973, new AmfProfileWrapperT19(AmfProfileTypeT19.TH120)));
            return profiles;
        }
    }
}
