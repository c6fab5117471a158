// Stand-in for the missing Recar2.UI.Renderers assembly, written from this library's calls: the
// standard "no image" picture, a grey field with a cross.
using System.Drawing;
using Dalledor.Imaging;

namespace Recar2.UI.Renderers
{
    public static class StandardImageRenderes
    {
        public static IImageRenderer NoImage { get; } = new NoImageRenderer();

        private sealed class NoImageRenderer : IImageRenderer
        {
            public void Render(Graphics graphics, Rectangle bounds)
            {
                graphics.FillRectangle(Brushes.Gray, bounds);
                using (var pen = new Pen(Color.DarkGray, 3))
                {
                    graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
                    graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Left, bounds.Bottom - 1);
                }
            }
        }
    }
}
