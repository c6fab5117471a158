// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Imaging), written from
// this library's calls: image matrices. Matrix is 8-bit grey, ColorMatrix 24-bit colour (B, G, R);
// both keep their pixels row by row with no padding, and copying between them converts.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging
{
    public interface IImageMatrix : ICloneable
    {
        int Width { get; }

        int Height { get; }

        Size Size { get; }

        bool IsEmpty { get; }

        PixelFormat DataFormat { get; }

        void Resize(int width, int height);

        void CopyTo(IImageMatrix target);

        void CopyTo(IImageMatrix target, Rectangle sourceArea);

        void Clear();

        void Save(string fileName);

        System.Drawing.Image CreateBitmap();
    }

    /// <summary>
    /// Draws a picture into the bounds it is given.
    /// </summary>
    public interface IImageRenderer
    {
        void Render(Graphics graphics, Rectangle bounds);
    }

    public enum MatrixType
    {
        Undefined = 0,
    }

    public enum ImageSizeMode
    {
        /// <summary>
        /// The matrix is scaled to fit the control, keeping its aspect ratio, and centred.
        /// </summary>
        FitAuto = 0,
    }

    public enum FramePixel
    {
        /// <summary>
        /// Frame lines are drawn just outside the frame's rectangle.
        /// </summary>
        OutsideExceptCorners = 0,
    }

    /// <summary>
    /// Shared pixel storage of <see cref="Matrix" /> and <see cref="ColorMatrix" />.
    /// </summary>
    public abstract class PixelMatrix : IImageMatrix
    {
        private byte[] _data = new byte[0];

        internal PixelMatrix()
        {
        }

        internal abstract int BytesPerPixel { get; }

        public byte[] Data => _data;

        public int Width { get; private set; }

        public int Height { get; private set; }

        public Size Size => new Size(Width, Height);

        public bool IsEmpty => Width == 0 || Height == 0;

        public abstract PixelFormat DataFormat { get; }

        public void Resize(int width, int height)
        {
            if (width < 0 || height < 0)
                throw new ArgumentOutOfRangeException(width < 0 ? nameof(width) : nameof(height));
            if (width == Width && height == Height)
                return;
            Width = width;
            Height = height;
            _data = new byte[width * height * BytesPerPixel];
        }

        public void Clear() => Resize(0, 0);

        public void CopyTo(IImageMatrix target) => CopyTo(target, new Rectangle(0, 0, Width, Height));

        public void CopyTo(IImageMatrix target, Rectangle sourceArea)
        {
            if (!(target is PixelMatrix pixelTarget))
                throw new NotSupportedException($"Cannot copy into {target?.GetType().Name ?? "null"}.");
            if (!new Rectangle(0, 0, Width, Height).Contains(sourceArea) && !sourceArea.IsEmpty)
                throw new ArgumentOutOfRangeException(nameof(sourceArea), sourceArea, "The area lies outside the matrix.");

            pixelTarget.Resize(sourceArea.Width, sourceArea.Height);
            int sourceBpp = BytesPerPixel, targetBpp = pixelTarget.BytesPerPixel;
            for (int y = 0; y < sourceArea.Height; y++)
            {
                int sourceIndex = ((sourceArea.Y + y) * Width + sourceArea.X) * sourceBpp;
                int targetIndex = y * sourceArea.Width * targetBpp;
                if (sourceBpp == targetBpp)
                {
                    Buffer.BlockCopy(_data, sourceIndex, pixelTarget._data, targetIndex, sourceArea.Width * sourceBpp);
                    continue;
                }
                for (int x = 0; x < sourceArea.Width; x++, sourceIndex += sourceBpp, targetIndex += targetBpp)
                {
                    if (targetBpp == 1)
                    {
                        // B, G, R to grey with the usual luma weights.
                        pixelTarget._data[targetIndex] = (byte)((_data[sourceIndex] * 114 + _data[sourceIndex + 1] * 587 + _data[sourceIndex + 2] * 299) / 1000);
                    }
                    else
                    {
                        byte grey = _data[sourceIndex];
                        pixelTarget._data[targetIndex] = grey;
                        pixelTarget._data[targetIndex + 1] = grey;
                        pixelTarget._data[targetIndex + 2] = grey;
                    }
                }
            }
        }

        public object Clone()
        {
            var clone = (PixelMatrix)MemberwiseClone();
            clone._data = (byte[])_data.Clone();
            return clone;
        }

        public void Save(string fileName)
        {
            using (var bitmap = CreateBitmap())
            {
                bitmap.Save(fileName, ImageFormat.Bmp);
            }
        }

        /// <summary>
        /// Returns a new 24-bit bitmap with the pixels; the caller owns it.
        /// </summary>
        public System.Drawing.Image CreateBitmap()
        {
            if (IsEmpty)
                throw new InvalidOperationException("An empty matrix has no bitmap.");

            var colour = this as ColorMatrix;
            if (colour == null)
            {
                colour = new ColorMatrix();
                CopyTo(colour);
            }

            var bitmap = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            var bits = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            try
            {
                for (int y = 0; y < Height; y++)
                    Marshal.Copy(colour._data, y * Width * 3, bits.Scan0 + y * bits.Stride, Width * 3);
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
            return bitmap;
        }

        internal void ReadFrom(Bitmap bitmap)
        {
            if (BytesPerPixel != 3)
                throw new NotSupportedException("Only a colour matrix reads bitmaps.");

            Resize(bitmap.Width, bitmap.Height);
            var bits = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                for (int y = 0; y < Height; y++)
                    Marshal.Copy(bits.Scan0 + y * bits.Stride, _data, y * Width * 3, Width * 3);
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
        }
    }

    /// <summary>
    /// An 8-bit grey matrix.
    /// </summary>
    public sealed class Matrix : PixelMatrix
    {
        internal override int BytesPerPixel => 1;

        public override PixelFormat DataFormat => PixelFormat.Format8bppIndexed;
    }

    /// <summary>
    /// A 24-bit colour matrix, B, G, R per pixel.
    /// </summary>
    public sealed class ColorMatrix : PixelMatrix
    {
        internal override int BytesPerPixel => 3;

        public override PixelFormat DataFormat => PixelFormat.Format24bppRgb;

        public static ColorMatrix LoadFrom(string fileName)
        {
            using (var bitmap = new Bitmap(fileName))
            {
                return LoadFrom(bitmap);
            }
        }

        public static ColorMatrix LoadFrom(Bitmap bitmap)
        {
            if (bitmap == null) throw new ArgumentNullException(nameof(bitmap));
            var matrix = new ColorMatrix();
            matrix.ReadFrom(bitmap);
            return matrix;
        }

        /// <summary>
        /// Draws the renderer's picture over the whole matrix.
        /// </summary>
        public void Render(IImageRenderer renderer)
        {
            if (renderer == null) throw new ArgumentNullException(nameof(renderer));
            if (IsEmpty) return;

            using (var bitmap = (Bitmap)CreateBitmap())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    renderer.Render(graphics, new Rectangle(0, 0, Width, Height));
                }
                ReadFrom(bitmap);
            }
        }
    }
}
