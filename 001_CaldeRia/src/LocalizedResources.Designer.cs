[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
internal sealed class LocalizedResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal LocalizedResources() {
    }
    
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringLookup.Get(-1533187124), typeof(LocalizedResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    internal static global::System.Globalization.CultureInfo GetResourceCulture() {
        return resourceCulture;
    }
    
    internal static void SetResourceCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
    
    internal static System.Drawing.Bitmap LoadImage01() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187180), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage02() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187170), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage03() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187185), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage04() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187204), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage05() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187224), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage06() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187242), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Icon LoadIcon01() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187255), resourceCulture);
        return ((System.Drawing.Icon)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage07() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187273), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage08() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187290), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Icon LoadIcon02() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187306), resourceCulture);
        return ((System.Drawing.Icon)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage09() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187317), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage10() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187333), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage11() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187351), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage12() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187372), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage13() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187361), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage14() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187406), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage15() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187420), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage16() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187436), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage17() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187448), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage18() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187457), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage19() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187496), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage20() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187517), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage21() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187510), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage22() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187525), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static string LoadText01() {
        return GetResourceManager().GetString(StringLookup.Get(-1533187538), resourceCulture);
    }
    
    internal static System.Drawing.Bitmap LoadImage23() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533187581), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage24() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188613), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage25() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188631), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage26() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188649), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage27() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188642), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage28() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188659), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage29() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188680), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage30() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188700), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage31() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188720), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage32() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188734), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage33() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188723), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage34() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188739), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage35() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188764), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage36() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188774), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage37() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188787), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage38() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188830), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage39() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188838), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage40() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188851), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage41() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188895), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage42() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188908), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage43() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188920), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage44() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188936), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage45() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188957), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage46() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188976), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage47() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188965), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage48() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188980), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage49() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188995), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage50() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189038), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage51() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189048), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage52() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189058), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage53() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189092), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage54() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188102), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage55() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188115), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage56() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188136), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage57() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188151), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage58() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188176), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage59() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188165), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage60() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188203), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage61() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188221), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage62() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188209), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage63() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188229), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage64() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188241), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage65() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188288), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage66() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188299), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage67() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188313), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage68() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188333), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage69() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188322), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage70() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188368), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage71() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188375), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage72() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188385), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage73() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188425), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage74() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188433), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage75() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188473), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage76() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188483), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage77() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188524), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage78() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188513), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage79() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188538), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage80() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188553), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage81() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188574), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage82() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188588), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage83() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188577), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage84() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533188602), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage85() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189640), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage86() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189657), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage87() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189665), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static string LoadText02() {
        return GetResourceManager().GetString(StringLookup.Get(-1533189705), resourceCulture);
    }
    
    internal static string LoadText03() {
        return GetResourceManager().GetString(StringLookup.Get(-1533189717), resourceCulture);
    }
    
    internal static string LoadText04() {
        return GetResourceManager().GetString(StringLookup.Get(-1533189730), resourceCulture);
    }
    
    internal static string LoadText05() {
        return GetResourceManager().GetString(StringLookup.Get(-1533189773), resourceCulture);
    }
    
    internal static System.Drawing.Bitmap LoadImage88() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189785), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage89() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189804), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage90() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189822), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage91() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189837), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage92() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189852), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage93() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189864), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage94() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189880), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage95() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189895), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage96() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189906), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage97() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189945), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage98() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189958), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage99() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189975), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage100() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189996), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage101() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189985), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage102() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190006), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage103() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190018), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage104() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190062), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage105() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190050), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage106() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190071), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage107() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190096), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage108() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190112), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage109() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190128), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage110() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190144), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage111() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189132), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage112() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189152), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage113() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189141), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage114() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189162), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage115() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189179), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage116() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189193), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage117() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189207), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage118() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189227), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage119() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189248), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage120() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189258), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage121() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189268), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage122() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189303), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage123() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189318), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage124() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189331), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage125() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189350), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage126() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189365), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage127() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189383), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage128() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189399), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage129() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189424), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage130() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189412), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage131() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189429), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static string LoadText06() {
        return GetResourceManager().GetString(StringLookup.Get(-1533189454), resourceCulture);
    }
    
    internal static string LoadText07() {
        return GetResourceManager().GetString(StringLookup.Get(-1533189468), resourceCulture);
    }
    
    internal static System.Drawing.Bitmap LoadImage132() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189478), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage133() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189513), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage134() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189534), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage135() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189550), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage136() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189563), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage137() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189580), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage138() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189569), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage139() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189594), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage140() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189610), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage141() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533189622), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage142() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190661), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage143() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190704), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage144() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190693), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage145() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190714), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage146() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190728), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage147() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190767), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage148() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190760), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static string LoadText08() {
        return GetResourceManager().GetString(StringLookup.Get(-1533190776), resourceCulture);
    }
    
    internal static string LoadText09() {
        return GetResourceManager().GetString(StringLookup.Get(-1533190815), resourceCulture);
    }
    
    internal static System.Drawing.Bitmap LoadImage149() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190829), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
    
    internal static System.Drawing.Bitmap LoadImage150() {
        object obj = GetResourceManager().GetObject(StringLookup.Get(-1533190841), resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
    }
}
