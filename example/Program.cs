using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Imaging;
using Dalledor.Storage;
using Recar2.Algorithms;

namespace Example
{
    /// <summary>
    /// Does the host's part: builds a context with an image source and a video source, shows the
    /// frame-preparation setup screen, and prints the applied configuration as XML.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Example.exe <image file>");
                return 2;
            }

            ColorMatrix image;
            using (var bitmap = new Bitmap(args[0]))
            {
                image = ColorMatrix.LoadFrom(bitmap);
            }

            var provider = new ConvenientMatrixPreparationProvider();
            using (var camera = new StandInCamera(image))
            {
                var context = new ConvenientMatrixPreparationSetupContext
                {
                    ImageSourceFactories = new IImageSourceFactory[]
                    {
                        new ImageMatrixAsImageSourceFactory(image),
                        new ImageProviderAsImageSourceFactory(camera),
                    },
                    ImageProcessed = new StandInRecognizer(),
                    ExternalProcessing = new HostProcessing(),
                    VideoResolutionInfo = camera,
                };

                // Run as the program's main window: Mono closes a modal dialog as soon as OK sets
                // its DialogResult, before OK's own Apply runs.
                using (var form = new AlgorithmsSetupForm(provider.CreateSetupControl(context)))
                {
                    Application.Run(form);
                }
            }

            using (var output = Console.OpenStandardOutput())
            {
                XmlDataFormat.SerializeTo(output, writer =>
                {
                    var child = writer.BeginChildObject("ConvenientMatrixPreparationConfiguration");
                    provider.Configuration.Save(child);
                    writer.EndChildObject(child);
                });
            }
            Console.WriteLine();
            return 0;
        }

        /// <summary>
        /// The host's flag that the setup screen raises while the main processing must pause.
        /// </summary>
        private sealed class HostProcessing : IExternalProcessing
        {
            public bool IsSuspendProcessing { get; set; }
        }
    }
}
