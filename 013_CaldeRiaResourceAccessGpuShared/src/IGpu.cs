/*
 * Defines the contract for one GPU backend. It exposes identity and bus numbers, the allowed
 * ranges for tunable settings, and live readings such as clocks, temperature, power and
 * utilization. It also has methods that read, change and restore clock offsets, power and
 * temperature limits, voltages and fan behaviour. Each GPU reports its vendor through GpuVendor,
 * and SetState takes a whole GpuSet in one call.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared;

using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.ResourceAccess.Gpu.Shared.Entities;

public interface IGpu
{
    string Name { get; }

    /// <summary>
    /// Device ID in source drivers, might be limited by VISIBLE_DEVICES env flag
    /// </summary>
    int GlobalDeviceId { get; }

    /// <summary>
    /// Device ID specifically for overclocking from manufacturer, generally same as <see cref="BusId"/>
    /// </summary>
    int VendorDeviceId { get; }

    /// <summary>
    /// Device ID from Operating System, might be different from <see cref="VendorDeviceId"/>
    /// </summary>
    int PciBusDeviceId { get; }

    int BusId { get; }

    uint PciIdSubDevice { get; }

    string SubvendorName { get; }

    int VendorId { get; }

    int PerformanceLevels { get; }

    /// <summary>
    /// Additional unstructured data, provided by low level driver like NVAPI
    /// Aka Micron for VRAM vendor
    /// </summary>
    string AdditionalDetails { get; }

    string Uuid { get; }

    GpuMemoryInfo MemoryInfo { get; }

    /// <summary>
    /// Each range carries its own HasRange flag, which is false when Max does not exceed Min.
    /// </summary>
    GpuValueRange VoltageRange { get; }

    GpuValueRange MemoryVoltageRange { get; }

    GpuValueRange ClockRange { get; }

    GpuValueRange ClockLockRange { get; }

    GpuValueRange MemoryRange { get; }

    GpuValueRange PowerRange { get; }

    GpuValueRange TempRange { get; }

    GpuFanRange FanRange { get; }

    GpuValueRange FanTargetTempRange { get; }

    GpuValueRange FanTargetMaxRange { get; }

    IReadOnlyList<GpuFanCurveRange> FanCurveRange { get; }

    int MaxCoreVoltageLock { get; }

    /// <summary>
    /// DebugLog is the only property in this interface that callers can set.
    /// </summary>
    bool DebugLog { get; set; }

    GpuVendor GpuVendor { get; }

    GpuPerformanceStatus GetGpuStatus();

    GpuSpeedValue GetClockSpeed();

    GpuFanValue GetFanSpeed();

    /// <summary>
    /// The GetCurrent readings are unsigned, unlike the signed getters that pair with setters.
    /// </summary>
    uint GetCurrentCoreClockSpeed();

    uint GetCurrentMemoryClockSpeed();

    uint GetCurrentTemperature();

    uint GetCurrentPowerConsumption();

    uint GetCurrentPowerConsumptionDebug();

    uint GetCurrentUtilization();

    uint GetCurrentVoltage();

    int GetCoreClockSpeed();

    int GetMemoryClockSpeed();

    void SetCoreClockSpeed(int deltaSpeed);

    void SetMemoryClockSpeed(int deltaSpeed);
    int GetPowerLimit();

    void SetPowerLimit(int powerPercent);

    int GetCoreVoltage();

    void SetCoreVoltage(int milliVoltage);

    int GetMemoryVoltage();

    void SetMemoryVoltage(int milliVoltage);

    int GetCoreVoltageLock();

    /// <summary>
    /// The voltage lock and the clock lock have no Reset method here, unlike core and memory
    /// voltage.
    /// </summary>
    void SetCoreVoltageLock(int milliVoltage);

    int GetCoreClockLock();

    void SetCoreClockLock(int lockedSpeed);

    int GetTempLimit();

    void SetTempLimit(int tempLimit);

    uint GetFanSpeedPercent();

    uint GetFanSpeedRpm();

    bool IsFanAuto();

    void SetAutoFanSpeed();

    void SetFanSpeed(uint fanPercent);

    int GetFanTargetTemp();

    void SetFanTargetTemp(int targetTemp);

    int GetFanTargetMaxRpm();

    void SetFanTargetMaxRpm(int fanRpm);

    /// <summary>
    /// The fan curve goes in and out as a mutable List, while FanCurveRange is read-only.
    /// </summary>
    List<GpuFanCurve> GetFanCurve();

    void SetFanCurve(List<GpuFanCurve> fanCurves);

    void ForcePerformanceState(bool enable);

    void SetState(GpuSet gpuSet);

    void Reset();

    void ResetCoreClockSpeed();

    void ResetMemoryClockSpeed();

    void ResetPowerLimit();

    void ResetCoreVoltage();

    void ResetMemoryVoltage();

    void ResetTempLimit();
}
