using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.Infrastructure.Components.Asic
{
  /// <summary>
  /// Maps from KnownHardware type to DetectString
  /// </summary>
  public class HardwareMapping
  {
    /// <summary>
    /// Pairs a KnownHardware value with the string used to detect it.
    /// </summary>
    public HardwareMapping()
    {
    }

    public KnownHardware Hardware { get; set; }
    public string DetectString { get; set; }
  }
}
