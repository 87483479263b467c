/*
 * Turns a gjsrm value into a set of wtsdr flags. cjaog first looks the value up as a single named
 * case. If that gives zero, it treats the value as a bit combination and ORs the flags of each set
 * bit.
 */
namespace bbttu
{
  internal static class sxytb
  {
    private static wtsdr GetSuiteFlags( gjsrm suite )
    {
      switch ( suite )
      {
        // Every named case includes pumbk; unknown values return 0, which cjaog uses as its signal
        // to decompose.
        case gjsrm.yvjbn: return wtsdr.pumbk | wtsdr.ppjrg;
        case gjsrm.vqjlx: return wtsdr.pumbk | wtsdr.mlwdz;
        case gjsrm.tyzjt: return wtsdr.pumbk | wtsdr.sxlnk;
        case gjsrm.ogzof: return wtsdr.pumbk | wtsdr.epouz | wtsdr.nxejj;
        case gjsrm.quqgm: return wtsdr.pumbk | wtsdr.nxejj | wtsdr.akhme;
        case gjsrm.pwyoo: return wtsdr.pumbk | wtsdr.qwnni | wtsdr.nxejj | wtsdr.hfcji;
        case gjsrm.kdwzk: return wtsdr.pumbk | wtsdr.xgtcr | wtsdr.kwjoz | wtsdr.jajed | wtsdr.nxejj | wtsdr.noafd | wtsdr.agsca | wtsdr.lxawn;
        case gjsrm.ctmmd: return wtsdr.pumbk | wtsdr.nxejj | wtsdr.axfch | wtsdr.pmiju | wtsdr.hmauk;
        case gjsrm.hyyis: return wtsdr.pumbk | wtsdr.nxejj | wtsdr.zswzd;
        case gjsrm.uisdk: return wtsdr.pumbk | wtsdr.nxejj | wtsdr.qjxxn;
        case gjsrm.oiuwk: return wtsdr.pumbk | wtsdr.nxejj | wtsdr.pabdi;
        case gjsrm.dfcoy: return wtsdr.pumbk | wtsdr.nxejj | wtsdr.njnbp;
        case gjsrm.zruwm: return wtsdr.pumbk | wtsdr.jajed | wtsdr.lxawn;
        case gjsrm.pbzyr: return wtsdr.pumbk | wtsdr.qwnni | wtsdr.nxejj | wtsdr.akhme | wtsdr.axfch | wtsdr.pmiju | wtsdr.hmauk | wtsdr.hfcji;
        case gjsrm.uumky: return wtsdr.pumbk | wtsdr.qwnni | wtsdr.erkdy | wtsdr.epouz | wtsdr.nxejj | wtsdr.akhme | wtsdr.hfcji;
        // int.MaxValue sets bits 0 through 30, i.e. every flag below the sign bit.
        case gjsrm.svios: return (wtsdr)int.MaxValue;
        default: return 0;
      }
    }

    public static wtsdr cjaog( gjsrm suite )
    {
      var result = GetSuiteFlags( suite );
      // A non-zero direct match wins, so a value that has its own case is never split into bits.
      if ( !( 0 == result ) )
        return result;
      // bit takes 31 values, 1, 2, 4 … 0x40000000, so 0x80000000 is never tested; a value with
      // bits 1 and 4 set and no case of its own yields GetSuiteFlags(1) | GetSuiteFlags(4).
      for ( var bit = 1u; bit <= 0x40000000; bit <<= 1 )
        if ( ( bit & (uint) suite ) == bit )
          result |= GetSuiteFlags( (gjsrm) bit );
      return result;
    }
  }
}
