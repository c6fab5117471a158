/*
 * Owns one ConvenientMatrixPreparation algorithm, exposes its configuration, and builds setup
 * controls around it. Each setup control is created from a setup context that the provider first
 * stamps with itself. The obsolete overloads pack their loose arguments into a new context and
 * forward to the main overload: either an image provider or a single matrix, plus the processing
 * hooks.
 */
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Verify;
using Dalledor.Video;
using System;

namespace Recar2.Algorithms
{
    public sealed class ConvenientMatrixPreparationProvider
    {
        public ConvenientMatrixPreparation Algorithm { get; }

        /// <summary>
        /// Reads through to Algorithm.Configuration on every access.
        /// </summary>
        public ConvenientMatrixPreparationConfiguration Configuration => Algorithm.Configuration;

        public ConvenientMatrixPreparationProvider()
        {
            Algorithm = new ConvenientMatrixPreparation();
        }

        // Public

        public ISetupControl CreateSetupControl(ConvenientMatrixPreparationSetupContext context)
        {
            Argument.IsNotNull(context, "context");
            // A context that is already frozen is rejected with a message that it cannot be
            // reused.
            Argument.IsFalse(context.IsFrozen, "context", "Context cannot be reused.");

            // Set before the control is constructed, so the context the control receives already
            // names this provider.
            context.Provider = this;
            return new ConvenientMatrixPreparationSetupControl(context);
        }
        [Obsolete("Use CreateSetupControl(ConvenientMatrixPreparationSetupContext context) instead.")]
        public ISetupControl CreateSetupControl(IImageProvider imageProvider, IImageProcessed imageProcessed, IExternalProcessing externalProcessing, bool advanced = false)
        {
            var context = new ConvenientMatrixPreparationSetupContext
            {
                Provider = this,
                ImageSourceFactories = new ImageProviderAsImageSourceFactory[] { new ImageProviderAsImageSourceFactory(imageProvider) },
                ImageProcessed = imageProcessed,
                ExternalProcessing = externalProcessing,
                IsAdvanced = advanced,
            };

            // Same path as a caller-built context, including the frozen check. The Provider
            // already set above is simply assigned again.
            return CreateSetupControl(context);
        }
        [Obsolete("Use CreateSetupControl(ConvenientMatrixPreparationSetupContext context) instead.")]
        public ISetupControl CreateSetupControl(IImageMatrix matrix, IImageProcessed imageProcessed)
        {
            var context = new ConvenientMatrixPreparationSetupContext
            {
                Provider = this,
                ImageSourceFactories = new ImageMatrixAsImageSourceFactory[] { new ImageMatrixAsImageSourceFactory(matrix) },
                ImageProcessed = imageProcessed
            };

            return CreateSetupControl(context);
        }

        public ConvenientMatrixPreparationConfiguration CreateDefaultConfiguration()
        {
            // Returns a new instance filled from Defaults, separate from the object Configuration
            // reads.
            return new ConvenientMatrixPreparationConfiguration();
        }
    }
}
