// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Video), written from
// this library's calls: the contract of a video frame provider.
using System;
using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// Raised after a provider has filled every attached matrix with a new frame.
    /// </summary>
    public class MatrixUpdatedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A source of frames: it fills each attached matrix with every new frame, then raises
    /// <see cref="MatrixUpdated" />.
    /// </summary>
    public interface IImageProvider
    {
        event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;

        event EventHandler PreferredMatrixTypeChanged;

        string Name { get; }

        IEnumerable<Type> SupportedMatrixTypes { get; }

        Type PreferredMatrixType { get; }

        IImageMatrix CreatePreferredMatrix();

        bool MatrixSupported(Type matrixType);

        bool MatrixSupported(IImageMatrix matrix);

        bool MatrixSupported<T>() where T : class, IImageMatrix;

        void AttachMatrix(IImageMatrix matrix);

        void DetachMatrix(IImageMatrix matrix);

        void DetachAllMatrices();
    }
}
