using Dorrero.InsightII.Interfaces;
using Xunit;

namespace InsightII.Tests
{
    public class InterfacesTests
    {
        [Fact]
        public void LoginLevelsRiseInTheOrderTheMenusCompare()
        {
            Assert.True((int)LoginLevel.Administrator > (int)LoginLevel.ServiceEngineer);
        }
    }
}
