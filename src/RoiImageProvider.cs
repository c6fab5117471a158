/*
 * Wraps an image provider and hands its callers a cropped region of each frame. Each matrix a
 * caller attaches is cloned, the clone is attached to the inner provider, and a map from the
 * caller's matrix to its clone is kept. When the inner provider reports an update, every clone is
 * cropped through ClipArea into its caller's matrix before MatrixUpdated is raised. Type queries
 * and matrix creation pass straight through, and Dispose unhooks the events and detaches the
 * clones.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video;
using Recar2.UI;

#endregion

namespace Recar2.Algorithms
{
    public sealed class RoiImageProvider : IImageProvider, IDisposable
    {
        #region Fields

        readonly IImageProvider _provider;
        /// <summary>
        /// Keys are the callers' matrices; values are the clones that the inner provider fills.
        /// </summary>
        readonly Dictionary<IImageMatrix, IImageMatrix> _matrixes = new Dictionary<IImageMatrix, IImageMatrix>();

        #endregion

        #region IImageProvider Members

        /// <see cref="IImageProvider.MatrixUpdated"/>
        public event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;

        public event EventHandler PreferredMatrixTypeChanged;

        public string Name => _provider.Name;

        public IEnumerable<Type> SupportedMatrixTypes => _provider.SupportedMatrixTypes;

        public Type PreferredMatrixType => _provider.PreferredMatrixType;

        #endregion

        #region Interface

        /// <summary>
        /// Margins are read as fractions of the frame size, and a new value takes effect on the
        /// next update.
        /// </summary>
        public Cropping ClipArea { get; set; }

        #endregion

        #region Construction and destruction

        public RoiImageProvider(IImageProvider provider)
        {
            Argument.IsNotNull(provider, nameof(provider));
            _provider = provider;
            ClipArea = Cropping.Zero;

            _provider.PreferredMatrixTypeChanged += ProviderOnPreferredMatrixTypeChanged;
            _provider.MatrixUpdated += ProviderOnMatrixUpdated;
        }

        public void Dispose()
        {
            _provider.MatrixUpdated -= ProviderOnMatrixUpdated;
            _provider.PreferredMatrixTypeChanged -= ProviderOnPreferredMatrixTypeChanged;
            // The clones belong to this wrapper, so the inner provider stops filling them.
            foreach (var copy in _matrixes.Values)
                _provider.DetachMatrix(copy);
            _matrixes.Clear();
        }

        #endregion

        #region Implementation

        void ProviderOnPreferredMatrixTypeChanged(object sender, EventArgs args) =>
            PreferredMatrixTypeChanged.Raise(this, args);

        void ProviderOnMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            // Cropping runs before the event is raised, so handlers see the cropped frames in the
            // caller matrices.
            foreach (var item in _matrixes)
                ClipMatrix(item.Value, item.Key);

            MatrixUpdated.Raise(this, args);
        }

        void ClipMatrix(IImageMatrix source, IImageMatrix dest)
        {
            // The four margins in pixels. On a 1000-pixel-wide frame with Left 0.1 and Right 0.2,
            // x = 100, right = 200, and the area width is 1000 - 300 = 700.
            var x = (int)(ClipArea.Left * source.Width);
            var y = (int)(ClipArea.Top * source.Height);
            var right = (int)(ClipArea.Right * source.Width);
            var bottom = (int)(ClipArea.Bottom * source.Height);

            // Margins that add up to more than the frame, such as Left 0.6 and Right 0.6, give a
            // negative width. That becomes an empty area, so the caller's matrix is resized to 0
            // by 0.
            var area = new Rectangle(x, y, source.Width - (x + right), source.Height - (y + bottom));
            if (area.Width < 0 || area.Height < 0) area = Rectangle.Empty;

            // Keeps the area inside the frame bounds.
            area.Intersect(new Rectangle(0, 0, source.Width, source.Height));

            dest.Resize(area.Width, area.Height);
            source.CopyTo(dest, area);
        }

        #endregion

        #region IImageProvider Members

        /// <see cref="IImageProvider.CreatePreferredMatrix"/>
        public IImageMatrix CreatePreferredMatrix() => _provider.CreatePreferredMatrix();

        /// <see cref="IImageProvider.MatrixSupported(Type)"/>
        public bool MatrixSupported(Type matrixType) => _provider.MatrixSupported(matrixType);

        /// <see cref="IImageProvider.MatrixSupported(IImageMatrix)"/>
        public bool MatrixSupported(IImageMatrix matrix) => _provider.MatrixSupported(matrix);

        /// <see cref="IImageProvider.MatrixSupported{T}"/>
        public bool MatrixSupported<T>() where T : class, IImageMatrix => _provider.MatrixSupported<T>();

        /// <see cref="IImageProvider.AttachMatrix"/>
        public void AttachMatrix(IImageMatrix matrix)
        {
            // The inner provider fills only the clone, never the caller's matrix. Dictionary.Add
            // throws for a matrix that is already attached.
            var copy = (IImageMatrix)matrix.Clone();
            _provider.AttachMatrix(copy);
            _matrixes.Add(matrix, copy);
        }

        /// <see cref="IImageProvider.DetachMatrix"/>
        public void DetachMatrix(IImageMatrix matrix)
        {
            // Throws KeyNotFoundException for a matrix that was not attached through this wrapper.
            var copy = _matrixes[matrix];
            _provider.DetachMatrix(copy);
            _matrixes.Remove(matrix);
        }

        /// <see cref="IImageProvider.DetachAllMatrices"/>
        public void DetachAllMatrices()
        {
            // All clones are forgotten once the inner provider drops its matrices.
            _provider.DetachAllMatrices();
            _matrixes.Clear();
        }

        #endregion
    }
}
