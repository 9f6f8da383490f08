using System;
using System.Windows.Forms;

namespace InterfaceFactoryNS
{
    public class CommonTools
    {
        /// <summary>
        /// Used to fix rouning issues with c# created doubles in a decimal
        /// </summary>
        public static decimal FixValues(double v, int numberOfDecimalPlaces)
        {
            // The decimal conversion keeps about 15 significant digits, which clears binary noise
            // before rounding.
            var asDecimal = new decimal(v);
            // Midpoints round away from zero, so 2.5 gives 3 rather than 2 under banker's
            // rounding.
            return decimal.Round(asDecimal, numberOfDecimalPlaces, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Returns a string version of the input.
        /// </summary>
        public static string FixString(double v, int numberOfDecimalPlaces)
        {
            if ( numberOfDecimalPlaces == 1 )
                return v.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);

            if ( numberOfDecimalPlaces == 2 )
                return v.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

            if ( numberOfDecimalPlaces == 3 )
                return v.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);

            if ( numberOfDecimalPlaces == 4 )
                return v.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);

           // Any other count, 0 or 5 and up included, gives a whole number. For example, 0.4 gives
           // "0".
           return v.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A function to return a round to significant sigures out put
        /// </summary>
        /// <param name="d">incomming value to be rounded</param>
        /// <param name="digits">the digits to return</param>
        public static double RoundToSignificantDigits(double d, int digits)
        {
            // Zero must leave early, because Log10 of 0 is negative infinity and would make the
            // scale 0.
            if (d == 0)
                return 0.0;


            //a very simple math function
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            // For example, 1234.5 with 2 digits gives a scale of 10^4, so 10000 × Round(0.12345,
            // 2) = 1200.
            return scale * Math.Round(d / scale, digits);

        }
    }
}
