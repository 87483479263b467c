/*
 * Versioned options for recording performance history: enabled by default, a SaveDays value of 30,
 * a sample every 60 seconds, a delimiter read through StringLookup.cxm, the fields to export, and
 * a chip temperature switch.
 */
using System;
using CaldeRia.Infrastructure.Entities.Data;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings.History
{
    [Serializable]
    public sealed class PerformanceHistorySettings : ConfigVersion
    {
        public bool Enabled = true;
        public int SaveDays = 30;
        public string Delimiter = StringLookup.cxm(-1533208490);

        /// <summary>
        /// Seconds between two stored samples.
        /// </summary>
        public int DataCollectionResolution = 60;
        public ExportFieldType ExportFields = ExportFieldType.HashRate;
        public bool UseChipTemperature;
    
        /// <summary>
        /// The fields declared here are bools, ints, a string and an ExportFieldType, so a
        /// memberwise copy needs no further steps.
        /// </summary>
        public PerformanceHistorySettings Clone()
        {
            PerformanceHistorySettings clone = (PerformanceHistorySettings)this.MemberwiseClone();
            return clone;
        }
}
}
