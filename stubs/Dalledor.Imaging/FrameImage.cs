// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Imaging), written from
// this library's calls: an image control with frames the user can drag.
using System.Collections.Generic;
using System.Drawing;

namespace Dalledor.Imaging
{
    public class FrameImage : Image
    {
        public IList<Frame> Frames { get; } = new List<Frame>();

        public bool FPSVisible { get; set; }

        public Font CoordsFont { get; set; }

        public bool DoubleBuffer { get; set; }

        public Font FPSFont { get; set; }

        public FramePixel FramePixel { get; set; }
    }
}
