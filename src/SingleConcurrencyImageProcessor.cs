/*
 * Runs plate processing for image matrices on a thread-pool task, where only the most recent call
 * counts as current. Each call publishes its own CancellationTokenSource into _cancellation
 * through an atomic exchange and cancels the source it replaces. When its work finishes, a call
 * reports its plates only if it is still the current run and was not cancelled; otherwise it
 * returns Canceled. Inputs that are not already a Matrix are copied into Matrix buffers borrowed
 * from a pool and reused across runs. Dispose cancels the current run and empties the pool.
 */
using JetBrains.Annotations;
using Dalledor;
using Dalledor.Imaging;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Argument = Dalledor.Verify.Argument;

namespace Recar2.Algorithms
{
    internal sealed class SingleConcurrencyImageProcessor : IDisposable
    {
        private readonly GrayscaleMatricesPool _pool;

        /// <summary>
        /// Holds the token source of the current run, or null when no run is current.
        /// </summary>
        private CancellationTokenSource _cancellation;

        public SingleConcurrencyImageProcessor(IImageProcessed imageProcessed)
        {
            Argument.IsNotNull(imageProcessed, nameof(imageProcessed));

            ImageProcessed = imageProcessed;
            _pool = new GrayscaleMatricesPool();
        }

        private IImageProcessed ImageProcessed { get; }

        public async Task<ImageProcessingResult> ProcessImageAsync(
            [CanBeNull] IImageMatrix imageMatrix,
            [NotNull] ConvenientMatrixPreparationConfiguration configuration)
        {
            Argument.IsNotNull(configuration, nameof(configuration));

            // An empty input returns at once, without touching or cancelling the current run.
            if (imageMatrix == null || imageMatrix.IsEmpty)
            {
                return ImageProcessingResult.NoPlates;
            }

            using (CancellationTokenSource cancellation = new CancellationTokenSource())
            {
                // Publish this run as current and cancel the one it replaces in a single atomic
                // step. The replaced run may be disposing its source at the same moment, which is
                // why that exception is ignored.
                try
                {
                    Interlocked.Exchange(ref _cancellation, cancellation)?.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    // Do nothing.
                }
                Plate[] result;
                try
                {
                    result = await ProcessImageAsyncCore(imageMatrix, configuration, cancellation.Token).ConfigureAwait(false);
                }
                catch
                {
                    // A failed run is no longer current, so no disposed source is left behind.
                    Interlocked.CompareExchange(ref _cancellation, null, cancellation);
                    throw;
                }
                // For example, run A starts, then run B replaces and cancels it; when A finishes,
                // the field holds B, so A returns Canceled, and B later finds itself there and
                // clears the field. After Dispose the field is null, so a pending run also reports
                // Canceled.
                if (Interlocked.CompareExchange(ref _cancellation, null, cancellation) != cancellation || cancellation.IsCancellationRequested)
                {
                    return ImageProcessingResult.Canceled;
                }

                return new ImageProcessingResult(result);
            }
        }

        private async Task<Plate[]> ProcessImageAsyncCore(
            [CanBeNull] IImageMatrix imageMatrix,
            [CanBeNull] ConvenientMatrixPreparationConfiguration configuration,
            CancellationToken cancellationToken)
        {
            if (imageMatrix == null || imageMatrix.IsEmpty || configuration == null)
            {
                return null;
            }

            try
            {
                // The token is not passed to Task.Run, so the work always starts; cancellation is
                // observed only inside Process and by the check after it.
                return await Task.Run(() =>
                {
                    if (imageMatrix.IsEmpty)
                    {
                        return null;
                    }

                    bool isPooled = false;
                    // A Matrix input is used as it is; any other matrix is copied into a pooled
                    // buffer, and the finally block returns that buffer even when Process throws.
                    Matrix grayscaleMatrix = imageMatrix as Matrix;
                    if (grayscaleMatrix == null)
                    {
                        isPooled = true;
                        grayscaleMatrix = _pool.Take();
                        imageMatrix.CopyTo(grayscaleMatrix);
                    }

                    Plate[] plates;
                    try
                    {
                        plates = ImageProcessed?.Process(grayscaleMatrix, configuration, cancellationToken);
                    }
                    finally
                    {
                        if (isPooled)
                        {
                            _pool.Return(grayscaleMatrix);
                        }
                    }
                    // The plates of a run cancelled while processing are discarded.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }
                    return plates;
                }).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Do nothing.
            }
            return null;
        }

        public void Dispose()
        {
            try
            {
                // Setting the field to null makes any run still in progress fail its
                // CompareExchange and report Canceled.
                Interlocked.Exchange(ref _cancellation, null)?.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // Do nothing.
            }
            _pool.Clear();
        }

        /// <summary>
        /// The pool has no size limit, and ConcurrentBag lets concurrent runs take and return
        /// buffers.
        /// </summary>
        private sealed class GrayscaleMatricesPool
        {
            private readonly ConcurrentBag<Matrix> _pool;

            public GrayscaleMatricesPool()
            {
                _pool = new ConcurrentBag<Matrix>();
            }

            [NotNull]
            public Matrix Take()
            {
                // When the bag is empty a new Matrix is created, so Take never waits.
                if (!_pool.TryTake(out Matrix item))
                {
                    item = new Matrix();
                }
                return item;
            }

            public void Return([NotNull] Matrix matrix)
            {
                Argument.IsNotNull(matrix, nameof(matrix));
                _pool.Add(matrix);
            }

            public void Clear()
            {
                // Draining only drops the pool's references to its matrices.
                while (_pool.TryTake(out Matrix item))
                {
                    // Do nothing.
                }
            }
        }
    }
}
