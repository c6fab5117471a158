/*
 * Converts fractions from 0 to 1 into decimal percentages from 0 to 100 and back, rejecting input
 * outside those ranges; 0.5 becomes 50.
 */
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    internal static class Extensions
    {
        public static decimal ToPercent(this double value)
        {
           Argument.IsInRange(0, value, 1, "value");

           return (decimal)(100 * value);
        }

        /// <summary>
        /// The float is widened to double before scaling, so the multiply is done in double
        /// precision.
        /// </summary>
        public static decimal ToPercent(this float value)
        {
           Argument.IsInRange(0d, value, 1d, "value");

           return (decimal)(100d * value);
        }

        public static double FromPercent(this decimal value)
        {
           // Only 0 to 100 is accepted; 5 becomes 0.05.
           Argument.IsInRange(0M, value, 100M, "value");

           return (double)(value / 100);
        }
    }
}
