/*
 * Checks the level and percent conversions of each dimming curve: levels rise to exactly 100 % and
 * map back to themselves, a typed percent snaps to the nearest level within the range, and 0-10V
 * store values are tenths of a percent.
 */
using System;
using System.Collections.Generic;
using DimmingAction;
using Xunit;

namespace Ellatro.TouchSetting.Tests
{
    public class DimmingValueTests
    {
        /// <summary>
        /// Each row gives a curve's name for the failure text, its top level (254 for the DALI
        /// curves, 255 for the rest) and its two conversion functions.
        /// </summary>
        public static IEnumerable<object[]> Curves => new[]
        {
            new object[] { "DaliLog", 254, (Func<int, double>)DimmingValue.GetDaliLogDimValue, (Func<double, int>)DimmingValue.GetDaliLogIndexByPercent },
            new object[] { "DaliLiner", 254, (Func<int, double>)DimmingValue.GetDaliLinerDimValue, (Func<double, int>)DimmingValue.GetDaliLinerIndexByPercent },
            new object[] { "Gamma", 255, (Func<int, double>)DimmingValue.GetGammaDimValue, (Func<double, int>)DimmingValue.GetGammaIndexByPercent },
            new object[] { "DmxLog", 255, (Func<int, double>)DimmingValue.GetDmxLogDimValue, (Func<double, int>)DimmingValue.GetDmxLogIndexByPercent },
            new object[] { "DmxSquare", 255, (Func<int, double>)DimmingValue.GetDmxSquareDimValue, (Func<double, int>)DimmingValue.GetDmxSquareIndexByPercent },
            new object[] { "DmxLiner", 255, (Func<int, double>)DimmingValue.GetDmxLinerDimValue, (Func<double, int>)DimmingValue.GetDmxLinerIndexByPercent },
        };

        [Fact]
        public void TypedDaliMinimumSnapsToNearestLevelAndShowsItsPercent()
        {
            int level = DimmingValue.GetDaliLogIndexByPercent(1.0);

            // A typed 1 % falls between levels; the nearest level is 85, and its own percent,
            // 0.99094, is what is shown back.
            Assert.Equal(85, level);
            Assert.Equal(0.99094, DimmingValue.GetDaliLogDimValue(level), 5);
        }

        [Theory]
        [MemberData(nameof(Curves))]
        public void EveryLevelRoundTripsAndCurveRisesToFullScale(string curve, int top, Func<int, double> toPercent, Func<double, int> toLevel)
        {
            DimmingValue.InitGammaCurve();
            Assert.Equal(0, toPercent(0));
            for (int level = 1; level <= top; level++)
            {
                Assert.True(toPercent(level) > toPercent(level - 1), curve + " level " + level);
                Assert.Equal(level, toLevel(toPercent(level)));
            }
            Assert.Equal(100, toPercent(top), 9);
        }

        [Fact]
        public void PercentBetweenLevelsGoesToNearestWithinTheRange()
        {
            Assert.Equal(1, DimmingValue.GetDaliLogIndexByPercent(0.101));
            Assert.Equal(2, DimmingValue.GetDaliLogIndexByPercent(0.102));
            Assert.Equal(1, DimmingValue.GetDmxLinerIndexByPercent(0.5));
            // Linear DMX level 1 is 100/255 ≈ 0.392 % and level 2 ≈ 0.784 %, so the midpoint is ≈
            // 0.588 %: 0.5 rounds down to 1 and 0.6 rounds up to 2.
            Assert.Equal(2, DimmingValue.GetDmxLinerIndexByPercent(0.6));
            // Out-of-range percents are clamped: 0 % gives level 1, not 0, and 150 % gives the
            // DALI top, 254.
            Assert.Equal(1, DimmingValue.GetDmxLogIndexByPercent(0));
            Assert.Equal(254, DimmingValue.GetDaliLinerIndexByPercent(150));
        }

        [Fact]
        public void ZeroToTenVoltStoreValuesAreTenthsOfTheSnappedPercent()
        {
            int index = 0;

            Assert.Equal(1, DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(0.1));
            // 50 % is stored as 505, not 500, because the percent is first snapped to a log-curve
            // level and that level's percent is stored in tenths.
            Assert.Equal(505, DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(50));
            Assert.Equal(1000, DimmingValue.GetStoreValuelLogCurveFromCurrnetPercent(100));
            Assert.Equal(4, DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(0.1, ref index));
            Assert.Equal(1, index);
            // The index argument returns the snapped level: 127 for 50 %.
            Assert.Equal(500, DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(50, ref index));
            Assert.Equal(127, index);
            Assert.Equal(1000, DimmingValue.GetStoreValuelLinCurveFromCurrnetPercent(100));
        }
    }
}
