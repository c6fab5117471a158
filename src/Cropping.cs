/*
 * Holds four non-negative margins as an immutable value with member-wise equality.
 * RoiImageProvider multiplies them by the frame width or height, so there they act as fractions of
 * the frame, and Zero leaves the frame whole.
 */
#region Usings

using System;
using Dalledor.Verify;

#endregion

namespace Recar2.Algorithms
{
    public struct Cropping : IEquatable<Cropping>
    {
        #region Construction & Destruction

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }

        /// <summary>
        /// Each margin is checked before any is stored, so a negative value throws and no partly
        /// set instance is produced.
        /// </summary>
        public Cropping(double left, double top, double right, double bottom)
            : this()
        {
            Argument.IsNotNegative(left, nameof(left));
            Argument.IsNotNegative(top, nameof(top));
            Argument.IsNotNegative(right, nameof(right));
            Argument.IsNotNegative(bottom, nameof(bottom));

            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Compares the doubles exactly, so 0.1 and 0.10000001 count as different croppings.
        /// </summary>
        public static bool operator ==(Cropping a, Cropping b)
        {
            return a.Left == b.Left && a.Top == b.Top && a.Right == b.Right && a.Bottom == b.Bottom;
        }

        public static bool operator !=(Cropping a, Cropping b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            // Equal croppings give equal hashes because the same four values are combined in the
            // same way.
            return Left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Cropping))
                return false;

            return this == (Cropping)obj;
        }

        public bool Equals(Cropping other)
        {
            return this == other;
        }

        public override string ToString()
        {
            return $"Left={Left}, Top={Top}, Right={Right}, Bottom={Bottom}";
        }

        #endregion

        /// <summary>
        /// All margins are zero, so cropping with this value keeps the full frame size.
        /// </summary>
        public static Cropping Zero { get; } = new Cropping(0, 0, 0, 0);
    }
}
