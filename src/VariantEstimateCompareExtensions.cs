/*
 * Comparison helpers that rank recognition variants. Estimates are ranked by probability times
 * stencil weight, variants by recognized symbol count and then by estimate, and position by the
 * top edge of the symbol rectangle.
 */
#region Usings

using System.Linq;
using Dalledor.Verify;
using Recar2.RecognitionAPI;


#endregion

namespace Recar2.Algorithms
{
    public static class VariantEstimateCompareExtensions
    {
        public static bool IsBetterThan(this VariantEstimate estimate, VariantEstimate anotherEstimate)
        {
            Argument.IsNotNull(estimate, nameof(estimate));
            Argument.IsNotNull(anotherEstimate, nameof(anotherEstimate));

            // Example: 0.9 times 0.5 gives 0.45, which is not better than 0.6 times 1 at 0.6.
            // Equal products return false.
            return estimate.Probability * estimate.StencilWeight > anotherEstimate.Probability * anotherEstimate.StencilWeight;
        }

        public static bool IsBetterThan(this SRVariant variant, SRVariant anotherVariant)
        {
            Argument.IsNotNull(variant, nameof(variant));
            Argument.IsNotNull(anotherVariant, nameof(anotherVariant));

            // True when this variant has more recognized symbols, or when its estimate alone is
            // better, whatever the symbol counts.
            return variant.Symbols.Count(s => s.IsRecognized) > anotherVariant.Symbols.Count(s => s.IsRecognized) ||
                IsBetterThan(variant.Estimate, anotherVariant.Estimate);
        }

        public static bool IsNearThan(this SRVariant variant, SRVariant anotherVariant)
        {
            Argument.IsNotNull(variant, nameof(variant));
            Argument.IsNotNull(anotherVariant, nameof(anotherVariant));

            // True only for a strictly greater Top.
            return variant.SymbolsRect.Top > anotherVariant.SymbolsRect.Top;
        }
    }
}
