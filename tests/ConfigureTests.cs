/*
 * Checks that Configure remembers which dimming strategy each SAP was recorded under, and that it
 * gives Uncertain for a SAP it has not recorded. Recording and lookup go through separate
 * instances.
 */
using Ellatro.TouchSetting.Help;
using Xunit;

namespace Ellatro.TouchSetting.Tests
{
    public class ConfigureTests
    {
        public ConfigureTests()
        {
            // Configure saves every SAP it records into the file, so each test starts from the shipped one.
            ShippedFiles.CopyToStartupPath("Configure.dat");
        }

        [Fact]
        public void SapRecordedUnderNestedStrategyIsFoundAsThatStrategy()
        {
            foreach (var strategy in new[] { Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithPowerPlusCV, Configure.DriverTypeByDimmingStrategy.BothCCT8And6WithoutPowerPlusCV })
            {
                string sap = "92900000010" + (int)strategy;
                new Configure().GetDimmingStrategy(strategy, sap);

                // The lookup uses a second instance, so the recording has to outlive the Configure
                // that made it.
                Assert.Equal(strategy, new Configure().GetStrategyBySap(sap));
            }
        }

        [Fact]
        public void UnknownSapIsUncertain()
        {
            Assert.Equal(Configure.DriverTypeByDimmingStrategy.Uncertain, new Configure().GetStrategyBySap("929000000199"));
        }
    }
}
