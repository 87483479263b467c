/// <summary>
/// One exchange's quote for a coin: exchange name, rate in BTC, volume, bid and ask.
/// </summary>
internal sealed class ExchangeRateSource
{
    private readonly string _name;
    private readonly double _rate;
    private readonly double _volume;
    private readonly double _bid;
    private readonly double _ask;

    public ExchangeRateSource(string name, double rate, double volume, double bid, double ask)
    {
        _name = name;
        _rate = rate;
        _volume = volume;
        _bid = bid;
        _ask = ask;
    }

    public string bvy() { return _name; }

    public double bwa() { return _rate; }

    public double bwc() { return _volume; }

    public double bwe() { return _bid; }

    public double bwg() { return _ask; }
}

/// <summary>
/// The exchange picked for a coin with its rate and volume; Selected and Enabled mark the volume
/// and exchange filters it did not meet.
/// </summary>
internal sealed class CoinProfitEntry
{
    private string _coinName;
    private double _rate;
    private double _threshold;
    private bool _enabled;
    private bool _selected;

    public CoinProfitEntry()
    {
    }

    public CoinProfitEntry(string coinName, double rate, double threshold)
    {
        _coinName = coinName;
        _rate = rate;
        _threshold = threshold;
    }

    public string GetCoinName() { return _coinName; }
    public void SetCoinName(string value) { _coinName = value; }
    public double GetRate() { return _rate; }
    public void SetRate(double value) { _rate = value; }
    public double GetThreshold() { return _threshold; }
    public void SetThreshold(double value) { _threshold = value; }
    public bool IsEnabled() { return _enabled; }
    public void SetEnabled(bool value) { _enabled = value; }
    public bool IsSelected() { return _selected; }
    public void SetSelected(bool value) { _selected = value; }
}
