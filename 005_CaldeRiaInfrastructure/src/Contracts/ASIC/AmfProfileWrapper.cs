using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerL3p;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS17;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerT17;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerT9p;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS21;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerL7;


namespace CaldeRia.Infrastructure.Contracts.ASIC
{
    // Base for per-model firmware profile wrappers. Each subclass must appear both as a KnownType
    // for DataContract serialization and as a ProtoInclude with a unique tag; tags 700 to 732 are
    // stored with serialized data, so changing or reusing one breaks reading saved settings.
    [DataContract]
    [ProtoContract]
    [KnownType(typeof(AmfProfileWrapperL3p))]
    [KnownType(typeof(AmfProfileWrapperS17))]
    [KnownType(typeof(AmfProfileWrapperT17))]
    [KnownType(typeof(AmfProfileWrapperS17p))]
    [KnownType(typeof(AmfProfileWrapperT17p))]
    [KnownType(typeof(AmfProfileWrapperS9))]
    [KnownType(typeof(AmfProfileWrapperT9p))]
    [KnownType(typeof(AmfProfileWrapperS19))]
    [KnownType(typeof(AmfProfileWrapperS19p))]
    [KnownType(typeof(AmfProfileWrapperS19j))]
    [KnownType(typeof(AmfProfileWrapperS19jp))]
    [KnownType(typeof(AmfProfileWrapperT19))]
    [KnownType(typeof(AmfProfileWrapperS19xp))]
    [KnownType(typeof(AmfProfileWrapperS19_88))]
    [KnownType(typeof(AmfProfileWrapperS19_126))]
    [KnownType(typeof(AmfProfileWrapperS19a))]
    [KnownType(typeof(AmfProfileWrapperS19ap))]
    [KnownType(typeof(AmfProfileWrapperS19i))]
    [KnownType(typeof(AmfProfileWrapperS19jpa))]
    [KnownType(typeof(AmfProfileWrapperS19jpp))]
    [KnownType(typeof(AmfProfileWrapperS19pa))]
    [KnownType(typeof(AmfProfileWrapperS19plus))]
    [KnownType(typeof(AmfProfileWrapperL7))]
    [KnownType(typeof(AmfProfileWrapperS19h))]
    [KnownType(typeof(AmfProfileWrapperS19ph))]
    [KnownType(typeof(AmfProfileWrapperS19pph))]
    [KnownType(typeof(AmfProfileWrapperS19kp))]
    [KnownType(typeof(AmfProfileWrapperS19xph))]
    [KnownType(typeof(AmfProfileWrapperS19jplus))]
    [KnownType(typeof(AmfProfileWrapperS21))]
    [KnownType(typeof(AmfProfileWrapperS21h))]
    [KnownType(typeof(AmfProfileWrapperT21))]
    [KnownType(typeof(AmfProfileWrapperT19h))]
    [ProtoInclude(700, typeof(AmfProfileWrapperL3p))]
    [ProtoInclude(701, typeof(AmfProfileWrapperS17))]
    [ProtoInclude(702, typeof(AmfProfileWrapperT17))]
    [ProtoInclude(703, typeof(AmfProfileWrapperS17p))]
    [ProtoInclude(704, typeof(AmfProfileWrapperT17p))]
    [ProtoInclude(705, typeof(AmfProfileWrapperS9))]
    [ProtoInclude(706, typeof(AmfProfileWrapperT9p))]
    [ProtoInclude(707, typeof(AmfProfileWrapperS19))]
    [ProtoInclude(708, typeof(AmfProfileWrapperS19p))]
    [ProtoInclude(709, typeof(AmfProfileWrapperS19j))]
    [ProtoInclude(710, typeof(AmfProfileWrapperS19jp))]
    [ProtoInclude(711, typeof(AmfProfileWrapperT19))]
    [ProtoInclude(712, typeof(AmfProfileWrapperS19xp))]
    [ProtoInclude(713, typeof(AmfProfileWrapperS19_88))]
    [ProtoInclude(714, typeof(AmfProfileWrapperS19_126))]
    [ProtoInclude(715, typeof(AmfProfileWrapperS19a))]
    [ProtoInclude(716, typeof(AmfProfileWrapperS19ap))]
    [ProtoInclude(717, typeof(AmfProfileWrapperS19i))]
    [ProtoInclude(718, typeof(AmfProfileWrapperS19jpa))]
    [ProtoInclude(719, typeof(AmfProfileWrapperS19jpp))]
    [ProtoInclude(720, typeof(AmfProfileWrapperS19pa))]
    [ProtoInclude(721, typeof(AmfProfileWrapperS19plus))]
    [ProtoInclude(722, typeof(AmfProfileWrapperL7))]
    [ProtoInclude(723, typeof(AmfProfileWrapperS19h))]
    [ProtoInclude(724, typeof(AmfProfileWrapperS19ph))]
    [ProtoInclude(725, typeof(AmfProfileWrapperS19pph))]
    [ProtoInclude(726, typeof(AmfProfileWrapperS19kp))]
    [ProtoInclude(727, typeof(AmfProfileWrapperS19xph))]
    [ProtoInclude(728, typeof(AmfProfileWrapperS19jplus))]
    [ProtoInclude(729, typeof(AmfProfileWrapperS21))]
    [ProtoInclude(730, typeof(AmfProfileWrapperS21h))]
    [ProtoInclude(731, typeof(AmfProfileWrapperT21))]
    [ProtoInclude(732, typeof(AmfProfileWrapperT19h))]
    public abstract class AmfProfileWrapper
    {
        // Sentinel IntValue meaning the profile could not be matched; distinct from Disabled so
        // callers can tell "off" from "not known".
        public const int Unknown = -1;
        // IntValue zero means no profile is applied; every model list starts with a zero entry for
        // this, and GetProfileIdByName falls back to it.
        public const int Disabled = 0;

        public AmfProfileWrapper()
        {
        }

        public abstract int[] FreqTable { get; }

        public bool IsUnknown
        {
            get
            {
                return (IntValue == Unknown);
            }
        }


        public bool IsDisabled
        {
            get
            {
                return (IntValue == Disabled);
            }
        }

        public abstract List<int> MiningProfileFreq { get; }

        public abstract List<int> MiningProfileVolt { get; }

        public virtual bool ListProfilePower
        {
            get
            {
                return true;
            }
        }

        public virtual bool ListAsicBoostPower
        {
            get
            {
                return false;
            }
        }

        public virtual bool SupportAsicBoost
        {
            get
            {
                return true;
            }
        }

        public virtual bool SupportFullReboot
        {
            get
            {
                return true;
            }
        }

        public virtual bool ChipHashDecimals
        {
            get
            {
                return false;
            }
        }

        public abstract int ChainCount { get; }

        public abstract int ChipCount { get; }

        public virtual MetricPrefix HashUnit
        {
            get
            {
                return MetricPrefix.Tera;
            }
        }

        public virtual int NumberOfCores
        {
            get
            {
                return 672;
            }
        }

        // Not a DataMember or ProtoMember, so the name is never serialized; it only exists on
        // wrappers built inside GetMiningProfileList.
        private string _profileQueryStringName;
        public string ProfileQueryStringName { 
            get
            {
                return _profileQueryStringName;
            }
            set
            {
                _profileQueryStringName = value;
            }
        }

        [DataMember]
        [ProtoMember(1)]
        public AmfType FirmwareType { get; set; }

        // The only serialized profile identity; subclasses expose it as their model-specific enum
        // via casts, so enum values must stay stable.
        [DataMember]
        [ProtoMember(2)]
        public int IntValue { get; set; }

        // The base returns an empty list, which makes all name lookups below return an empty
        // string or Disabled.
        public virtual List<AmfProfile> GetMiningProfileList()
        {
            return new List<AmfProfile>();
        }

        // AsicBoostPowerOff and AsicBoostPowerOn hold power draw for each mode; a model without
        // one mode passes zero for it.
        protected AmfProfile CreateProfile(double hashrate, int asicBoostPowerOff, int asicBoostPowerOn, AmfProfileWrapper profileWrapper, string requiresVersion = null)
        {
            return new AmfProfile() { 
                Hashrate = hashrate, 
                AsicBoostPowerOff = asicBoostPowerOff, 
                AsicBoostPowerOn = asicBoostPowerOn,
                ProfileWrapper = profileWrapper,
                RequiresVersion = requiresVersion
            };
        }

        // Uses the boost-on power figure as the firmware profile name, so each entry in a list
        // must have a distinct power value for name lookups to be unambiguous. Example: power 2020
        // gives the name "2020".
        protected AmfProfile CreateProfileS19(double hashrate, int asicBoostPowerOn, AmfProfileWrapper profileWrapper)
        {
            profileWrapper.ProfileQueryStringName = asicBoostPowerOn.ToString();
            return new AmfProfile()
            {
                Hashrate = hashrate,
                AsicBoostPowerOff = 0,
                AsicBoostPowerOn = asicBoostPowerOn,
                ProfileWrapper = profileWrapper
            };
        }

        // Linear search over a freshly built list; returns an empty string, never null, when the
        // id is absent or the matching entry has no name.
        public string GetProfileQueryStringName(int profileId)
        {
            string queryString = null;

            foreach (AmfProfile profile in GetMiningProfileList())
            {
                if (profile.ProfileWrapper.IntValue == profileId)
                {
                    queryString = profile.ProfileWrapper.ProfileQueryStringName;
                    break;
                }

            }
            return queryString ?? String.Empty;
        }

        // Relies on subclasses adding profiles in ascending hashrate order. With only a Disabled
        // entry this returns that entry's name, which may be "0" or empty.
        public string GetHighestProfileQueryStringName()
        {
            string queryString = null;
            List<AmfProfile> profileList = GetMiningProfileList();

            //The highest hashrate profile is the last on the profile list
            if (profileList.Count > 0)
            {
                queryString = profileList[profileList.Count - 1].ProfileWrapper.ProfileQueryStringName;
            }
            
            return queryString ?? String.Empty;
        }

        // First match wins, so duplicate names resolve to the earlier profile. A null name matches
        // any entry without a name, such as a Disabled entry created with no name.
        public int GetProfileIdByName(string profileName)
        {
            foreach (AmfProfile profile in GetMiningProfileList())
            {
                if (profileName == profile.ProfileWrapper.ProfileQueryStringName)
                {
                    return profile.ProfileWrapper.IntValue;
                }

            }
            return AmfProfileWrapper.Disabled;
        }
    }
}
