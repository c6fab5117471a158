using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Dalledor.Imaging;
using Dalledor.Setup;

namespace Recar2.Algorithms.Tests
{
    /// <summary>
    /// The host's part: a provider, a context and the setup form shown as a host shows it.
    /// </summary>
    internal sealed class SetupScreen : IDisposable
    {
        public SetupScreen(ConvenientMatrixPreparationSetupContext context, ConvenientMatrixPreparationProvider provider = null)
            : this(provider ?? new ConvenientMatrixPreparationProvider(), p => p.CreateSetupControl(context))
        {
        }

        public SetupScreen(ConvenientMatrixPreparationProvider provider, Func<ConvenientMatrixPreparationProvider, ISetupControl> createSetupControl)
        {
            Provider = provider;
            SetupControl = createSetupControl(provider);
            Form = new AlgorithmsSetupForm(SetupControl);
            Form.Show();
            Pump(50);
        }

        public ConvenientMatrixPreparationProvider Provider { get; }

        public ISetupControl SetupControl { get; }

        public AlgorithmsSetupForm Form { get; }

        public T Find<T>(string name) where T : Control => (T)Form.Controls.Find(name, true)[0];

        public T Field<T>(string name) =>
            (T)SetupControl.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SetupControl);

        public void Click(string buttonName)
        {
            Find<Button>(buttonName).PerformClick();
            Pump(20);
        }

        public static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            while (watch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>
        /// Pumps events until the condition holds or five seconds pass.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
                Pump(10);
            return condition();
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            // GDI+ objects left to finalizers are released now, while no control is drawing:
            // libgdiplus under Mono is not safe to use from two threads at once.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }

    /// <summary>
    /// A recognizer of the test's own that records what it is given.
    /// </summary>
    internal sealed class RecordingRecognizer : IImageProcessed
    {
        private readonly List<(IImageMatrix Matrix, ConvenientMatrixPreparationConfiguration Configuration)> _calls =
            new List<(IImageMatrix, ConvenientMatrixPreparationConfiguration)>();

        public IReadOnlyList<(IImageMatrix Matrix, ConvenientMatrixPreparationConfiguration Configuration)> Calls
        {
            get { lock (_calls) return _calls.ToArray(); }
        }

        public Plate[] Process(IImageMatrix matrix, ConvenientMatrixPreparationConfiguration configuration, CancellationToken cancellationToken)
        {
            lock (_calls) _calls.Add(((IImageMatrix)matrix.Clone(), configuration));
            return new[] { new Plate("A123BC", PlateStencil.Undefined, 0.5) };
        }
    }

    internal sealed class Resolution : IVideoResolutionInfo
    {
        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }
}
