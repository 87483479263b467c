using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ResourceStrings
{
    private static ResourceManager resourceManager;

    private static CultureInfo resourceCulture;

    internal ResourceStrings()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (resourceManager == null) {
            resourceManager = new ResourceManager(StringLookup.cfb(-1010766720), typeof(ResourceStrings).Assembly);
        }
        return resourceManager;
    }


    internal static CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo value)
    {
        resourceCulture = value;
    }

    internal static string GetString2()
    {
        return GetResourceManager().GetString(StringLookup.cfb(-1010766661), resourceCulture);
    }
}
