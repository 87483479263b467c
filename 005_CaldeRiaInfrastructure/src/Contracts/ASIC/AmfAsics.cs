/*
 * Maps miner hardware models to firmware types and uses those types to look up profile wrappers,
 * display names and region code tables. GetAmfType turns a KnownHardware into an AmfType; several
 * hardware variants share one type. Profile lookups go to the static firmwareProfileWrappers
 * table. CreateProfileWrapper builds a fresh wrapper of the same runtime type so the caller can
 * set its IntValue. GetDetails instead hands back the shared prototype itself. Unknown input falls
 * back to the S9 type or wrapper in GetAmfType (unless disabled) and GetDetails, and yields null,
 * 0 or an empty string elsewhere.
 */
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerL3p;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerL7;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS17;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS21;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerS9;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerT17;
using CaldeRia.Infrastructure.Contracts.ASIC.AntminerT9p;
using CaldeRia.Infrastructure.Contracts.Status;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.Infrastructure.Contracts.ASIC
{
    public class AmfAsics
    {
        #region Public Properties

        /// <summary>
        /// Holds the same 34 keys as firmwareProfileWrappers, so every type that has a wrapper also
        /// has a name. It is an instance field, so each AmfAsics carries its own copy.
        /// </summary>
        private readonly Dictionary<AmfType, string> firmwareNames = new Dictionary<AmfType, string>()
        {
            {AmfType.AntminerS9, "Antminer S9"},
            {AmfType.AntminerS9Dual, "Antminer S9 Dual"},
            {AmfType.AntminerT9p, "Antminer T9+"},
            {AmfType.AntminerL3p, "Antminer L3+"},
            {AmfType.AntminerS17, "Antminer S17"},
            {AmfType.AntminerS17p, "Antminer S17 Pro"},
            {AmfType.AntminerT17, "Antminer T17"},
            {AmfType.AntminerT17p, "Antminer T17 Pro"},
            {AmfType.AntminerS19, "Antminer S19"},
            {AmfType.AntminerS19p, "Antminer S19 Pro"},
            {AmfType.AntminerS19j, "Antminer S19j"},
            {AmfType.AntminerS19jp, "Antminer S19j PRO"},
            {AmfType.AntminerT19, "Antminer T19"},
            {AmfType.AntminerT19h, "Antminer T19H"},
            {AmfType.AntminerS19plus, "Antminer S19+"},
            {AmfType.AntminerS19i, "Antminer S19i"},
            {AmfType.AntminerS19_88, "Antminer S19 88TH"},
            {AmfType.AntminerS19_126, "Antminer S19 126Th"},
            {AmfType.AntminerS19a, "Antminer S19a"},
            {AmfType.AntminerS19ap, "Antminer S19a Pro"},
            {AmfType.AntminerS19jpa, "Antminer S19j Pro A"},
            {AmfType.AntminerS19pa, "Antminer S19 Pro A"},
            {AmfType.AntminerS19jpp, "Antminer S19j PRO+"},
            {AmfType.AntminerS19xp, "Antminer S19 XP"},
            {AmfType.AntminerS19h, "Antminer S19h"},
            {AmfType.AntminerS19ph, "Antminer S19h Pro"},
            {AmfType.AntminerS19pph, "Antminer S19+ Hyd"},
            {AmfType.AntminerS19kp, "Antminer S19k Pro"},
            {AmfType.AntminerS19xph, "Antminer S19 XP Hyd"},
            {AmfType.AntminerS19jplus, "Antminer S19j+"},
            {AmfType.AntminerL7, "Antminer L7"},
            {AmfType.AntminerS21, "Antminer S21"},
            {AmfType.AntminerS21h, "Antminer S21 Hydro"},
            {AmfType.AntminerT21, "Antminer T21"}
        };

        /// <summary>
        /// ToList builds a new list on each get, so removing S9Dual does not touch the shared
        /// dictionary.
        /// </summary>
        public List<AmfType> MiningProfileConfigurable
        {
            get
            {
                var result = firmwareProfileWrappers.Keys.ToList();

                result.Remove(AmfType.AntminerS9Dual);

                return result;
            }
        }

        /// <summary>
        /// Rebuilt on every get, so callers may change the returned list without affecting later
        /// reads. It holds 26 types, all of them from S19 through T21; the S9, T9+, L3+ and four
        /// 17-series types are left out.
        /// </summary>
        public static List<AmfType> FirmwareV3Support
        {
            get
            {
                var result = new List<AmfType>();

                result.Add(AmfType.AntminerS19);
                result.Add(AmfType.AntminerS19p);
                result.Add(AmfType.AntminerS19j);
                result.Add(AmfType.AntminerS19jp);
                result.Add(AmfType.AntminerT19);
                result.Add(AmfType.AntminerT19h);
                result.Add(AmfType.AntminerS19plus);
                result.Add(AmfType.AntminerS19i);
                result.Add(AmfType.AntminerS19_88);
                result.Add(AmfType.AntminerS19_126);
                result.Add(AmfType.AntminerS19a);
                result.Add(AmfType.AntminerS19ap);
                result.Add(AmfType.AntminerS19jpa);
                result.Add(AmfType.AntminerS19pa);
                result.Add(AmfType.AntminerS19jpp);
                result.Add(AmfType.AntminerS19xp);
                result.Add(AmfType.AntminerS19h);
                result.Add(AmfType.AntminerS19ph);
                result.Add(AmfType.AntminerS19pph);
                result.Add(AmfType.AntminerS19kp);
                result.Add(AmfType.AntminerS19xph);
                result.Add(AmfType.AntminerS19jplus);
                result.Add(AmfType.AntminerL7);
                result.Add(AmfType.AntminerS21);
                result.Add(AmfType.AntminerS21h);
                result.Add(AmfType.AntminerT21);

                return result;
            }
        }

        public bool IsFirmware19AndV3(AmfType firmwareType)
        {
            // Builds the 26-entry list and scans it on every call.
            return FirmwareV3Support.Contains(firmwareType);
        }

        public AmfProfileWrapper CreateProfileWrapper(AmfType firmwareType, int profileId = 0, string profileName = null)
        {
            // Returns null for a type with no wrapper, so callers must check before use.
            if (firmwareProfileWrappers.ContainsKey(firmwareType))
            {
                // Makes a new object of the prototype's runtime type, so setting IntValue below
                // never changes the shared static prototype. The runtime type needs a public
                // parameterless constructor.
                var result = Activator.CreateInstance(firmwareProfileWrappers[firmwareType].GetType()) as AmfProfileWrapper;

                result.IntValue = profileId;

                // A non-empty name overrides profileId; for example, CreateProfileWrapper(t, 5,
                // "x") ends with the id the new wrapper resolves from "x", not 5.
                if (!string.IsNullOrEmpty(profileName))
                {
                    result.IntValue = result.GetProfileIdByName(profileName);
                }

                return result;
            }

            return null;
        }
        #endregion

        #region Static

        /// <summary>
        /// Static and shared by every AmfAsics instance. Each value is a prototype whose type is
        /// instantiated by CreateProfileWrapper, whose FreqTable is read by GetIdealHashByFreq, and
        /// which GetDetails returns as is.
        /// </summary>
        private static readonly Dictionary<AmfType, AmfProfileWrapper> firmwareProfileWrappers = new Dictionary<AmfType, AmfProfileWrapper>()
        {
            {AmfType.AntminerS9, new AmfProfileWrapperS9()},
            {AmfType.AntminerS9Dual, new AmfProfileWrapperS9Dual()},
            {AmfType.AntminerT9p, new AmfProfileWrapperT9p()},
            {AmfType.AntminerL3p, new AmfProfileWrapperL3p()},
            {AmfType.AntminerS17, new AmfProfileWrapperS17()},
            {AmfType.AntminerS17p, new AmfProfileWrapperS17p()},
            {AmfType.AntminerT17, new AmfProfileWrapperT17()},
            {AmfType.AntminerT17p, new AmfProfileWrapperT17p()},
            {AmfType.AntminerS19, new AmfProfileWrapperS19()},
            {AmfType.AntminerS19p, new AmfProfileWrapperS19p()},
            {AmfType.AntminerS19j, new AmfProfileWrapperS19j()},
            {AmfType.AntminerS19jp, new AmfProfileWrapperS19jp()},
            {AmfType.AntminerT19, new AmfProfileWrapperT19()},
            {AmfType.AntminerT19h, new AmfProfileWrapperT19h()},
            {AmfType.AntminerS19plus, new AmfProfileWrapperS19plus()},
            {AmfType.AntminerS19i, new AmfProfileWrapperS19i()},
            {AmfType.AntminerS19_88, new AmfProfileWrapperS19_88()},
            {AmfType.AntminerS19_126, new AmfProfileWrapperS19_126()},
            {AmfType.AntminerS19a, new AmfProfileWrapperS19a()},
            {AmfType.AntminerS19ap, new AmfProfileWrapperS19ap()},
            {AmfType.AntminerS19jpa, new AmfProfileWrapperS19jpa()},
            {AmfType.AntminerS19pa, new AmfProfileWrapperS19pa()},
            {AmfType.AntminerS19jpp, new AmfProfileWrapperS19jpp()},
            {AmfType.AntminerS19xp, new AmfProfileWrapperS19xp()},
            {AmfType.AntminerS19h, new AmfProfileWrapperS19h()},
            {AmfType.AntminerS19ph, new AmfProfileWrapperS19ph()},
            {AmfType.AntminerS19pph, new AmfProfileWrapperS19pph()},
            {AmfType.AntminerS19kp, new AmfProfileWrapperS19kp()},
            {AmfType.AntminerS19xph, new AmfProfileWrapperS19xph()},
            {AmfType.AntminerS19jplus, new AmfProfileWrapperS19jplus()},
            {AmfType.AntminerL7, new AmfProfileWrapperL7()},
            {AmfType.AntminerS21, new AmfProfileWrapperS21()},
            {AmfType.AntminerS21h, new AmfProfileWrapperS21h()},
            {AmfType.AntminerT21, new AmfProfileWrapperT21()}
        };

        /// <summary>
        /// Many-to-one: S9, S9i and S9j all map to AntminerS9; L3p and L3pp map to AntminerL3p;
        /// S17Pro and S17p both map to AntminerS17p.
        /// </summary>
        private static readonly Dictionary<KnownHardware, AmfType> hardwareFirmwareMapped = new Dictionary<KnownHardware, AmfType>()
        {
            {KnownHardware.AntminerS9, AmfType.AntminerS9},
            {KnownHardware.AntminerS9i, AmfType.AntminerS9},
            {KnownHardware.AntminerS9j, AmfType.AntminerS9},
            {KnownHardware.AntminerS9Dual, AmfType.AntminerS9Dual},
            {KnownHardware.AntminerT9p, AmfType.AntminerT9p},
            {KnownHardware.AntminerL3p, AmfType.AntminerL3p},
            {KnownHardware.AntminerL3pp, AmfType.AntminerL3p},
            {KnownHardware.AntminerS17, AmfType.AntminerS17},
            {KnownHardware.AntminerS17Pro, AmfType.AntminerS17p},
            {KnownHardware.AntminerS17p, AmfType.AntminerS17p},
            {KnownHardware.AntminerT17, AmfType.AntminerT17},
            {KnownHardware.AntminerT17p, AmfType.AntminerT17p},
            {KnownHardware.AntminerS19, AmfType.AntminerS19},
            {KnownHardware.AntminerS19Pro, AmfType.AntminerS19p},
            {KnownHardware.AntminerS19j, AmfType.AntminerS19j},
            {KnownHardware.AntminerS19jPro, AmfType.AntminerS19jp},
            {KnownHardware.AntminerT19, AmfType.AntminerT19},
            {KnownHardware.AntminerT19h, AmfType.AntminerT19h},
            {KnownHardware.AntminerS19plus, AmfType.AntminerS19plus},
            {KnownHardware.AntminerS19i, AmfType.AntminerS19i},
            {KnownHardware.AntminerS19_88, AmfType.AntminerS19_88},
            {KnownHardware.AntminerS19_126, AmfType.AntminerS19_126},
            {KnownHardware.AntminerS19a, AmfType.AntminerS19a},
            {KnownHardware.AntminerS19ap, AmfType.AntminerS19ap},
            {KnownHardware.AntminerS19jpa, AmfType.AntminerS19jpa},
            {KnownHardware.AntminerS19pa, AmfType.AntminerS19pa},
            {KnownHardware.AntminerS19jpp, AmfType.AntminerS19jpp},
            {KnownHardware.AntminerS19xp, AmfType.AntminerS19xp},
            {KnownHardware.AntminerS19h, AmfType.AntminerS19h},
            {KnownHardware.AntminerS19ph, AmfType.AntminerS19ph},
            {KnownHardware.AntminerS19pph, AmfType.AntminerS19pph},
            {KnownHardware.AntminerS19kp, AmfType.AntminerS19kp},
            {KnownHardware.AntminerS19xph, AmfType.AntminerS19xph},
            {KnownHardware.AntminerS19jplus, AmfType.AntminerS19jplus},
            {KnownHardware.AntminerL7, AmfType.AntminerL7},
            {KnownHardware.AntminerS21, AmfType.AntminerS21},
            {KnownHardware.AntminerS21h, AmfType.AntminerS21h},
            {KnownHardware.AntminerT21, AmfType.AntminerT21}
        };

        /// <summary>
        /// Unmapped hardware yields AntminerS9 by default and AmfType.None only when allowFallback
        /// is false.
        /// </summary>
        public AmfType GetAmfType(KnownHardware knownHardware, bool allowFallback = true)
        {
            if (hardwareFirmwareMapped.TryGetValue(knownHardware, out AmfType result))
            {
                return result;
            }

            if (allowFallback)
            {
                return AmfType.AntminerS9;
            }

            return AmfType.None;
        }

        /// <summary>
        /// Returns the 1-based position of frequency in the type's FreqTable. For example, a table
        /// {600, 650, 700} with frequency 650 matches at i = 1 and returns 2. The first match wins.
        /// The result is 0 when the type has no wrapper, the table is null, or the frequency is
        /// absent.
        /// </summary>
        public int GetIdealHashByFreq(AmfType firmwareType, int frequency)
        {
            if (firmwareProfileWrappers.ContainsKey(firmwareType))
            {
                var freqTable = firmwareProfileWrappers[firmwareType].FreqTable;

                if (freqTable != null)
                {
                    for (var i = 0; i < freqTable.Length; i++)
                    {
                        if (freqTable[i] == frequency)
                        {
                            return i + 1;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the shared static instance, not a copy, so any change to it is seen by every
        /// caller. Unknown types get the S9 wrapper.
        /// </summary>
        public AmfProfileWrapper GetDetails(AmfType firmwareType)
        {
            if (firmwareProfileWrappers.TryGetValue(firmwareType, out AmfProfileWrapper result))
            {
                return result;
            }

            return firmwareProfileWrappers[AmfType.AntminerS9];
        }

        public string GetFirmwareName(AmfType firmwareType)
        {
            if (firmwareNames.TryGetValue(firmwareType, out string result))
            {
                return result;
            }

            // A type with no entry gets an empty name rather than null.
            return string.Empty;
        }

        /// <summary>
        /// True only for the four 17-series types: S17, T17, S17p and T17p.
        /// </summary>
        public bool IsFirmware17(AmfType firmwareType)
        {
            return firmwareType == AmfType.AntminerS17 || firmwareType == AmfType.AntminerT17 || firmwareType == AmfType.AntminerS17p ||
                   firmwareType == AmfType.AntminerT17p;
        }

        /// <summary>
        /// The 17-series and V3 sets do not overlap, so at most one special table applies; every
        /// other type gets the general table. The returned dictionaries are this instance's fields,
        /// not copies.
        /// </summary>
        public Dictionary<string, int> GetRegions(AmfType firmwareType)
        {
            if (IsFirmware17(firmwareType))
            {
                return regions17;
            }

            if (IsFirmware19AndV3(firmwareType))
            {
                return regions19V3;
            }

            return regions;
        }

        /// <summary>
        /// General table with codes 0 to 11.
        /// </summary>
        private readonly Dictionary<string, int> regions = new Dictionary<string, int>()
        {
            {"China", 0},
            {"Europe", 1},
            {"North America", 2},
            {"Middle East", 3},
            {"South East Asia", 4},
            {"Central America", 5},
            {"South America", 6},
            {"Oceania", 7},
            {"Russia", 8},
            {"Africa", 9},
            {"India", 10},
            {"Japan", 11}
        };

        /// <summary>
        /// Codes run 1 to 4 with no 0. Europe keeps code 1, but Middle East is 2 here and 3 in the
        /// general table.
        /// </summary>
        private readonly Dictionary<string, int> regions17 = new Dictionary<string, int>()
        {
            {"Europe", 1},
            {"Middle East", 2},
            {"China-Port", 3},
            {"China-Inland", 4}
        };

        /// <summary>
        /// Codes 0 to 4; 3 and 4 mean different regions here than in the general table.
        /// </summary>
        private readonly Dictionary<string, int> regions19V3 = new Dictionary<string, int>()
        {
            {"China", 0},
            {"Europe", 1},
            {"North America", 2},
            {"CustomCountry", 3},
            {"UserDefinedCountry", 4}
        };
        #endregion
    }
}
