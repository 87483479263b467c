using System;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Components.Asic.Firmware
{
  /// <summary>
  /// One chain of a profile, with optional per-chain frequency and colon-separated per-chip
  /// frequencies.
  /// </summary>
  public class ProfileChains
  {
    public ProfileChains()
    {
    }

    
    public int Freq { get; set;}
    public string Chips { get; set; }

    /// <summary>
    /// Averages the chip frequencies; a chip of 0 or one that is not a number uses the chain Freq,
    /// or rootFreq when Freq is not positive. For example, "600::0:700" with freq 650 gives
    /// (600+650+700)/3 = 650.
    /// </summary>
    public double GetChainAvgFreq(int rootFreq)
    {
      var freq = rootFreq;

      if (Freq > 0)
        freq = Freq;

      var result = 0D;
      // A null Chips is treated as empty. Empty segments are dropped, so they do not count toward the
      // average.
      var chips = (Chips ?? string.Empty).Split(new []{':'}, StringSplitOptions.RemoveEmptyEntries);

      if (chips.Length > 0)
      {
        foreach (string chip in chips)
        {
          var chipFreq = StringHelper.SafeToInt(chip);

          if (chipFreq == 0)
            chipFreq = freq;

          result += chipFreq;
        }

        return result / chips.Length;
      }

      return 0;
    }
  }
}
