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
  internal class PublicKeyAlgorithmDescriptor
  {
    /// <summary>
    /// Keyed by the full name, for example "ecdh-sha2-nistp256" or "rsa" followed by a size.
    /// Lookups are case-sensitive even though the prefix checks in leosl ignore case.
    /// </summary>
    private static ConcurrentDictionary<string, PublicKeyAlgorithmDescriptor> descriptorsByName;
    /// <summary>
    /// Holds each curve pairing in both directions, so one lookup finds the partner from either
    /// side.
    /// </summary>
    private static ConcurrentDictionary<PublicKeyAlgorithmDescriptor, PublicKeyAlgorithmDescriptor> counterparts;
    /// <summary>
    /// Groups are created on first access through GetOrAdd, so reading a usage before anything is
    /// registered yields an empty group rather than a missing one.
    /// </summary>
    private static ConcurrentDictionary<PublicKeyAlgorithmDescriptor.AlgorithmUsage, ohlaz<PublicKeyAlgorithmDescriptor>> usageGroups;
    private readonly Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement> algorithmFactory;
    private readonly Func<bool> isKeyAgreementFunc;
    private readonly Func<bool> isSignatureFunc;
    private readonly Func<bool> isEncryptionFunc;
    private readonly Func<bool> isSupportedFunc;
    private Lazy<vrakk> lazyDetails;
    private SecretAgreementAlgorithmInfo complexNameValue;
    private CngKeyBlobInfo keyInfoValue;

    static PublicKeyAlgorithmDescriptor()
    {
      // Statics must be built before any lookup; otherwise descriptorsByName would still be null
      // when leosl is called.
      PublicKeyAlgorithmDescriptor.jqzjk();
    }

    public static void jqzjk()
    {
      // When cyefc is false, nothing is built and the static maps stay null. Every public lookup
      // checks the same flag first, so they return null instead of failing.
      if (!CryptoHelper.cyefc)
        return;
      PublicKeyAlgorithmDescriptor.okvxu();
    }

    public PublicKeyAlgorithmDescriptor(SecretAgreementAlgorithmInfo complexName, CngKeyBlobInfo keyInfo, Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement> algFactory)
      : this(complexName, keyInfo, algFactory, () => true)
    {
    }

    public PublicKeyAlgorithmDescriptor(SecretAgreementAlgorithmInfo complexName, CngKeyBlobInfo keyInfo, Func<PublicKeyAlgorithmDescriptor, CngSecretAgreement> algFactory, Func<bool> isSupportedFunc)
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

    public SecretAgreementAlgorithmInfo rnkbo
    {
      get => this.complexNameValue;
      private set => this.complexNameValue = value;
    }

    public CngKeyBlobInfo bvvja
    {
      get => this.keyInfoValue;
      private set => this.keyInfoValue = value;
    }

    public ooipp bxddc => this.rnkbo.lrlrh;

    public AsymmetricKeyAlgorithmId rsxsh => this.rnkbo.uikca;

    private static ohlaz<PublicKeyAlgorithmDescriptor> KeyAgreementGroup => PublicKeyAlgorithmDescriptor.usageGroups.GetOrAdd(PublicKeyAlgorithmDescriptor.AlgorithmUsage.KeyAgreement, usage => new ohlaz<PublicKeyAlgorithmDescriptor>());

    private static ohlaz<PublicKeyAlgorithmDescriptor> SignatureGroup => PublicKeyAlgorithmDescriptor.usageGroups.GetOrAdd(PublicKeyAlgorithmDescriptor.AlgorithmUsage.Signature, usage => new ohlaz<PublicKeyAlgorithmDescriptor>());

    private static ohlaz<PublicKeyAlgorithmDescriptor> EncryptionGroup => PublicKeyAlgorithmDescriptor.usageGroups.GetOrAdd(PublicKeyAlgorithmDescriptor.AlgorithmUsage.Encryption, usage => new ohlaz<PublicKeyAlgorithmDescriptor>());

    /// <summary>
    /// Resolves a name to its shared entry. Null input throws. When cyefc is false, or the name is
    /// neither listed nor parseable, the result is null.
    /// </summary>
    public static PublicKeyAlgorithmDescriptor leosl(string complexName)
    {
      if (complexName == null)
        throw new ArgumentNullException(nameof (complexName));
      if (!CryptoHelper.cyefc)
        return null;
      PublicKeyAlgorithmDescriptor descriptor = PublicKeyAlgorithmDescriptor.FindDescriptor(complexName);
      if (descriptor != null)
        return descriptor;
      // Unlisted RSA, DSA and DH names are parsed and added on demand. Any other unlisted name,
      // including unknown curves, yields null.
      if (complexName.StartsWith("rsa", StringComparison.OrdinalIgnoreCase))
        return PublicKeyAlgorithmDescriptor.GetOrAddRsaDescriptor(complexName);
      if (complexName.StartsWith("dsa", StringComparison.OrdinalIgnoreCase))
        return PublicKeyAlgorithmDescriptor.GetOrAddDsaDescriptor(complexName);
      if (complexName.StartsWith("dh", StringComparison.OrdinalIgnoreCase))
        return PublicKeyAlgorithmDescriptor.GetOrAddDiffieHellmanDescriptor(complexName);
      return null;
    }

    public static PublicKeyAlgorithmDescriptor nnabk(pvhop bCryptAlgorithmTraits)
    {
      if (bCryptAlgorithmTraits == null)
        throw new ArgumentNullException(nameof (bCryptAlgorithmTraits));
      // Traits for which bcbzr() is true are rejected outright.
      if (bCryptAlgorithmTraits.bcbzr())
        throw new ArgumentException(nameof (bCryptAlgorithmTraits));
      if (!CryptoHelper.cyefc)
        return null;
      return PublicKeyAlgorithmDescriptor.leosl(PublicKeyAlgorithmDescriptor.GetComplexName(bCryptAlgorithmTraits));
    }

    /// <summary>
    /// Returns the paired ECDH or ECDSA entry for the same curve, or null when the entry has no
    /// pair (RSA, DSA and DH).
    /// </summary>
    public virtual PublicKeyAlgorithmDescriptor rlnah() => PublicKeyAlgorithmDescriptor.FindCounterpart(this);

    public virtual CngSecretAgreement kzbif() => this.algorithmFactory(this);

    /// <summary>
    /// The order matters here. The usage groups must exist before counterparts and registration
    /// call leosl, and descriptors must be built before anything looks them up by name. Running
    /// this again replaces every map.
    /// </summary>
    public static void okvxu()
    {
      PublicKeyAlgorithmDescriptor.usageGroups = new ConcurrentDictionary<PublicKeyAlgorithmDescriptor.AlgorithmUsage, ohlaz<PublicKeyAlgorithmDescriptor>>();
      PublicKeyAlgorithmDescriptor.InitializeDescriptors();
      PublicKeyAlgorithmDescriptor.InitializeCounterparts();
      PublicKeyAlgorithmDescriptor.RegisterKeyAgreementAlgorithms();
      PublicKeyAlgorithmDescriptor.RegisterSignatureAlgorithms();
      PublicKeyAlgorithmDescriptor.RegisterEncryptionAlgorithms();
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

    private static PublicKeyAlgorithmDescriptor CreateRsaDescriptor(CngKeyBlobInfo keyInfo) => new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), keyInfo, AlgorithmFactoryMap.vpwgc);

    private static PublicKeyAlgorithmDescriptor CreateDiffieHellmanDescriptor(CngKeyBlobInfo keyInfo) => new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("dh", pcwpp.hqccf, ooipp.snlzc, AsymmetricKeyAlgorithmId.DiffieHellman), keyInfo, AlgorithmFactoryMap.wlwxe);

    private static PublicKeyAlgorithmDescriptor CreateDsaDescriptor(CngKeyBlobInfo keyInfo) => new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("dsa", pcwpp.fpplb, ooipp.iarph, AsymmetricKeyAlgorithmId.DSA), keyInfo, AlgorithmFactoryMap.ymzpb);

    private static CngKeyBlobInfo ParseKeyInfo(string complexName) => CngKeyBlobInfo.gfydh(complexName);

    /// <summary>
    /// When two threads add the same name at once, GetOrAdd keeps a single winner. Only the thread
    /// whose instance was stored registers it, so the usage groups never get the same name
    /// registered twice.
    /// </summary>
    private static PublicKeyAlgorithmDescriptor GetOrAddRsaDescriptor(string complexName)
    {
      CngKeyBlobInfo keyInfo = PublicKeyAlgorithmDescriptor.ParseKeyInfo(complexName);
      if (keyInfo == null)
        return null;
      PublicKeyAlgorithmDescriptor created = PublicKeyAlgorithmDescriptor.CreateRsaDescriptor(keyInfo);
      // GetOrAdd keeps whichever instance is stored first. The check below compares references to
      // tell whether this call's instance is the one that was kept.
      PublicKeyAlgorithmDescriptor descriptor = PublicKeyAlgorithmDescriptor.descriptorsByName.GetOrAdd(complexName, created);
      if (descriptor != created)
        return descriptor;
      PublicKeyAlgorithmDescriptor.RegisterSignatureAlgorithm(created);
      PublicKeyAlgorithmDescriptor.RegisterEncryptionAlgorithm(created);
      return descriptor;
    }

    private static PublicKeyAlgorithmDescriptor GetOrAddDsaDescriptor(string complexName)
    {
      CngKeyBlobInfo keyInfo = PublicKeyAlgorithmDescriptor.ParseKeyInfo(complexName);
      if (keyInfo == null)
        return null;
      PublicKeyAlgorithmDescriptor created = PublicKeyAlgorithmDescriptor.CreateDsaDescriptor(keyInfo);
      PublicKeyAlgorithmDescriptor descriptor = PublicKeyAlgorithmDescriptor.descriptorsByName.GetOrAdd(complexName, created);
      if (descriptor != created)
        return descriptor;
      PublicKeyAlgorithmDescriptor.RegisterSignatureAlgorithm(created);
      return descriptor;
    }

    private static PublicKeyAlgorithmDescriptor GetOrAddDiffieHellmanDescriptor(string complexName)
    {
      CngKeyBlobInfo keyInfo = PublicKeyAlgorithmDescriptor.ParseKeyInfo(complexName);
      if (keyInfo == null)
        return null;
      PublicKeyAlgorithmDescriptor created = PublicKeyAlgorithmDescriptor.CreateDiffieHellmanDescriptor(keyInfo);
      PublicKeyAlgorithmDescriptor descriptor = PublicKeyAlgorithmDescriptor.descriptorsByName.GetOrAdd(complexName, created);
      if (descriptor != created)
        return descriptor;
      PublicKeyAlgorithmDescriptor.RegisterKeyAgreementAlgorithm(created);
      return descriptor;
    }

    private static void RegisterSignatureAlgorithm(PublicKeyAlgorithmDescriptor descriptor) => PublicKeyAlgorithmDescriptor.SignatureGroup.lllka(descriptor);

    private static void RegisterEncryptionAlgorithm(PublicKeyAlgorithmDescriptor descriptor) => PublicKeyAlgorithmDescriptor.EncryptionGroup.lllka(descriptor);

    private static void RegisterKeyAgreementAlgorithm(PublicKeyAlgorithmDescriptor descriptor) => PublicKeyAlgorithmDescriptor.KeyAgreementGroup.lllka(descriptor);

    private static PublicKeyAlgorithmDescriptor FindDescriptor(string complexName)
    {
      PublicKeyAlgorithmDescriptor descriptor;
      PublicKeyAlgorithmDescriptor.descriptorsByName.TryGetValue(complexName, out descriptor);
      return descriptor;
    }

    /// <summary>
    /// Each leosl call here resolves a prebuilt entry by name. These lists must stay in step with
    /// the names set up in InitializeDescriptors.
    /// </summary>
    private static void RegisterEncryptionAlgorithms() => PublicKeyAlgorithmDescriptor.EncryptionGroup.cdfxs(PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.zodpw.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.uddwi.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.maioi.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.euapu.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.jaasm.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.gxtjy.euomz.ToString()));

    private static PublicKeyAlgorithmDescriptor FindCounterpart(PublicKeyAlgorithmDescriptor originalDescriptor)
    {
      if (originalDescriptor == null)
        throw new ArgumentNullException(nameof (originalDescriptor));
      PublicKeyAlgorithmDescriptor counterpart;
      PublicKeyAlgorithmDescriptor.counterparts.TryGetValue(originalDescriptor, out counterpart);
      return counterpart;
    }

    private static void RegisterSignatureAlgorithms() => PublicKeyAlgorithmDescriptor.SignatureGroup.cdfxs(PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-nistp256"), PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-nistp384"), PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-nistp521"), PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-brainpoolp256r1"), PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-brainpoolp384r1"), PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-brainpoolp512r1"), PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-secp256k1"), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.zodpw.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.uddwi.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.maioi.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.euapu.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.jaasm.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("rsa" + CngKeySize.gxtjy.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("dsa" + CngKeySize.zodpw.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("dsa" + CngKeySize.uddwi.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-curve25519"));

    private static void RegisterKeyAgreementAlgorithms() => PublicKeyAlgorithmDescriptor.KeyAgreementGroup.cdfxs(PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-nistp256"), PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-nistp384"), PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-nistp521"), PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-brainpoolp256r1"), PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-brainpoolp384r1"), PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-brainpoolp512r1"), PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-secp256k1"), PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-curve25519"), PublicKeyAlgorithmDescriptor.leosl("dh" + CngKeySize.zodpw.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("dh" + CngKeySize.uddwi.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("dh" + CngKeySize.maioi.euomz.ToString()), PublicKeyAlgorithmDescriptor.leosl("dh" + CngKeySize.euapu.euomz.ToString()));

    /// <summary>
    /// Builds each ECDH-to-ECDSA pair, then adds every reverse pair, so eight entries become
    /// sixteen.
    /// </summary>
    private static void InitializeCounterparts()
    {
      ConcurrentDictionary<PublicKeyAlgorithmDescriptor, PublicKeyAlgorithmDescriptor> pairs = new ConcurrentDictionary<PublicKeyAlgorithmDescriptor, PublicKeyAlgorithmDescriptor>(new Dictionary<PublicKeyAlgorithmDescriptor, PublicKeyAlgorithmDescriptor>()
      {
        {
          PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-nistp256"),
          PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-nistp256")
        },
        {
          PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-nistp384"),
          PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-nistp384")
        },
        {
          PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-nistp521"),
          PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-nistp521")
        },
        {
          PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-brainpoolp256r1"),
          PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-brainpoolp256r1")
        },
        {
          PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-brainpoolp384r1"),
          PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-brainpoolp384r1")
        },
        {
          PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-brainpoolp512r1"),
          PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-brainpoolp512r1")
        },
        {
          PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-secp256k1"),
          PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-secp256k1")
        },
        {
          PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-curve25519"),
          PublicKeyAlgorithmDescriptor.leosl("ecdsa-sha2-curve25519")
        }
      });
      List<KeyValuePair<PublicKeyAlgorithmDescriptor, PublicKeyAlgorithmDescriptor>> list = new List<KeyValuePair<PublicKeyAlgorithmDescriptor, PublicKeyAlgorithmDescriptor>>();
      // Reverse pairs are first gathered into a list and added afterwards, instead of changing the
      // dictionary while it is being read.
      foreach (KeyValuePair<PublicKeyAlgorithmDescriptor, PublicKeyAlgorithmDescriptor> current in pairs)
        list.Add(new KeyValuePair<PublicKeyAlgorithmDescriptor, PublicKeyAlgorithmDescriptor>(current.Value, current.Key));
      // ICollection.Add throws on a duplicate key, so adding a pair whose reverse is already
      // present would fail here.
      list.ForEach(pair => ((ICollection<KeyValuePair<PublicKeyAlgorithmDescriptor, PublicKeyAlgorithmDescriptor>>) pairs).Add(pair));
      PublicKeyAlgorithmDescriptor.counterparts = pairs;
    }

    /// <summary>
    /// Curve entries get key info from the curve record plus a CngKeySize size. RSA and DSA entries get
    /// a new name record for each size but share one factory. DH entries share a single name
    /// record.
    /// </summary>
    private static void InitializeDescriptors()
    {
      SecretAgreementAlgorithmInfo nistP256Agreement = new SecretAgreementAlgorithmInfo("ecdh-sha2-nistp256", pcwpp.hqccf, ooipp.qqzun, AsymmetricKeyAlgorithmId.ECDH);
      SecretAgreementAlgorithmInfo nistP384Agreement = new SecretAgreementAlgorithmInfo("ecdh-sha2-nistp384", pcwpp.hqccf, ooipp.hmovm, AsymmetricKeyAlgorithmId.ECDH);
      SecretAgreementAlgorithmInfo nistP521Agreement = new SecretAgreementAlgorithmInfo("ecdh-sha2-nistp521", pcwpp.hqccf, ooipp.bfqpc, AsymmetricKeyAlgorithmId.ECDH);
      SecretAgreementAlgorithmInfo nistP256Signature = new SecretAgreementAlgorithmInfo("ecdsa-sha2-nistp256", pcwpp.sgwcn, ooipp.daghj, AsymmetricKeyAlgorithmId.ECDsa);
      SecretAgreementAlgorithmInfo nistP384Signature = new SecretAgreementAlgorithmInfo("ecdsa-sha2-nistp384", pcwpp.sgwcn, ooipp.yfmna, AsymmetricKeyAlgorithmId.ECDsa);
      SecretAgreementAlgorithmInfo nistP521Signature = new SecretAgreementAlgorithmInfo("ecdsa-sha2-nistp521", pcwpp.sgwcn, ooipp.rblmp, AsymmetricKeyAlgorithmId.ECDsa);
      SecretAgreementAlgorithmInfo brainpool256Agreement = new SecretAgreementAlgorithmInfo("ecdh-sha2-brainpoolp256r1", pcwpp.lgfad, ooipp.quxpj, AsymmetricKeyAlgorithmId.ECDH);
      SecretAgreementAlgorithmInfo brainpool384Agreement = new SecretAgreementAlgorithmInfo("ecdh-sha2-brainpoolp384r1", pcwpp.lgfad, ooipp.orkqm, AsymmetricKeyAlgorithmId.ECDH);
      SecretAgreementAlgorithmInfo brainpool512Agreement = new SecretAgreementAlgorithmInfo("ecdh-sha2-brainpoolp512r1", pcwpp.lgfad, ooipp.kdmuw, AsymmetricKeyAlgorithmId.ECDH);
      SecretAgreementAlgorithmInfo curve25519Agreement = new SecretAgreementAlgorithmInfo("ecdh-sha2-curve25519", pcwpp.lgfad, ooipp.qkmma, AsymmetricKeyAlgorithmId.ECDH);
      SecretAgreementAlgorithmInfo brainpool256Signature = new SecretAgreementAlgorithmInfo("ecdsa-sha2-brainpoolp256r1", pcwpp.otjyl, ooipp.fbcfs, AsymmetricKeyAlgorithmId.ECDsa);
      SecretAgreementAlgorithmInfo brainpool384Signature = new SecretAgreementAlgorithmInfo("ecdsa-sha2-brainpoolp384r1", pcwpp.otjyl, ooipp.mhkkp, AsymmetricKeyAlgorithmId.ECDsa);
      SecretAgreementAlgorithmInfo brainpool512Signature = new SecretAgreementAlgorithmInfo("ecdsa-sha2-brainpoolp512r1", pcwpp.otjyl, ooipp.ptgtu, AsymmetricKeyAlgorithmId.ECDsa);
      SecretAgreementAlgorithmInfo secp256k1Agreement = new SecretAgreementAlgorithmInfo("ecdh-sha2-secp256k1", pcwpp.lgfad, ooipp.wevca, AsymmetricKeyAlgorithmId.ECDH);
      SecretAgreementAlgorithmInfo secp256k1Signature = new SecretAgreementAlgorithmInfo("ecdsa-sha2-secp256k1", pcwpp.otjyl, ooipp.tsdgj, AsymmetricKeyAlgorithmId.ECDsa);
      SecretAgreementAlgorithmInfo curve25519Signature = new SecretAgreementAlgorithmInfo("ecdsa-sha2-curve25519", pcwpp.otjyl, ooipp.mqvhe, AsymmetricKeyAlgorithmId.ECDsa);
      SecretAgreementAlgorithmInfo diffieHellman = new SecretAgreementAlgorithmInfo("dh", pcwpp.hqccf, ooipp.snlzc, AsymmetricKeyAlgorithmId.DiffieHellman);
      PublicKeyAlgorithmDescriptor.descriptorsByName = new ConcurrentDictionary<string, PublicKeyAlgorithmDescriptor>(new Dictionary<string, PublicKeyAlgorithmDescriptor>()
      {
        {
          "ecdh-sha2-nistp256",
          new PublicKeyAlgorithmDescriptor(nistP256Agreement, CngKeyBlobInfo.xqldy(nistP256Agreement, CngKeySize.ejutt), AlgorithmFactoryMap.tufpb)
        },
        {
          "ecdh-sha2-nistp384",
          new PublicKeyAlgorithmDescriptor(nistP384Agreement, CngKeyBlobInfo.xqldy(nistP384Agreement, CngKeySize.xvwsz), AlgorithmFactoryMap.tufpb)
        },
        {
          "ecdh-sha2-nistp521",
          new PublicKeyAlgorithmDescriptor(nistP521Agreement, CngKeyBlobInfo.xqldy(nistP521Agreement, CngKeySize.hjrbh), AlgorithmFactoryMap.tufpb)
        },
        {
          "ecdsa-sha2-nistp256",
          new PublicKeyAlgorithmDescriptor(nistP256Signature, CngKeyBlobInfo.xqldy(nistP256Signature, CngKeySize.ejutt), AlgorithmFactoryMap.vsnno)
        },
        {
          "ecdsa-sha2-nistp384",
          new PublicKeyAlgorithmDescriptor(nistP384Signature, CngKeyBlobInfo.xqldy(nistP384Signature, CngKeySize.xvwsz), AlgorithmFactoryMap.vsnno)
        },
        {
          "ecdsa-sha2-nistp521",
          new PublicKeyAlgorithmDescriptor(nistP521Signature, CngKeyBlobInfo.xqldy(nistP521Signature, CngKeySize.hjrbh), AlgorithmFactoryMap.vsnno)
        },
        {
          "ecdh-sha2-brainpoolp256r1",
          new PublicKeyAlgorithmDescriptor(brainpool256Agreement, CngKeyBlobInfo.xqldy(brainpool256Agreement, CngKeySize.ejutt), AlgorithmFactoryMap.tufpb, new Func<bool>(PublicKeyAlgorithmDescriptor.IsNonFipsCurveSupported))
        },
        {
          "ecdh-sha2-brainpoolp384r1",
          new PublicKeyAlgorithmDescriptor(brainpool384Agreement, CngKeyBlobInfo.xqldy(brainpool384Agreement, CngKeySize.xvwsz), AlgorithmFactoryMap.tufpb, new Func<bool>(PublicKeyAlgorithmDescriptor.IsNonFipsCurveSupported))
        },
        {
          "ecdh-sha2-brainpoolp512r1",
          new PublicKeyAlgorithmDescriptor(brainpool512Agreement, CngKeyBlobInfo.xqldy(brainpool512Agreement, CngKeySize.zodpw), AlgorithmFactoryMap.tufpb, new Func<bool>(PublicKeyAlgorithmDescriptor.IsNonFipsCurveSupported))
        },
        {
          "ecdsa-sha2-brainpoolp256r1",
          new PublicKeyAlgorithmDescriptor(brainpool256Signature, CngKeyBlobInfo.xqldy(brainpool256Signature, CngKeySize.ejutt), AlgorithmFactoryMap.vsnno, new Func<bool>(PublicKeyAlgorithmDescriptor.IsNonFipsCurveSupported))
        },
        {
          "ecdsa-sha2-brainpoolp384r1",
          new PublicKeyAlgorithmDescriptor(brainpool384Signature, CngKeyBlobInfo.xqldy(brainpool384Signature, CngKeySize.xvwsz), AlgorithmFactoryMap.vsnno, new Func<bool>(PublicKeyAlgorithmDescriptor.IsNonFipsCurveSupported))
        },
        {
          "ecdsa-sha2-brainpoolp512r1",
          new PublicKeyAlgorithmDescriptor(brainpool512Signature, CngKeyBlobInfo.xqldy(brainpool512Signature, CngKeySize.zodpw), AlgorithmFactoryMap.vsnno, new Func<bool>(PublicKeyAlgorithmDescriptor.IsNonFipsCurveSupported))
        },
        {
          "ecdh-sha2-secp256k1",
          new PublicKeyAlgorithmDescriptor(secp256k1Agreement, CngKeyBlobInfo.xqldy(secp256k1Agreement, CngKeySize.ejutt), AlgorithmFactoryMap.tufpb, new Func<bool>(PublicKeyAlgorithmDescriptor.IsNonFipsCurveSupported))
        },
        {
          "ecdsa-sha2-secp256k1",
          new PublicKeyAlgorithmDescriptor(secp256k1Signature, CngKeyBlobInfo.xqldy(secp256k1Signature, CngKeySize.ejutt), AlgorithmFactoryMap.vsnno, new Func<bool>(PublicKeyAlgorithmDescriptor.IsNonFipsCurveSupported))
        },
        {
          "rsa" + CngKeySize.zodpw.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), CngKeyBlobInfo.zmmwf(CngKeySize.zodpw), AlgorithmFactoryMap.vpwgc)
        },
        {
          "rsa" + CngKeySize.uddwi.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), CngKeyBlobInfo.zmmwf(CngKeySize.uddwi), AlgorithmFactoryMap.vpwgc)
        },
        {
          "rsa" + CngKeySize.maioi.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), CngKeyBlobInfo.zmmwf(CngKeySize.maioi), AlgorithmFactoryMap.vpwgc)
        },
        {
          "rsa" + CngKeySize.euapu.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), CngKeyBlobInfo.zmmwf(CngKeySize.euapu), AlgorithmFactoryMap.vpwgc)
        },
        {
          "rsa" + CngKeySize.jaasm.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), CngKeyBlobInfo.zmmwf(CngKeySize.jaasm), AlgorithmFactoryMap.vpwgc)
        },
        {
          "rsa" + CngKeySize.gxtjy.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("rsa", pcwpp.fpplb, ooipp.agaep, AsymmetricKeyAlgorithmId.RSA), CngKeyBlobInfo.zmmwf(CngKeySize.gxtjy), AlgorithmFactoryMap.vpwgc)
        },
        {
          "dsa" + CngKeySize.zodpw.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("dsa", pcwpp.fpplb, ooipp.iarph, AsymmetricKeyAlgorithmId.DSA), CngKeyBlobInfo.wwdgf(CngKeySize.zodpw), AlgorithmFactoryMap.ymzpb)
        },
        {
          "dsa" + CngKeySize.uddwi.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(new SecretAgreementAlgorithmInfo("dsa", pcwpp.fpplb, ooipp.iarph, AsymmetricKeyAlgorithmId.DSA), CngKeyBlobInfo.wwdgf(CngKeySize.uddwi), AlgorithmFactoryMap.ymzpb)
        },
        {
          "ecdsa-sha2-curve25519",
          new PublicKeyAlgorithmDescriptor(curve25519Signature, CngKeyBlobInfo.xqldy(curve25519Signature, CngKeySize.qqyqr), AlgorithmFactoryMap.vsnno, new Func<bool>(PublicKeyAlgorithmDescriptor.IsCurve25519Supported))
        },
        {
          "ecdh-sha2-curve25519",
          new PublicKeyAlgorithmDescriptor(curve25519Agreement, CngKeyBlobInfo.xqldy(curve25519Agreement, CngKeySize.qqyqr), AlgorithmFactoryMap.tufpb, new Func<bool>(PublicKeyAlgorithmDescriptor.IsCurve25519Supported))
        },
        {
          "dh" + CngKeySize.zodpw.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(diffieHellman, CngKeyBlobInfo.zidei(diffieHellman, CngKeySize.zodpw), AlgorithmFactoryMap.wlwxe)
        },
        {
          "dh" + CngKeySize.uddwi.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(diffieHellman, CngKeyBlobInfo.zidei(diffieHellman, CngKeySize.uddwi), AlgorithmFactoryMap.wlwxe)
        },
        {
          "dh" + CngKeySize.maioi.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(diffieHellman, CngKeyBlobInfo.zidei(diffieHellman, CngKeySize.maioi), AlgorithmFactoryMap.wlwxe)
        },
        {
          "dh" + CngKeySize.euapu.euomz.ToString(),
          new PublicKeyAlgorithmDescriptor(diffieHellman, CngKeyBlobInfo.zidei(diffieHellman, CngKeySize.euapu), AlgorithmFactoryMap.wlwxe)
        }
      });
    }

    /// <summary>
    /// Brainpool, secp256k1 and curve25519 entries are hidden in FIPS-only mode, and also when
    /// fvpkh.ftjll() returns false.
    /// </summary>
    private static bool IsNonFipsCurveSupported() => !CryptoHelper.UseFipsAlgorithmsOnly && fvpkh.ftjll();

    private static bool IsCurve25519Supported() => PublicKeyAlgorithmDescriptor.IsNonFipsCurveSupported();

    /// <summary>
    /// Membership is looked up in the shared usage group on each call, so it depends on what has
    /// been registered up to that point.
    /// </summary>
    private bool IsSignatureAlgorithm() => PublicKeyAlgorithmDescriptor.SignatureGroup.mwkph(this);

    private bool IsKeyAgreementAlgorithm() => PublicKeyAlgorithmDescriptor.KeyAgreementGroup.mwkph(this);

    private bool IsEncryptionAlgorithm() => PublicKeyAlgorithmDescriptor.EncryptionGroup.mwkph(this);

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
