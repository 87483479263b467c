/*
 * Opens a verifying reader over a stream, using a key built from a byte prefix, a Base64 suffix
 * and the fixed exponent 65537.
 */
using System; using System.IO; using System.Threading; internal static class SignedStreamReader{private static readonly bk PublicExponent=bk.vc(65537UL);
private static readonly bq DigestFactory=new bq();public static Stream Open(Stream input,byte[] keyPrefix,string keySuffix){byte[] suffix=Convert.FromBase64String(keySuffix);
// The modulus bytes are the prefix followed directly by the decoded suffix.
byte[] modulusBytes=new byte[keyPrefix.Length+suffix.Length];Buffer.BlockCopy(keyPrefix,0,modulusBytes,0,keyPrefix.Length);Buffer.BlockCopy(suffix,0,modulusBytes,keyPrefix.Length,suffix.Length);s verifier;bk modulus=new bk(1,modulusBytes);
am keyParameters=new am(false,modulus,PublicExponent);verifier=new s(new q(false,keyParameters,false));bj state=new bj();state.te(verifier.__ne785ae91e6a5aca3062d2252());bj initialState=state;
// The state is taken from the verifier before any input is read.
return new cb(new bv(input,verifier),initialState,DigestFactory,false);}}
