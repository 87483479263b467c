using System.Collections.Generic;

/// <summary> One reading of a miner's speed and its devices' temperatures. </summary>
internal sealed class SpeedSample
{
    public double Speed { get; set; }

    /// <summary> Temperature by device name. </summary>
    public Dictionary<string, double> DeviceTemp { get; set; } = new Dictionary<string, double>();
}
