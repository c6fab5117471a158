/*
 * Immutable pair of non-negative X and Y factors, with Default as 1 by 1.
 */
#region Usings

using Dalledor.Verify;

#endregion

namespace Recar2.Algorithms
{
    public struct Scale
    {
        #region Interface

        public double X { get; }
        public double Y { get; }

        /// <summary>
        /// Exact comparison: only factors of exactly 1 count as default, and 0 is allowed.
        /// </summary>
        public bool IsDefault => X == 1 && Y == 1;

        #endregion

        #region Construction and destruction

        public Scale(double x, double y)
        {
            Argument.IsNotNegative(x, nameof(x));
            Argument.IsNotNegative(y, nameof(y));

            X = x;
            Y = y;
        }

        public override string ToString() => $"X={X},Y={Y}";

        #endregion

        public static Scale Default { get; } = new Scale(1, 1);
    }
}
