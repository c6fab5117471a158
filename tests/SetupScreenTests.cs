/*
 * Tests that drive the preparation setup screen through SetupScreen, which shows the form, pumps
 * its messages and reads private controls by name. Each test builds a context with image sources,
 * then either types values into named editors or moves frames, clicks Apply and checks the
 * provider's configuration, or checks what the screen shows and what the recognizer receives.
 * Modal dialogs block inside a click, so WinForms timers, which tick on the UI thread while the
 * modal loop runs, answer them the way a user would.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dalledor.Imaging;
using Xunit;
using CheckBox = System.Windows.Forms.CheckBox;
using NumericUpDown = System.Windows.Forms.NumericUpDown;

namespace Recar2.Algorithms.Tests
{
    public class SetupScreenTests
    {
        /// <summary>
        /// A context with one still-image source, an optional recognizer and a 640x480 video
        /// resolution. The screen compares the image size with that resolution.
        /// </summary>
        private static ConvenientMatrixPreparationSetupContext StillImage(IImageMatrix image, IImageProcessed recognizer = null) =>
            new ConvenientMatrixPreparationSetupContext
            {
                ImageSourceFactories = new IImageSourceFactory[] { new ImageMatrixAsImageSourceFactory(image) },
                ImageProcessed = recognizer,
                VideoResolutionInfo = new Resolution(640, 480),
            };

        [Fact]
        public void TypedCutsAndZoneSizeApplyAndDefaultsRestore()
        {
            using (var screen = new SetupScreen(StillImage(TestFrames.ColourFrame(1280, 960))))
            {
                // Cuts are typed as percentages. Left 10 and top 0 become 0.1 and 0, while right
                // and bottom keep their default 5 %, which gives the Cropping expected below.
                screen.Find<NumericUpDown>("_txtRoiCutLeft").Value = 10;
                screen.Find<NumericUpDown>("_txtRoiCutTop").Value = 0;
                // 8 % of the 1280-pixel width is 102 pixels. At the convenient zone's 4:1 ratio
                // the height is 25.5 pixels, and over 960 that gives the expected height share.
                screen.Find<NumericUpDown>("_txtRealZone1Width").Value = 8;
                Assert.True(screen.Find<Button>("_btnApply").Enabled);
                screen.Click("_btnApply");

                var applied = screen.Provider.Algorithm.Configuration;
                Assert.Equal(new Cropping(0.1, 0, 0.05, 0.05), applied.ProcessArea);
                Assert.Equal(0.08, applied.RealZone1.Width, 2);
                // The aspect ratio of the 80x20 convenient zone keeps the height at a quarter of the width.
                Assert.Equal(102 / 4.0 / 960, applied.RealZone1.Height, 2);
                // Apply turns off again once the edits are applied.
                Assert.False(screen.Find<Button>("_btnApply").Enabled);

                screen.SetupControl.SetDefaults();
                screen.Click("_btnApply");
                Assert.Equal(ConvenientMatrixPreparationConfiguration.Defaults.Roi, screen.Provider.Configuration.ProcessArea);
                Assert.Equal(ConvenientMatrixPreparationConfiguration.Defaults.RealZone1.Width, screen.Provider.Configuration.RealZone1.Width, 2);
            }
        }

        [Fact]
        public void DraggingTheProcessAreaFrameRewritesTheCuts()
        {
            using (var screen = new SetupScreen(StillImage(TestFrames.ColourFrame(640, 480))))
            {
                // _frameRoi is the private process-area frame, read by reflection. Against the
                // 640x480 image, bounds at (64, 48) of size 320x240 leave 64/640 = 10 % on the
                // left, 48/480 = 10 % on top, (640 − 384)/640 = 40 % on the right and (480 −
                // 288)/480 = 40 % at the bottom.
                var roi = screen.Field<Frame>("_frameRoi");
                roi.SetBounds(64, 48, 320, 240, BoundsSpecified.All);

                Assert.Equal(new[] { 10m, 10m, 40m, 40m }, new[] { "Left", "Top", "Right", "Bottom" }
                    .Select(side => screen.Find<NumericUpDown>("_txtRoiCut" + side).Value).ToArray());
            }
        }

        [Fact]
        public void WithoutAUsableImageAppliedZonesKeepTheirStoredLocations()
        {
            var provider = new ConvenientMatrixPreparationProvider();
            provider.Configuration.RealZone1 = new RectangleF(0.1f, 0.2f, 0.07f, 0.031f);
            provider.Configuration.RealZone2 = new RectangleF(0.3f, 0.6f, 0.17f, 0.075f);
            // The 20x20 image stands for one the zones can't be placed on. After Apply the
            // checkbox change arrives, while both zone locations stay as set above.
            using (var screen = new SetupScreen(StillImage(TestFrames.ColourFrame(20, 20)), provider))
            {
                screen.Find<CheckBox>("_chkIsProcessAllMatrixes").Checked = true;
                screen.Click("_btnApply");

                Assert.True(provider.Configuration.IsProcessAllMatrixes);
                Assert.Equal(new PointF(0.1f, 0.2f), provider.Configuration.RealZone1.Location);
                Assert.Equal(new PointF(0.3f, 0.6f), provider.Configuration.RealZone2.Location);
            }
        }

#pragma warning disable CS0618 // The obsolete overloads are still offered to hosts.
        [Fact]
        public void ObsoleteOverloadsReachTheSameScreen()
        {
            var still = TestFrames.ColourFrame(640, 480);
            using (var screen = new SetupScreen(new ConvenientMatrixPreparationProvider(), p => p.CreateSetupControl(still, null)))
            {
                // The still-image overload shows the given matrix instance itself.
                Assert.Same(still, screen.Field<FrameImage>("_image").Matrix);
            }

            var camera = new TestProvider();
            using (var screen = new SetupScreen(new ConvenientMatrixPreparationProvider(), p => p.CreateSetupControl(camera, null, null)))
            {
                // The camera overload shows pushed frames, and Pump gives the frame time to reach
                // the screen.
                camera.Push(still);
                SetupScreen.Pump(20);
                Assert.Equal(still.Size, screen.Field<FrameImage>("_image").Matrix.Size);
            }
        }
#pragma warning restore CS0618

        [Fact]
        public void ImageSizeWarningShowsOnlyForAnotherResolution()
        {
            using (var other = new SetupScreen(StillImage(TestFrames.ColourFrame(320, 240))))
            {
                // 320x240 differs from the context's 640x480 resolution, so the warning panel
                // shows; a 640x480 image hides it.
                Assert.True(other.Find<Panel>("_pnlImageSizeWarning").Visible);
            }
            using (var same = new SetupScreen(StillImage(TestFrames.ColourFrame(640, 480))))
            {
                Assert.False(same.Find<Panel>("_pnlImageSizeWarning").Visible);
            }
        }

        [Fact]
        public void PausedVideoBrowsesBufferedFramesAndBufferSettingsApply()
        {
            var camera = new TestProvider();
            var context = new ConvenientMatrixPreparationSetupContext
            {
                ImageSourceFactories = new IImageSourceFactory[] { new ImageProviderAsImageSourceFactory(camera) },
            };
            using (var screen = new SetupScreen(context))
            {
                // Frames of 101, 102 and 103 by 80 pixels can be told apart by size.
                var frames = Enumerable.Range(1, 3).Select(i => TestFrames.ColourFrame(100 + i, 80)).ToArray();
                foreach (var frame in frames)
                {
                    camera.Push(frame);
                    SetupScreen.Pump(20);
                }
                var image = screen.Field<FrameImage>("_image");
                Assert.Equal(frames[2].Size, image.Matrix.Size);

                // An empty frame keeps the last size and shows the "no image" picture.
                camera.Push(new ColorMatrix());
                SetupScreen.Pump(20);
                Assert.Equal(frames[2].Size, image.Matrix.Size);
                Assert.NotEqual(frames[2].Data, ((ColorMatrix)image.Matrix).Data);

                // While paused, the track bar browses the buffer, and a frame pushed now leaves
                // the shown image alone.
                screen.Click("_btnPauseVideo");
                var track = screen.Find<TrackBar>("_trkVideoBuffer");
                Assert.True(track.Enabled);
                Assert.Equal(3, track.Maximum);
                camera.Push(TestFrames.ColourFrame(50, 50));
                SetupScreen.Pump(20);
                Assert.Equal(frames[2].Size, image.Matrix.Size);

                // WinForms raises Scroll only for user moves, not when Value is set, so OnScroll
                // is invoked by reflection to act like a drag. Position 0 shows the oldest frame,
                // frames[0].
                track.Value = 0;
                typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(track, new object[] { EventArgs.Empty });
                SetupScreen.Pump(20);
                Assert.Equal(frames[0].Data, ((ColorMatrix)image.Matrix).Data);

                // The buffer dialog is modal: a timer answers it the way a user would.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f is FrameBufferSetupForm);
                    if (dialog == null) return;
                    // Stopping before answering keeps a later tick from acting again.
                    timer.Stop();
                    ((NumericUpDown)dialog.Controls.Find("_txtFrameCount", true)[0]).Value = 30;
                    ((NumericUpDown)dialog.Controls.Find("_txtDutyRatio", true)[0]).Value = 2;
                    ((Button)dialog.Controls.Find("_btnOK", true)[0]).PerformClick();
                };
                timer.Start();
                // Click returns only after the modal dialog closes, so the timer has done its work
                // by the time it is disposed.
                screen.Click("_btnSetupBuffer");
                timer.Dispose();
                screen.Click("_btnApply");

                // The dialog's 30 and 2 arrive in the provider's configuration after Apply.
                Assert.Equal((30, 2), (screen.Provider.Configuration.BufferFrameCount, screen.Provider.Configuration.BufferFrameDutyRatio));
            }
        }

        [Fact]
        public void SavingTheShownFrameWritesItOrTellsWhyItFailed()
        {
            var camera = new TestProvider();
            var context = new ConvenientMatrixPreparationSetupContext
            {
                ImageSourceFactories = new IImageSourceFactory[] { new ImageProviderAsImageSourceFactory(camera) },
            };
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            using (var screen = new SetupScreen(context))
            {
                var frame = TestFrames.ColourFrame(60, 40);
                camera.Push(frame);
                SetupScreen.Pump(20);
                screen.Click("_btnPauseVideo");

                // An empty list means no message box came up, and the file holds the frame's exact
                // data.
                Assert.Empty(SaveAs(screen, Path.Combine(folder, "frame.bmp")));
                var saved = (ColorMatrix)new GdiPlusImageMatrixSerializer().LoadFromFile(Path.Combine(folder, "frame.bmp"));
                Assert.Equal(frame.Data, saved.Data);

                // No one may write into /proc, not even root.
                Assert.Single(SaveAs(screen, "/proc/frame.bmp"));
            }
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Clicks Save and answers the modal dialogs the way a user would: types the file name into
        /// the file dialog and closes any message box. Returns the message boxes' captions.
        /// </summary>
        private static List<string> SaveAs(SetupScreen screen, string fileName)
        {
            var notices = new List<string>();
            // The timer is never stopped, so after the file dialog it can also close a message box
            // that follows.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Any visible form other than the screen is a dialog to answer. ToArray takes a
                // snapshot because clicking or closing changes OpenForms.
                foreach (var dialog in Application.OpenForms.OfType<Form>().Where(f => f != screen.Form && f.Visible).ToArray())
                {
                    // An editable combo box placed directly on the form marks the file dialog: it
                    // takes the file name, and the Save button confirms it.
                    var name = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.Parent == dialog && c.DropDownStyle == ComboBoxStyle.DropDown);
                    if (name != null)
                    {
                        name.Text = fileName;
                        dialog.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    }
                    else
                    {
                        // Any other dialog is taken as a message box, so its caption is recorded
                        // and it is closed.
                        notices.Add(dialog.Text);
                        dialog.Close();
                    }
                }
            };
            timer.Start();
            // Click blocks in the dialogs' modal loops, where the timer ticks, and returns once
            // they close.
            screen.Click("_btnSave");
            timer.Dispose();
            return notices;
        }

        [Fact]
        public void RecognizerGetsTheStillImageWithTheTypedProcessAreaUnlessProcessingIsOff()
        {
            var recognizer = new RecordingRecognizer();
            using (var screen = new SetupScreen(StillImage(TestFrames.ColourFrame(640, 480), recognizer)))
            {
                screen.Find<NumericUpDown>("_txtRoiCutBottom").Value = 20;
                // Recognition calls arrive after the edit, so the test waits up to five seconds
                // for a call carrying the 20 % bottom cut. Calls gives a copy taken under the
                // lock.
                Assert.True(SetupScreen.WaitFor(() => recognizer.Calls.Any(c => c.Configuration.ProcessArea.Bottom == 0.2)));
                var call = recognizer.Calls.Last();
                // The recognizer gets the whole 640x480 image as a grey Matrix, not a cropped one;
                // the process area travels in the configuration.
                Assert.IsType<Matrix>(call.Matrix);
                Assert.Equal(new Size(640, 480), call.Matrix.Size);
                // Only the bottom cut changed, so the other sides keep the default 5 %.
                Assert.Equal(new Cropping(0.05, 0.05, 0.05, 0.2), call.Configuration.ProcessArea);

                screen.Find<CheckBox>("_chkIsProcessing").Checked = false;
                // The pause lets a run already under way finish before the calls are counted.
                SetupScreen.Pump(100);
                int calls = recognizer.Calls.Count;
                screen.Find<NumericUpDown>("_txtRoiCutBottom").Value = 30;
                SetupScreen.Pump(300);
                // With processing off, the new edit must add no recognizer call.
                Assert.Equal(calls, recognizer.Calls.Count);
            }
        }
    }
}
