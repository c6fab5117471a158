/*
 * Compares two doubles by absolute difference, where a difference exactly equal to epsilon counts
 * as not equal.
 */
using JetBrains.Annotations;
using Dalledor;
using System;

namespace Recar2.Algorithms
{
    public static class DoubleExtensions
    {
        public static bool AlmostEqual(this double val1, double val2, double epsilon)
        {
            return Math.Abs(val1 - val2) < epsilon;
        }
    }
}
