/*
 * Builds the fixed list of miner filter properties, pairing each FilterPropertyType with a
 * localized display name. The list reaches PropertiesBase through the GetList override, which is
 * the class's only real member. Most names are a single localized string. Some are composed from
 * pieces: the ASIC-specific ones are prefixed with Loc.GetStringColonSpace(LocKey.Asic), and a few
 * splice in CommonConfig markers such as NoProperty, ApiNumberProperty and SecondsAddendum.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaldeRia.App.Shared.Intelligence.Filter;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Settings.MinerFilters;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Intelligence.MinerFilters.Properties
{
    /// <summary>
    /// Passes itself as the third type argument of PropertiesBase, so the base is typed to this
    /// class.
    /// </summary>
    public class FilterProperties : PropertiesBase<FilterProperty, FilterPropertyType, FilterProperties>
    {
        #region Constructors

        /// <summary>
        /// Left empty; every entry comes from GetList.
        /// </summary>
        public FilterProperties()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Builds a fresh list with 26 entries on every call, so each name reflects whatever Loc
        /// returns at that moment. Entries appear in the order written here. To add a filter
        /// property, add its FilterPropertyType here together with a display name.
        /// </summary>
        protected override List<FilterProperty> GetList()
        {
            // For LastSuccessfulApi and Uptime, the summary text has every CommonConfig.NoProperty
            // occurrence removed and is trimmed before SecondsAddendum is appended. Description
            // instead keeps NoProperty as a joiner between its label and its summary.
            return new List<FilterProperty>
            {
                new FilterProperty(FilterPropertyType.AsicDescription,
                    Loc.GetString(LocKey.FilterPropertyTypeAsicDescription)),
                new FilterProperty(FilterPropertyType.AsicDetails,
                    Loc.GetString(LocKey.FilterPropertyTypeAsicDetails)),
                new FilterProperty(FilterPropertyType.AvgHashrate,
                    Loc.GetString(LocKey.FilterPropertyTypeAvgHashrate)),
                new FilterProperty(FilterPropertyType.Description,
                    Loc.GetString(LocKey.FilterPropertyTypeDescription) + CommonConfig.NoProperty +
                    Loc.GetString(LocKey.FilterPropertyTypeDescriptionSummary)),
                new FilterProperty(FilterPropertyType.AsicAdditional,
                    Loc.GetStringColonSpace(LocKey.Asic) +
                    Loc.GetString(LocKey.FilterPropertyTypeAsicAdditional)),
                new FilterProperty(FilterPropertyType.DeviceHashrate,
                    Loc.GetString(LocKey.FilterPropertyTypeDeviceHashrate)),
                new FilterProperty(FilterPropertyType.AsicDeviceIdealHashrate,
                    Loc.GetStringColonSpace(LocKey.Asic) +
                    Loc.GetString(LocKey.FilterPropertyTypeAsicDeviceIdealHashrate)),
                new FilterProperty(FilterPropertyType.AsicVoltage,
                    Loc.GetStringColonSpace(LocKey.Asic) +
                    Loc.GetString(LocKey.FilterPropertyTypeAsicVoltage)),
                new FilterProperty(FilterPropertyType.AsicFreq,
                    Loc.GetStringColonSpace(LocKey.Asic) + Loc.GetString(LocKey.FilterPropertyTypeAsicFreq)),
                new FilterProperty(FilterPropertyType.GroupName, Loc.GetString(LocKey.FilterPropertyTypeGroupName)),
                new FilterProperty(FilterPropertyType.Hashrate, Loc.GetString(LocKey.FilterPropertyTypeHashrate)),
                new FilterProperty(FilterPropertyType.FirmwareVersion,
                    Loc.GetString(LocKey.FilterPropertyTypeFirmwareVersion)),
                new FilterProperty(FilterPropertyType.ChipFailures,
                    Loc.GetString(LocKey.FilterPropertyTypeChipFailures)),
                new FilterProperty(FilterPropertyType.RevenueCompareIdeal,
                    Loc.GetString(LocKey.FilterPropertyTypeRevenueCompareIdeal)),
                new FilterProperty(FilterPropertyType.ProfitCompareIdeal,
                    Loc.GetString(LocKey.FilterPropertyTypeProfitCompareIdeal)),
                new FilterProperty(FilterPropertyType.FullWorkerName,
                    Loc.GetString(LocKey.FilterPropertyTypeFullWorkerName)),
                new FilterProperty(FilterPropertyType.LastSuccessfulApi,
                    Loc.GetString(LocKey.FilterPropertyTypeLastSuccessfulApi) + CommonConfig.ApiNumberProperty +
                    Loc.GetString(LocKey.FilterPropertyTypeLastSuccessfulApiSummary).Replace(CommonConfig.NoProperty, string.Empty).Trim() +
                    CommonConfig.SecondsAddendum),
                new FilterProperty(FilterPropertyType.ProfitProfile, Loc.GetString(LocKey.FilterPropertyTypeProfitProfile)),
                new FilterProperty(FilterPropertyType.Temperature,
                    Loc.GetString(LocKey.FilterPropertyTypeTemperature)),
                new FilterProperty(FilterPropertyType.ChipTemperature,
                    Loc.GetString(LocKey.FilterPropertyTypeChipTemperature)),
                new FilterProperty(FilterPropertyType.Uptime, Loc.GetString(LocKey.FilterPropertyTypeUptime) +
                    CommonConfig.ApiNumberProperty + Loc.GetString(LocKey.FilterPropertyTypeLastSuccessfulApiSummary)
                        .Replace(CommonConfig.NoProperty, string.Empty).Trim() + CommonConfig.SecondsAddendum),
                new FilterProperty(FilterPropertyType.Variable, Loc.GetString(LocKey.FilterPropertyTypeVariable)),
                new FilterProperty(FilterPropertyType.CoolingMode, Loc.GetString(LocKey.FilterPropertyTypeCoolingMode)),
                new FilterProperty(FilterPropertyType.ChipsCriticalTemp,
                    Loc.GetString(LocKey.FilterPropertyTypeChipsCriticalTemp)),
                new FilterProperty(FilterPropertyType.DeviceCount,
                    Loc.GetString(LocKey.FilterPropertyTypeDeviceCount)),
                new FilterProperty(FilterPropertyType.MinerType,
                    Loc.GetString(LocKey.FilterPropertyTypeMinerType))
            };
        }

        #endregion Methods
    }
}
