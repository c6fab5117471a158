// Stand-in for a video capture device, which is not here: on a timer it fills the attached
// matrices with the same picture plus a frame counter, then raises MatrixUpdated. The timer ticks on
// the UI thread, so its GDI+ drawing never overlaps the UI's own.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Imaging;
using Dalledor.Video;
using Recar2.Algorithms;

namespace Example
{
    internal sealed class StandInCamera : IImageProvider, IVideoResolutionInfo, IDisposable
    {
        private readonly Bitmap _picture;
        private readonly List<IImageMatrix> _attached = new List<IImageMatrix>();
        private readonly Timer _timer;
        private int _frameNumber;

        public StandInCamera(ColorMatrix picture)
        {
            // CreateBitmap's result is cast to Bitmap so that each tick can copy it. The camera
            // owns this copy and disposes it in Dispose.
            _picture = (Bitmap)picture.CreateBitmap();
            // An interval of 100 ms gives at most ten frames per second.
            _timer = new Timer { Interval = 100 };
            _timer.Tick += OnTick;
            _timer.Start();
        }

        public event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;

        /// <summary>
        /// The preferred type is always ColorMatrix, so the accessors store no handlers and the
        /// event never fires.
        /// </summary>
        public event EventHandler PreferredMatrixTypeChanged { add { } remove { } }

        public string Name => "Stand-in camera";

        public int Width => _picture.Width;

        public int Height => _picture.Height;

        public IEnumerable<Type> SupportedMatrixTypes => new[] { typeof(ColorMatrix) };

        public Type PreferredMatrixType => typeof(ColorMatrix);

        public IImageMatrix CreatePreferredMatrix() => new ColorMatrix();

        public bool MatrixSupported(Type matrixType) => matrixType == typeof(ColorMatrix);

        public bool MatrixSupported(IImageMatrix matrix) => matrix is ColorMatrix;

        /// <summary>
        /// The generic overload forwards to the Type overload, so all three overloads accept
        /// exactly ColorMatrix.
        /// </summary>
        public bool MatrixSupported<T>() where T : class, IImageMatrix => MatrixSupported(typeof(T));

        public void AttachMatrix(IImageMatrix matrix)
        {
            // The list is locked here and in OnTick, so an attach or detach cannot change the list
            // while a tick is copying into it.
            lock (_attached) _attached.Add(matrix);
        }

        public void DetachMatrix(IImageMatrix matrix)
        {
            lock (_attached) _attached.Remove(matrix);
        }

        public void DetachAllMatrices()
        {
            lock (_attached) _attached.Clear();
        }

        private void OnTick(object sender, EventArgs e)
        {
            ColorMatrix frame;
            // Drawing goes on a fresh copy of _picture so the counter text never piles up on the
            // kept picture.
            using (var bitmap = new Bitmap(_picture))
            {
                // The font is a twentieth of the picture height, but at least 12. For example, a
                // 480-pixel-high picture gives 24, and a 200-pixel-high one gives 12.
                using (var graphics = Graphics.FromImage(bitmap))
                using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(12, Height / 20f)))
                {
                    // The pre-increment makes the first tick show "frame 1".
                    graphics.DrawString($"frame {++_frameNumber}", font, Brushes.Yellow, 10, 10);
                }
                // The matrix is read before the bitmap copy is disposed.
                frame = ColorMatrix.LoadFrom(bitmap);
            }

            lock (_attached)
            {
                foreach (var matrix in _attached)
                    frame.CopyTo(matrix);
            }
            // The event is raised only after every attached matrix holds the new frame and the
            // lock is released.
            MatrixUpdated?.Invoke(this, new MatrixUpdatedEventArgs());
        }

        public void Dispose()
        {
            // The timer is disposed before the picture that each tick copies.
            _timer.Dispose();
            _picture.Dispose();
        }
    }
}
