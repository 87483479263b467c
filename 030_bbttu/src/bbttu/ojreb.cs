using System;
using System.Collections.Generic;
namespace bbttu
{
  /// <summary>
  /// Maps algorithm names to the factories that build the matching algorithm object for an entry.
  /// </summary>
  internal static class ojreb
  {
    private static Dictionary<string, Func<fzrue, sghif>> factoriesByAlgorithmName;

    static ojreb()
    {
      // Keys come from ooipp.shwrw. Two entries with the same shwrw would make this initializer
      // throw, which then fails the whole type.
      ojreb.factoriesByAlgorithmName = new Dictionary<string, Func<fzrue, sghif>>()
      {
        { ooipp.iarph.shwrw, ojreb.ymzpb },
        { ooipp.quxpj.shwrw, ojreb.tufpb },
        { ooipp.orkqm.shwrw, ojreb.tufpb },
        { ooipp.kdmuw.shwrw, ojreb.tufpb },
        { ooipp.fbcfs.shwrw, ojreb.vsnno },
        { ooipp.mhkkp.shwrw, ojreb.vsnno },
        { ooipp.ptgtu.shwrw, ojreb.vsnno },
        { ooipp.qqzun.shwrw, ojreb.tufpb },
        { ooipp.hmovm.shwrw, ojreb.tufpb },
        { ooipp.bfqpc.shwrw, ojreb.tufpb },
        { ooipp.daghj.shwrw, ojreb.vsnno },
        { ooipp.yfmna.shwrw, ojreb.vsnno },
        { ooipp.rblmp.shwrw, ojreb.vsnno },
        { ooipp.wevca.shwrw, ojreb.tufpb },
        { ooipp.agaep.shwrw, ojreb.vpwgc },
        { ooipp.snlzc.shwrw, ojreb.wlwxe }
      };
    }

    /// <summary>
    /// Each read returns a new delegate instance, so comparing two reads by reference is not a
    /// reliable equality test.
    /// </summary>
    public static Func<fzrue, sghif> wlwxe => new Func<fzrue, sghif>(ojreb.CreateDiffieHellmanAlgorithm);

    public static Func<fzrue, sghif> vpwgc => new Func<fzrue, sghif>(ojreb.CreateRsaAlgorithm);

    public static Func<fzrue, sghif> ymzpb => new Func<fzrue, sghif>(ojreb.CreateDsaAlgorithm);

    public static Func<fzrue, sghif> vsnno => new Func<fzrue, sghif>(ojreb.CreateEcdsaAlgorithm);

    public static Func<fzrue, sghif> tufpb => new Func<fzrue, sghif>(ojreb.CreateEcdhAlgorithm);

    private static sghif CreateEcdhAlgorithm(fzrue descriptor) => new iduyd(descriptor);

    private static sghif CreateEcdsaAlgorithm(fzrue descriptor) => new lpfqi(descriptor);

    private static sghif CreateDsaAlgorithm(fzrue descriptor) => new vlcbl(descriptor);

    private static sghif CreateRsaAlgorithm(fzrue descriptor) => new ijyhr(descriptor);

    private static sghif CreateDiffieHellmanAlgorithm(fzrue descriptor) => new tzayd(descriptor);
  }
}
