/*
 * Tests of plate comparison, of ranking, and of the single-concurrency processor.
 * PlateComparer.CalcSimilarity scores two plate strings, with a limit on how far one may shift
 * against the other. Estimates, variants and symbol lists are ranked by extension methods.
 * SingleConcurrencyImageProcessor is driven with FailingRecognizer, which throws or returns one
 * fixed plate as its Fails flag says.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Dalledor.Imaging;
using Recar2.RecognitionAPI;
using Xunit;

namespace Recar2.Algorithms.Tests
{
    public class RecognitionTests
    {
        [Fact]
        public void PlateComparerScoresLookAlikesEqualAndShiftedPlates()
        {
            // Look-alike characters score between the ends, the same in either order, while
            // unrelated ones score 0.
            double lookAlike = PlateComparer.CalcSimilarity("0", "O", 0);
            Assert.InRange(lookAlike, 0.01, 0.99);
            Assert.Equal(lookAlike, PlateComparer.CalcSimilarity("O", "0", 0));
            Assert.Equal(0, PlateComparer.CalcSimilarity("0", "X", 0));

            // Identical strings score 1 whatever shift is allowed.
            Assert.Equal(1, PlateComparer.CalcSimilarity("A123BC", "A123BC", 2));

            // One extra leading character lines up only when a shift of 1 is allowed.
            Assert.Equal(0, PlateComparer.CalcSimilarity("A123", "123", 0));
            // With the shift, three characters line up. Over the longer string's 4 characters that
            // is 0.75; measured against the second string's 3 characters under
            // NormalizeMode.Second it is 1.
            Assert.Equal(0.75, PlateComparer.CalcSimilarity("A123", "123", 1));
            Assert.Equal(0.75, PlateComparer.CalcSimilarity("123", "A123", 1));
            Assert.Equal(1, PlateComparer.CalcSimilarity("A123", "123", 1, PlateComparer.NormalizeMode.Second));

            // An empty plate string is refused.
            Assert.Throws<ArgumentException>(() => PlateComparer.CalcSimilarity("", "123", 1));
        }

        [Fact]
        public void VariantsCompareByRecognizedSymbolsEstimateAndPosition()
        {
            var weak = new VariantEstimate(0.9, 0.5);
            var strong = new VariantEstimate(0.6, 1);
            // Probability alone doesn't decide: 0.6 with stencil weight 1 beats 0.9 with 0.5.
            // Equal estimates are not better than each other.
            Assert.True(strong.IsBetterThan(weak));
            Assert.False(weak.IsBetterThan(strong));
            Assert.False(strong.IsBetterThan(new VariantEstimate(0.6, 1)));

            // false marks a symbol as not recognized. threeRead has two recognized symbols and
            // twoRead has one; their rectangles lie at Y 10 and Y 40.
            var threeRead = new SRVariant(Symbols("A1#", true, true, false), weak, new Rectangle(0, 10, 50, 10));
            var twoRead = new SRVariant(Symbols("A##", true, false, false), strong, new Rectangle(0, 40, 50, 10));
            Assert.True(threeRead.IsBetterThan(twoRead));
            Assert.True(twoRead.IsBetterThan(threeRead));
            // IsNearThan holds for the variant whose rectangle lies lower, at Y 40 against 10.
            Assert.True(twoRead.IsNearThan(threeRead));
            Assert.False(threeRead.IsNearThan(twoRead));

            Assert.Equal(2, threeRead.Symbols.RecognizedSymbolCount());
            // On a string, '#' counts as unrecognized, and A and C count as recognized.
            Assert.Equal(1, "A#C".UnrecognizedSymbolCount());
            Assert.Equal(2, "A#C".RecognizedSymbolCount());
        }

        [Fact]
        public async Task ProcessorReportsNoPlatesAsEmptyAndRecoversAfterAFailedRun()
        {
            var recognizer = new FailingRecognizer { Fails = true };
            var processor = new SingleConcurrencyImageProcessor(recognizer);
            var configuration = new ConvenientMatrixPreparationConfiguration();

            // The recognizer is set to fail, yet the empty frame gives an empty, uncanceled
            // result, so an empty matrix never reaches the recognizer.
            var none = await processor.ProcessImageAsync(new Matrix(), configuration);
            Assert.False(none.WasCanceled);
            Assert.Empty(none.Plates);

            // The recognizer's exception reaches the awaiting caller. The next call still runs, so
            // a failed run doesn't leave the processor busy.
            await Assert.ThrowsAsync<InvalidOperationException>(() => processor.ProcessImageAsync(TestFrames.GreyFrame(64, 48), configuration));
            recognizer.Fails = false;
            var found = await processor.ProcessImageAsync(TestFrames.GreyFrame(64, 48), configuration);
            Assert.Equal("A123BC", Assert.Single(found.Plates).Number);
        }

        private sealed class FailingRecognizer : IImageProcessed
        {
            public bool Fails { get; set; }

            public Plate[] Process(IImageMatrix matrix, ConvenientMatrixPreparationConfiguration configuration, CancellationToken cancellationToken) =>
                Fails ? throw new InvalidOperationException("The engine failed.") : new[] { new Plate("A123BC", PlateStencil.Undefined, 0.5) };
        }

        /// <summary>
        /// recognized needs one flag for each character; with fewer, the loop throws.
        /// </summary>
        private static Symbol[] Symbols(string text, params bool[] recognized)
        {
            var symbols = new Symbol[text.Length];
            for (int i = 0; i < text.Length; i++)
                symbols[i] = new Symbol(text[i], recognized[i]);
            return symbols;
        }
    }
}
