/*
 * Tests of algorithm settings. AlgorithmSettingsHelper and AlgorithmSettingsControl find the
 * settings class named by an algorithm's AlgorithmSettings attribute, build it for a video channel
 * mode, and copy values between it and the algorithm with Fetch and Apply. Detector and
 * DetectorSettings form a small sample algorithm with three values. The tests run it through the
 * helper, through the setup form with its Apply button and defaults, and through three stores, and
 * each time they check the values by applying them to a fresh Detector.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Dalledor.Setup.Settings;
using Dalledor.Storage;
using Dalledor.Systems.Config;
using Xunit;

namespace Recar2.Algorithms.Tests
{
    public enum Shape
    {
        Round,
        Square,
        Flat,
    }

    // The host's algorithm and its settings.
    [AlgorithmSettings(typeof(DetectorSettings))]
    public class Detector
    {
        /// <summary>
        /// These start values match the setting defaults in CreateSettings, so a new Detector and
        /// one reset through SetDefaults look the same to the assertions.
        /// </summary>
        public int Threshold { get; set; } = 10;
        public bool Enabled { get; set; } = true;
        public Shape Mode { get; set; } = Shape.Round;
    }

    public class DetectorSettings : AlgorithmSettingsBase<Detector>
    {
        private GeneralSetting<int> _threshold;
        private GeneralSetting<bool> _enabled;
        private GeneralSetting<Shape> _mode;

        /// <summary>
        /// Fixes the mode at SlowSpeed. The first test tells the two constructors apart by
        /// expecting Tablet, which only the two-argument one passes on.
        /// </summary>
        public DetectorSettings(Detector detector) : base(VideoChannelMode.SlowSpeed)
        {
        }

        public DetectorSettings(Detector detector, VideoChannelMode mode) : base(mode)
        {
        }

        public VideoChannelMode Mode => VideoChannelMode;

        /// <summary>
        /// The fields are assigned only as the base class walks this sequence, so ApplyCore and
        /// FetchCore need that walk done first. The setting names are also the names of their
        /// editors: the form tests find the Threshold editor by that name.
        /// </summary>
        protected override IEnumerable<IGeneralSetting> CreateSettings(VideoChannelMode mode)
        {
            yield return _threshold = new GeneralSetting<int>("Threshold", 10);
            yield return _enabled = new GeneralSetting<bool>("Enabled", true);
            yield return _mode = new GeneralSetting<Shape>("Mode", Shape.Round);
        }

        protected override void ApplyCore(Detector d)
        {
            d.Threshold = _threshold.Value;
            d.Enabled = _enabled.Value;
            d.Mode = _mode.Value;
        }

        protected override void FetchCore(Detector d)
        {
            _threshold.Value = d.Threshold;
            _enabled.Value = d.Enabled;
            _mode.Value = d.Mode;
        }
    }

    public class AlgorithmSettingsTests
    {
        /// <summary>
        /// Every value differs from the Detector defaults, so applying a fetched copy shows that
        /// each value travelled.
        /// </summary>
        private static Detector Edited() => new Detector { Threshold = 77, Enabled = false, Mode = Shape.Flat };

        private static void AssertEdited(Detector d)
        {
            Assert.Equal(77, d.Threshold);
            Assert.False(d.Enabled);
            Assert.Equal(Shape.Flat, d.Mode);
        }

        /// <summary>
        /// Searches nested controls too. Assert.Single fails the test when no control or several
        /// controls carry the name.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control => (T)Assert.Single(form.Controls.Find(name, true));

        [Fact]
        public void TryGetSettingsFor_BuildsWithFullestConstructorAndFetchesValues()
        {
            // The helper builds the settings with the given mode and fetches from the given
            // algorithm. Applying to a fresh Detector then shows that the edited values arrived.
            var settings = AlgorithmSettingsHelper.TryGetSettingsFor(Edited(), VideoChannelMode.Tablet);

            Assert.Equal(VideoChannelMode.Tablet, Assert.IsType<DetectorSettings>(settings).Mode);
            var fresh = new Detector();
            settings.Apply(fresh);
            AssertEdited(fresh);
        }

        [Fact]
        public void TryGetSettingsFor_WithoutAttribute_GivesNull()
        {
            // An object with no AlgorithmSettings attribute gets null settings, not an exception.
            Assert.Null(AlgorithmSettingsHelper.TryGetSettingsFor(new object(), VideoChannelMode.SlowSpeed));
        }

        [Fact]
        public void SetupForm_EditThenApply_ChangesAlgorithm()
        {
            var detector = new Detector();
            using (var form = new AlgorithmsSetupForm(AlgorithmSettingsControl.TryCreate(detector, VideoChannelMode.SlowSpeed)))
            {
                form.Show();
                Application.DoEvents();
                var apply = Find<Button>(form, "_btnApply");
                var threshold = Find<NumericUpDown>(form, "Threshold");
                // The editor starts at the Detector's own 10, and Apply starts disabled because
                // nothing differs yet.
                Assert.Equal(10, threshold.Value);
                Assert.False(apply.Enabled);

                // Changing the editor enables Apply. Clicking it writes 42 into the detector and
                // disables Apply again.
                threshold.Value = 42;
                Assert.True(apply.Enabled);
                apply.PerformClick();

                Assert.Equal(42, detector.Threshold);
                Assert.False(apply.Enabled);
            }
        }

        [Fact]
        public void Apply_WithAnotherType_Throws()
        {
            IAlgorithmSettings settings = new DetectorSettings(new Detector(), VideoChannelMode.SlowSpeed);
            // Through the untyped interface, Apply with an object that isn't a Detector fails with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => settings.Apply(new object()));
        }

        [Fact]
        public void SetDefaults_PutsDefaultValuesBack()
        {
            var detector = Edited();
            var control = AlgorithmSettingsControl.TryCreate(detector, VideoChannelMode.SlowSpeed);
            using (var form = new AlgorithmsSetupForm(control))
            {
                form.Show();
                Application.DoEvents();
                // SetDefaults puts 10 back in the editor, which differs from the edited 77, so
                // Apply becomes enabled. The click then carries all three defaults to the
                // detector.
                control.SetDefaults();
                Assert.Equal(10, Find<NumericUpDown>(form, "Threshold").Value);
                Assert.True(Find<Button>(form, "_btnApply").Enabled);
                Find<Button>(form, "_btnApply").PerformClick();
            }

            Assert.Equal(10, detector.Threshold);
            Assert.True(detector.Enabled);
            Assert.Equal(Shape.Round, detector.Mode);
        }

        [Theory]
        [InlineData("Configuration")]
        [InlineData("PropertyBag")]
        [InlineData("ObjectStorage")]
        public void SaveThenLoad_GivesBackEditedValues(string store)
        {
            var saved = new DetectorSettings(Edited(), VideoChannelMode.SlowSpeed);
            // The constructors only pass on the mode, so Fetch is what copies the edited values
            // into the settings.
            saved.Fetch(Edited());
            var loaded = new DetectorSettings(new Detector(), VideoChannelMode.SlowSpeed);

            switch (store)
            {
                // Configuration and PropertyBag each use their own save and load pair. The XML
                // case writes a child object named Settings and must read it back by the same
                // name.
                case "Configuration":
                    var config = new Configuration();
                    saved.Save(config);
                    loaded.Load(config);
                    break;
                case "PropertyBag":
                    var bag = new PropertyBag();
                    saved.SaveState(bag);
                    loaded.LoadState(bag);
                    break;
                default:
                    var stream = new MemoryStream();
                    XmlDataFormat.SerializeTo(stream, w =>
                    {
                        var c = w.BeginChildObject("Settings");
                        saved.Save(c);
                        w.EndChildObject(c);
                    });
                    // Rewinds the stream so reading starts at the written XML.
                    stream.Position = 0;
                    XmlDataFormat.DeserializeFrom(stream, r =>
                    {
                        loaded.Load(r.TryGetChildStorage("Settings"));
                        return loaded;
                    });
                    break;
            }

            var fresh = new Detector();
            loaded.Apply(fresh);
            AssertEdited(fresh);
        }
    }
}
