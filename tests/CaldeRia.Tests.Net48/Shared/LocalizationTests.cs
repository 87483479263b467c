using CaldeRia.Localization;
using Xunit;

namespace CaldeRia.Tests.Shared
{
    public class LocalizationTests
    {
        [Fact]
        public void KeysResolveFromTheEmbeddedResourcesAndTextsPassThrough()
        {
            Assert.Equal("70 \u00b0C", Loc.GetStringParam("LC_DEGREES_N_C", 70));
            Assert.Equal("Total: ", LocStr.TotalCS);
            Assert.Equal("1d 2h 3m", string.Format(LocStr.ParamShortDaysTime, 1, 2, 3));
            Assert.Equal("Antminer", DisplayStrings.Antminer);

            // A hidden key stays hidden: its lookup gives the id as text.
            Assert.Equal("-271797665", LStrings.SetName);

            // A text that is no key comes back as given.
            Assert.Equal("ASIC 5: ", Loc.GetStringColonSpace("ASIC 5"));
        }
    }
}
