using System;

/// <summary>
/// An int value paired with the UTC time it was recorded. SetValue does not change the timestamp.
/// </summary>
internal sealed class TimedValue
{
    private int _Value;

    private DateTime _TimestampUTC; // the time in UTC when the value was recorded

    public TimedValue(int value)
    {
        // The constructor stamps the current UTC time. Later updates must call SetTimestamp
        // themselves.
        this.SetValue(value);
        this.SetTimestamp(DateTime.UtcNow);
    }

    public int GetValue()
    {
        return _Value;
    }

    public void SetValue(int value)
    {
        _Value = value;
    }

    public DateTime GetTimestamp()
    {
        return _TimestampUTC;
    }

    public void SetTimestamp(DateTime value)
    {
        _TimestampUTC = value;
    }
}
