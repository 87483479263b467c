using System.IO;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using Xunit;

namespace CaldeRia.Tests.Net10.Enums
{
    public class MinerGroupTests
    {
        private static MinerGroup RoundTrip(MinerGroup group)
        {
            using (var stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, group);
                stream.Position = 0;
                return ProtoBuf.Serializer.Deserialize<MinerGroup>(stream);
            }
        }

        [Fact]
        public void StoredGroupKeepsItsParentAndTopLevelGroupStaysTopLevel()
        {
            var sub = RoundTrip(new MinerGroup { Description = "racks", ParentGroupId = 0 });
            var top = RoundTrip(new MinerGroup { Description = "all" });

            Assert.True(sub.IsSubGroup());
            Assert.Equal(0, sub.ParentGroupId);
            Assert.False(top.IsSubGroup());
            Assert.Equal("all", top.Name);
        }
    }
}
