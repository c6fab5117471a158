/*
 * Internal two-value mode, where Live is 0 and Buffer is 1.
 */
namespace Recar2.Algorithms
{
    internal enum ImageProviderMode
    {
        Live = 0,
        Buffer = 1,
    }
}
