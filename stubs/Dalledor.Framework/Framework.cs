// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Framework), written from
// this library's calls: DPI scaling and null-safe event raising.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Dalledor.Framework
{
    /// <summary>
    /// Scales sizes from one DPI to another.
    /// </summary>
    public sealed class DpiConverter
    {
        private static readonly Lazy<DpiConverter> _defaultToCurrent = new Lazy<DpiConverter>(() =>
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return new DpiConverter(new SizeF(96, 96), new SizeF(graphics.DpiX, graphics.DpiY));
            }
        });

        public DpiConverter(SizeF fromDpi, SizeF toDpi)
        {
            ScaleX = toDpi.Width / fromDpi.Width;
            ScaleY = toDpi.Height / fromDpi.Height;
        }

        /// <summary>
        /// From the default 96 DPI to the screen's DPI.
        /// </summary>
        public static DpiConverter DefaultToCurrent => _defaultToCurrent.Value;

        public float ScaleX { get; }

        public float ScaleY { get; }

        public int RescaleX(int value) => (int)Math.Round(value * ScaleX);

        public int RescaleY(int value) => (int)Math.Round(value * ScaleY);

        public SizeF Rescale(SizeF size) => new SizeF(size.Width * ScaleX, size.Height * ScaleY);
    }

    public static class EventRaiseExtensions
    {
        public static void Raise(this EventHandler handler, object sender, EventArgs e) => handler?.Invoke(sender, e);

        public static void Raise<T>(this EventHandler<T> handler, object sender, T e) => handler?.Invoke(sender, e);

        public static void Raise(this EventHandlerList events, object sender, object key, EventArgs e) =>
            (events[key] as EventHandler)?.Invoke(sender, e);
    }
}
