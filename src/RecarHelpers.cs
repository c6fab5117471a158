/*
 * Two nearest-neighbour image resamplers built on precomputed index tables, where each target
 * pixel copies one source pixel found with a single array lookup. FastImageSizeConverter shrinks a
 * whole matrix by the ratio of a user plate size to a best plate size. It rebuilds its table under
 * a lock only when the source size or user size changes. ConvenientMatrixConverter fixes matrix
 * size, crop margins and scale in its constructor and builds its table once. Transform then fills
 * one reused output matrix, and the ConvertToOriginal methods map its coordinates back to the
 * source.
 */
using System;
using System.Drawing;
using Dalledor.Imaging;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    [Obsolete]
    public class FastImageSizeConverter
    {
        /// <summary>
        /// Serializes Process calls, because the cached sizes, scales and table are shared mutable
        /// state.
        /// </summary>
        readonly object _transformerLocker = new object();
        private int _width;
        private int _height;
        private Size _userSize;
        /// <summary>
        /// Remembers the user size the current table was built for, so changing UserPlateSize alone
        /// forces a rebuild.
        /// </summary>
        private Size _prevUserSize;
        private int _targetWidth;
        private int _targetHeight;
        private int[] _transformData;
        private double _scaleX;
        private double _scaleY;

        public Size UserPlateSize
        {
            get
            {
                return _userSize;
            }
            set
            {
                _userSize = value;
                // If either dimension is below the best size, both are replaced. With a best size
                // of 40x12, a value of 100x10 becomes 40x12, not 100x12.
                if (_userSize.Width < BestPlateSize.Width || _userSize.Height < BestPlateSize.Height)
                {
                    _userSize = BestPlateSize;
                }
            }
        }

        public Size BestPlateSize
        {
            get;
            private set;
        }

        public FastImageSizeConverter(Size bestSize)
        {
            BestPlateSize = bestSize;         
            // Starting at the best size gives a scale of 1 on both axes, which means a plain copy.
            _userSize = bestSize;
        }

        public void Process(Matrix source, Matrix target, ref double scaleX, ref double scaleY)
        {
            if (source != null && target != null)
            {
                lock (_transformerLocker)
                {
                    // Runs on every call but rebuilds only on change. It also returns the current
                    // scale through scaleX and scaleY.
                    ReCalcTransformData(source.Width, source.Height, ref scaleX, ref scaleY);

                    if (target.Width != _targetWidth || target.Height != _targetHeight)
                    {
                        target.Resize(_targetWidth, _targetHeight);
                    }

                    if (_transformData != null)
                    {
                        ResizeImage(source, target);
                    }
                    else
                    {
                        // A null table means scale 1 on both axes, so the source is copied
                        // unchanged.
                        source.CopyTo(target);
                    }
                }
            }
        }

        private void ReCalcTransformIndeces(int sourceHeight, int sourceWidth, int targetHeight, int targetWidth)
        {
            // Source-to-target ratios. Target column c reads source column round(coefX * c), and
            // target row w reads source row round(coefY * w). Example: a 640x480 source and
            // 320x288 target give coefX 2 and coefY 5/3, so target row 3, column 3 maps to index 5
            // * 640 + 6 = 3206.
            var coefY = sourceHeight / (double)(targetHeight);
            var coefX = sourceWidth / (double)(targetWidth);

            _transformData = new int[targetHeight * targetWidth];

            var rowOffset = 0;
            var columnOffset = 0;
            var w = 0;

            for (var i = 0; i < _transformData.Length; i++)
            {
                // Column and row counters advance together in one flat loop over the table; the
                // row wraps before the index is taken, so each row starts at its own column 0.
                if (columnOffset == targetWidth)
                {
                    w++;
                    columnOffset = 0;
                    rowOffset = sourceWidth * Convert.ToInt32((coefY * w));
                }

                _transformData[i] = rowOffset + Convert.ToInt32(coefX * columnOffset);
                columnOffset++;
            }
        }

        private void ResizeImage(Matrix source, Matrix target)
        {
            var sourceData = source.Data;
            var targetData = target.Data;

            for (var i = 0; i < targetData.Length; i++)
            {
                // One table lookup per pixel. The table length equals targetHeight * targetWidth,
                // the size the target was given in Process.
                targetData[i] = sourceData[ _transformData[i] ];
            }
        }

        private void ReCalcTransformData(int width, int height, ref double scaleX, ref double scaleY)
        {
            try
            {
                // The table is reused while source width, source height and user size are
                // unchanged.
                if (_width != width || _height != height || _userSize != _prevUserSize)
                {
                    // With a best size of 40x12 and a user size of 80x20, scaleX is 2 and scaleY
                    // about 1.667, so a 640x480 source gives a 320x288 target.
                    _scaleX = (double)_userSize.Width / BestPlateSize.Width;
                    _scaleY = (double)_userSize.Height / BestPlateSize.Height;

                    _width = width;
                    _height = height;
                    _prevUserSize = _userSize;
                    _targetWidth = Convert.ToInt32(_width / _scaleX);
                    _targetHeight = Convert.ToInt32(_height / _scaleY);

                    // Both ratios are exactly 1.0 when the user size equals the best size; then no
                    // table is built.
                    if (_scaleX == 1.0 & _scaleY == 1.0)
                    {
                        _transformData = null;
                    }
                    else
                    {
                        ReCalcTransformIndeces(height, width, _targetHeight, _targetWidth);
                    }
                }
            }
            catch (Exception)
            {
                // Cleared before rethrowing so that a partly built table from a failed rebuild is
                // not kept.
                _transformData = null;
                throw;
            }

            // Outputs are set only after a successful check or rebuild, from the cached scale.
            scaleX = _scaleX;
            scaleY = _scaleY;
        }
        
    }

    public sealed class ConvenientMatrixConverter
    {
        private readonly int _matrixWidth;
        private readonly int _matrixHeight;
        private readonly int _targetWidth;
        private readonly int _targetHeight;
        private readonly int _cropLeft;
        private readonly int _cropTop;
        private readonly int _cropRight;
        private readonly int _cropBottom;
        private readonly int[] _transformData;
        private readonly Scale _scale;
        private readonly Matrix _transMatrix = new Matrix();

        internal ConvenientMatrixConverter(Size matrixSize, Cropping cropArea, Scale scale)
        {
            Argument.IsPositive(matrixSize.Width, "matrixSize");
            Argument.IsPositive(matrixSize.Height, "matrixSize");
            Argument.IsNotNegative(cropArea.Left, "cropArea");
            Argument.IsNotNegative(cropArea.Top, "cropArea");
            Argument.IsNotNegative(cropArea.Right, "cropArea");
            Argument.IsNotNegative(cropArea.Bottom, "cropArea");

            _matrixWidth = matrixSize.Width;
            _matrixHeight = matrixSize.Height;
            // A margin of at most 1 is a fraction of the dimension; a larger one is a pixel count.
            // On a 1000-pixel-wide matrix, Left 0.05 gives 50 pixels and Left 30 gives 30, while
            // exactly 1 gives the full width. Fractions are truncated.
            _cropLeft = (cropArea.Left <= 1) ? (int)(cropArea.Left * _matrixWidth) : (int)cropArea.Left;
            _cropTop = (cropArea.Top <= 1) ? (int)(cropArea.Top * _matrixHeight) : (int)cropArea.Top;
            _cropRight = (cropArea.Right <= 1) ? (int)(cropArea.Right * _matrixWidth) : (int)cropArea.Right;
            _cropBottom = (cropArea.Bottom <= 1) ? (int)(cropArea.Bottom * _matrixHeight) : (int)cropArea.Bottom;
            _scale = scale;

            // A default scale leaves _transformData null, so Transform copies the cropped
            // rectangle without resampling.
            if (_scale.IsDefault)
                return;

            // Cropped size divided by scale, truncated: width 1000 with 50-pixel margins and
            // scale.X 2 gives 450.
            _targetWidth = (int)((_matrixWidth - (_cropLeft + _cropRight)) / _scale.X);
            _targetHeight = (int)((_matrixHeight - (_cropTop + _cropBottom)) / _scale.Y);

            // Negative sizes come from margins wider than the matrix. A size of zero passes here
            // and yields an empty table.
            if (_targetWidth < 0 || _targetHeight < 0)
            {
                throw new ArgumentException("Size plate parameters is wrong.");
            }

            _transformData = new int[_targetHeight * _targetWidth];

            var x = 0;
            var y = 0;
            // Target row y starts at matrixWidth * (cropTop + trunc(scale.Y * y)). With width
            // 1000, cropTop 50 and scale.Y 2, row 1 starts at 52000, and column 3 adds 50 + 6 to
            // give 52056.
            var rowOffset = _matrixWidth * (_cropTop + (int)(_scale.Y * y));

            for (var i = 0; i < _transformData.Length; i++)
            {
                _transformData[i] = rowOffset + _cropLeft + (int)(_scale.X * x);

                x++;

                // The row wraps after the index is written, so the offset for the next row is
                // ready on the next pass.
                if (x == _targetWidth)
                {
                    x = 0;
                    y++;

                    rowOffset = _matrixWidth * (_cropTop + (int)(_scale.Y * y));
                }
            }
        }

        public Matrix GetMatrix()
        {
            // Returns the single reused output matrix. Each Transform overwrites it, so a caller
            // that needs its contents later must copy them first.
            return _transMatrix;     
        }

        public int ConvertToOriginalX(int x)
        {
            // Inverse of the table mapping: target x 3 with cropLeft 50 and scale.X 2 maps back to
            // 56.
            return (int)(_cropLeft + _scale.X * x);
        }

        public int ConvertToOriginalY(int y)
        {
            return (int)(_cropTop + _scale.Y * y);
        }

        public Rectangle ConvertToOriginal(Rectangle rect)
        {
            // Both corners are converted independently, so the rectangle's width and height are
            // scaled as well.
            return Rectangle.FromLTRB(ConvertToOriginalX(rect.Left), ConvertToOriginalY(rect.Top), ConvertToOriginalX(rect.Right), ConvertToOriginalY(rect.Bottom));
        }

        internal void Transform(IImageMatrix matrix)
        {
            // Requires the concrete Matrix so its Data array can be read, and an exact size match,
            // because the table indices assume _matrixWidth.
            Argument.IsOfType<Matrix>(matrix, "matrix");
            Argument.IsTrue(matrix.Width == _matrixWidth, "matrix", string.Format("Matrix width is wrong. Expected: {0}, expected: {1}", _matrixWidth, matrix.Width));
            Argument.IsTrue(matrix.Height == _matrixHeight, "matrix", string.Format("Matrix height is wrong. Expected: {0}, expected: {1}", _matrixHeight, matrix.Height));

            // Rejects margins that leave no pixels. The constructor lets such margins through when
            // a default scale skips its size check.
            if ((matrix.Width - (_cropLeft + _cropRight)) <= 0 || (matrix.Height - (_cropTop + _cropBottom)) <= 0)
            {
                throw new InvalidOperationException("ROI is wrong.");
            }

            if (_transformData == null)
            {
                //Copy ROI
                matrix.CopyTo(_transMatrix, Rectangle.FromLTRB(_cropLeft, _cropTop, _matrixWidth - _cropRight, _matrixHeight - _cropBottom));
            }
            else
            {
                // Resized on every call before filling, so the output length matches the table.
                _transMatrix.Resize(_targetWidth, _targetHeight);
                var targetMatrixData = _transMatrix.Data;
                var sourceMatrixData = ((Matrix) matrix).Data;

                for (var i = 0; i < targetMatrixData.Length; i++)
                {
                    targetMatrixData[i] = sourceMatrixData[_transformData[i]];
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Scale: {0}", _scale);
        }
    }

}
