using System;

/// <summary>
/// A start and end time checked against the current UTC time.
/// </summary>
internal sealed class TimeRange
{
    private DateTime start;

    private DateTime end;

    public TimeRange(DateTime startTime, DateTime endTime)
    {
        SetStart(startTime);
        SetEnd(endTime);
    }

    public DateTime GetStart()
    {
        return start;
    }

    public void SetStart(DateTime value)
    {
        start = value;
    }

    public DateTime GetEnd()
    {
        return end;
    }

    public void SetEnd(DateTime value)
    {
        end = value;
    }

    public bool IsCurrent()
    {
        // Both ends are inclusive, and the stored times are compared as UTC.
        return DateTime.UtcNow >= GetStart() && DateTime.UtcNow <= GetEnd();
    }
}
