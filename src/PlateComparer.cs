using System;
using System.Diagnostics.CodeAnalysis;
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Provides means of plate comparison.
	/// </summary>
	public static class PlateComparer
	{
		#region Types

		/// <summary>
		/// Describes plate normalization mode.
		/// </summary>
		public enum NormalizeMode
		{
			/// <summary>
			/// Similarity is divided by the length of the longest plate.
			/// </summary>
			Max,

			/// <summary>
			/// Similarity is divided by the length of the first plate.
			/// </summary>
			First,

			/// <summary>
			/// Similarity is divided by the length of the second plate.
			/// </summary>
			Second,
		}

		#endregion
		#region Constants and properties

		/// <summary>
		/// Gets default symbol similarity table.
		/// </summary>
		private static ICharSimilarityTable DefaultSymbolSimilarityTable { get; } =
			CharSimilarityTable.LoadFromAssemblyResource(
				typeof(PlateComparer).Assembly,
				"Recar2.Algorithms.Resources.SimilarityDictionary.cfg");

		#endregion
		#region Methods

		/// <summary>
		/// Calculates plate similarity.
		/// </summary>
		/// <returns>
		/// Result is in the range [0; 1].
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Verify.Argument has got ThrowIf method.")]
		public static double CalcSimilarity(
			string plate1,
			string plate2,
			int maxShift,
			NormalizeMode normalizeMode = NormalizeMode.Max,
			ICharSimilarityTable charSimilarityTable = null)
		{
			// Both plates must be non-empty, so the normalizer below is never zero.
			Argument.IsNeitherNullNorEmpty(plate1, "plate1");
			Argument.IsNeitherNullNorEmpty(plate2, "plate2");

			// Shift 0 compares the plates aligned. Each further shift skips leading characters of
			// one plate, in both directions, so a plate with extra leading characters can still
			// line up. The best sum is kept.
			var similarity = ComputePlatesSimilarity(plate1, plate2, 0,
				charSimilarityTable ?? DefaultSymbolSimilarityTable);
			for (var i = 1; i <= maxShift; i++)
			{
				similarity = Math.Max(similarity,
					ComputePlatesSimilarity(plate1, plate2, i, charSimilarityTable ?? DefaultSymbolSimilarityTable));
				similarity = Math.Max(similarity,
					ComputePlatesSimilarity(plate2, plate1, i, charSimilarityTable ?? DefaultSymbolSimilarityTable));
			}

			var normalizer = 0;
			switch (normalizeMode)
			{
				case NormalizeMode.First:
					normalizer = plate1.Length;
					break;
				case NormalizeMode.Max:
					normalizer = Math.Max(plate1.Length, plate2.Length);
					break;
				// Covers Second and any undefined mode value.
				default:
					normalizer = plate2.Length;
					break;
			}

			// Example: "A123" against "123" with maxShift 1. Shift 1 gives 3 exact matches; Max
			// mode divides by 4, giving 0.75.
			return similarity / normalizer;
		}

		private static double ComputePlatesSimilarity(string plate1, string plate2, int shift, ICharSimilarityTable charSimilarityTable)
		{
			double similarity = 0;
			// When shift is at least plate1's length, minLength is zero or negative and the loop
			// adds nothing.
			var minLength = Math.Min(plate1.Length - shift, plate2.Length);

			for (var i = 0; i < minLength; i++)
			{
				var left = plate1[i + shift];
				var right = plate2[i];

				if (left == right)
					similarity += 1;
				else
					similarity += charSimilarityTable[left, right];
			}

			return similarity;
		}

		#endregion
	}
}
