/*
 * Process takes a matrix, a preparation configuration and a cancellation token, and returns an
 * array of Plate.
 */
using System.Threading;
using Dalledor.Imaging;

namespace Recar2.Algorithms
{
    public interface IImageProcessed
    {
        Plate[] Process(IImageMatrix matrix, ConvenientMatrixPreparationConfiguration configuration, CancellationToken cancellationToken);
    }
}
