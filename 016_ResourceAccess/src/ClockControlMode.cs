/// <summary>
/// How an AMD card's clocks can be controlled: per level, through the power-save states, or
/// only by a reset.
/// </summary>
internal enum ClockControlMode
{
    Supported,
    PowerSave,
    Reset
}
