/*
 * Tests of frame preparation. ConvenientMatrixPreparation cuts the process area from a grey frame
 * and turns it into scaled matrices, one for each scale that GetScales works out from two plate
 * zones and the 80x20 convenient zone; each matrix has a converter back to frame coordinates.
 * Further tests cover what GetClipConverter refuses, the older FastImageSizeConverter, and the
 * configuration's save, load and freezing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Dalledor.Imaging;
using Dalledor.Storage;
using Xunit;

namespace Recar2.Algorithms.Tests
{
    public class FramePreparationTests
    {
        [Fact]
        public void DefaultConfigurationPreparesCroppedAndScaledMatrices()
        {
            var frame = TestFrames.GreyFrame(640, 480);
            var preparation = new ConvenientMatrixPreparation();

            // 5 % is cut from every side: 32 and 24 pixels.
            var clip = preparation.GetClipConverter(frame);
            // 640 − 2·32 = 576 and 480 − 2·24 = 432. The first pixel of the clip is the frame
            // pixel at (32, 24).
            Assert.Equal(new Size(576, 432), clip.GetMatrix().Size);
            Assert.Equal(TestFrames.Grey(32, 24), clip.GetMatrix().Data[0]);
            // The clip matrix is not scaled, so ConvertToOriginal only shifts by the cut.
            Assert.Equal(Rectangle.FromLTRB(32, 24, 42, 34), clip.ConvertToOriginal(new Rectangle(0, 0, 10, 10)));

            // Zones of 44x14 and 108x36 pixels against the 80x20 convenient zone.
            var sizes = preparation.GetConverters(frame).Select(c => c.GetMatrix().Size).ToArray();
            // Each size is the clip size divided by a scale, rounded down: 576/0.55 = 1047.3 and
            // 432/0.7 = 617.1; 576/0.85 = 677.6 and 432/1.1 = 392.7; 576/1.35 = 426.7 and 432/1.8
            // = 240. The converters run from the largest matrix to the smallest, the reverse of
            // the order GetScales gives below.
            Assert.Equal(new[] { new Size(1047, 617), new Size(677, 392), new Size(426, 240) }, sizes);

            var smallest = preparation.GetConverters(frame).Last();
            var matrix = smallest.GetMatrix();
            // The smallest matrix scales by about 1.35 and 1.8 from the cut's offset. Left is
            // 10·1.35 + 32 = 45.5, giving 45; top is 10·1.8 + 24 = 42; right is 110·1.35 + 32 =
            // 180.5, giving 180; bottom is 30·1.8 + 24 = 78.
            Assert.Equal(Rectangle.FromLTRB(45, 42, 180, 78), smallest.ConvertToOriginal(new Rectangle(10, 10, 100, 20)));
            // The corners and one inner point check that each matrix pixel is the frame pixel
            // named by its own converted coordinates, so the sampling and ConvertToOriginalX/Y
            // agree.
            foreach (var (x, y) in new[] { (0, 0), (1, 1), (425, 0), (0, 239), (300, 200), (425, 239) })
            {
                Assert.Equal(TestFrames.Grey(smallest.ConvertToOriginalX(x), smallest.ConvertToOriginalY(y)),
                    matrix.Data[y * matrix.Width + x]);
            }
        }

        [Fact]
        public void GetScalesCoversEachMatrixCountRule()
        {
            var preparation = new ConvenientMatrixPreparation();
            var convenient = new Size(80, 20);
            var plateMin = new Size(40, 12);

            // Zones within tolerance give one averaged scale.
            var equal = preparation.GetScales(convenient, plateMin, new Size(80, 20), new Size(84, 21), 0).ToArray();
            Assert.Equal(new[] { Scale.Default }, equal);

            // Count 0 steps from the larger zone by the minimum plate size and ends on the smaller one.
            var stepped = preparation.GetScales(convenient, plateMin, new Size(44, 14), new Size(108, 36), 0)
                .Select(s => (Math.Round(s.X, 3), Math.Round(s.Y, 3))).ToArray();
            Assert.Equal(new[] { (1.35, 1.8), (0.85, 1.1), (0.55, 0.7) }, stepped);

            // A count of 1 gives only Scale.Default, even for these unequal zones.
            Assert.Equal(new[] { Scale.Default }, preparation.GetScales(convenient, plateMin, new Size(44, 14), new Size(108, 36), 1));

            // Larger counts interpolate between the zones and drop near duplicates.
            var interpolated = preparation.GetScales(convenient, plateMin, new Size(80, 20), new Size(160, 40), 10).ToArray();
            Assert.Equal(10, interpolated.Length);
            Assert.Equal(1.0, interpolated.First().X, 3);
            Assert.Equal(2.0, interpolated.Last().X, 3);
            // 96x24 reaches only 1.2, so of the ten steps between 1.0 and 1.2 only three are far
            // enough apart to stay.
            var crowded = preparation.GetScales(convenient, plateMin, new Size(80, 20), new Size(96, 24), 10).ToArray();
            Assert.Equal(3, crowded.Length);
        }

        [Fact]
        public void ConverterRefusesColourFramesAndCutsThatMeet()
        {
            // Cutting half from the left and half from the right leaves no width.
            var configuration = new ConvenientMatrixPreparationConfiguration { ProcessArea = new Cropping(0.5, 0, 0.5, 0) };
            var cut = new ConvenientMatrixPreparation { Configuration = configuration };
            Assert.Throws<InvalidOperationException>(() => cut.GetClipConverter(TestFrames.GreyFrame(640, 480)));
            // The colour frame fails with ArgumentException despite the same cuts, so the frame
            // type is checked before the cut.
            Assert.Throws<ArgumentException>(() => cut.GetClipConverter(TestFrames.ColourFrame(640, 480)));
        }

#pragma warning disable CS0612 // The obsolete converter is still offered to callers.
        [Fact]
        public void FastImageSizeConverterScalesByUserPlateSize()
        {
            var frame = TestFrames.GreyFrame(640, 480);
            // The user plate size of 80x24 is twice the best size of 40x12 in both directions, so
            // both scales are 2 and the 640x480 frame shrinks to 320x240.
            var converter = new FastImageSizeConverter(new Size(40, 12)) { UserPlateSize = new Size(80, 24) };
            var target = new Matrix();
            double scaleX = 0, scaleY = 0;

            converter.Process(frame, target, ref scaleX, ref scaleY);

            Assert.Equal((2.0, 2.0), (scaleX, scaleY));
            Assert.Equal(new Size(320, 240), target.Size);
            // Each target pixel is the frame pixel at twice its coordinates, with no offset.
            foreach (var (x, y) in new[] { (0, 0), (0, 1), (5, 1), (319, 239), (0, 239) })
                Assert.Equal(TestFrames.Grey(2 * x, 2 * y), target.Data[y * 320 + x]);

            // A size below the best one falls back to it, and the frame is copied unchanged.
            converter.UserPlateSize = new Size(20, 12);
            converter.Process(frame, target, ref scaleX, ref scaleY);
            // With a scale of 1 the target holds exactly the frame's pixels.
            Assert.Equal(frame.Data, target.Data);
        }
#pragma warning restore CS0612

        [Fact]
        public void ConfigurationSavesAndLoadsEveryValueAndRefusesChangesOnceFrozen()
        {
            // Every property gets a value here, and the reflection loop below compares them all. A
            // property that Save or Load leaves out fails the test unless its default happens to
            // match.
            var saved = new ConvenientMatrixPreparationConfiguration
            {
                MatrixesCount = 4,
                IsProcessAllMatrixes = true,
                IsAspectRatio = false,
                ProcessArea = new Cropping(0.1, 0.2, 0.15, 0.05),
                PlateMinSize = new Size(50, 14),
                RealZone1 = new RectangleF(0.3f, 0.2f, 0.08f, 0.04f),
                RealZone2 = new RectangleF(0.25f, 0.6f, 0.2f, 0.09f),
                BufferFrameCount = 25,
                BufferFrameDutyRatio = 3,
                IsProcessing = false,
                IsSuspendMainProcessing = true,
            };
            var stream = new MemoryStream();
            XmlDataFormat.SerializeTo(stream, writer =>
            {
                var child = writer.BeginChildObject("Configuration");
                saved.Save(child);
                writer.EndChildObject(child);
            });

            var loaded = new ConvenientMatrixPreparationConfiguration();
            stream.Position = 0;
            XmlDataFormat.DeserializeFrom(stream, reader => { loaded.Load(reader.TryGetChildStorage("Configuration")); return loaded; });

            foreach (var property in typeof(ConvenientMatrixPreparationConfiguration).GetProperties())
                Assert.Equal(property.GetValue(saved), property.GetValue(loaded));

            // Preparing a frame freezes the configuration in use.
            new ConvenientMatrixPreparation { Configuration = loaded }.GetClipConverter(TestFrames.GreyFrame(640, 480));
            stream.Position = 0;
            // Once frozen, Load throws, and so do the property setter and SetDefaults.
            Assert.Throws<InvalidOperationException>(() =>
                XmlDataFormat.DeserializeFrom(stream, reader => { loaded.Load(reader.TryGetChildStorage("Configuration")); return loaded; }));
            Assert.Throws<InvalidOperationException>(() => loaded.MatrixesCount = 1);
            Assert.Throws<InvalidOperationException>(() => loaded.SetDefaults());
            // Clone gives an unfrozen copy that can still be edited.
            var copy = loaded.Clone();
            copy.MatrixesCount = 1;
            Assert.Equal(1, copy.MatrixesCount);
        }
    }
}
