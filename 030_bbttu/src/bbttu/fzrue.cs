using Rebex.Security.Cryptography;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
namespace bbttu
{
  /// <summary>
  /// Catalogue entry for one public-key algorithm: a name record, key info and a factory for the
  /// algorithm object. Entries are shared through static maps, so one name resolves to one
  /// instance, and the counterpart and usage group lookups rely on that identity.
  /// </summary>
  internal class fzrue
  {
    /// <summary>
    /// Keyed by the full name, for example "ecdh-sha2-nistp256" or "rsa" followed by a size.
    /// Lookups are case-sensitive even though the prefix checks in leosl ignore case.
    /// </summary>
    private static ConcurrentDictionary<string, fzrue> descriptorsByName;
    /// <summary>
    /// Holds each curve pairing in both directions, so one lookup finds the partner from either
    /// side.
    /// </summary>
    private static ConcurrentDictionary<fzrue, fzrue> counterparts;
    /// <summary>
    /// Groups are created on first access through GetOrAdd, so reading a usage before anything is
    /// registered yields an empty group rather than a missing one.
    /// </summary>
    private static ConcurrentDictionary<fzrue.AlgorithmUsage, ohlaz<fzrue>> usageGroups;
    private readonly Func<fzrue, sghif> algorithmFactory;
    private readonly Func<bool> isKeyAgreementFunc;
    private readonly Func<bool> isSignatureFunc;
    private readonly Func<bool> isEncryptionFunc;
    private readonly Func<bool> isSupportedFunc;
    private Lazy<vrakk> lazyDetails;
    private rsngu complexNameValue;
    private tungv keyInfoValue;

    static fzrue()
    {
      // Statics must be built before any lookup; otherwise descriptorsByName would still be null
      // when leosl is called.
      fzrue.jqzjk();
    }

    public static void jqzjk()
    {
      // When cyefc is false, nothing is built and the static maps stay null. Every public lookup
      // checks the same flag first, so they return null instead of failing.
      if (!CryptoHelper.cyefc)
        return;
      fzrue.okvxu();
    }

    public fzrue(rsngu complexName, tungv keyInfo, Func<fzrue, sghif> algFactory)
      : this(complexName, keyInfo, algFactory, () => true)
    {
    }

    public fzrue(rsngu complexName, tungv keyInfo, Func<fzrue, sghif> algFactory, Func<bool> isSupportedFunc)
    {
      bool flag = complexName != null;
      if (!flag)
        throw new ArgumentNullException(nameof (complexName));
      flag = keyInfo != null;
      if (!flag)
        throw new ArgumentNullException(nameof (keyInfo));
      flag = algFactory != null;
      if (!flag)
        throw new ArgumentNullException(nameof (algFactory));
      this.rnkbo = complexName;
      this.bvvja = keyInfo;
      this.algorithmFactory = algFactory;
      // Each usage check is turned into a delegate and passed through otjxd.wwsbz before it is
      // stored. The raw group lookups are never called directly.
      this.isSignatureFunc = new Func<bool>(this.IsSignatureAlgorithm);
      this.isKeyAgreementFunc = new Func<bool>(this.IsKeyAgreementAlgorithm);
      this.isEncryptionFunc = new Func<bool>(this.IsEncryptionAlgorithm);
      this.isKeyAgreementFunc = otjxd.wwsbz<bool>(this.isKeyAgreementFunc);
      this.isSignatureFunc = otjxd.wwsbz<bool>(this.isSignatureFunc);
      this.isEncryptionFunc = otjxd.wwsbz<bool>(this.isEncryptionFunc);
      this.isSupportedFunc = isSupportedFunc;
      // ExecutionAndPublication runs CreateDetails at most once, even when several threads read
      // oorcy at the same time.
      this.lazyDetails = new Lazy<vrakk>(new Func<vrakk>(this.CreateDetails), LazyThreadSafetyMode.ExecutionAndPublication);
    }

    public bool vggsa => this.isSignatureFunc();

    public bool yophm => this.isKeyAgreementFunc();

    public bool iikcl => this.isEncryptionFunc();

    public vrakk oorcy => this.lazyDetails.Value;

    public bool dxupj
    {
      get
      {
        // Both the global flag and the entry's own check must pass. Curves built with
        // IsNonFipsCurveSupported report false while UseFipsAlgorithmsOnly is set, which keeps
        // them out of FIPS-only mode.
        bool flag = !CryptoHelper.cyefc || !this.isSupportedFunc();
        if (flag)
          return false;
        return true;
      }
    }

    public rsngu rnkbo
    {
      get => this.complexNameValue;
      private set => this.complexNameValue = value;
    }

    public tungv bvvja
    {
      get => this.keyInfoValue;
      private set => this.keyInfoValue = value;
    }

    public ooipp bxddc => this.rnkbo.lrlrh;

    public AsymmetricKeyAlgorithmId rsxsh => this.rnkbo.uikca;

    private static ohlaz<fzrue> KeyAgreementGroup => fzrue.usageGroups.GetOrAdd(fzrue.AlgorithmUsage.KeyAgreement, usage => new ohlaz<fzrue>());

    private static ohlaz<fzrue> SignatureGroup => fzrue.usageGroups.GetOrAdd(fzrue.AlgorithmUsage.Signature, usage => new ohlaz<fzrue>());

    private static ohlaz<fzrue> EncryptionGroup => fzrue.usageGroups.GetOrAdd(fzrue.AlgorithmUsage.Encryption, usage => new ohlaz<fzrue>());

    /// <summary>
    /// Resolves a name to its shared entry. Null input throws. When cyefc is false, or the name is
    /// neither listed nor parseable, the result is null.
    /// </summary>
    public static fzrue leosl(string complexName)
    {
      if (complexName == null)
        throw new ArgumentNullException(nameof (complexName));
      if (!CryptoHelper.cyefc)
        return null;
      fzrue descriptor = fzrue.FindDescriptor(complexName);
      if (descriptor != null)
        return descriptor;
      // Unlisted RSA, DSA and DH names are parsed and added on demand. Any other unlisted name,
      // including unknown curves, yields null.
      if (complexName.StartsWith("rsa", StringComparison.OrdinalIgnoreCase))
        return fzrue.GetOrAddRsaDescriptor(complexName);
      if (complexName.StartsWith("dsa", StringComparison.OrdinalIgnoreCase))
        return fzrue.GetOrAddDsaDescriptor(complexName);
      if (complexName.StartsWith("dh", StringComparison.OrdinalIgnoreCase))
        return fzrue.GetOrAddDiffieHellmanDescriptor(complexName);
      return null;
    }

    public static fzrue nnabk(pvhop bCryptAlgorithmTraits)
    {
      if (bCryptAlgorithmTraits == null)
        throw new ArgumentNullException(nameof (bCryptAlgorithmTraits));
      // Traits for which bcbzr() is true are rejected outright.
      if (bCryptAlgorithmTraits.bcbzr())
        throw new ArgumentException(nameof (bCryptAlgorithmTraits));
      if (!CryptoHelper.cyefc)
        return null;
      return fzrue.leosl(fzrue.GetComplexName(bCryptAlgorithmTraits));
    }

    /// <summary>
    /// Returns the paired ECDH or ECDSA entry for the same curve, or null when the entry has no
    /// pair (RSA, DSA and DH).
    /// </summary>
    public virtual fzrue rlnah() => fzrue.FindCounterpart(this);

    public virtual sghif kzbif() => this.algorithmFactory(this);

    /// <summary>
    /// The order matters here. The usage groups must exist before counterparts and registration
    /// call leosl, and descriptors must be built before anything looks them up by name. Running
    /// this again replaces every map.
    /// </summary>
    public static void okvxu()
    {
      fzrue.usageGroups = new ConcurrentDictionary<fzrue.AlgorithmUsage, ohlaz<fzrue>>();
      fzrue.InitializeDescriptors();
      fzrue.InitializeCounterparts();
      fzrue.RegisterKeyAgreementAlgorithms();
      fzrue.RegisterSignatureAlgorithms();
      fzrue.RegisterEncryptionAlgorithms();
    }

    public override string ToString() => lvfcm.rrtbw("KeyInfo: {0}, BCryptAlgorithmName: {1}", (object) this.bvvja, (object) this.bxddc);

    private static string GetComplexName(pvhop traits)
    {
      // Produces names such as "ecdsa-sha2-nistp256", with the lowercased algorithm id followed by
      // "-sha2-" and the curve part. Other traits give the lowercased id followed by pnaun.
      if (traits.iihig)
        return lvfcm.sxrxy(traits.ijizi.ToString().ToLowerInvariant(), "-", "sha2", "-", traits.zfzgk);
      return lvfcm.gjbvw((object) traits.ijizi.ToString().ToLowerInvariant(), (object) traits.pnaun);
    }

    private static fzrue CreateRsaDescriptor(tungv keyInfo) => new fzrue(new rsngu("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), keyInfo, ojreb.vpwgc);

    private static fzrue CreateDiffieHellmanDescriptor(tungv keyInfo) => new fzrue(new rsngu("dh", pcwpp.hqccf, ooipp.snlzc, AsymmetricKeyAlgorithmId.DiffieHellman), keyInfo, ojreb.wlwxe);

    private static fzrue CreateDsaDescriptor(tungv keyInfo) => new fzrue(new rsngu("dsa", pcwpp.fpplb, ooipp.iarph, AsymmetricKeyAlgorithmId.DSA), keyInfo, ojreb.ymzpb);

    private static tungv ParseKeyInfo(string complexName) => tungv.gfydh(complexName);

    /// <summary>
    /// When two threads add the same name at once, GetOrAdd keeps a single winner. Only the thread
    /// whose instance was stored registers it, so the usage groups never get the same name
    /// registered twice.
    /// </summary>
    private static fzrue GetOrAddRsaDescriptor(string complexName)
    {
      tungv keyInfo = fzrue.ParseKeyInfo(complexName);
      if (keyInfo == null)
        return null;
      fzrue created = fzrue.CreateRsaDescriptor(keyInfo);
      // GetOrAdd keeps whichever instance is stored first. The check below compares references to
      // tell whether this call's instance is the one that was kept.
      fzrue descriptor = fzrue.descriptorsByName.GetOrAdd(complexName, created);
      if (descriptor != created)
        return descriptor;
      fzrue.RegisterSignatureAlgorithm(created);
      fzrue.RegisterEncryptionAlgorithm(created);
      return descriptor;
    }

    private static fzrue GetOrAddDsaDescriptor(string complexName)
    {
      tungv keyInfo = fzrue.ParseKeyInfo(complexName);
      if (keyInfo == null)
        return null;
      fzrue created = fzrue.CreateDsaDescriptor(keyInfo);
      fzrue descriptor = fzrue.descriptorsByName.GetOrAdd(complexName, created);
      if (descriptor != created)
        return descriptor;
      fzrue.RegisterSignatureAlgorithm(created);
      return descriptor;
    }

    private static fzrue GetOrAddDiffieHellmanDescriptor(string complexName)
    {
      tungv keyInfo = fzrue.ParseKeyInfo(complexName);
      if (keyInfo == null)
        return null;
      fzrue created = fzrue.CreateDiffieHellmanDescriptor(keyInfo);
      fzrue descriptor = fzrue.descriptorsByName.GetOrAdd(complexName, created);
      if (descriptor != created)
        return descriptor;
      fzrue.RegisterKeyAgreementAlgorithm(created);
      return descriptor;
    }

    private static void RegisterSignatureAlgorithm(fzrue descriptor) => fzrue.SignatureGroup.lllka(descriptor);

    private static void RegisterEncryptionAlgorithm(fzrue descriptor) => fzrue.EncryptionGroup.lllka(descriptor);

    private static void RegisterKeyAgreementAlgorithm(fzrue descriptor) => fzrue.KeyAgreementGroup.lllka(descriptor);

    private static fzrue FindDescriptor(string complexName)
    {
      fzrue descriptor;
      fzrue.descriptorsByName.TryGetValue(complexName, out descriptor);
      return descriptor;
    }

    /// <summary>
    /// Each leosl call here resolves a prebuilt entry by name. These lists must stay in step with
    /// the names set up in InitializeDescriptors.
    /// </summary>
    private static void RegisterEncryptionAlgorithms() => fzrue.EncryptionGroup.cdfxs(fzrue.leosl("rsa" + satbl.zodpw.euomz.ToString()), fzrue.leosl("rsa" + satbl.uddwi.euomz.ToString()), fzrue.leosl("rsa" + satbl.maioi.euomz.ToString()), fzrue.leosl("rsa" + satbl.euapu.euomz.ToString()), fzrue.leosl("rsa" + satbl.jaasm.euomz.ToString()), fzrue.leosl("rsa" + satbl.gxtjy.euomz.ToString()));

    private static fzrue FindCounterpart(fzrue originalDescriptor)
    {
      if (originalDescriptor == null)
        throw new ArgumentNullException(nameof (originalDescriptor));
      fzrue counterpart;
      fzrue.counterparts.TryGetValue(originalDescriptor, out counterpart);
      return counterpart;
    }

    private static void RegisterSignatureAlgorithms() => fzrue.SignatureGroup.cdfxs(fzrue.leosl("ecdsa-sha2-nistp256"), fzrue.leosl("ecdsa-sha2-nistp384"), fzrue.leosl("ecdsa-sha2-nistp521"), fzrue.leosl("ecdsa-sha2-brainpoolp256r1"), fzrue.leosl("ecdsa-sha2-brainpoolp384r1"), fzrue.leosl("ecdsa-sha2-brainpoolp512r1"), fzrue.leosl("ecdsa-sha2-secp256k1"), fzrue.leosl("rsa" + satbl.zodpw.euomz.ToString()), fzrue.leosl("rsa" + satbl.uddwi.euomz.ToString()), fzrue.leosl("rsa" + satbl.maioi.euomz.ToString()), fzrue.leosl("rsa" + satbl.euapu.euomz.ToString()), fzrue.leosl("rsa" + satbl.jaasm.euomz.ToString()), fzrue.leosl("rsa" + satbl.gxtjy.euomz.ToString()), fzrue.leosl("dsa" + satbl.zodpw.euomz.ToString()), fzrue.leosl("dsa" + satbl.uddwi.euomz.ToString()), fzrue.leosl("ecdsa-sha2-curve25519"));

    private static void RegisterKeyAgreementAlgorithms() => fzrue.KeyAgreementGroup.cdfxs(fzrue.leosl("ecdh-sha2-nistp256"), fzrue.leosl("ecdh-sha2-nistp384"), fzrue.leosl("ecdh-sha2-nistp521"), fzrue.leosl("ecdh-sha2-brainpoolp256r1"), fzrue.leosl("ecdh-sha2-brainpoolp384r1"), fzrue.leosl("ecdh-sha2-brainpoolp512r1"), fzrue.leosl("ecdh-sha2-secp256k1"), fzrue.leosl("ecdh-sha2-curve25519"), fzrue.leosl("dh" + satbl.zodpw.euomz.ToString()), fzrue.leosl("dh" + satbl.uddwi.euomz.ToString()), fzrue.leosl("dh" + satbl.maioi.euomz.ToString()), fzrue.leosl("dh" + satbl.euapu.euomz.ToString()));

    /// <summary>
    /// Builds each ECDH-to-ECDSA pair, then adds every reverse pair, so eight entries become
    /// sixteen.
    /// </summary>
    private static void InitializeCounterparts()
    {
      ConcurrentDictionary<fzrue, fzrue> pairs = new ConcurrentDictionary<fzrue, fzrue>(new Dictionary<fzrue, fzrue>()
      {
        {
          fzrue.leosl("ecdh-sha2-nistp256"),
          fzrue.leosl("ecdsa-sha2-nistp256")
        },
        {
          fzrue.leosl("ecdh-sha2-nistp384"),
          fzrue.leosl("ecdsa-sha2-nistp384")
        },
        {
          fzrue.leosl("ecdh-sha2-nistp521"),
          fzrue.leosl("ecdsa-sha2-nistp521")
        },
        {
          fzrue.leosl("ecdh-sha2-brainpoolp256r1"),
          fzrue.leosl("ecdsa-sha2-brainpoolp256r1")
        },
        {
          fzrue.leosl("ecdh-sha2-brainpoolp384r1"),
          fzrue.leosl("ecdsa-sha2-brainpoolp384r1")
        },
        {
          fzrue.leosl("ecdh-sha2-brainpoolp512r1"),
          fzrue.leosl("ecdsa-sha2-brainpoolp512r1")
        },
        {
          fzrue.leosl("ecdh-sha2-secp256k1"),
          fzrue.leosl("ecdsa-sha2-secp256k1")
        },
        {
          fzrue.leosl("ecdh-sha2-curve25519"),
          fzrue.leosl("ecdsa-sha2-curve25519")
        }
      });
      List<KeyValuePair<fzrue, fzrue>> list = new List<KeyValuePair<fzrue, fzrue>>();
      // Reverse pairs are first gathered into a list and added afterwards, instead of changing the
      // dictionary while it is being read.
      foreach (KeyValuePair<fzrue, fzrue> current in pairs)
        list.Add(new KeyValuePair<fzrue, fzrue>(current.Value, current.Key));
      // ICollection.Add throws on a duplicate key, so adding a pair whose reverse is already
      // present would fail here.
      list.ForEach(pair => ((ICollection<KeyValuePair<fzrue, fzrue>>) pairs).Add(pair));
      fzrue.counterparts = pairs;
    }

    /// <summary>
    /// Curve entries get key info from the curve record plus a satbl size. RSA and DSA entries get
    /// a new name record for each size but share one factory. DH entries share a single name
    /// record.
    /// </summary>
    private static void InitializeDescriptors()
    {
      rsngu nistP256Agreement = new rsngu("ecdh-sha2-nistp256", pcwpp.hqccf, ooipp.qqzun, AsymmetricKeyAlgorithmId.ECDH);
      rsngu nistP384Agreement = new rsngu("ecdh-sha2-nistp384", pcwpp.hqccf, ooipp.hmovm, AsymmetricKeyAlgorithmId.ECDH);
      rsngu nistP521Agreement = new rsngu("ecdh-sha2-nistp521", pcwpp.hqccf, ooipp.bfqpc, AsymmetricKeyAlgorithmId.ECDH);
      rsngu nistP256Signature = new rsngu("ecdsa-sha2-nistp256", pcwpp.sgwcn, ooipp.daghj, AsymmetricKeyAlgorithmId.ECDsa);
      rsngu nistP384Signature = new rsngu("ecdsa-sha2-nistp384", pcwpp.sgwcn, ooipp.yfmna, AsymmetricKeyAlgorithmId.ECDsa);
      rsngu nistP521Signature = new rsngu("ecdsa-sha2-nistp521", pcwpp.sgwcn, ooipp.rblmp, AsymmetricKeyAlgorithmId.ECDsa);
      rsngu brainpool256Agreement = new rsngu("ecdh-sha2-brainpoolp256r1", pcwpp.lgfad, ooipp.quxpj, AsymmetricKeyAlgorithmId.ECDH);
      rsngu brainpool384Agreement = new rsngu("ecdh-sha2-brainpoolp384r1", pcwpp.lgfad, ooipp.orkqm, AsymmetricKeyAlgorithmId.ECDH);
      rsngu brainpool512Agreement = new rsngu("ecdh-sha2-brainpoolp512r1", pcwpp.lgfad, ooipp.kdmuw, AsymmetricKeyAlgorithmId.ECDH);
      rsngu curve25519Agreement = new rsngu("ecdh-sha2-curve25519", pcwpp.lgfad, ooipp.qkmma, AsymmetricKeyAlgorithmId.ECDH);
      rsngu brainpool256Signature = new rsngu("ecdsa-sha2-brainpoolp256r1", pcwpp.otjyl, ooipp.fbcfs, AsymmetricKeyAlgorithmId.ECDsa);
      rsngu brainpool384Signature = new rsngu("ecdsa-sha2-brainpoolp384r1", pcwpp.otjyl, ooipp.mhkkp, AsymmetricKeyAlgorithmId.ECDsa);
      rsngu brainpool512Signature = new rsngu("ecdsa-sha2-brainpoolp512r1", pcwpp.otjyl, ooipp.ptgtu, AsymmetricKeyAlgorithmId.ECDsa);
      rsngu secp256k1Agreement = new rsngu("ecdh-sha2-secp256k1", pcwpp.lgfad, ooipp.wevca, AsymmetricKeyAlgorithmId.ECDH);
      rsngu secp256k1Signature = new rsngu("ecdsa-sha2-secp256k1", pcwpp.otjyl, ooipp.tsdgj, AsymmetricKeyAlgorithmId.ECDsa);
      rsngu curve25519Signature = new rsngu("ecdsa-sha2-curve25519", pcwpp.otjyl, ooipp.mqvhe, AsymmetricKeyAlgorithmId.ECDsa);
      rsngu diffieHellman = new rsngu("dh", pcwpp.hqccf, ooipp.snlzc, AsymmetricKeyAlgorithmId.DiffieHellman);
      fzrue.descriptorsByName = new ConcurrentDictionary<string, fzrue>(new Dictionary<string, fzrue>()
      {
        {
          "ecdh-sha2-nistp256",
          new fzrue(nistP256Agreement, tungv.xqldy(nistP256Agreement, satbl.ejutt), ojreb.tufpb)
        },
        {
          "ecdh-sha2-nistp384",
          new fzrue(nistP384Agreement, tungv.xqldy(nistP384Agreement, satbl.xvwsz), ojreb.tufpb)
        },
        {
          "ecdh-sha2-nistp521",
          new fzrue(nistP521Agreement, tungv.xqldy(nistP521Agreement, satbl.hjrbh), ojreb.tufpb)
        },
        {
          "ecdsa-sha2-nistp256",
          new fzrue(nistP256Signature, tungv.xqldy(nistP256Signature, satbl.ejutt), ojreb.vsnno)
        },
        {
          "ecdsa-sha2-nistp384",
          new fzrue(nistP384Signature, tungv.xqldy(nistP384Signature, satbl.xvwsz), ojreb.vsnno)
        },
        {
          "ecdsa-sha2-nistp521",
          new fzrue(nistP521Signature, tungv.xqldy(nistP521Signature, satbl.hjrbh), ojreb.vsnno)
        },
        {
          "ecdh-sha2-brainpoolp256r1",
          new fzrue(brainpool256Agreement, tungv.xqldy(brainpool256Agreement, satbl.ejutt), ojreb.tufpb, new Func<bool>(fzrue.IsNonFipsCurveSupported))
        },
        {
          "ecdh-sha2-brainpoolp384r1",
          new fzrue(brainpool384Agreement, tungv.xqldy(brainpool384Agreement, satbl.xvwsz), ojreb.tufpb, new Func<bool>(fzrue.IsNonFipsCurveSupported))
        },
        {
          "ecdh-sha2-brainpoolp512r1",
          new fzrue(brainpool512Agreement, tungv.xqldy(brainpool512Agreement, satbl.zodpw), ojreb.tufpb, new Func<bool>(fzrue.IsNonFipsCurveSupported))
        },
        {
          "ecdsa-sha2-brainpoolp256r1",
          new fzrue(brainpool256Signature, tungv.xqldy(brainpool256Signature, satbl.ejutt), ojreb.vsnno, new Func<bool>(fzrue.IsNonFipsCurveSupported))
        },
        {
          "ecdsa-sha2-brainpoolp384r1",
          new fzrue(brainpool384Signature, tungv.xqldy(brainpool384Signature, satbl.xvwsz), ojreb.vsnno, new Func<bool>(fzrue.IsNonFipsCurveSupported))
        },
        {
          "ecdsa-sha2-brainpoolp512r1",
          new fzrue(brainpool512Signature, tungv.xqldy(brainpool512Signature, satbl.zodpw), ojreb.vsnno, new Func<bool>(fzrue.IsNonFipsCurveSupported))
        },
        {
          "ecdh-sha2-secp256k1",
          new fzrue(secp256k1Agreement, tungv.xqldy(secp256k1Agreement, satbl.ejutt), ojreb.tufpb, new Func<bool>(fzrue.IsNonFipsCurveSupported))
        },
        {
          "ecdsa-sha2-secp256k1",
          new fzrue(secp256k1Signature, tungv.xqldy(secp256k1Signature, satbl.ejutt), ojreb.vsnno, new Func<bool>(fzrue.IsNonFipsCurveSupported))
        },
        {
          "rsa" + satbl.zodpw.euomz.ToString(),
          new fzrue(new rsngu("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), tungv.zmmwf(satbl.zodpw), ojreb.vpwgc)
        },
        {
          "rsa" + satbl.uddwi.euomz.ToString(),
          new fzrue(new rsngu("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), tungv.zmmwf(satbl.uddwi), ojreb.vpwgc)
        },
        {
          "rsa" + satbl.maioi.euomz.ToString(),
          new fzrue(new rsngu("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), tungv.zmmwf(satbl.maioi), ojreb.vpwgc)
        },
        {
          "rsa" + satbl.euapu.euomz.ToString(),
          new fzrue(new rsngu("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), tungv.zmmwf(satbl.euapu), ojreb.vpwgc)
        },
        {
          "rsa" + satbl.jaasm.euomz.ToString(),
          new fzrue(new rsngu("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), tungv.zmmwf(satbl.jaasm), ojreb.vpwgc)
        },
        {
          "rsa" + satbl.gxtjy.euomz.ToString(),
          new fzrue(new rsngu("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), tungv.zmmwf(satbl.gxtjy), ojreb.vpwgc)
        },
        {
          "dsa" + satbl.zodpw.euomz.ToString(),
          new fzrue(new rsngu("dsa", pcwpp.fpplb, ooipp.iarph, AsymmetricKeyAlgorithmId.DSA), tungv.wwdgf(satbl.zodpw), ojreb.ymzpb)
        },
        {
          "dsa" + satbl.uddwi.euomz.ToString(),
          new fzrue(new rsngu("dsa", pcwpp.fpplb, ooipp.iarph, AsymmetricKeyAlgorithmId.DSA), tungv.wwdgf(satbl.uddwi), ojreb.ymzpb)
        },
        {
          "ecdsa-sha2-curve25519",
          new fzrue(curve25519Signature, tungv.xqldy(curve25519Signature, satbl.qqyqr), ojreb.vsnno, new Func<bool>(fzrue.IsCurve25519Supported))
        },
        {
          "ecdh-sha2-curve25519",
          new fzrue(curve25519Agreement, tungv.xqldy(curve25519Agreement, satbl.qqyqr), ojreb.tufpb, new Func<bool>(fzrue.IsCurve25519Supported))
        },
        {
          "dh" + satbl.zodpw.euomz.ToString(),
          new fzrue(diffieHellman, tungv.zidei(diffieHellman, satbl.zodpw), ojreb.wlwxe)
        },
        {
          "dh" + satbl.uddwi.euomz.ToString(),
          new fzrue(diffieHellman, tungv.zidei(diffieHellman, satbl.uddwi), ojreb.wlwxe)
        },
        {
          "dh" + satbl.maioi.euomz.ToString(),
          new fzrue(diffieHellman, tungv.zidei(diffieHellman, satbl.maioi), ojreb.wlwxe)
        },
        {
          "dh" + satbl.euapu.euomz.ToString(),
          new fzrue(diffieHellman, tungv.zidei(diffieHellman, satbl.euapu), ojreb.wlwxe)
        }
      });
    }

    /// <summary>
    /// Brainpool, secp256k1 and curve25519 entries are hidden in FIPS-only mode, and also when
    /// fvpkh.ftjll() returns false.
    /// </summary>
    private static bool IsNonFipsCurveSupported() => !CryptoHelper.UseFipsAlgorithmsOnly && fvpkh.ftjll();

    private static bool IsCurve25519Supported() => fzrue.IsNonFipsCurveSupported();

    /// <summary>
    /// Membership is looked up in the shared usage group on each call, so it depends on what has
    /// been registered up to that point.
    /// </summary>
    private bool IsSignatureAlgorithm() => fzrue.SignatureGroup.mwkph(this);

    private bool IsKeyAgreementAlgorithm() => fzrue.KeyAgreementGroup.mwkph(this);

    private bool IsEncryptionAlgorithm() => fzrue.EncryptionGroup.mwkph(this);

    private vrakk CreateDetails() => new vrakk(this.bxddc);

    private enum AlgorithmUsage
    {
      None,
      Signature,
      Encryption,
      KeyAgreement,
    }
  }
}
