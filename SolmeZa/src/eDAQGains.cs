using System;

namespace SolmeZa
{
    /// <summary>
    /// The gain table: index to full scale in the front end's base unit (volts or amps), a 1-2-5
    /// series falling one step per index, from 500 at index 0 through 10 at 5 and 1 at 8 down to
    /// 1e-12 at 44.
    /// </summary>
    public static class eDAQGains
    {
        /// <summary>
        /// Indexes 0 to 44: nine per unit prefix (none, m, u, n, p).
        /// </summary>
        private const int NumGains = 45;

        private static readonly double[] mMantissa = new double[] { 5.0, 2.0, 1.0 };

        public static double GainFromIndex(int index)
        {
            // Three indexes a decade: 0-2 are 500, 200, 100; 3-5 are 50, 20, 10; and so on.
            int exponent = 2 - index / 3;
            double mantissa = mMantissa[index % 3];
            // Dividing by an exact power of ten keeps 0.02 exactly the double 0.02.
            return exponent >= 0 ? mantissa * PowerOfTen(exponent) : mantissa / PowerOfTen(-exponent);
        }

        public static double GainFromIndex(GainValueE index)
        {
            return GainFromIndex((int)index);
        }

        /// <summary>
        /// The index whose full scale is nearest to fullScale (by ratio).
        /// </summary>
        internal static GainValueE IndexFromGain(double fullScale)
        {
            int best = 0;
            double bestDistance = double.MaxValue;
            for (int index = 0; index < NumGains; index++)
            {
                double distance = Math.Abs(Math.Log(GainFromIndex(index) / fullScale));
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = index;
                }
            }
            return (GainValueE)best;
        }

        private static double PowerOfTen(int exponent)
        {
            double power = 1.0;
            for (int i = 0; i < exponent; i++)
                power *= 10.0;
            return power;
        }
    }
}
