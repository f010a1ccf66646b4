// Stand-in for MathWorks' MWArray assembly: the array types that cross between .NET and the
// M-functions, each holding a real 2-D double matrix.
using System;

namespace MathWorks.MATLAB.NET.Arrays
{
    /// <summary>
    /// A 2-D double matrix passed to or returned from an M-function.
    /// </summary>
    public class MWArray
    {
        internal readonly double[,] values;

        internal MWArray(double[,] values)
        {
            this.values = values;
        }

        /// <summary>
        /// A scalar, such as a limit, passes as a 1-by-1 matrix.
        /// </summary>
        public static implicit operator MWArray(double scalar)
        {
            return new MWNumericArray(new double[,] { { scalar } });
        }

        /// <summary>
        /// Gives the values back as a double[,]; a copy, so the caller cannot change this array.
        /// </summary>
        public Array ToArray()
        {
            return (double[,])values.Clone();
        }
    }

    /// <summary>
    /// A numeric matrix made from .NET values.
    /// </summary>
    public class MWNumericArray : MWArray
    {
        public MWNumericArray(double[,] values) : base((double[,])values.Clone())
        {
        }
    }
}
