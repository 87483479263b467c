/*
 * One autotune profile entry built by AutotuneProfiles.Load: its name, scaled hashrate and
 * computed power.
 */
using GARVARO.Infrastructure.Utils;


namespace CaldeRia.Infrastructure.Components.Asic.Firmware
{
  public class AutotuneInfo
  {
    public AutotuneInfo()
    {
    }

    public string Name { get; set;}
    public double Hashrate { get; set;}
    public int Power { get; set;}
  }
}
