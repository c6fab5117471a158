/*
 * Tests of image sources: a provider that crops each frame of an inner provider to a clip area, a
 * source that buffers a camera's frames while a video is paused, and the file serializer for BMP
 * and PNG.
 */
using System.Drawing;
using System.IO;
using Dalledor.Imaging;
using Xunit;

namespace Recar2.Algorithms.Tests
{
    public class ImageSourceTests
    {
        [Fact]
        public void RoiImageProviderDeliversFramesCroppedByClipArea()
        {
            var inner = new TestProvider();
            // Cuts are given as left, top, right and bottom shares of the frame. On 100x40 that is
            // 10, 10, 20 and 0 pixels, which leaves the 70x30 rectangle at (10, 10) that the
            // expected matrix is copied from.
            var roi = new RoiImageProvider(inner) { ClipArea = new Cropping(0.1, 0.25, 0.2, 0) };
            var received = new ColorMatrix();
            int updates = 0;
            roi.MatrixUpdated += (s, e) => updates++;
            roi.AttachMatrix(received);

            var frame = TestFrames.ColourFrame(100, 40);
            inner.Push(frame);

            var expected = new ColorMatrix();
            frame.CopyTo(expected, new Rectangle(10, 10, 70, 30));
            Assert.Equal(1, updates);
            Assert.Equal(new Size(70, 30), received.Size);
            Assert.Equal(expected.Data, received.Data);

            // After its only matrix is detached, the cropping provider leaves nothing attached to
            // the inner provider.
            roi.DetachMatrix(received);
            Assert.Empty(inner.Attached);
        }

        [Fact]
        public void PausedVideoShowsTheNewestBufferedFrameAlsoAtTheStoredPosition()
        {
            var provider = new ConvenientMatrixPreparationProvider();
            provider.Configuration.BufferFrameDutyRatio = 2;
            var camera = new TestProvider();
            var source = new ImageProviderAsImageSource(camera, new ConvenientMatrixPreparationSetupContext { Provider = provider }) { IsActive = true };
            var frames = new[] { TestFrames.ColourFrame(30, 20), TestFrames.ColourFrame(40, 20), TestFrames.ColourFrame(50, 20) };
            foreach (var frame in frames)
                camera.Push(frame);

            // Every second frame is kept: one buffered frame, and the position is already 0.
            source.Mode = ImageProviderMode.Buffer;
            Assert.Equal((1, 0), (source.BufferedFramesCount, source.BufferPosition));
            // The buffered frame is frames[1], the 40x20 one, not the last frame pushed.
            Assert.Equal(frames[1].Size, source.ImageMatrix.Size);
        }

        [Fact]
        public void DefaultSerializerSavesAndLoadsBmpAndPng()
        {
            var serializer = new GdiPlusImageMatrixSerializer();
            Assert.Contains("*.png", serializer.OpenFileDialogFilter);
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var colour = TestFrames.ColourFrame(30, 20);
                serializer.SaveToFile(colour, Path.Combine(folder, "frame.bmp"));
                var loadedBmp = (ColorMatrix)serializer.LoadFromFile(Path.Combine(folder, "frame.bmp"));
                // BMP keeps the colour data exactly.
                Assert.Equal(colour.Data, loadedBmp.Data);

                var grey = TestFrames.GreyFrame(30, 20);
                serializer.SaveToFile(grey, Path.Combine(folder, "frame.png"));
                var loadedPng = serializer.LoadFromFile(Path.Combine(folder, "frame.png"));
                // The PNG comes back as whatever matrix kind the serializer loads. Copying it into
                // a grey Matrix gives it the original's form before the comparison.
                var backToGrey = new Matrix();
                loadedPng.CopyTo(backToGrey);
                Assert.Equal(grey.Data, backToGrey.Data);
            }
            finally
            {
                // The random temporary folder is removed even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
