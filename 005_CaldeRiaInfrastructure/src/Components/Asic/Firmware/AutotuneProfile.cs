/*
 * Estimates the power draw of a deserialized autotune profile for a given hardware type. Hashrate,
 * Volt, Freq and Chains come from JSON. GetPower walks each chain, asks ProfileChains for its
 * average chip frequency (falling back to the profile Freq), and sums a per-chain estimate from
 * GetChainPower. That estimate uses per-hardware factors looked up in a fixed table.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.Infrastructure.Components.Asic.Firmware
{
  public class AutotuneProfile
  {
    /// <summary>
    /// Per-hardware factors; a hardware type missing here makes GetPower return 0.
    /// </summary>
    private Dictionary<KnownHardware, PowerFactors> _powerTable;

    public AutotuneProfile()
    {
      _powerTable = new Dictionary<KnownHardware, PowerFactors>
                    {
                      { KnownHardware.AntminerS17, new PowerFactors(1.6, 14300, 0.00064, 15) },
                      { KnownHardware.AntminerS17p, new PowerFactors(3, 14300, 0.000484, 5) },
                      { KnownHardware.AntminerT17, new PowerFactors(2.3, 14000, 0.000375, 15) },
                      { KnownHardware.AntminerT17p, new PowerFactors(2.65, 14300, 0.000459, 0) }
                    };
    }

    public int Hashrate { get; set; }
    public int Volt { get; set; }
    public int Freq { get; set; }
    public List<ProfileChains> Chains { get; set; }

    public double GetPower(KnownHardware hardware)
    {
      // No chains, or hardware without factors, yields 0 rather than a failed dictionary lookup in
      // GetChainPower.
      if (Chains == null || Chains.Count == 0 || !_powerTable.ContainsKey(hardware))
        return 0;

      double result = 0;

      foreach (ProfileChains chain in Chains)
      {
        double chainFreq = chain.GetChainAvgFreq(Freq);
        double chainPower = GetChainPower(hardware, chainFreq);

        result += chainPower;
      }

      return result;
    }

    private double GetChainPower(KnownHardware hardware, double chainFreq)
    {
      PowerFactors factors = _powerTable[hardware];
      double voltageDivisor = hardware == KnownHardware.AntminerS17 ? 240D : hardware == KnownHardware.AntminerS17p ? 275D : 260D;
      // Volt is an int but V0 * 100 is a double, so the division is floating point; for
      // AntminerT17p with Volt 265 the bracket is 265 / 265 + 0 = 1, giving cv = (1 / 260)^2.
      double cv = Math.Pow((Volt / (factors.V0 * 100) + factors.DeltaV) / voltageDivisor, 2);
      double cf = chainFreq / factors.F0;
      double ch = Hashrate * factors.T0;

      // Each chain adds a fixed 500 on top of the product, so a chain whose average frequency is 0
      // still contributes 500.
      return 500D + (cv * cf * ch);
    }

    #region Power Calculations

    private sealed class PowerFactors
    {
      public PowerFactors(double v0, double f0, double t0, int deltaV)
      {
        V0 = v0;
        F0 = f0;
        T0 = t0;
        DeltaV = deltaV;
      }

      public double V0 { get; private set; }
      public double F0 { get; private set; }
      public double T0 { get; private set; }
      public int DeltaV { get; private set; }
    }

    #endregion
  }
}
