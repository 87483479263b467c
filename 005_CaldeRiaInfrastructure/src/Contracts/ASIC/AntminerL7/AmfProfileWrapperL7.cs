using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerL7
{

    /// <summary>
    /// Profiles here are selected by name; CreateProfileS19 sets each name from the power value, so
    /// the constructor's name argument is overwritten.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AmfProfileWrapperL7 : AmfProfileWrapper
    {
        public AmfProfileWrapperL7()
        {
            FirmwareType = AmfType.AntminerL7;
        }

        public AmfProfileWrapperL7(AmfProfileTypeL7 profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerL7;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// This model has no frequency or voltage tables, so empty collections are returned instead
        /// of null.
        /// </summary>
        public override int[] FreqTable
        {
            get
            {
                return new int[0];
            }
        }
        public override List<int> MiningProfileFreq
        {
            get
            {
                return new List<int>();
            }
        }
        public override List<int> MiningProfileVolt
        {
            get
            {
                return new List<int>();
            }
        }

        public override int ChainCount { get { return 3; } }

        public override int ChipCount { get { return 116; } }

        public override bool ListProfilePower
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Hashrates in the profile list are in megahash, so 4800 stands for 4.8 gigahash.
        /// </summary>
        public override MetricPrefix HashUnit
        {
            get
            {
                return MetricPrefix.Mega;
            }
        }

        public AmfProfileTypeL7 ProfileType
        {
            get
            {
                return (AmfProfileTypeL7)IntValue;
            }
            set
            {
                IntValue = (int)value;
            }
        }

        /// <summary>
        /// The Disabled entry gets the name "0", so GetProfileIdByName("0") returns Disabled. Keep
        /// entries in ascending hashrate, since the last entry counts as the highest profile.
        /// </summary>
        public override List<AmfProfile> GetMiningProfileList()
        {
            List<AmfProfile> profileList = new List<AmfProfile>();
            


            profileList.Add(CreateProfileS19(0, 0, new AmfProfileWrapperL7(AmfProfileTypeL7.Disabled)));
            profileList.Add(CreateProfileS19(4800, 1855, new AmfProfileWrapperL7(AmfProfileTypeL7.MH4800))); 
            profileList.Add(CreateProfileS19(5350, 2020, new AmfProfileWrapperL7(AmfProfileTypeL7.MH5350)));
            profileList.Add(CreateProfileS19(5850, 2182, new AmfProfileWrapperL7(AmfProfileTypeL7.MH5850))); 
            profileList.Add(CreateProfileS19(6400, 2340, new AmfProfileWrapperL7(AmfProfileTypeL7.MH6400)));
            profileList.Add(CreateProfileS19(6900, 2552, new AmfProfileWrapperL7(AmfProfileTypeL7.MH6900))); 
            profileList.Add(CreateProfileS19(7450, 2738, new AmfProfileWrapperL7(AmfProfileTypeL7.MH7450)));
            profileList.Add(CreateProfileS19(7980, 2904, new AmfProfileWrapperL7(AmfProfileTypeL7.MH7980))); 
            profileList.Add(CreateProfileS19(8500, 3053, new AmfProfileWrapperL7(AmfProfileTypeL7.MH8500)));
            profileList.Add(CreateProfileS19(9020, 3255, new AmfProfileWrapperL7(AmfProfileTypeL7.MH9020))); 
            profileList.Add(CreateProfileS19(9250, 3320, new AmfProfileWrapperL7(AmfProfileTypeL7.MH9250)));
            profileList.Add(CreateProfileS19(9500, 3441, new AmfProfileWrapperL7(AmfProfileTypeL7.MH9500)));  
            profileList.Add(CreateProfileS19(10000, 3930, new AmfProfileWrapperL7(AmfProfileTypeL7.MH10000)));
            profileList.Add(CreateProfileS19(10500, 4350, new AmfProfileWrapperL7(AmfProfileTypeL7.MH10500))); 
            profileList.Add(CreateProfileS19(11000, 4900, new AmfProfileWrapperL7(AmfProfileTypeL7.MH11000)));
            profileList.Add(CreateProfileS19(11500, 5500, new AmfProfileWrapperL7(AmfProfileTypeL7.MH11500))); 
            profileList.Add(CreateProfileS19(12000, 6000, new AmfProfileWrapperL7(AmfProfileTypeL7.MH12000)));
            return profileList;
        }
    }
}
