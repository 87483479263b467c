/// <summary>
/// How settings are applied to an AMD card: the card table's modes, the fan modes and the tool
/// or architecture a card is driven by. Unknown is used when a card's architecture is not known.
/// </summary>
internal enum ApplyMode
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4,
    Mode5,
    Mode6,
    Default,
    Manual,
    Curve,
    Unknown,
    AmdLegacy,
    AmdUtil,
    AmdGpuMonitor,
    Vega,
    Vega56,
    Vega64,
    VegaLC
}
