/*
 * Checks Statistics end to end with small integer data whose mean and standard deviation come out
 * exact, and compares each result to a value worked out by hand. Every test makes and disposes its
 * own Statistics. Multi-result calls are checked in the order cpk, cp, mu, sigma.
 */
using System;
using BraroMex.JY.StatisticsMatlab;
using MathWorks.MATLAB.NET.Arrays;
using Xunit;

namespace BraroMex.JY.StatisticsMatlab.Tests
{
    /// <summary>
    /// Runs the M-functions through Statistics as a caller does. Data 9, 10, 11 has mu 10 and
    /// sigma 1 (squared deviations 1 + 0 + 1 over n - 1 = 2).
    /// </summary>
    public class StatisticsTests
    {
        /// <summary>
        /// Shared by every test; MWNumericArray and ToArray copy their values, so no test can
        /// change it for the others.
        /// </summary>
        private static readonly MWArray Sample = new MWNumericArray(new double[,] { { 9, 10, 11 } });

        private static double Scalar(MWArray array)
        {
            // Reads only the top-left value, which is the whole of a 1-by-1 result.
            return ((double[,])array.ToArray())[0, 0];
        }

        [Fact]
        public void CapabilityCalculation_BothLimits_GivesCpkCpMuSigmaInOrder()
        {
            using (Statistics statistics = new Statistics())
            {
                MWArray[] results = statistics.CapabilityCalculation(4, Sample, 7, 16);

                // cp = (16 - 7) / 6 = 1.5; cpk = min(10 - 7, 16 - 10) / 3 = 1.
                Assert.Equal(new[] { 1, 1.5, 10, 1 }, Array.ConvertAll(results, Scalar));
            }
        }

        [Fact]
        public void CapabilityCalculation_LowLimitOnly_ChecksOnlyTheLowerLimit()
        {
            // With a single limit given, this overload returns one array rather than an array of
            // results.
            using (Statistics statistics = new Statistics())
            {
                // cpk = (10 - 4) / 3 = 2.
                Assert.Equal(2, Scalar(statistics.CapabilityCalculation(Sample, 4)));
            }
        }

        [Fact]
        public void CapabilityCalculationByRow_LimitPerRow_GivesOneCpkPerRow()
        {
            using (Statistics statistics = new Statistics())
            {
                MWArray data = new MWNumericArray(new double[,] { { 9, 10, 11 }, { 18, 20, 22 } });
                // One limit per data row: the low limits go as a 2-by-1 column and the high limits
                // as a 1-by-2 row.
                MWArray lowLimits = new MWNumericArray(new double[,] { { 7 }, { 8 } });
                MWArray highLimits = new MWNumericArray(new double[,] { { 16, 38 } });

                // Row 1: min(10 - 7, 16 - 10) / 3 = 1. Row 2 (mu 20, sigma 2): min(20 - 8, 38 - 20) / 6 = 2.
                Assert.Equal(new double[,] { { 1 }, { 2 } }, statistics.CapabilityCalculationByRow(data, lowLimits, highLimits).ToArray());
            }
        }

        [Fact]
        public void CapabilityCalculation_RefForm_FillsArgsOut()
        {
            using (Statistics statistics = new Statistics())
            {
                // Starting from null shows that the call supplies the array itself.
                MWArray[] argsOut = null;

                // The inputs go in one array in the order data, low limit, high limit, the same as
                // in the positional form.
                statistics.CapabilityCalculation(4, ref argsOut, new MWArray[] { Sample, 7, 16 });

                Assert.Equal(new[] { 1, 1.5, 10, 1 }, Array.ConvertAll(argsOut, Scalar));
            }
        }

        [Fact]
        public void CapabilityCalculation_NoData_ThrowsOctavesMessage()
        {
            using (Statistics statistics = new Statistics())
            {
                // With no arguments, the M-function fails on its first use of data, and that error
                // surfaces as a plain Exception.
                Exception error = Assert.Throws<Exception>(() => statistics.CapabilityCalculation());

                Assert.Contains("'data' undefined", error.Message);
            }
        }

        [Fact]
        public void WaitForFiguresToDie_NoFigureOpen_Returns()
        {
            using (Statistics statistics = new Statistics())
            {
                // Passes as long as the call returns without throwing.
                statistics.WaitForFiguresToDie();
            }
        }
    }
}
