/*
 * Extension helpers that test characters against the shared unrecognized-symbol marker and count
 * recognized or unrecognized positions in a plate string or in a sequence of Symbol values.
 */
using System.Collections.Generic;
using System.Linq;
using Recar2.RecognitionAPI;

namespace Recar2.Algorithms
{
    public static class AlgorithmExtensions
    {
        public static bool IsUnrecognized(this char symbol) => symbol == CommonConstants.UnrecognizedSymbol;
        /// <summary>
        /// Counts every occurrence, so a plate string holding the marker twice gives 2, and an
        /// empty string gives 0 for both counts.
        /// </summary>
        public static int UnrecognizedSymbolCount(this string plateNumber) => plateNumber.Count(sym => sym.IsUnrecognized());
        public static int RecognizedSymbolCount(this string plateNumber) => plateNumber.Count(sym => !sym.IsUnrecognized());
        /// <summary>
        /// Compares Char directly with the unrecognized symbol, matching IsUnrecognized.
        /// </summary>
        public static int RecognizedSymbolCount(this IEnumerable<Symbol> symbols) => symbols.Count(sym => sym.Char != CommonConstants.UnrecognizedSymbol);
    }
}
