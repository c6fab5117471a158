/*
 * Wraps an image provider so that the last attached matrix keeps its size when the source delivers
 * an empty frame. On each update, an empty matrix is resized to the previous frame's size and
 * filled with a rendered no-image picture. The size is then recorded and MatrixUpdated is passed
 * on. Attach and detach go to the source while the tracked matrix reference is kept in step, and
 * the other members pass straight through.
 */
#region Usings

using System;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Video;
using Dalledor;
using Dalledor.Verify;
using Recar2.UI;
using Recar2.UI.Renderers;

#endregion

namespace Recar2.Algorithms
{
    sealed class StableSizeVideoSource : IImageProvider, IDisposable
    {
        #region Fields

        /// <summary>
        /// Cached no-image picture, rendered again only when the requested size changes.
        /// </summary>
        readonly ColorMatrix _noImageMatrix = new ColorMatrix();
        readonly IImageProvider _source;
        /// <summary>
        /// Size of the tracked matrix after the previous update; it stays zero until a matrix with
        /// a size has been seen.
        /// </summary>
        int _prevWidth;
        int _prevHeight;
        /// <summary>
        /// Only one matrix is tracked, and attaching another replaces it. Earlier matrices are
        /// still filled by the source but are not padded.
        /// </summary>
        IImageMatrix _matrix;

        #endregion

        #region IImageProvider Members

        /// <see cref="IImageProvider.MatrixUpdated"/>
        public event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;
        public event EventHandler PreferredMatrixTypeChanged;
        public string Name => _source.Name;
        public IEnumerable<Type> SupportedMatrixTypes => _source.SupportedMatrixTypes;
        public Type PreferredMatrixType => _source.PreferredMatrixType;

        #endregion

        #region Construction and destruction

        public StableSizeVideoSource(IImageProvider source)
        {
            Argument.IsNotNull(source, nameof(source));
            _source = source;

            _source.PreferredMatrixTypeChanged += SourceOnPreferredMatrixTypeChanged;
            _source.MatrixUpdated += SourceOnMatrixUpdated;
        }

        public void Dispose()
        {
            _source.MatrixUpdated -= SourceOnMatrixUpdated;
            _source.PreferredMatrixTypeChanged -= SourceOnPreferredMatrixTypeChanged;
        }

        #endregion

        #region Implementation

        void SourceOnMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            if (_matrix != null)
            {
                // With no earlier size there is nothing to fall back on, so an empty first frame
                // is passed on empty. Example: after a 640 by 480 frame, an empty one becomes a
                // 640 by 480 no-image picture.
                if (_matrix.IsEmpty && _prevWidth != 0 && _prevHeight != 0)
                {
                    _matrix.Resize(_prevWidth, _prevHeight);
                    CopyNoImage(_matrix);
                }
                // Recorded after the padding step, so a run of empty frames keeps reusing the last
                // real size.
                _prevWidth = _matrix.Width;
                _prevHeight = _matrix.Height;
            }

            MatrixUpdated?.Invoke(this, args);
        }

        void CopyNoImage(IImageMatrix matrix)
        {
            // Rendering is skipped when the size matches, so repeated empty frames of one size
            // only copy the cached picture.
            if (_noImageMatrix.Width != matrix.Width || _noImageMatrix.Height != matrix.Height)
            {
                _noImageMatrix.Resize(matrix.Width, matrix.Height);
                _noImageMatrix.Render(StandardImageRenderes.NoImage);
            }

            _noImageMatrix.CopyTo(matrix);
        }

        void SourceOnPreferredMatrixTypeChanged(object sender, EventArgs args)
        {
            PreferredMatrixTypeChanged?.Invoke(this, args);
        }

        #endregion

        #region IImageProvider Members

        /// <see cref="IImageProvider.CreatePreferredMatrix"/>
        public IImageMatrix CreatePreferredMatrix() => _source.CreatePreferredMatrix();

        /// <see cref="IImageProvider.MatrixSupported(Type)"/>
        public bool MatrixSupported(Type matrixType) => _source.MatrixSupported(matrixType);

        /// <see cref="IImageProvider.MatrixSupported(IImageMatrix)"/>
        public bool MatrixSupported(IImageMatrix matrix) => _source.MatrixSupported(matrix);

        /// <see cref="IImageProvider.MatrixSupported{T}"/>
        public bool MatrixSupported<T>() where T : class, IImageMatrix => _source.MatrixSupported<T>();

        /// <see cref="IImageProvider.AttachMatrix"/>
        public void AttachMatrix(IImageMatrix matrix)
        {
            _source.AttachMatrix(matrix);
            // Stored only after the source accepts the matrix, so an attach that throws leaves the
            // tracked matrix as it was.
            _matrix = matrix;
        }

        /// <see cref="IImageProvider.DetachMatrix"/>
        public void DetachMatrix(IImageMatrix matrix)
        {
            _source.DetachMatrix(matrix);
            // A detached matrix is no longer refilled.
            if (ReferenceEquals(_matrix, matrix))
                _matrix = null;
        }

        /// <see cref="IImageProvider.DetachAllMatrices"/>
        public void DetachAllMatrices()
        {
            _source.DetachAllMatrices();
            // With nothing tracked, updates are forwarded without padding.
            _matrix = null;
        }

        #endregion
    }
}
