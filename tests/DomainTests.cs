using System.IO;
using Drabevex.BagorMolot.Domain.Configs;
using Xunit;

namespace Drabevex.BagorMolot.Tests
{
    public class DomainTests
    {
        [Fact]
        public void SettingsFileIsWrittenWithDefaultsThenRead()
        {
            File.Delete("Configs/NetworkConfig.conf");
            NetworkConfig.UpdateInstance();
            Assert.Contains("\"Порт (APP)\": 4000", File.ReadAllText("Configs/NetworkConfig.conf"));
            Assert.Equal(4000, NetworkConfig.GetInstance().Port);

            TestHost.PointSettingsAtLoopback(5201);
            Assert.Equal("127.0.0.1", NetworkConfig.GetInstance().IP_stud6);
            Assert.Equal(5206, NetworkConfig.GetInstance().Port_stud6);
            Assert.Equal("d846b85dfbfa", NetworkConfig.GetInstance().Address_stud1);
        }
    }
}
