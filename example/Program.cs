// Computes the process capability of a small sample, then of each row of a two-row matrix.
using System;
using BraroMex.JY.StatisticsMatlab;
using MathWorks.MATLAB.NET.Arrays;

// Statistics is disposed when this block ends, and every call below goes through this one
// instance.
using (Statistics statistics = new Statistics())
{
    MWArray sample = new MWNumericArray(new double[,] { { 9.8, 10.1, 10.3, 9.9, 10.4, 10.0, 10.2 } });
    // The leading 4 asks for four results, which arrive in the order of the names below; 9.0 and
    // 11.0 pass as 1-by-1 matrices through the implicit conversion from double.
    MWArray[] results = statistics.CapabilityCalculation(4, sample, 9.0, 11.0);
    string[] names = { "cpk", "cp", "mu", "sigma" };
    for (int i = 0; i < results.Length; i++)
    {
        // Each result is a 1-by-1 matrix, so its value sits at [0, 0].
        Console.WriteLine("{0} = {1:F4}", names[i], ((double[,])results[i].ToArray())[0, 0]);
    }

    MWArray rows = new MWNumericArray(new double[,] { { 9.8, 10.1, 10.3, 9.9 }, { 10.6, 10.2, 10.9, 10.5 } });
    // Each input row is its own sample; the result has one row per input row, with that row's cpk
    // in column 0.
    double[,] cpkByRow = (double[,])statistics.CapabilityCalculationByRow(rows, 9.0, 11.0).ToArray();
    for (int row = 0; row < cpkByRow.GetLength(0); row++)
    {
        Console.WriteLine("row {0}: cpk = {1:F4}", row + 1, cpkByRow[row, 0]);
    }
}
