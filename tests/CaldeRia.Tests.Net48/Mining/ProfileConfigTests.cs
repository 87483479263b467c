using System.IO;
using CaldeRia.Infrastructure.Cloud.AgentConfig;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    public class ProfileConfigTests
    {
        [Fact]
        public void Save_StoresTokenEncrypted_AndReloadGivesItBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), "profile-" + Path.GetRandomFileName());
            ProfileConfig.Init(dir);
            Assert.False(ProfileConfig.Data.IsCloudConnected());
            ProfileConfig.Data.PlainCloudToken = "token-1234";
            ProfileConfig.Data.CloudId = "cloud-7";

            Assert.True(ProfileConfig.Save());
            string file = File.ReadAllText(Path.Combine(dir, "profile.dat"));
            Assert.DoesNotContain("token-1234", file);
            Assert.Contains(ProfileConfig.Data.CloudToken, file);

            ProfileConfig.Data = null;
            ProfileConfig.Init(dir);
            Assert.Equal("token-1234", ProfileConfig.Data.PlainCloudToken);
            Assert.True(ProfileConfig.Data.IsCloudConnected());
            Directory.Delete(dir, true);
        }
    }
}
