using System;
using System.Collections.Generic;
namespace bbttu
{
  /// <summary>
  /// Maps algorithm names to the factories that build the matching algorithm object for an entry.
  /// </summary>
  internal static class AlgorithmFactoryMap
  {
    private static Dictionary<string, Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement>> factoriesByAlgorithmName;

    static AlgorithmFactoryMap()
    {
      // Keys come from ooipp.shwrw. Two entries with the same shwrw would make this initializer
      // throw, which then fails the whole type.
      AlgorithmFactoryMap.factoriesByAlgorithmName = new Dictionary<string, Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement>>()
      {
        { ooipp.iarph.shwrw, AlgorithmFactoryMap.ymzpb },
        { ooipp.quxpj.shwrw, AlgorithmFactoryMap.tufpb },
        { ooipp.orkqm.shwrw, AlgorithmFactoryMap.tufpb },
        { ooipp.kdmuw.shwrw, AlgorithmFactoryMap.tufpb },
        { ooipp.fbcfs.shwrw, AlgorithmFactoryMap.vsnno },
        { ooipp.mhkkp.shwrw, AlgorithmFactoryMap.vsnno },
        { ooipp.ptgtu.shwrw, AlgorithmFactoryMap.vsnno },
        { ooipp.qqzun.shwrw, AlgorithmFactoryMap.tufpb },
        { ooipp.hmovm.shwrw, AlgorithmFactoryMap.tufpb },
        { ooipp.bfqpc.shwrw, AlgorithmFactoryMap.tufpb },
        { ooipp.daghj.shwrw, AlgorithmFactoryMap.vsnno },
        { ooipp.yfmna.shwrw, AlgorithmFactoryMap.vsnno },
        { ooipp.rblmp.shwrw, AlgorithmFactoryMap.vsnno },
        { ooipp.wevca.shwrw, AlgorithmFactoryMap.tufpb },
        { ooipp.agaep.shwrw, AlgorithmFactoryMap.vpwgc },
        { ooipp.snlzc.shwrw, AlgorithmFactoryMap.wlwxe }
      };
    }

    /// <summary>
    /// Each read returns a new delegate instance, so comparing two reads by reference is not a
    /// reliable equality test.
    /// </summary>
    public static Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement> wlwxe => new Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement>(AlgorithmFactoryMap.CreateDiffieHellmanAlgorithm);

    public static Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement> vpwgc => new Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement>(AlgorithmFactoryMap.CreateRsaAlgorithm);

    public static Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement> ymzpb => new Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement>(AlgorithmFactoryMap.CreateDsaAlgorithm);

    public static Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement> vsnno => new Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement>(AlgorithmFactoryMap.CreateEcdsaAlgorithm);

    public static Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement> tufpb => new Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement>(AlgorithmFactoryMap.CreateEcdhAlgorithm);

    private static CngSecretAgreement CreateEcdhAlgorithm(PublicKeyAlgorithmDescriptor descriptor) => new iduyd(descriptor);

    private static CngSecretAgreement CreateEcdsaAlgorithm(PublicKeyAlgorithmDescriptor descriptor) => new lpfqi(descriptor);

    private static CngSecretAgreement CreateDsaAlgorithm(PublicKeyAlgorithmDescriptor descriptor) => new vlcbl(descriptor);

    private static CngSecretAgreement CreateRsaAlgorithm(PublicKeyAlgorithmDescriptor descriptor) => new ijyhr(descriptor);

    private static CngSecretAgreement CreateDiffieHellmanAlgorithm(PublicKeyAlgorithmDescriptor descriptor) => new tzayd(descriptor);
  }
}
