// Stand-in for the missing Recar2.RecognitionAPI assembly, written from this library's calls: the
// plain data of a recognition variant.
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.RecognitionAPI
{
    public class Symbol
    {
        public Symbol(char @char, bool isRecognized)
        {
            Char = @char;
            IsRecognized = isRecognized;
        }

        public char Char { get; }

        public bool IsRecognized { get; }
    }

    public class VariantEstimate
    {
        public VariantEstimate(double probability, double stencilWeight)
        {
            Probability = probability;
            StencilWeight = stencilWeight;
        }

        public double Probability { get; }

        public double StencilWeight { get; }
    }

    public class SRVariant
    {
        public SRVariant(IReadOnlyList<Symbol> symbols, VariantEstimate estimate, Rectangle symbolsRect)
        {
            Symbols = symbols;
            Estimate = estimate;
            SymbolsRect = symbolsRect;
        }

        public IReadOnlyList<Symbol> Symbols { get; }

        public VariantEstimate Estimate { get; }

        public Rectangle SymbolsRect { get; }
    }
}
