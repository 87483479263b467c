/// <summary>
/// Holds one device's settings: device id, memory clock and power limit as unsigned integers, a
/// label, a CodeFamily profile and an ApplyMode. Values are set only through the six-argument
/// constructor, whose mode argument falls back to the enum's default value. The setters are
/// private, so after construction callers can only read the values back through the getters. The
/// parameterless constructor leaves every field at its default, with a null label.
/// </summary>
internal sealed class DeviceSettings
{
    private uint _deviceId;
    private uint _memoryClock;
    private uint _powerLimit;
    private string _label;
    private CodeFamily _profile;
    private ApplyMode _mode;

    public DeviceSettings()
    {
    }

    public DeviceSettings(uint deviceId, uint memoryClock, uint powerLimit, string label, CodeFamily profile, ApplyMode mode = default(ApplyMode))
    {
        SetDeviceId(deviceId);
        SetMemoryClock(memoryClock);
        SetPowerLimit(powerLimit);
        SetLabel(label);
        SetProfile(profile);
        SetMode(mode);
    }

    public uint GetDeviceId()
    {
        return _deviceId;
    }
    private void SetDeviceId(uint deviceId)
    {
        this._deviceId = deviceId;
    }

    public uint GetMemoryClock()
    {
        return _memoryClock;
    }
    private void SetMemoryClock(uint memoryClock)
    {
        this._memoryClock = memoryClock;
    }

    public uint GetPowerLimit()
    {
        return _powerLimit;
    }
    private void SetPowerLimit(uint powerLimit)
    {
        this._powerLimit = powerLimit;
    }

    public string GetLabel()
    {
        return _label;
    }
    private void SetLabel(string label)
    {
        this._label = label;
    }

    public CodeFamily GetProfile()
    {
        return _profile;
    }
    private void SetProfile(CodeFamily profile)
    {
        this._profile = profile;
    }

    public ApplyMode GetMode()
    {
        return _mode;
    }
    private void SetMode(ApplyMode mode)
    {
        this._mode = mode;
    }
}
