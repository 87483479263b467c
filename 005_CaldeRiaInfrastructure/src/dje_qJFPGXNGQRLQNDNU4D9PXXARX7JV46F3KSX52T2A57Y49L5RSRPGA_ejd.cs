/*
 * Builds a lookup table that maps int keys to fs records from the members of a bz instance. The
 * static method def reads 205 members of the given bz and asks each one for its key through amz().
 * For each, it stores an fs that pairs that same member with an fz built from one member of this
 * class, and that pairing is written into the code line by line. The method keeps no state between
 * calls and returns a new dictionary each time, which callers then query by key.
 */
using System.Collections.Generic;
using CaldeRia;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using ProtoBuf.Meta;
using CaldeRia.Localization.DSIKC5BX7VXNCJ96MUQGRSBYKRXK25NBTCERNDWQ58N978RCMLYQ;

internal sealed partial class dje_qJFPGXNGQRLQNDNU4D9PXXARX7JV46F3KSX52T2A57Y49L5RSRPGA_ejd
{
    /// <summary>
    /// Takes the bz whose members supply both keys and payloads. A null source fails at the first
    /// member read with a NullReferenceException, before anything is added. Every Add is
    /// unconditional, so the method either inserts all 205 pairs and returns the table, or throws
    /// partway. In the second case the half-filled dictionary is lost, because no reference to it
    /// escapes before the return.
    /// </summary>
    private static Dictionary<int, fs> def(bz source)
    {
        // The initial capacity of 256 is above the 205 entries added below, so the table never has
        // to regrow while it fills. Up to 51 more pairs could be added here before that stops
        // being true.
        Dictionary<int, fs> dictionary = new Dictionary<int, fs>(256);
        // entry holds the member only so its key can be read. The value side below reads the same
        // member again from source, so both refer to the object held there at that moment.
        db entry = source.ahg;
        // The key comes from amz() on the member, and the value is an fs pairing that member with
        // an fz made from cyy. Arguments evaluate left to right, so amz() runs first, and if it
        // throws no fs is built. Example: if source.ahg.amz() returned 7, key 7 maps to this fs,
        // and a later lookup of 7 yields ahg together with the fz made from cyy.
        dictionary.Add(entry.amz(), new fs(source.ahg, new fz(cyy)));
        // Reusing the same local for each member does not change the result, because only the key
        // read goes through it.
        entry = source.aac;
        // Dictionary.Add rejects a repeated key. If aac.amz() returned the same int as ahg.amz(),
        // this call throws ArgumentException and def returns nothing. Keys must therefore be
        // distinct across all 205 members, not just between neighbouring lines.
        dictionary.Add(entry.amz(), new fs(source.aac, new fz(cuz)));
        entry = source.aer;
        dictionary.Add(entry.amz(), new fs(source.aer, new fz(csf)));
        entry = source.ahd;
        dictionary.Add(entry.amz(), new fs(source.ahd, new fz(dah)));
        entry = source.zb;
        dictionary.Add(entry.amz(), new fs(source.zb, new fz(cxz)));
        entry = source.aat;
        dictionary.Add(entry.amz(), new fs(source.aat, new fz(cwu)));
        entry = source.aha;
        dictionary.Add(entry.amz(), new fs(source.aha, new fz(ddy)));
        entry = source.abd;
        dictionary.Add(entry.amz(), new fs(source.abd, new fz(ddh)));
        entry = source.ack;
        dictionary.Add(entry.amz(), new fs(source.ack, new fz(cui)));
        entry = source.aev;
        dictionary.Add(entry.amz(), new fs(source.aev, new fz(cyn)));
        entry = source.acm;
        dictionary.Add(entry.amz(), new fs(source.acm, new fz(cyq)));
        entry = source.acl;
        dictionary.Add(entry.amz(), new fs(source.acl, new fz(cvp)));
        entry = source.aal;
        dictionary.Add(entry.amz(), new fs(source.aal, new fz(cvo)));
        entry = source.acf;
        dictionary.Add(entry.amz(), new fs(source.acf, new fz(ctz)));
        entry = source.zc;
        dictionary.Add(entry.amz(), new fs(source.zc, new fz(cyk)));
        entry = source.zr;
        dictionary.Add(entry.amz(), new fs(source.zr, new fz(dfi)));
        entry = source.aaj;
        dictionary.Add(entry.amz(), new fs(source.aaj, new fz(cxf)));
        entry = source.aeu;
        dictionary.Add(entry.amz(), new fs(source.aeu, new fz(czh)));
        entry = source.abv;
        dictionary.Add(entry.amz(), new fs(source.abv, new fz(dce)));
        entry = source.afu;
        dictionary.Add(entry.amz(), new fs(source.afu, new fz(dcj)));
        entry = source.zt;
        dictionary.Add(entry.amz(), new fs(source.zt, new fz(csl)));
        entry = source.adk;
        dictionary.Add(entry.amz(), new fs(source.adk, new fz(cvf)));
        entry = source.aba;
        dictionary.Add(entry.amz(), new fs(source.aba, new fz(day)));
        entry = source.aay;
        dictionary.Add(entry.amz(), new fs(source.aay, new fz(cyv)));
        entry = source.adf;
        dictionary.Add(entry.amz(), new fs(source.adf, new fz(cxn)));
        entry = source.aek;
        dictionary.Add(entry.amz(), new fs(source.aek, new fz(ctq)));
        entry = source.ze;
        dictionary.Add(entry.amz(), new fs(source.ze, new fz(cye)));
        entry = source.aar;
        dictionary.Add(entry.amz(), new fs(source.aar, new fz(cvu)));
        entry = source.agj;
        dictionary.Add(entry.amz(), new fs(source.agj, new fz(csu)));
        entry = source.agx;
        // This is the last pair set up through the entry local. From here on each line reads the
        // member inline, which produces the same key and value as the two-step form above.
        dictionary.Add(entry.amz(), new fs(source.agx, new fz(dbi)));
        // Same pattern without the local: the member is read once for amz() and once for fs. A
        // null member throws NullReferenceException at amz() before its fz is created.
        dictionary.Add(source.aav.amz(), new fs(source.aav, new fz(der)));
        // Which fz goes with which member is fixed by this line alone. Changing a pairing means
        // editing the matching line, and the key does not change unless the member's amz() result
        // does.
        dictionary.Add(source.abl.amz(), new fs(source.abl, new fz(ddt)));
        dictionary.Add(source.agk.amz(), new fs(source.agk, new fz(dfd)));
        dictionary.Add(source.abm.amz(), new fs(source.abm, new fz(ddc)));
        dictionary.Add(source.aff.amz(), new fs(source.aff, new fz(cwe)));
        dictionary.Add(source.zn.amz(), new fs(source.zn, new fz(dbg)));
        dictionary.Add(source.agm.amz(), new fs(source.agm, new fz(ctd)));
        dictionary.Add(source.afe.amz(), new fs(source.afe, new fz(cwj)));
        dictionary.Add(source.adi.amz(), new fs(source.adi, new fz(cvb)));
        dictionary.Add(source.ahc.amz(), new fs(source.ahc, new fz(deg)));
        dictionary.Add(source.agz.amz(), new fs(source.agz, new fz(dcm)));
        dictionary.Add(source.aez.amz(), new fs(source.aez, new fz(ctm)));
        dictionary.Add(source.abw.amz(), new fs(source.abw, new fz(cvj)));
        dictionary.Add(source.afy.amz(), new fs(source.afy, new fz(cwz)));
        dictionary.Add(source.aga.amz(), new fs(source.aga, new fz(dcy)));
        dictionary.Add(source.ago.amz(), new fs(source.ago, new fz(cxy)));
        dictionary.Add(source.agc.amz(), new fs(source.agc, new fz(ddj)));
        dictionary.Add(source.afh.amz(), new fs(source.afh, new fz(czo)));
        dictionary.Add(source.aap.amz(), new fs(source.aap, new fz(cux)));
        dictionary.Add(source.adg.amz(), new fs(source.adg, new fz(csr)));
        dictionary.Add(source.aew.amz(), new fs(source.aew, new fz(ctv)));
        dictionary.Add(source.adn.amz(), new fs(source.adn, new fz(cvr)));
        dictionary.Add(source.afl.amz(), new fs(source.afl, new fz(cwi)));
        dictionary.Add(source.abz.amz(), new fs(source.abz, new fz(cyf)));
        dictionary.Add(source.ada.amz(), new fs(source.ada, new fz(dco)));
        dictionary.Add(source.aco.amz(), new fs(source.aco, new fz(ctr)));
        dictionary.Add(source.abn.amz(), new fs(source.abn, new fz(csn)));
        dictionary.Add(source.aci.amz(), new fs(source.aci, new fz(cza)));
        dictionary.Add(source.aah.amz(), new fs(source.aah, new fz(csk)));
        dictionary.Add(source.afo.amz(), new fs(source.afo, new fz(czm)));
        dictionary.Add(source.abj.amz(), new fs(source.abj, new fz(dby)));
        dictionary.Add(source.zm.amz(), new fs(source.zm, new fz(cte)));
        dictionary.Add(source.acq.amz(), new fs(source.acq, new fz(dca)));
        dictionary.Add(source.ady.amz(), new fs(source.ady, new fz(cta)));
        dictionary.Add(source.aes.amz(), new fs(source.aes, new fz(deq)));
        dictionary.Add(source.adb.amz(), new fs(source.adb, new fz(cum)));
        dictionary.Add(source.abq.amz(), new fs(source.abq, new fz(cto)));
        dictionary.Add(source.zp.amz(), new fs(source.zp, new fz(dat)));
        dictionary.Add(source.agd.amz(), new fs(source.agd, new fz(dcr)));
        dictionary.Add(source.zj.amz(), new fs(source.zj, new fz(dac)));
        dictionary.Add(source.abt.amz(), new fs(source.abt, new fz(czp)));
        dictionary.Add(source.aas.amz(), new fs(source.aas, new fz(dba)));
        dictionary.Add(source.afc.amz(), new fs(source.afc, new fz(des)));
        dictionary.Add(source.aaz.amz(), new fs(source.aaz, new fz(cvn)));
        dictionary.Add(source.acc.amz(), new fs(source.acc, new fz(cud)));
        dictionary.Add(source.aec.amz(), new fs(source.aec, new fz(csd)));
        // To add a mapping, append one more Add in this form. The new member's amz() key must
        // differ from every existing key, or the Add throws. Beyond 256 entries the dictionary
        // grows once, which works but costs a resize during the build.
        dictionary.Add(source.zu.amz(), new fs(source.zu, new fz(ddi)));
        dictionary.Add(source.abb.amz(), new fs(source.abb, new fz(cyz)));
        dictionary.Add(source.acp.amz(), new fs(source.acp, new fz(del)));
        dictionary.Add(source.ags.amz(), new fs(source.ags, new fz(dfr)));
        dictionary.Add(source.agb.amz(), new fs(source.agb, new fz(ddl)));
        dictionary.Add(source.aak.amz(), new fs(source.aak, new fz(cwn)));
        dictionary.Add(source.afv.amz(), new fs(source.afv, new fz(czb)));
        dictionary.Add(source.ahb.amz(), new fs(source.ahb, new fz(deo)));
        dictionary.Add(source.aca.amz(), new fs(source.aca, new fz(cvv)));
        dictionary.Add(source.afw.amz(), new fs(source.afw, new fz(cyh)));
        dictionary.Add(source.adm.amz(), new fs(source.adm, new fz(dfl)));
        dictionary.Add(source.acv.amz(), new fs(source.acv, new fz(das)));
        dictionary.Add(source.aeb.amz(), new fs(source.aeb, new fz(cty)));
        dictionary.Add(source.afi.amz(), new fs(source.afi, new fz(cun)));
        dictionary.Add(source.adz.amz(), new fs(source.adz, new fz(czg)));
        dictionary.Add(source.ahe.amz(), new fs(source.ahe, new fz(dea)));
        dictionary.Add(source.zy.amz(), new fs(source.zy, new fz(dal)));
        dictionary.Add(source.adt.amz(), new fs(source.adt, new fz(ddr)));
        dictionary.Add(source.adc.amz(), new fs(source.adc, new fz(cxk)));
        dictionary.Add(source.agq.amz(), new fs(source.agq, new fz(dfk)));
        dictionary.Add(source.aau.amz(), new fs(source.aau, new fz(dfp)));
        dictionary.Add(source.acw.amz(), new fs(source.acw, new fz(cvg)));
        dictionary.Add(source.ado.amz(), new fs(source.ado, new fz(cyb)));
        dictionary.Add(source.abg.amz(), new fs(source.abg, new fz(cxq)));
        dictionary.Add(source.zs.amz(), new fs(source.zs, new fz(cxr)));
        dictionary.Add(source.agg.amz(), new fs(source.agg, new fz(dey)));
        dictionary.Add(source.aam.amz(), new fs(source.aam, new fz(cvw)));
        dictionary.Add(source.abi.amz(), new fs(source.abi, new fz(cvq)));
        dictionary.Add(source.acb.amz(), new fs(source.acb, new fz(cwg)));
        dictionary.Add(source.adr.amz(), new fs(source.adr, new fz(cso)));
        dictionary.Add(source.afx.amz(), new fs(source.afx, new fz(cyg)));
        dictionary.Add(source.abx.amz(), new fs(source.abx, new fz(ctx)));
        dictionary.Add(source.adl.amz(), new fs(source.adl, new fz(cxm)));
        dictionary.Add(source.acu.amz(), new fs(source.acu, new fz(dbl)));
        dictionary.Add(source.yy.amz(), new fs(source.yy, new fz(cvh)));
        dictionary.Add(source.zg.amz(), new fs(source.zg, new fz(csz)));
        dictionary.Add(source.adq.amz(), new fs(source.adq, new fz(cwq)));
        dictionary.Add(source.acg.amz(), new fs(source.acg, new fz(cwo)));
        dictionary.Add(source.abp.amz(), new fs(source.abp, new fz(ddu)));
        dictionary.Add(source.aai.amz(), new fs(source.aai, new fz(dbx)));
        // The order of these Add calls decides only which duplicate, if any, throws first. A
        // lookup by key returns the same fs whatever position its line has in this list.
        dictionary.Add(source.aag.amz(), new fs(source.aag, new fz(csp)));
        dictionary.Add(source.aaa.amz(), new fs(source.aaa, new fz(cvz)));
        dictionary.Add(source.ade.amz(), new fs(source.ade, new fz(cts)));
        dictionary.Add(source.zf.amz(), new fs(source.zf, new fz(dep)));
        dictionary.Add(source.afk.amz(), new fs(source.afk, new fz(ctp)));
        dictionary.Add(source.abs.amz(), new fs(source.abs, new fz(ctf)));
        dictionary.Add(source.adp.amz(), new fs(source.adp, new fz(dbe)));
        dictionary.Add(source.aaq.amz(), new fs(source.aaq, new fz(dcq)));
        dictionary.Add(source.acj.amz(), new fs(source.acj, new fz(ctw)));
        dictionary.Add(source.acr.amz(), new fs(source.acr, new fz(cry)));
        dictionary.Add(source.agl.amz(), new fs(source.agl, new fz(cxe)));
        dictionary.Add(source.agy.amz(), new fs(source.agy, new fz(dcc)));
        dictionary.Add(source.agw.amz(), new fs(source.agw, new fz(ddf)));
        dictionary.Add(source.afa.amz(), new fs(source.afa, new fz(ddp)));
        dictionary.Add(source.afq.amz(), new fs(source.afq, new fz(csy)));
        dictionary.Add(source.age.amz(), new fs(source.age, new fz(dcs)));
        dictionary.Add(source.adh.amz(), new fs(source.adh, new fz(crz)));
        dictionary.Add(source.zl.amz(), new fs(source.zl, new fz(daq)));
        dictionary.Add(source.abr.amz(), new fs(source.abr, new fz(ddk)));
        dictionary.Add(source.agi.amz(), new fs(source.agi, new fz(dee)));
        dictionary.Add(source.adx.amz(), new fs(source.adx, new fz(cur)));
        dictionary.Add(source.ach.amz(), new fs(source.ach, new fz(dak)));
        dictionary.Add(source.yz.amz(), new fs(source.yz, new fz(ddz)));
        dictionary.Add(source.afs.amz(), new fs(source.afs, new fz(dcg)));
        dictionary.Add(source.aft.amz(), new fs(source.aft, new fz(cxx)));
        dictionary.Add(source.acd.amz(), new fs(source.acd, new fz(dfn)));
        dictionary.Add(source.zx.amz(), new fs(source.zx, new fz(czn)));
        dictionary.Add(source.zw.amz(), new fs(source.zw, new fz(cwy)));
        dictionary.Add(source.adu.amz(), new fs(source.adu, new fz(cyx)));
        dictionary.Add(source.aep.amz(), new fs(source.aep, new fz(cue)));
        dictionary.Add(source.afj.amz(), new fs(source.afj, new fz(cyd)));
        dictionary.Add(source.afr.amz(), new fs(source.afr, new fz(cuy)));
        dictionary.Add(source.acn.amz(), new fs(source.acn, new fz(daf)));
        dictionary.Add(source.agp.amz(), new fs(source.agp, new fz(dbz)));
        dictionary.Add(source.aen.amz(), new fs(source.aen, new fz(cuc)));
        dictionary.Add(source.afz.amz(), new fs(source.afz, new fz(czd)));
        dictionary.Add(source.abh.amz(), new fs(source.abh, new fz(csq)));
        dictionary.Add(source.zv.amz(), new fs(source.zv, new fz(dbu)));
        dictionary.Add(source.ahf.amz(), new fs(source.ahf, new fz(cys)));
        dictionary.Add(source.za.amz(), new fs(source.za, new fz(dae)));
        dictionary.Add(source.ael.amz(), new fs(source.ael, new fz(dda)));
        dictionary.Add(source.agu.amz(), new fs(source.agu, new fz(ctk)));
        dictionary.Add(source.ace.amz(), new fs(source.ace, new fz(dbm)));
        dictionary.Add(source.aea.amz(), new fs(source.aea, new fz(dfj)));
        dictionary.Add(source.aef.amz(), new fs(source.aef, new fz(cth)));
        dictionary.Add(source.acx.amz(), new fs(source.acx, new fz(dbd)));
        dictionary.Add(source.aem.amz(), new fs(source.aem, new fz(cya)));
        dictionary.Add(source.aej.amz(), new fs(source.aej, new fz(cxi)));
        dictionary.Add(source.aey.amz(), new fs(source.aey, new fz(cwa)));
        dictionary.Add(source.aab.amz(), new fs(source.aab, new fz(ddv)));
        dictionary.Add(source.aeq.amz(), new fs(source.aeq, new fz(dbh)));
        dictionary.Add(source.acy.amz(), new fs(source.acy, new fz(ctu)));
        dictionary.Add(source.afp.amz(), new fs(source.afp, new fz(dbw)));
        dictionary.Add(source.aaf.amz(), new fs(source.aaf, new fz(deu)));
        dictionary.Add(source.aee.amz(), new fs(source.aee, new fz(cxj)));
        dictionary.Add(source.aei.amz(), new fs(source.aei, new fz(czv)));
        dictionary.Add(source.aao.amz(), new fs(source.aao, new fz(dbj)));
        dictionary.Add(source.act.amz(), new fs(source.act, new fz(ded)));
        dictionary.Add(source.abe.amz(), new fs(source.abe, new fz(cyj)));
        dictionary.Add(source.aeh.amz(), new fs(source.aeh, new fz(dcd)));
        dictionary.Add(source.afd.amz(), new fs(source.afd, new fz(cxu)));
        dictionary.Add(source.adv.amz(), new fs(source.adv, new fz(dbq)));
        dictionary.Add(source.aae.amz(), new fs(source.aae, new fz(dbc)));
        dictionary.Add(source.ads.amz(), new fs(source.ads, new fz(ddd)));
        dictionary.Add(source.agf.amz(), new fs(source.agf, new fz(cyl)));
        dictionary.Add(source.abu.amz(), new fs(source.abu, new fz(cvk)));
        dictionary.Add(source.aax.amz(), new fs(source.aax, new fz(dcx)));
        dictionary.Add(source.agv.amz(), new fs(source.agv, new fz(cxa)));
        dictionary.Add(source.zz.amz(), new fs(source.zz, new fz(csi)));
        dictionary.Add(source.aby.amz(), new fs(source.aby, new fz(dem)));
        dictionary.Add(source.afb.amz(), new fs(source.afb, new fz(czr)));
        dictionary.Add(source.zh.amz(), new fs(source.zh, new fz(csg)));
        dictionary.Add(source.zo.amz(), new fs(source.zo, new fz(dam)));
        dictionary.Add(source.abk.amz(), new fs(source.abk, new fz(cvx)));
        dictionary.Add(source.zi.amz(), new fs(source.zi, new fz(csj)));
        dictionary.Add(source.aet.amz(), new fs(source.aet, new fz(daz)));
        dictionary.Add(source.agn.amz(), new fs(source.agn, new fz(dbo)));
        dictionary.Add(source.agh.amz(), new fs(source.agh, new fz(czl)));
        dictionary.Add(source.aeo.amz(), new fs(source.aeo, new fz(dck)));
        dictionary.Add(source.abo.amz(), new fs(source.abo, new fz(dfh)));
        dictionary.Add(source.adj.amz(), new fs(source.adj, new fz(czi)));
        dictionary.Add(source.aan.amz(), new fs(source.aan, new fz(ctg)));
        dictionary.Add(source.aed.amz(), new fs(source.aed, new fz(cwx)));
        dictionary.Add(source.zk.amz(), new fs(source.zk, new fz(ctl)));
        dictionary.Add(source.acs.amz(), new fs(source.acs, new fz(cws)));
        dictionary.Add(source.zd.amz(), new fs(source.zd, new fz(det)));
        dictionary.Add(source.acz.amz(), new fs(source.acz, new fz(csb)));
        dictionary.Add(source.afm.amz(), new fs(source.afm, new fz(dfq)));
        // This is the final pair. Reaching the return means all 205 keys were distinct and every
        // member read and amz() call succeeded.
        dictionary.Add(source.aeg.amz(), new fs(source.aeg, new fz(cxv)));
        // The caller receives the only reference to the new table, so every call yields an
        // independent dictionary. Keys added to or removed from one table do not show up in
        // another.
        return dictionary;
    }
}
