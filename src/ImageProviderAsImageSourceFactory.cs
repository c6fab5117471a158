/*
 * Supplies a video-based image source for matrix preparation, built around one image provider
 * given at construction. Each Create call pairs a new ImageProviderAsImageSource with its own
 * ImageProviderSetupControl, and both receive the same setup context. The icon and the localized
 * display name are static and shared by every factory instance.
 */
using JetBrains.Annotations;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Video;
using System.Drawing;
using Argument = Dalledor.Verify.Argument;

// ReSharper disable LocalizationRequired

namespace Recar2.Algorithms
{
    public class ImageProviderAsImageSourceFactory : IImageSourceFactory
    {
        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Recar2.Algorithms.ImageProviderAsImageSourceFactory");

        /// <summary>
        /// The value is looked up under this class's localization scope, and "Video" is the
        /// fallback text.
        /// </summary>
        private static readonly IStringSource _displayNameSource =
            new LocalizedString(LocalizationScope + nameof(DisplayName), "Video");

        private static readonly Image _icon =
            Resources.ImgVideoImageSource;

        public ImageProviderAsImageSourceFactory([NotNull] IImageProvider imageProvider)
        {
            Argument.IsNotNull(imageProvider, nameof(imageProvider));

            ImageProvider = imageProvider;
        }

        [NotNull]
        public IImageProvider ImageProvider { get; }

        public Image Icon => _icon;

        public string DisplayName => _displayNameSource.Value;

        public ConfigurableImageSource Create([NotNull] ConvenientMatrixPreparationSetupContext context)
        {
            Argument.IsNotNull(context, nameof(context));

            // The control subscribes to this source's events, so each source gets its own control.
            ImageProviderAsImageSource imageSource = new ImageProviderAsImageSource(ImageProvider, context);
            var setupControl = new ImageProviderSetupControl(imageSource, context);
            return new ConfigurableImageSource(imageSource, setupControl);
        }
    }
}
