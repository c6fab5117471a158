/*
 * Read-only pair of integer dimensions, Width and Height.
 */
namespace Recar2.Algorithms
{
    public interface IVideoResolutionInfo
    {
        int Width { get; }

        int Height { get; }
    }
}
