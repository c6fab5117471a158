/*
 * Provides a toolbar for a video image source: it pauses and resumes the source, scrubs through
 * buffered frames, opens a buffer-size dialog and saves the current frame to a file. The control
 * listens to the source's ModeChanged and BufferPositionChanged events and brings the enabled
 * state, icons and track bar range up to date. User actions write back to the source's Mode and
 * BufferPosition, which in turn raise those same events. The designer's Dispose calls DisposeImpl
 * to unsubscribe, so the source does not keep a disposed control alive.
 */
using CarControl;
using JetBrains.Annotations;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Recar2.UI;
using System;
using System.Windows.Forms;
using Argument = Dalledor.Verify.Argument;

namespace Recar2.Algorithms
{
    // ReSharper disable LocalizableElement
    internal partial class ImageProviderSetupControl : CommonSetupControl
    {
        /// <summary>
        /// Used only to record failed frame saves, which are also shown to the user.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLog(typeof(ImageProviderSetupControl));

        public ImageProviderSetupControl(
            [NotNull] ImageProviderAsImageSource imageSource,
            [NotNull] ConvenientMatrixPreparationSetupContext context)
        {
            Argument.IsNotNull(imageSource, nameof(imageSource));
            Argument.IsNotNull(context, nameof(context));

            ImageSource = imageSource;
            Context = context;

            // The controls must exist before the subscriptions and property changes below use
            // them.
            InitializeComponent();

            ImageSource.BufferPositionChanged += OnImageSourceBufferPositionChanged;
            ImageSource.ModeChanged += OnImageSourceModeChanged;

            // The short designer captions are replaced by icons, and the tooltips below explain
            // each button instead.
            _btnSetupBuffer.Text = null;
            _btnSetupBuffer.Image = StandardIcons.Settings16x16;
            _btnPauseVideo.Text = null;
            _btnPauseVideo.Image = StandardIcons.Pause16x16;
            _btnSave.Text = null;
            _btnSave.Image = StandardIcons.Save16x16;

            // Tooltip keys are resolved under this control's own localization scope.
            _toolTip.SetLocalizedToolTip(_btnPauseVideo, LocalizationScope + "PauseVideoTip");
            _toolTip.SetLocalizedToolTip(_trkVideoBuffer, LocalizationScope + "VideoBufferTip");
            _toolTip.SetLocalizedToolTip(_btnSetupBuffer, LocalizationScope + "SetupBufferTip");
            _toolTip.SetLocalizedToolTip(_btnSave, LocalizationScope + "SaveTip");
        }

        [NotNull]
        private ImageProviderAsImageSource ImageSource { get; }

        [NotNull]
        private ConvenientMatrixPreparationSetupContext Context { get; }

        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Recar2.Algorithms.ImageProviderSetupControl");

        /// <summary>
        /// In Live mode scrubbing and saving are off and the button offers Pause; in Buffer mode
        /// saving is on and the button offers Start.
        /// </summary>
        private void OnImageSourceModeChanged(object sender, EventArgs e)
        {
            switch (ImageSource.Mode)
            {
                case ImageProviderMode.Live:
                {
                    _trkVideoBuffer.Enabled = false;
                    _btnSave.Enabled = false;
                    _btnPauseVideo.Image = StandardIcons.Pause16x16;
                    break;
                }

                case ImageProviderMode.Buffer:
                {
                    // With no buffered frames the maximum would be -1, so the track bar stays
                    // disabled instead.
                    if (ImageSource.BufferedFramesCount > 0)
                    {
                        // Positions are zero-based, so 10 buffered frames give a range of 0 to 9.
                        _trkVideoBuffer.Maximum = ImageSource.BufferedFramesCount - 1;
                        _trkVideoBuffer.Enabled = true;
                    }
                    else
                    {
                        _trkVideoBuffer.Enabled = false;
                    }
                    _btnSave.Enabled = true;
                    _btnPauseVideo.Image = StandardIcons.Start16x16;
                    break;
                }
            }
        }

        private void OnImageSourceBufferPositionChanged(object sender, EventArgs e)
        {
            // The maximum is updated before the value, because a TrackBar rejects a Value outside
            // its current Minimum to Maximum range.
            _trkVideoBuffer.Maximum = ImageSource.BufferedFramesCount - 1;
            _trkVideoBuffer.Value = ImageSource.BufferPosition;
        }

        private void DisposeImpl()
        {
            ImageSource.BufferPositionChanged -= OnImageSourceBufferPositionChanged;
            ImageSource.ModeChanged -= OnImageSourceModeChanged;
        }

        private void _trkVideoBuffer_Scroll(object sender, EventArgs args)
        {
            // Scroll events are ignored unless the source is paused and has at least one frame to
            // show.
            if (ImageSource.Mode == ImageProviderMode.Buffer && ImageSource.BufferedFramesCount > 0)
            {
                ImageSource.BufferPosition = _trkVideoBuffer.Value;
            }
        }

        /// <summary>
        /// Only the mode is switched here; the button icon and the enabled states follow through
        /// OnImageSourceModeChanged.
        /// </summary>
        private void _btnPauseVideo_Click(object sender, EventArgs args)
        {
            switch (ImageSource.Mode)
            {
                case ImageProviderMode.Live:
                {
                    ImageSource.Mode = ImageProviderMode.Buffer;
                    break;
                }

                case ImageProviderMode.Buffer:
                {
                    ImageSource.Mode = ImageProviderMode.Live;
                    break;
                }
            }
        }

        private void _btnSetupBuffer_Click(object sender, EventArgs args)
        {
            // The dialog edits the source's configuration object directly; on OK the buffer is
            // resized from it and the base control's Modify is called.
            using (var bufferSetupForm = new FrameBufferSetupForm(ImageSource.Configuration))
            {
                if (bufferSetupForm.ShowDialog(this) == DialogResult.OK)
                {
                    ImageSource.UpdateBufferSize();
                    Modify();
                }
            }
        }

        private void _btnSave_Click(object sender, EventArgs args)
        {
            // The frame is captured before the dialog opens, so the saved frame is the one shown
            // when Save was clicked.
            IImageMatrix imageMatrix = ImageSource.ImageMatrix;
            if (imageMatrix == null || imageMatrix.IsEmpty)
            {
                return;
            }

            // The filter comes from the serializer, and "bmp" is added when the user types a name
            // with no extension.
            using (SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                AddExtension = true,
                DefaultExt = "bmp",
                Filter = Context.ImageMatrixSerializer.SaveFileDialogFilter,
            })
            {
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        Context.ImageMatrixSerializer.SaveToFile(imageMatrix, saveFileDialog.FileName);
                    }
                    catch (Exception exception)
                        when (!exception.IsCritical())
                    {
                        // Exceptions for which IsCritical returns true are not caught; other
                        // failures are logged and then shown with their message.
                        Log.Error("Save file error.", exception);
                        MessageBox.Show(this, Locale.Current.GetString(LocalizationScope + "SaveError", null) + Environment.NewLine + exception.Message,
                            Locale.Current.GetString("Application", null),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
    }
}
