/*
 * Builds and caches ConvenientMatrixConverter objects that transform an image matrix at scales
 * derived from the configuration. Both getters read the configuration with Volatile.Read and
 * freeze it. They rebuild the default-scale converter and the scaled converter array together
 * whenever the configuration reference or the matrix size changes. GetScales derives the scales
 * from the two real plate zone sizes relative to the convenient zone. GenerateConverters makes one
 * converter per scale, ordered by X. The same cached converter instances are transformed again and
 * returned on later calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Dalledor.Imaging;
using Dalledor.Verify;
using System.Linq;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Does preparation of matrix
	/// </summary>
	public sealed class ConvenientMatrixPreparation
	{
		#region Constants and fields

		/// <summary>
		/// Two scales count as equal when both X and Y differ by less than this; it also decides
		/// duplicates and when a scale snaps to Scale.Default.
		/// </summary>
		private const double PLATE_ZONE_SIZE_TOLERANCE = 0.1;

		private ConvenientMatrixPreparationConfiguration _configuration;
		private ConvenientMatrixPreparationConfiguration _cacheConfiguration;
		private ConvenientMatrixConverter _converter;
		private ConvenientMatrixConverter[] _converters;
		private Size _matrixSize;

		#endregion
		#region Properties

		public ConvenientMatrixPreparationConfiguration Configuration
		{
			get
			{
				return _configuration;
			}
			set
			{
				Argument.IsNotNull(value, "value");
				_configuration = value;
			}
		}

		#endregion
		#region Constructor and destructor

		public ConvenientMatrixPreparation()
		{
			_configuration = new ConvenientMatrixPreparationConfiguration();
		}

		#endregion
		#region Methods

		public ConvenientMatrixConverter GetClipConverter(IImageMatrix matrix)
		{
			Argument.IsNotNull(matrix, "matrix");

			var configuration = Volatile.Read(ref _configuration);

			// Freeze configuration to prevent changes
			configuration.Freeze();

			bool isConfigurationChanged = false;
			if (configuration != _cacheConfiguration)
			{
				_cacheConfiguration = configuration;
				isConfigurationChanged = true;
			}

			if (matrix.Size != _matrixSize)
			{
				_matrixSize = matrix.Size;
				isConfigurationChanged = true;
			}

			// Both fields are rebuilt together, so a later GetConverters call with the same
			// configuration and size reuses this array.
			if (isConfigurationChanged || _converter == null)
			{
				_converter = new ConvenientMatrixConverter(
					_matrixSize, _cacheConfiguration.ProcessArea, Scale.Default);
				_converters = GenerateConverters(_matrixSize, _cacheConfiguration).ToArray();
			}

			// Convert matrix to new one
			_converter.Transform(matrix);

			return _converter;
		}

		/// <summary>
		/// As an iterator, even the null check and the cache refresh wait until enumeration starts.
		/// Each converter transforms the matrix only when the caller reaches it.
		/// </summary>
		public IEnumerable<ConvenientMatrixConverter> GetConverters(IImageMatrix matrix)
		{
			Argument.IsNotNull(matrix, "matrix");

			var configuration = Volatile.Read(ref _configuration);

			// Freeze configuration to prevent changes
			configuration.Freeze();

			bool isConfigurationChanged = false;
			if (configuration != _cacheConfiguration)
			{
				_cacheConfiguration = configuration;
				isConfigurationChanged = true;
			}

			if (matrix.Size != _matrixSize)
			{
				_matrixSize = matrix.Size;
				isConfigurationChanged = true;
			}

			if (isConfigurationChanged || _converters == null)
			{
				_converter = new ConvenientMatrixConverter(
					_matrixSize, _cacheConfiguration.ProcessArea, Scale.Default);
				_converters = GenerateConverters(_matrixSize, _cacheConfiguration).ToArray();
			}

			foreach (var converter in _converters)
			{
				// Convert matrix to new one
				converter.Transform(matrix);

				yield return converter;
			}
		}

		/// <summary>
		/// Near-equal zones give one averaged scale. Otherwise matrixCount 0 steps down from the
		/// larger zone, matrixCount 1 gives only Scale.Default, and larger counts give evenly
		/// spaced sizes minus near-duplicates.
		/// </summary>
		public IEnumerable<Scale> GetScales(Size convenientSize, Size plateMinSize, Size realSize1, Size realSize2, int matrixCount)
		{
			// check zones are equal
			if (ApproximatelyEquals(GetScale(convenientSize, realSize1), GetScale(convenientSize, realSize2)))
			{
				yield return GetScale(convenientSize,
					new Size((realSize1.Width + realSize2.Width) / 2, (realSize1.Height + realSize2.Height) / 2));
				yield break;
			}

			// Zones are ordered by height. With equal heights, realSize2 is the smaller zone and
			// realSize1 the larger.
			var minZone = realSize1.Height < realSize2.Height ? realSize1 : realSize2;
			var maxZone = realSize1.Height >= realSize2.Height ? realSize1 : realSize2;
			if (matrixCount == 0)
			{
				int height = maxZone.Height;
				var current = maxZone;
				int count = 0;
				// Example: a convenient zone of 100x50, plate minimum height 40, and zones of
				// 200x100 and 100x50. The scales produced are 2 and 1.6, then 1.28 from a 128x64
				// zone. The next size, 102x51, scales near Default, so the loop breaks, and the
				// min zone's scale is always yielded last.
				while (height > minZone.Height && count < ConvenientMatrixPreparationConfiguration.Maximum.MatrixCount)
				{
					var scale = GetScale(convenientSize, current);
					if (ApproximatelyEquals(scale, GetScale(convenientSize, minZone)))
						break;
					yield return scale;

					height = (int)Math.Round(scale.Y * plateMinSize.Height);
					var width = (int)Math.Round((current.Width / (double)current.Height + minZone.Width / (double)minZone.Height) / 2 * height);
					current = new Size(width, height);
					count++;
				}
				yield return GetScale(convenientSize, minZone);

				yield break;
			}

			if (matrixCount == 1)
			{
				yield return Scale.Default;
				yield break;
			}

			// calc scale coef between two zones
			double coefX = (double)(maxZone.Width - minZone.Width) / (matrixCount - 1);
			double coefY = (double)(maxZone.Height - minZone.Height) / (matrixCount - 1);

			// add scales
			var scales = new LinkedList<Scale>();
			for (int i = 0; i < matrixCount; i++)
			{
				int width = minZone.Width + (int)Math.Round(i * coefX);
				int height = minZone.Height + (int)Math.Round(i * coefY);
				var scale = GetScale(convenientSize, new SizeF(width, height));
				// check duplicate
				if (!scales.Any(s => ApproximatelyEquals(s, scale)))
				{
					scales.AddLast(scale);
					yield return scale;
				}
			}
		}

		private IEnumerable<ConvenientMatrixConverter> GenerateConverters(Size matrixSize, ConvenientMatrixPreparationConfiguration configuration)
		{
			// A zone dimension of at most 1.0 is a fraction of the matrix size, and larger values
			// are pixels. For example, 0.25 of a 1280-wide matrix gives 320.
			int zone1Actual_W = configuration.RealZone1.Width <= 1.0
				? (int)(configuration.RealZone1.Width * matrixSize.Width) : (int)configuration.RealZone1.Width;
			int zone1Actual_H = configuration.RealZone1.Height <= 1.0
				? (int)(configuration.RealZone1.Height * matrixSize.Height) : (int)configuration.RealZone1.Height;
			int zone2Actual_W = configuration.RealZone2.Width <= 1.0
				? (int)(configuration.RealZone2.Width * matrixSize.Width) : (int)configuration.RealZone2.Width;
			int zone2Actual_H = configuration.RealZone2.Height <= 1.0
				? (int)(configuration.RealZone2.Height * matrixSize.Height) : (int)configuration.RealZone2.Height;

			var scales = GetScales(configuration.ConvenientZone, configuration.PlateMinSize, new Size(zone1Actual_W, zone1Actual_H),
				new Size(zone2Actual_W, zone2Actual_H), configuration.MatrixesCount).OrderBy(s => s.X);

			return scales.Select(scale => new ConvenientMatrixConverter(matrixSize, configuration.ProcessArea, scale));
		}

		/// <summary>
		/// Divides size by bases on each axis and snaps the result to Scale.Default when within
		/// tolerance. A base that is empty (both dimensions zero) returns 0,0 without dividing.
		/// </summary>
		private static Scale GetScale(SizeF bases, SizeF size)
		{
			if (bases.IsEmpty)
			{
				return new Scale(0, 0);
			}

			var scale = new Scale(size.Width / (double)bases.Width, size.Height / (double)bases.Height);
			if (!ApproximatelyEquals(scale, Scale.Default))
			{
				return scale;
			}
			return Scale.Default;
		}

		private static bool ApproximatelyEquals(Scale scale1, Scale scale2)
		{
			return Math.Abs(scale1.X - scale2.X) < PLATE_ZONE_SIZE_TOLERANCE &&
				   Math.Abs(scale1.Y - scale2.Y) < PLATE_ZONE_SIZE_TOLERANCE;
		}

		#endregion
	}
}
