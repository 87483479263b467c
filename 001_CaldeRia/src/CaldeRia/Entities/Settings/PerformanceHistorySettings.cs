using System;

namespace CaldeRia.Entities.Settings
{
    [Serializable]
    public sealed class PerformanceHistorySettings
    {
        public bool Enabled = true;
        /// <summary>
        /// History is kept for this many days.
        /// </summary>
        public int SaveDays = 30;
        /// <summary>
        /// Separator used between fields of saved performance history.
        /// </summary>
        public string Delimiter = StringLookup.cxm(-1533208490);
    }
}
