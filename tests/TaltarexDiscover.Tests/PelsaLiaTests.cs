/*
 * Checks MathUtil's signal metrics on a square wave whose values can be worked by hand, and that
 * engineering-notation formatting gives the listed strings and parses back to the same value with
 * a unit letter appended.
 */
using System.Collections.Generic;
using PelsaLia;
using Xunit;

namespace TaltarexDiscover.Tests
{
    public class PelsaLiaTests
    {
        [Fact]
        public void PlotMetricsOnAKnownSignal()
        {
            // A square wave between 1 and 3: mean 2, RMS sqrt(5), AC-RMS 1, peak to peak 2.
            List<double> signal = new List<double> { 1, 3, 1, 3, 1, 3, 1, 3 };

            // Every sample squared is 1 or 9, mean 5, so RMS is sqrt(5).
            Assert.Equal(System.Math.Sqrt(5), MathUtil.RMS(signal), 12);
            Assert.Equal(1.0, MathUtil.AC_RMS(signal), 12);
            Assert.Equal(2.0, MathUtil.PK_PK(signal), 12);
        }

        [Theory]
        [InlineData(12345.0, "12.345 k")]
        [InlineData(0.00456, "4.56 m")]
        [InlineData(1.5, "1.5  ")]
        [InlineData(-2200000.0, "-2.2 M")]
        public void EngineeringFormatAndParseRoundTrip(double value, string formatted)
        {
            Assert.Equal(formatted, MathUtil.Format(value));
            // The parse is compared to nine decimal places.
            Assert.Equal(value, MathUtil.EngineeringParse(MathUtil.Format(value) + "V"), 9);
        }
    }
}
