using TorlaVex.Config.ConfigRelated;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorlaVex.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void DataHelper_StoredValue_IsReadBack()
        {
            ConfigManager.GetDataHelper().Set("TestValue", 42);
            Assert.Equal(42, ConfigManager.GetDataHelper().GetOrDefault<int>("TestValue"));
        }
    }
}
