/*
 * Factory with a display name and an icon that builds a ConfigurableImageSource from a setup
 * context.
 */
using System.Drawing;

namespace Recar2.Algorithms
{
    public interface IImageSourceFactory
    {
        string DisplayName { get; }

        Image Icon { get; }

        ConfigurableImageSource Create(ConvenientMatrixPreparationSetupContext context);
    }
}
