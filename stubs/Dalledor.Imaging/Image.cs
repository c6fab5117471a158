// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Imaging), written from
// this library's calls: a control that shows an image matrix.
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Imaging
{
    public class Image : Control
    {
        private IImageMatrix _matrix;

        public IImageMatrix Matrix
        {
            get => _matrix ?? (_matrix = new ColorMatrix());
            set { _matrix = value; InvalidateCache(); }
        }

        public MatrixType DefaultMatrixType { get; set; }

        public bool FastDraw { get; set; }

        public Font FooterFont { get; set; }

        public bool ManualUpdateRendererCache { get; set; }

        public ImageSizeMode SizeMode { get; set; }

        public void InvalidateCache() => Invalidate();
    }
}
