/*
 * Serializable pair of a custom numeric value, which starts at 1.00, and a flag choosing whether
 * to use it.
 */
using System;

namespace CaldeRia.Entities.Settings
{
    [Serializable]
    public class FactorSettings
    {
        public FactorSettings()
        {
            CustomValue = 1.00D;
        }

        public double CustomValue { get; set; }
        public bool UseCustom { get; set; }
    }
}
