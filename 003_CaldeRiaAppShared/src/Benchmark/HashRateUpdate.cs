/*
 * Carries one hash rate measurement, tagged with the engine type and algorithm it was taken for
 * and optionally a second algorithm. All values are set through a constructor but stay settable
 * afterwards.
 */
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.App.Shared.Benchmark
{
  public class HashRateUpdate
  {
    /// <summary>
    /// This overload leaves DualAlgorithm null.
    /// </summary>
    public HashRateUpdate(string engineType, string algorithm, HashRate hashRate)
    {
      EngineType = engineType;
      Algorithm = algorithm;
      HashRate = hashRate;
    }

    public HashRateUpdate(string engineType, string algorithm, string dualAlgorithm, HashRate hashRate)
    {
      EngineType = engineType;
      Algorithm = algorithm;
      DualAlgorithm = dualAlgorithm;
      HashRate = hashRate;
    }

    public string EngineType { get; set; }
    public string Algorithm { get; set; }
    public string DualAlgorithm { get; set; }
    public HashRate HashRate { get; set; }
  }
}
