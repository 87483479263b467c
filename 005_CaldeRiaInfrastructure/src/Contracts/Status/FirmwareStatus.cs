/*
 * Carries a snapshot of a device's firmware: firmware-kind flags, version, profile, chain list and
 * chip counts. It is a protobuf message with no explicit field numbers, and it holds data only.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.ASIC;
using GARVARO.Infrastructure;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    /// <summary>
    /// With ImplicitFields.AllPublic, protobuf-net numbers the public properties by name in
    /// alphabetical order, so adding, renaming or removing one shifts the other tags on the wire.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public class FirmwareStatus
    {
        #region Properties

        public bool IsVnishFirmware { get; set; }

        public bool IsAmFirmware { get; set; }

        public bool HasFirmwareLicense { get; set; }

        public string Version { get; set; }

        public AmfProfileWrapper ProfileWrapper { get; set; }

        public bool AsicBoost { get; set; }

        public bool FullReboot { get; set; }

        public bool ImmersionMode { get; set; }

        public AntivirusScanStatus AntivirusScan { get; set; }

        public List<AsicChainStatus> ChainList { get; set; }

        public int ChipCount { get; set; }

        public int ChipGreen { get; set; }

        public int ChipRed { get; set; }

        public string MiningProfileLog { get; set; }

        public bool IsAmPartnerFirmware { get; set; }

        public bool IsManualFan { get; set; }

        public int ChipsCriticalTemp { get; set; }

        public string FirmwarePlatform { get; set; }

        public string FirmwareInstallType { get; set; }

        #endregion

        /// <summary>
        /// Leaves every property at its default, so ChainList, ProfileWrapper and the strings start
        /// as null.
        /// </summary>
        public FirmwareStatus()
        {

        }
    }
}
