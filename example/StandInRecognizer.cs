// Stand-in for the plate recognition engine, which is not here: it prepares the frame with the
// library's own ConvenientMatrixPreparation and reports one plate per prepared matrix, named after
// the matrix size and scored by the share of the frame that the matrix covers.
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Dalledor.Imaging;
using Recar2.Algorithms;

namespace Example
{
    internal sealed class StandInRecognizer : IImageProcessed
    {
        public Plate[] Process(IImageMatrix matrix, ConvenientMatrixPreparationConfiguration configuration, CancellationToken cancellationToken)
        {
            var preparation = new ConvenientMatrixPreparation { Configuration = configuration };
            var frame = new Rectangle(Point.Empty, matrix.Size);
            var plates = new List<Plate>();
            foreach (var converter in preparation.GetConverters(matrix))
            {
                cancellationToken.ThrowIfCancellationRequested();
                var prepared = converter.GetMatrix();
                var covered = Rectangle.Intersect(frame, converter.ConvertToOriginal(new Rectangle(Point.Empty, prepared.Size)));
                double share = (double)covered.Width * covered.Height / (frame.Width * frame.Height);
                plates.Add(new Plate($"{prepared.Width}x{prepared.Height}", PlateStencil.Undefined, share));
            }
            return plates.ToArray();
        }
    }
}
