/*
 * Keeps up to Capacity copies of recent frames in a thread-safe FIFO queue, dropping the oldest.
 * Add copies each incoming matrix, reusing the matrix dropped to make room when its data format
 * matches and cloning otherwise, so the caller may keep changing its own matrix. Enumeration
 * returns a snapshot, oldest frame first.
 */
#region Usings

using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Verify;

#endregion

namespace Recar2.Algorithms
{
    /// <summary>
    /// Represents ring buffer of video matrixes.
    /// </summary>
    sealed class VideoBuffer : IEnumerable<IImageMatrix>
    {
        #region Fields

        int _capacity;
        readonly ConcurrentQueue<IImageMatrix> _queue = new ConcurrentQueue<IImageMatrix>();

        #endregion

        #region Construction and destruction

        public VideoBuffer(int capacity)
        {
            Argument.IsPositive(capacity, nameof(capacity));

            Capacity = capacity;
        }

        #endregion

        #region Interface

        /// <summary>
        /// Gets or sets buffer capacity. Breaks all cachd matrixes if new capacity goes out of existing capacity.
        /// </summary>
        public int Capacity
        {
            get { return _capacity; }
            set
            {
                Argument.IsPositive(value, nameof(value));

                // Shrinking drops the oldest frames until Count fits; growing keeps all frames.
                if (_capacity != value)
                {
                    _capacity = value;
                    while (_queue.Count > value)
                    {
                        IImageMatrix _;
                        if (!_queue.TryDequeue(out _))
                            break;
                    }
                }
            }
        }

        public int Count => _queue.Count;

        IImageMatrix MakeRoom()
        {
            IImageMatrix result = null;
            // Loops because the queue may be over capacity, and returns the last matrix removed
            // for reuse. Example: capacity 3 with 3 frames removes one and returns it; with 2
            // frames nothing is removed and null comes back.
            while (_queue.Count >= Capacity)
            {
                if (!_queue.TryDequeue(out result))
                    break;
            }
            return result;
        }

        static IImageMatrix Copy(IImageMatrix availableBuffer, IImageMatrix matrix)
        {
            // A null or differently formatted buffer cannot take the data, so a fresh clone is
            // made instead.
            if (availableBuffer == null || availableBuffer.DataFormat != matrix.DataFormat)
                return (IImageMatrix)matrix.Clone();
            matrix.CopyTo(availableBuffer);
            return availableBuffer;
        }

        /// <summary>
        /// Adds new matrix. 
        /// </summary>
        public void Add(IImageMatrix matrix)
        {
            Argument.IsNotNull(matrix, nameof(matrix));

            var available = MakeRoom();
            // Room is made first, so with a single writer Count stays at most Capacity.
            _queue.Enqueue(Copy(available, matrix));
        }

        #endregion

        #region IEnumerable<IImageMatrix> Members

        public IEnumerator<IImageMatrix> GetEnumerator()
        {
            return _queue.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public void Clear()
        {
            // TryDequeue's result is ignored; the loop ends once the queue is empty.
            while (!_queue.IsEmpty)
            {
                IImageMatrix _;
                _queue.TryDequeue(out _);
            }
        }
    }
}
