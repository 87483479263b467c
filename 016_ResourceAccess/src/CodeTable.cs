/*
 * Holds a fixed, ordered list of DeviceSettings records and looks one up by three unsigned keys.
 * Each record is built from three keys, a string fetched from StringTable by a negative index, a
 * CodeFamily and an ApplyMode. The strings are resolved once, when the static list is first built,
 * so the first use of CodeTable also triggers the first StringTable lookups. Find tries an exact
 * match on all three keys, then a match on the first two, then falls back to a default-constructed
 * DeviceSettings. A caller therefore never receives null. A nested filter object carries the
 * requested keys into the predicates handed to List.Find.
 */
using System;
using System.Collections.Generic;

internal sealed class CodeTable
{
    /// <summary>
    /// Order in this list is significant, because List.Find returns the first element that matches.
    /// Every entry uses 4098 as its first key, so any other first key falls through to the default
    /// record. Several second keys appear more than once with different third keys, and in that
    /// case the partial match picks whichever entry comes first. For 29536, the 199 entry precedes
    /// the 0 entry, so an unknown third key yields the 199 entry. For 26591, the first entry is the
    /// 231 one in Family13 with Mode2, not the later 0 entry with Mode1.
    /// </summary>
    private static List<DeviceSettings> str = new List<DeviceSettings>()
    {
        new DeviceSettings(4098u, 5118u, 0u, StringTable.GetString(-1041906661), CodeFamily.Family26, ApplyMode.Mode6),
        new DeviceSettings(4098u, 29615u, 192u, StringTable.GetString(-1041906561), CodeFamily.Family23, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29631u, 192u, StringTable.GetString(-1041906561), CodeFamily.Family23, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29631u, 193u, StringTable.GetString(-1041906585), CodeFamily.Family23, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29631u, 195u, StringTable.GetString(-1041906609), CodeFamily.Family23, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29663u, 193u, StringTable.GetString(-1041906502), CodeFamily.Family24, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29663u, 197u, StringTable.GetString(-1041906502), CodeFamily.Family24, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29663u, 199u, StringTable.GetString(-1041906526), CodeFamily.Family24, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29695u, 193u, StringTable.GetString(-1041906551), CodeFamily.Family25, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29695u, 195u, StringTable.GetString(-1041906447), CodeFamily.Family25, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29695u, 199u, StringTable.GetString(-1041906447), CodeFamily.Family25, ApplyMode.Mode4),
        new DeviceSettings(4098u, 29667u, 0u, StringTable.GetString(-1041906468), CodeFamily.Family25, ApplyMode.Mode4),
        new DeviceSettings(4098u, 26751u, 0u, StringTable.GetString(-1041906491), CodeFamily.Family18, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26751u, 192u, StringTable.GetString(-1041906384), CodeFamily.Family18, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26751u, 193u, StringTable.GetString(-1041906384), CodeFamily.Family18, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26751u, 195u, StringTable.GetString(-1041906408), CodeFamily.Family18, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26723u, 0u, StringTable.GetString(-1041906432), CodeFamily.Family18, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26287u, 0u, StringTable.GetString(-1041906321), CodeFamily.Family19, ApplyMode.Mode5),
        new DeviceSettings(4098u, 26287u, 196u, StringTable.GetString(-1041906321), CodeFamily.Family19, ApplyMode.Mode5),
        new DeviceSettings(4098u, 29456u, 0u, StringTable.GetString(-1041906338), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29458u, 0u, StringTable.GetString(-1041906363), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29464u, 0u, StringTable.GetString(-1041906338), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29465u, 0u, StringTable.GetString(-1041906338), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29466u, 0u, StringTable.GetString(-1041906338), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29467u, 0u, StringTable.GetString(-1041906338), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29471u, 0u, StringTable.GetString(-1041906254), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29471u, 192u, StringTable.GetString(-1041906284), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29471u, 193u, StringTable.GetString(-1041906284), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29471u, 196u, StringTable.GetString(-1041906338), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29471u, 202u, StringTable.GetString(-1041906180), CodeFamily.Family20, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29536u, 199u, StringTable.GetString(-1041906204), CodeFamily.Family21, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29536u, 0u, StringTable.GetString(-1041906204), CodeFamily.Family21, ApplyMode.Mode3),
        new DeviceSettings(4098u, 29538u, 0u, StringTable.GetString(-1041906204), CodeFamily.Family21, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29504u, 0u, StringTable.GetString(-1041906221), CodeFamily.Family22, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29504u, 197u, StringTable.GetString(-1041907138), CodeFamily.Family22, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29505u, 0u, StringTable.GetString(-1041907162), CodeFamily.Family22, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29511u, 0u, StringTable.GetString(-1041907185), CodeFamily.Family22, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29519u, 0u, StringTable.GetString(-1041907185), CodeFamily.Family22, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29440u, 0u, StringTable.GetString(-1041907081), CodeFamily.Family12, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29440u, 200u, StringTable.GetString(-1041907081), CodeFamily.Family12, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29440u, 201u, StringTable.GetString(-1041907081), CodeFamily.Family12, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29440u, 202u, StringTable.GetString(-1041907081), CodeFamily.Family12, ApplyMode.Mode0),
        new DeviceSettings(4098u, 29440u, 203u, StringTable.GetString(-1041907109), CodeFamily.Family12, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26591u, 231u, StringTable.GetString(-1041907130), CodeFamily.Family13, ApplyMode.Mode2),
        new DeviceSettings(4098u, 26591u, 239u, StringTable.GetString(-1041907022), CodeFamily.Family13, ApplyMode.Mode2),
        new DeviceSettings(4098u, 26591u, 225u, StringTable.GetString(-1041907042), CodeFamily.Family17, ApplyMode.Mode2),
        new DeviceSettings(4098u, 28639u, 239u, StringTable.GetString(-1041907130), CodeFamily.Family16, ApplyMode.Mode2),
        new DeviceSettings(4098u, 26623u, 207u, StringTable.GetString(-1041907062), CodeFamily.Family14, ApplyMode.Mode2),
        new DeviceSettings(4098u, 26607u, 229u, StringTable.GetString(-1041907062), CodeFamily.Family14, ApplyMode.Mode2),
        new DeviceSettings(4098u, 26623u, 255u, StringTable.GetString(-1041906954), CodeFamily.Family14, ApplyMode.Mode2),
        new DeviceSettings(4098u, 27039u, 199u, StringTable.GetString(-1041906954), CodeFamily.Family15, ApplyMode.Mode2),
        new DeviceSettings(4098u, 26591u, 0u, StringTable.GetString(-1041906974), CodeFamily.Family13, ApplyMode.Mode1),
        new DeviceSettings(4098u, 26591u, 199u, StringTable.GetString(-1041906998), CodeFamily.Family13, ApplyMode.Mode1),
        new DeviceSettings(4098u, 26591u, 207u, StringTable.GetString(-1041906890), CodeFamily.Family13, ApplyMode.Mode1),
        new DeviceSettings(4098u, 26607u, 0u, StringTable.GetString(-1041906910), CodeFamily.Family14, ApplyMode.Mode1),
        new DeviceSettings(4098u, 26607u, 192u, StringTable.GetString(-1041906910), CodeFamily.Family14, ApplyMode.Mode1),
        new DeviceSettings(4098u, 26607u, 193u, StringTable.GetString(-1041906910), CodeFamily.Family14, ApplyMode.Mode1),
        new DeviceSettings(4098u, 26607u, 197u, StringTable.GetString(-1041906910), CodeFamily.Family14, ApplyMode.Mode1),
        new DeviceSettings(4098u, 26607u, 207u, StringTable.GetString(-1041906910), CodeFamily.Family14, ApplyMode.Mode1),
        new DeviceSettings(4098u, 26545u, 128u, StringTable.GetString(-1041906930), CodeFamily.Family10, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26544u, 128u, StringTable.GetString(-1041906822), CodeFamily.Family10, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26937u, 241u, StringTable.GetString(-1041906847), CodeFamily.Family11, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26936u, 0u, StringTable.GetString(-1041906867), CodeFamily.Family11, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26640u, 129u, StringTable.GetString(-1041906760), CodeFamily.Family8, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26207u, 129u, StringTable.GetString(-1041906780), CodeFamily.Family9, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26553u, 0u, StringTable.GetString(-1041906800), CodeFamily.Family10, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26545u, 0u, StringTable.GetString(-1041906690), CodeFamily.Family10, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26544u, 0u, StringTable.GetString(-1041906717), CodeFamily.Family10, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26937u, 0u, StringTable.GetString(-1041906746), CodeFamily.Family11, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26641u, 0u, StringTable.GetString(-1041907669), CodeFamily.Family8, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26640u, 0u, StringTable.GetString(-1041907689), CodeFamily.Family8, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26200u, 0u, StringTable.GetString(-1041907589), CodeFamily.Family9, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26523u, 0u, StringTable.GetString(-1041907610), CodeFamily.Family7, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26520u, 0u, StringTable.GetString(-1041907630), CodeFamily.Family7, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26522u, 0u, StringTable.GetString(-1041907530), CodeFamily.Family7, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26526u, 0u, StringTable.GetString(-1041907557), CodeFamily.Family7, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26648u, 0u, StringTable.GetString(-1041907583), CodeFamily.Family8, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26649u, 0u, StringTable.GetString(-1041907475), CodeFamily.Family8, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26204u, 0u, StringTable.GetString(-1041907495), CodeFamily.Family9, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26397u, 0u, StringTable.GetString(-1041907515), CodeFamily.Family6, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26392u, 0u, StringTable.GetString(-1041907407), CodeFamily.Family5, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26393u, 0u, StringTable.GetString(-1041907427), CodeFamily.Family5, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26399u, 0u, StringTable.GetString(-1041907447), CodeFamily.Family5, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26424u, 0u, StringTable.GetString(-1041907339), CodeFamily.Family4, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26425u, 0u, StringTable.GetString(-1041907359), CodeFamily.Family4, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26488u, 0u, StringTable.GetString(-1041907379), CodeFamily.Family3, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26489u, 0u, StringTable.GetString(-1041907274), CodeFamily.Family3, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26780u, 0u, StringTable.GetString(-1041907294), CodeFamily.Family2, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26776u, 0u, StringTable.GetString(-1041907314), CodeFamily.Family1, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26777u, 0u, StringTable.GetString(-1041907206), CodeFamily.Family1, ApplyMode.Mode0),
        new DeviceSettings(4098u, 26782u, 0u, StringTable.GetString(-1041907226), CodeFamily.Family1, ApplyMode.Mode0)
    };

    /// <summary>
    /// The arguments are compared against GetDeviceId, GetMemoryClock and GetPowerLimit of each
    /// entry, in that order. Matching is by exact equality only, with no ranges or ordering between
    /// keys.
    /// </summary>
    public static DeviceSettings Find(uint ReqMajor, uint ReqMinor, uint ReqRev)
    {
        // A fresh filter is built per call, so concurrent calls do not share the requested keys.
        EntryFilter filter = new EntryFilter();
        filter.first = ReqMajor;
        filter.second = ReqMinor;
        filter.third = ReqRev;
        // The first pass requires all three keys. For example, Find(4098, 29631, 193) matches the
        // entry whose third key is 193 and returns it directly.
        DeviceSettings result = str.Find(new Predicate<DeviceSettings>(filter.MatchFull));
        // The second pass ignores the third key. Find(4098, 29631, 194) has no exact entry, so it
        // returns the first 29631 entry in the list, the one with third key 192.
        if (result == null)
            result = str.Find(new Predicate<DeviceSettings>(filter.MatchPartial));
        // If neither pass matches, such as when the first key is not 4098, a parameterless
        // DeviceSettings is returned in place of null. What that default holds is defined by
        // DeviceSettings itself.
        if (result == null)
            result = new DeviceSettings();
        return result;
    }

    /// <summary>
    /// Holds the requested keys as fields so that its two instance methods can serve as Predicate
    /// delegates for List.Find.
    /// </summary>
    private sealed class EntryFilter
    {
        /// <summary>
        /// The three fields must all be set before either predicate runs; Find assigns them
        /// immediately after construction.
        /// </summary>
        public uint first;
        public uint second;
        public uint third;

        /// <summary>
        /// True only when all three getters equal the stored keys.
        /// </summary>
        internal bool MatchFull(DeviceSettings settings)
        {
            return settings.GetDeviceId() == first && settings.GetMemoryClock() == second && settings.GetPowerLimit() == third;
        }

        /// <summary>
        /// Same comparison as MatchFull without the third key, so it accepts any entry sharing the
        /// first two keys.
        /// </summary>
        internal bool MatchPartial(DeviceSettings settings)
        {
            return settings.GetDeviceId() == first && settings.GetMemoryClock() == second;
        }
    }
}
