using System;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Recar2.Algorithms.Tests
{
    /// <summary>
    /// Generated frames and a provider the tests push them through.
    /// </summary>
    internal static class TestFrames
    {
        /// <summary>
        /// Pixel value derived from position and wrapped into 0..255; for example x=3, y=2 gives
        /// 21+26=47, so tests can recompute any expected pixel without keeping the frame.
        /// </summary>
        public static byte Grey(int x, int y) => (byte)((x * 7 + y * 13) % 256);

        public static Matrix GreyFrame(int width, int height)
        {
            var matrix = new Matrix();
            matrix.Resize(width, height);
            // Writes row by row, so Data[y * width + x] holds Grey(x, y) for each pixel.
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    matrix.Data[y * width + x] = Grey(x, y);
            return matrix;
        }

        public static ColorMatrix ColourFrame(int width, int height)
        {
            var matrix = new ColorMatrix();
            matrix.Resize(width, height);
            // Fills the whole buffer, whatever its channel layout; for example index 9 gives 279 %
            // 251 = 28.
            for (int i = 0; i < matrix.Data.Length; i++)
                matrix.Data[i] = (byte)(i * 31 % 251);
            return matrix;
        }
    }

    /// <summary>
    /// A video provider of the test's own: Push copies a frame into every attached matrix.
    /// </summary>
    internal sealed class TestProvider : IImageProvider
    {
        private readonly List<IImageMatrix> _attached = new List<IImageMatrix>();

        public event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;
        /// <summary>
        /// The accessors discard handlers, so no change of the fixed preferred type is ever
        /// announced.
        /// </summary>
        public event EventHandler PreferredMatrixTypeChanged { add { } remove { } }

        public string Name => "Test";
        public IEnumerable<Type> SupportedMatrixTypes => new[] { typeof(ColorMatrix) };
        public Type PreferredMatrixType => typeof(ColorMatrix);
        /// <summary>
        /// Exposes the live list, so later attaches and detaches show through it.
        /// </summary>
        public IReadOnlyList<IImageMatrix> Attached => _attached;

        public IImageMatrix CreatePreferredMatrix() => new ColorMatrix();
        public bool MatrixSupported(Type matrixType) => matrixType == typeof(ColorMatrix);
        /// <summary>
        /// Unlike the type overloads, which demand exactly ColorMatrix, this also accepts derived
        /// types.
        /// </summary>
        public bool MatrixSupported(IImageMatrix matrix) => matrix is ColorMatrix;
        public bool MatrixSupported<T>() where T : class, IImageMatrix => typeof(T) == typeof(ColorMatrix);
        /// <summary>
        /// Duplicates are kept, so a matrix attached twice gets each pushed frame twice, and
        /// DetachMatrix removes only one entry.
        /// </summary>
        public void AttachMatrix(IImageMatrix matrix) => _attached.Add(matrix);
        public void DetachMatrix(IImageMatrix matrix) => _attached.Remove(matrix);
        public void DetachAllMatrices() => _attached.Clear();

        public void Push(IImageMatrix frame)
        {
            foreach (var matrix in _attached)
                frame.CopyTo(matrix);
            // Raised once after all copies, even when nothing is attached.
            MatrixUpdated?.Invoke(this, new MatrixUpdatedEventArgs());
        }
    }
}
