namespace CaldeRia.App.Shared.Cloud.CommandProcessor
{
    /// <summary>
    /// Values of web command parameters.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The Whatsminer power modes a web command names (WebAsicParam.WhatsminerPowerMode).
        /// </summary>
        public const string PowerModeNormal = "normal";
        public const string PowerModeLow = "low";
        public const string PowerModeHigh = "high";
    }
}
