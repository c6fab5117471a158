/*
 * Inlined int and double helpers for range limits: one replaces an out-of-range value with a
 * fallback, one clamps into a closed range, and two enforce only a lower bound.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Recar2.Algorithms
{
    internal static class SolutionExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static int GetSafeValueInRange(this int value, int lowerBoundInclusive,
            int upperBoundInclusive, int defaultValue)
        {
            // An out-of-range value jumps to defaultValue, not to the nearest bound; for example,
            // 15 checked against [0, 10] with default 5 gives 5.
            if (value < lowerBoundInclusive || value > upperBoundInclusive) { value = defaultValue; }
            return value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static int GetSafeValueInRange(this int value, int lowerBoundInclusive, int upperBoundInclusive)
        {
            // This clamps to the nearer bound instead: 15 in [0, 10] gives 10, and -3 gives 0.
            if (value < lowerBoundInclusive) { value = lowerBoundInclusive; }
            else if (value > upperBoundInclusive) { value = upperBoundInclusive; }
            return value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static int GetSafeValueUpper(this int value, int lowerBoundInclusive = 0)
        {
            // Only the lower bound is enforced; with the default bound 0, the value -4 gives 0 and
            // 7 stays 7.
            return value >= lowerBoundInclusive ? value : lowerBoundInclusive;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static double GetSafeValueUpper(this double value, double lowerBoundInclusive = 0)
        {
            // The test is written as !(value < bound), so NaN is returned unchanged instead of
            // being replaced by the bound.
            return !(value < lowerBoundInclusive) ? value : lowerBoundInclusive;
        }
    }
}
