// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Imaging), written from
// this library's calls: a control that shows an image matrix.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Shows its matrix scaled to fit, centred, keeping the aspect ratio, then raises Paint so
    /// others can draw over it in client coordinates.
    /// </summary>
    public class Image : Control
    {
        private IImageMatrix _matrix = new ColorMatrix();
        private System.Drawing.Image _cache;
        private bool _cacheValid;

        public Image()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Never null: an empty colour matrix until one is set.
        /// </summary>
        public IImageMatrix Matrix
        {
            get => _matrix;
            set
            {
                _matrix = value ?? new ColorMatrix();
                InvalidateCache();
            }
        }

        public MatrixType DefaultMatrixType { get; set; }

        /// <summary>
        /// Scales with nearest-neighbour interpolation instead of a smooth one.
        /// </summary>
        public bool FastDraw { get; set; }

        public Font FooterFont { get; set; }

        /// <summary>
        /// When true, the cached bitmap is rebuilt only when Matrix is assigned or InvalidateCache
        /// is called; when false, on every paint.
        /// </summary>
        public bool ManualUpdateRendererCache { get; set; }

        public ImageSizeMode SizeMode { get; set; }

        /// <summary>
        /// Tells the control that the matrix pixels changed, so the next paint rebuilds the bitmap.
        /// </summary>
        public void InvalidateCache()
        {
            _cacheValid = false;
            OnMatrixUpdated();
            Invalidate();
        }

        /// <summary>
        /// Called on every Matrix assignment and InvalidateCache call.
        /// </summary>
        protected virtual void OnMatrixUpdated()
        {
        }

        /// <summary>
        /// The client rectangle the matrix is drawn into; empty when the matrix is empty.
        /// </summary>
        protected RectangleF GetPictureRectangle()
        {
            Size client = ClientSize;
            if (_matrix.IsEmpty || client.Width <= 0 || client.Height <= 0)
                return RectangleF.Empty;

            float scale = Math.Min((float)client.Width / _matrix.Width, (float)client.Height / _matrix.Height);
            float width = _matrix.Width * scale;
            float height = _matrix.Height * scale;
            return new RectangleF((client.Width - width) / 2, (client.Height - height) / 2, width, height);
        }

        /// <summary>
        /// Maps a rectangle in matrix pixels to client coordinates.
        /// </summary>
        protected RectangleF ImageToClient(RectangleF rect)
        {
            RectangleF picture = GetPictureRectangle();
            if (picture.IsEmpty)
                return RectangleF.Empty;

            float scale = picture.Width / _matrix.Width;
            return new RectangleF(picture.X + rect.X * scale, picture.Y + rect.Y * scale, rect.Width * scale, rect.Height * scale);
        }

        /// <summary>
        /// Maps a client point to matrix pixels; the origin when the matrix is empty.
        /// </summary>
        protected PointF ClientToImage(Point point)
        {
            RectangleF picture = GetPictureRectangle();
            if (picture.IsEmpty)
                return PointF.Empty;

            float scale = picture.Width / _matrix.Width;
            return new PointF((point.X - picture.X) / scale, (point.Y - picture.Y) / scale);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!_cacheValid || !ManualUpdateRendererCache)
            {
                _cache?.Dispose();
                _cache = _matrix.IsEmpty ? null : _matrix.CreateBitmap();
                _cacheValid = true;
            }

            RectangleF picture = GetPictureRectangle();
            if (_cache != null && !picture.IsEmpty)
            {
                InterpolationMode oldMode = e.Graphics.InterpolationMode;
                PixelOffsetMode oldOffset = e.Graphics.PixelOffsetMode;
                e.Graphics.InterpolationMode = FastDraw ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBilinear;
                e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
                e.Graphics.DrawImage(_cache, picture);
                e.Graphics.InterpolationMode = oldMode;
                e.Graphics.PixelOffsetMode = oldOffset;
            }

            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cache?.Dispose();
                _cache = null;
            }
            base.Dispose(disposing);
        }
    }
}
