/*
 * Holds a lookup table that gives each MiningInfoType the text shown for an info column: a long
 * Description, used for display names and for sorting, and a shorter Label. A second table
 * supplies display names for types that have a name but no description object. GetDisplayName
 * reads both tables, while Get and GetAll read only the main one. CreateLineBreak makes the
 * separator column. All texts come from localization calls in field initializers, so they are
 * fixed when an instance is constructed and do not follow a later language change on that
 * instance.
 */
using CaldeRia.App.Shared.Settings.InfoColumn;
using CaldeRia.Localization;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.Rules.InfoColumn
{
    public class ColumnProperties
    {
        /// <summary>
        /// Main table. Each value repeats its key as PropertyType, the second argument becomes
        /// Description and the third becomes Label. The collection initializer calls Add, so
        /// listing the same MiningInfoType twice throws ArgumentException when the object is
        /// constructed. LineBreak has a row of dashes as its description and an empty label. Types
        /// not listed here, such as MinerName, make Get return null and are left out of GetAll.
        /// </summary>
        private Dictionary<MiningInfoType, ColumnPropertyDescription> _col = new Dictionary<MiningInfoType, ColumnPropertyDescription>()
        {
            #region Common
            { MiningInfoType.LineBreak, new ColumnPropertyDescription(MiningInfoType.LineBreak, "------------------", string.Empty) },
            #endregion

            #region Asic
            { MiningInfoType.AmfFirmwareVersion, new ColumnPropertyDescription(MiningInfoType.AmfFirmwareVersion, LStrings.FwVersion, DisplayStrings.Amf) },
            { MiningInfoType.AmfAsicBoost, new ColumnPropertyDescription(MiningInfoType.AmfAsicBoost, Loc.GetStringColonSpace(DisplayStrings.Amf) + DisplayStrings.Asicboost, Loc.GetStringColonSpace(DisplayStrings.Asicboost)) },
            { MiningInfoType.AmfMiningProfile, new ColumnPropertyDescription(MiningInfoType.AmfMiningProfile, Loc.GetStringColonSpace(DisplayStrings.Amf)+ Loc.GetString(LK.MiningProfile), DisplayStrings.Amf + LStrings.MiningProfile.ToLower()) },
            { MiningInfoType.AmfChipStatus, new ColumnPropertyDescription(MiningInfoType.AmfChipStatus, Loc.GetStringColonSpace(DisplayStrings.Amf)+ Loc.GetString(LK.ChipStatus), Loc.GetStringColonSpace(LStrings.ChipStatus)) },
            { MiningInfoType.AmfCoolingMode, new ColumnPropertyDescription(MiningInfoType.AmfCoolingMode, Loc.GetStringColonSpace(DisplayStrings.Amf)+ Loc.GetString(LK.CoolingMode), Loc.GetStringColonSpace(LStrings.CoolingMode))},
            { MiningInfoType.AmfChipsCriticalTemp, new ColumnPropertyDescription(MiningInfoType.AmfChipsCriticalTemp, Loc.GetStringColonSpace(DisplayStrings.Amf)+ Loc.GetString(LK.ChipsMaxSafeTemp), Loc.GetStringColonSpace(LStrings.ChipsMaxSafeTemp)) },
            #endregion

            #region Miners
            { MiningInfoType.PoolWorker, new ColumnPropertyDescription(MiningInfoType.PoolWorker, LStrings.Worker, Loc.GetStringColonSpace(Loc.GetString(LK.Pool))) },
            { MiningInfoType.MinerWorker, new ColumnPropertyDescription(MiningInfoType.MinerWorker, LStrings.Worker, Loc.GetStringColonSpace(LStrings.CaldeRia)) },
            { MiningInfoType.MinerNotes, new ColumnPropertyDescription(MiningInfoType.MinerNotes, DisplayStrings.Notes, Loc.GetStringColonSpace(DisplayStrings.Notes)) },
            { MiningInfoType.CoinPerDay, new ColumnPropertyDescription(MiningInfoType.CoinPerDay, DisplayStrings.Amount, DisplayStrings.Coin + DisplayStrings.PerDay.ToLower() + DisplayStrings.Colon) },
            { MiningInfoType.PowerEfficiency, new ColumnPropertyDescription(MiningInfoType.PowerEfficiency, DisplayStrings.Power + " " + DisplayStrings.PerThSecond, Loc.GetStringColonSpace(DisplayStrings.PowerEfficiency)) },
            { MiningInfoType.PowerEfficiencyWatt, new ColumnPropertyDescription(MiningInfoType.PowerEfficiencyWatt, DisplayStrings.Power + " " + DisplayStrings.Watt, Loc.GetStringColonSpace(DisplayStrings.PowerEfficiency)) },
            { MiningInfoType.ComputerUptime, new ColumnPropertyDescription(MiningInfoType.ComputerUptime, LStrings.Windows + " " + DisplayStrings.Uptime, Loc.GetStringColonSpace(LStrings.Uptime)) },
            { MiningInfoType.MiningSoftwareUpdate, new ColumnPropertyDescription(MiningInfoType.MiningSoftwareUpdate, LStrings.MiningSoftware + " " + LStrings.Update, Loc.GetStringColonSpace(LStrings.Uptime)) },
            { MiningInfoType.MiningUptimeDays1, new ColumnPropertyDescription(MiningInfoType.MiningUptimeDays1, LStrings.MiningSoftware + " " + DisplayStrings.Uptime + " " + LStrings.Sec1Days, Loc.GetStringColonSpace(LStrings.Uptime)) },
            { MiningInfoType.MiningUptimeDays30, new ColumnPropertyDescription(MiningInfoType.MiningUptimeDays30, LStrings.MiningSoftware + " " + DisplayStrings.Uptime + " " + Loc.GetStringParam(LK.XDaysParam, 30), Loc.GetStringColonSpace(LStrings.Uptime)) },
            { MiningInfoType.MiningSoftware, new ColumnPropertyDescription(MiningInfoType.MiningSoftware, LStrings.MiningSoftware + " " + DisplayStrings.Version, Loc.GetStringColonSpace(LStrings.MiningSoftwareVersion)) },
            { MiningInfoType.AsicDescription, new ColumnPropertyDescription(MiningInfoType.AsicDescription, DisplayStrings.Asic, Loc.GetStringColonSpace(DisplayStrings.Asic))},
            { MiningInfoType.AsicDetails, new ColumnPropertyDescription(MiningInfoType.AsicDetails, LStrings.AsicDetails, Loc.GetStringColonSpace(LStrings.AsicDetails))},
            { MiningInfoType.AsicVoltage, new ColumnPropertyDescription(MiningInfoType.AsicVoltage, Loc.GetStringColonSpace(DisplayStrings.Asic)+ Loc.GetString(DK.Voltage), Loc.GetStringColonSpace(DK.Voltage)) },
            { MiningInfoType.AsicFreq, new ColumnPropertyDescription(MiningInfoType.AsicFreq, Loc.GetStringColonSpace(DisplayStrings.Asic)+ Loc.GetString(LK.Frequency), Loc.GetStringColonSpace(LK.Frequency)) },
            { MiningInfoType.AsicChipTemp, new ColumnPropertyDescription(MiningInfoType.AsicChipTemp, DisplayStrings.Asic+ " " + LStrings.ChipTemp, Loc.GetStringColonSpace(LK.ChipTemp)) },
            { MiningInfoType.FanSpeed, new ColumnPropertyDescription(MiningInfoType.FanSpeed, DisplayStrings.Asic + " " + LStrings.Fan, Loc.GetStringColonSpace(DisplayStrings.Fan)) },
            { MiningInfoType.MacAddress, new ColumnPropertyDescription(MiningInfoType.MacAddress, DisplayStrings.Mac + " " + LK.Address, Loc.GetStringColonSpace(DisplayStrings.Mac)) },
            { MiningInfoType.RevenuePerDayBtc, new ColumnPropertyDescription(MiningInfoType.RevenuePerDayBtc, LStrings.Revenue + " " + DisplayStrings.PerDay.ToLower() + DisplayStrings.Btc, Loc.GetStringColonSpace(LStrings.Revenue)) },
            { MiningInfoType.ProfitPerDayBtc, new ColumnPropertyDescription(MiningInfoType.ProfitPerDayBtc, LK.Profit + " " + DisplayStrings.PerDay.ToLower() + DisplayStrings.Btc, Loc.GetStringColonSpace(LK.Profit)) },
            { MiningInfoType.RevenuePerDayUsd, new ColumnPropertyDescription(MiningInfoType.RevenuePerDayUsd, LStrings.Revenue + " " + DisplayStrings.PerDay.ToLower() + DisplayStrings.Usd, Loc.GetStringColonSpace(LStrings.Revenue) + DisplayStrings.Usd + DisplayStrings.Colon) },
            { MiningInfoType.ProfitPerDayUsd, new ColumnPropertyDescription(MiningInfoType.ProfitPerDayUsd, LK.Profit + " " + DisplayStrings.PerDay.ToLower() + DisplayStrings.Usd, Loc.GetStringColonSpace(LK.Profit) + DisplayStrings.Usd + DisplayStrings.Colon) },
            { MiningInfoType.DeviceCount, new ColumnPropertyDescription(MiningInfoType.DeviceCount, LStrings.Asic + " " + DisplayStrings.Count, Loc.GetStringColonSpace(LStrings.Asic + " " + DisplayStrings.Count)) },
            { MiningInfoType.DeadDeviceCount, new ColumnPropertyDescription(MiningInfoType.DeadDeviceCount, LStrings.AsicDead + " " + DisplayStrings.Count, Loc.GetStringColonSpace(LStrings.AsicDead + " " + DisplayStrings.Count)) },
            { MiningInfoType.DeviceHashrate, new ColumnPropertyDescription(MiningInfoType.DeviceHashrate, DisplayStrings.Device + " " + DK.Hash, Loc.GetStringColonSpace(DisplayStrings.Device+ " " + DK.Hash)) },
            { MiningInfoType.IdealHashrate, new ColumnPropertyDescription(MiningInfoType.IdealHashrate, LStrings.CaldeRia + " " + LK.Hashrate, Loc.GetStringColonSpace(LStrings.Hashrate)) },
            { MiningInfoType.AsicIdealHashrate, new ColumnPropertyDescription(MiningInfoType.AsicIdealHashrate,DisplayStrings.Asic+ " " + LStrings.Hashrate, Loc.GetStringColonSpace(LStrings.Hashrate)) },
            { MiningInfoType.LastSuccessfulApi, new ColumnPropertyDescription(MiningInfoType.LastSuccessfulApi, LK.Last + " " + LStrings.Api, Loc.GetStringColonSpace(LK.Last + " " + LStrings.Api)) },
            { MiningInfoType.AddToWorkerName, new ColumnPropertyDescription(MiningInfoType.AddToWorkerName, LStrings.AddToWorkerName, Loc.GetStringColonSpace(LStrings.AddToWorkerName)) },
            { MiningInfoType.Errors, new ColumnPropertyDescription(MiningInfoType.Errors, DisplayStrings.Miner + " " + LK.Errors, Loc.GetStringColonSpace(LK.Errors)) },
            { MiningInfoType.ProfitProfile, new ColumnPropertyDescription(MiningInfoType.ProfitProfile, LStrings.CaldeRia + " " + LStrings.ProfitProfile, Loc.GetStringColonSpace(LStrings.ProfitProfile)) },
            { MiningInfoType.RemoteHost, new ColumnPropertyDescription(MiningInfoType.RemoteHost, LStrings.CaldeRia + DisplayStrings.Slash+ DisplayStrings.Host, Loc.GetStringColonSpace(LStrings.CaldeRia + DisplayStrings.Slash + DisplayStrings.Host)) },
            { MiningInfoType.AsicAllTempSensors, new ColumnPropertyDescription(MiningInfoType.AsicAllTempSensors,DisplayStrings.Antminer+DisplayStrings.Slash+LStrings.Asic + " "+LStrings.AllTempSensors, Loc.GetStringColonSpace(LStrings.AllTempSensors)) },
            { MiningInfoType.AsicAllTempSensorsChip, new ColumnPropertyDescription(MiningInfoType.AsicAllTempSensorsChip,DisplayStrings.Antminer+DisplayStrings.Slash+LStrings.Asic + " "+LStrings.AllTempSensors+" "+DK.Chip, Loc.GetStringColonSpace(LStrings.AllTempSensors + " " + DK.Chip)) },
            { MiningInfoType.AsicAllTempSensorsPic, new ColumnPropertyDescription(MiningInfoType.AsicAllTempSensorsPic,DisplayStrings.Antminer+DisplayStrings.Slash+LStrings.Asic + " "+LStrings.AllTempSensors+" " + DisplayStrings.Pic, DisplayStrings.Pic + DisplayStrings.Slash) },
            { MiningInfoType.Variables, new ColumnPropertyDescription(MiningInfoType.Variables,  LStrings.Variables, Loc.GetStringColonSpace(LStrings.Variables)) },
            #endregion   
        };


        /// <summary>
        /// Display names for types that have no description object, such as MinerName, MinerIp and
        /// ElectricityPrice. They have no label, and none of these keys appears in _col, so
        /// GetDisplayName is the only method that returns them.
        /// </summary>
        Dictionary<MiningInfoType, string> _colAdditional = new Dictionary<MiningInfoType, string>()
        {
            { MiningInfoType.MinerName, LStrings.CaldeRia + " " + DisplayStrings.Name },
            { MiningInfoType.MinerGroupName, LStrings.CaldeRia + " " + DisplayStrings.Group + " " + DisplayStrings.Name },
            { MiningInfoType.AsicAdditional, Loc.GetStringColonSpace(DisplayStrings.Asic)+ LStrings.Additional },
            { MiningInfoType.MinerIp, LStrings.CaldeRia + " " + DisplayStrings.Ip },
            { MiningInfoType.Algorithm, LStrings.CaldeRia + " " + LStrings.Algorithm },
            { MiningInfoType.ElectricityPrice, LStrings.CaldeRia + " " + LK.Cost + " " + DisplayStrings.Kwh }
        };

        /// <summary>
        /// Returns the column's display text. It never returns null: a type known to neither table
        /// gives an empty string, which a caller can test for.
        /// </summary>
        public string GetDisplayName(MiningInfoType infoType)
        {
            // The additional table is checked first, so a type added to both tables would show
            // this name instead of the main table's description. For example, MinerIp resolves
            // here to the CaldeRia text, a space and the Ip text, and _col is never consulted.
            if (_colAdditional.TryGetValue(infoType, out string res))
                return res;
            ColumnPropertyDescription p;
            // For main-table types the Description is returned, not the Label. For example,
            // AsicVoltage yields the text built from Asic and Voltage in its second argument, not
            // the shorter voltage label.
            if (_col.TryGetValue(infoType, out p))
                return p.Description;
            // This is reached only when neither table has the type.
            return string.Empty;
        }

        /// <summary>
        /// The separator column is built from the LineBreak type alone and takes nothing from the
        /// LineBreak table entry, such as the dashes text.
        /// </summary>
        public ColumnProperty CreateLineBreak() => new ColumnProperty(MiningInfoType.LineBreak);

        /// <summary>
        /// Returns the description object stored in the table, not a copy. Changing its Description
        /// or Label changes what later calls to Get, GetAll and GetDisplayName return on this
        /// instance.
        /// </summary>
        public ColumnPropertyDescription Get(MiningInfoType propertyType)
        {
            ColumnPropertyDescription desc = null;
            // On a miss, TryGetValue leaves desc null. Unknown types and types found only in
            // _colAdditional therefore return null, and callers must check for it before use.
            _col.TryGetValue(propertyType, out desc);
            return desc;
        }

        /// <summary>
        /// Returns every entry of the main table ordered by Description. The _colAdditional types
        /// are never part of the result.
        /// </summary>
        public List<ColumnPropertyDescription> GetAll()
        {
            // ToList makes a new list, so sorting it leaves the dictionary untouched and callers
            // may add or remove items. The items in it are the same objects the table holds.
            var l = _col.Values.ToList();
            // string.CompareTo compares using the current culture, so the order depends on the
            // active culture's sorting rules. List.Sort is not stable: PoolWorker and MinerWorker
            // both use the Worker text as Description, so their relative order is not guaranteed.
            // The sort expects every Description to be non-null, because calling CompareTo on a
            // null Description throws NullReferenceException.
            l.Sort((d, h) => d.Description.CompareTo(h.Description));
            return l;
        }
    }
}
