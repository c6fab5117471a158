using CarControl;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Verify;
using System;
using System.ComponentModel;
using System.Drawing;
using Image = System.Drawing.Image;
using System.Media;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;

namespace Recar2.Algorithms {

    /// <summary>
    /// Provides a user interface to use a specific image as a source.
    /// </summary>
    internal class ImageMatrixSetupControl : CommonSetupControl {

        /// <summary>
        /// Gets the localization scope.
        /// </summary>
        /// <value>A <see cref="LocalizationScope" />.</value>
        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Recar2.Algorithms.ImageMatrixSetupControl");

        private IContainer? components;
        private WinForms.Button _btnPasteFromClipboard;
        private WinForms.Button _btnLoadFromFile;
        private WinForms.Panel _pnlImageSizeWarning;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageMatrixSetupControl"/> class.
        /// </summary>
        /// <param name="imageSource">
        /// An instance of <see cref="ImageMatrixAsImageSource"/> to control.
        /// </param>
        /// <param name="context">An instance of <see cref="ConvenientMatrixPreparationSetupContext"/>.</param>
        public ImageMatrixSetupControl(ImageMatrixAsImageSource imageSource, ConvenientMatrixPreparationSetupContext context) {
            Argument.IsNotNull(imageSource, nameof(imageSource));
            Argument.IsNotNull(context, nameof(context));

            ImageSource = imageSource;
            Context = context;

            InitializeComponent();
            this.Localize(LocalizationScope);

            // Without resolution info there is nothing to compare against, so the warning stays
            // hidden and the source is not watched.
            if (Context.VideoResolutionInfo != null) {
                UpdateImageSizeWarning();
                ImageSource.ImageMatrixChanged += OnImageMatrixChanged;
            }

            // The file button stays disabled when no serializer is set; the click handler relies
            // on this to dereference the serializer.
            _btnLoadFromFile.Enabled = context.ImageMatrixSerializer != null;
        }

        /// <summary>
        /// Gets the image source which is being controlled by this setup control.
        /// </summary>
        /// <value>An instance of <see cref="ImageMatrixAsImageSource" />.</value>
        private ImageMatrixAsImageSource ImageSource { get; }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>An instance of <see cref="ConvenientMatrixPreparationSetupContext"/>.</value>
        private ConvenientMatrixPreparationSetupContext Context { get; }

        /// <summary>
        /// Returns a value indicating whether the <see cref="ImageSource" />'s image matrix does
        /// match the <see cref="Context" />'s video resolution info.
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if the video resolution info does not contradict with
        /// a real image matrix; otherwise, <see langword="false" />.
        /// </returns>
        private bool ImageMatchesResolution() {
            if (Context.VideoResolutionInfo == null)
                return true;

            // An absent or empty image, or a resolution that is not positive on both sides, is
            // treated as matching so no warning is shown.
            if (ImageSource.ImageMatrix == null || ImageSource.ImageMatrix.IsEmpty)
                return true;

            Size resInfoSize = new Size(Context.VideoResolutionInfo.Width, Context.VideoResolutionInfo.Height);
            if (resInfoSize.Width <= 0 || resInfoSize.Height <= 0)
                return true;

            // Only an exact size match counts; 1920x1080 resolution against a 1280x720 image shows
            // the warning.
            if (resInfoSize == ImageSource.ImageMatrix.Size)
                return true;

            return false;
        }

        /// <summary>
        /// Updates the image size warning's visibility.
        /// </summary>
        private void UpdateImageSizeWarning() {
            _pnlImageSizeWarning.Visible = !ImageMatchesResolution();
        }

        /// <summary>
        /// Loads the image matrix from the clipboard.
        /// </summary>
        /// <returns>
        /// An instance of <see cref="IImageMatrix" />, if a valid one presents in the
        /// clipboard; otherwise, null.
        /// </returns>
        private IImageMatrix? LoadImageMatrixFromClipboard() {
            try {
                // A bitmap image on the clipboard wins over copied files; the image is disposed
                // once copied into the matrix.
                using (Image? image = Clipboard.GetImage())
                if (image is Bitmap bitmap) {
                    return ColorMatrix.LoadFrom(bitmap);
                }

                if (Context.ImageMatrixSerializer != null) {
                    string[]? files = (string[]?)Clipboard.GetData(DataFormats.FileDrop);
                    if (files != null && files.Length > 0) {
                        // When several files are on the clipboard, only the last one is tried.
                        string file = files[files.Length - 1];
                        if (!string.IsNullOrWhiteSpace(file))
                            return Context.ImageMatrixSerializer.LoadFromFile(file);
                    }
                }
            } catch (Exception ex) when (!ex.IsCritical()) {
                // We ignore all exceptions due to image load issues in here.
                // Just return null.
            }

            return null;
        }

        /// <summary>
        /// Handles the ImageMatrixChanged event of the <see cref="ImageSource" /> object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnImageMatrixChanged(object? sender, EventArgs e) {
            // Update the warning panel.
            UpdateImageSizeWarning();
        }

        private void _btnPasteFromClipboard_Click(object? sender, EventArgs e) {
            IImageMatrix? matrix = LoadImageMatrixFromClipboard();
            if (matrix == null) {
                // An empty or unreadable clipboard leaves the current image unchanged.
                PlayErrorSound();
            } else {
                ImageSource.ImageMatrix = matrix;
            }
        }

        private void _btnLoadFromFile_Click(object sender, EventArgs e) {
            using (OpenFileDialog openFileDialog = new OpenFileDialog {
                Filter = Context.ImageMatrixSerializer!.OpenFileDialogFilter,
                CheckFileExists = true,
            }) {
                // Show an open file dialog box and load an image if the
                // specified file is loadable.
                if (openFileDialog.ShowDialog(this) == DialogResult.OK) {
                    try {
                        // A failed load keeps the previous image and only plays the error sound.
                        ImageSource.ImageMatrix = Context.ImageMatrixSerializer.LoadFromFile(openFileDialog.FileName);
                    } catch (Exception ex) when (!ex.IsCritical()) {
                        PlayErrorSound();
                    }
                }
            }
        }

        private static void PlayErrorSound() {
            try {
                // Failure to play the sound is ignored so an error beep never raises its own
                // error.
                SystemSounds.Asterisk.Play();
            } catch (Exception ex) when (!ex.IsCritical()) {
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Unsubscribing is harmless when the constructor never subscribed.
                ImageSource.ImageMatrixChanged -= OnImageMatrixChanged;
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImageMatrixSetupControl));
            WinForms.Label label1 = new WinForms.Label();
            WinForms.PictureBox pictureBox1 = new WinForms.PictureBox();
            this._btnPasteFromClipboard = new WinForms.Button();
            this._btnLoadFromFile = new WinForms.Button();
            this._pnlImageSizeWarning = new WinForms.Panel();
            ((ISupportInitialize)pictureBox1).BeginInit();
            this._pnlImageSizeWarning.SuspendLayout();
            base.SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = ((WinForms.AnchorStyles)((WinForms.AnchorStyles.Top | WinForms.AnchorStyles.Left)
                        | WinForms.AnchorStyles.Right));
            label1.AutoEllipsis = true;
            label1.Location = new System.Drawing.Point(16, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(480, 18);
            label1.TabIndex = 0;
            label1.Text = "%ImageSizeWarning%";
            // 
            // pictureBox1
            // 
            pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            pictureBox1.Location = new System.Drawing.Point(0, 8);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(16, 16);
            pictureBox1.SizeMode = WinForms.PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 1;
            pictureBox1.TabStop = false;
            // 
            // _btnPasteFromClipboard
            // 
            this._btnPasteFromClipboard.Anchor = ((WinForms.AnchorStyles)((WinForms.AnchorStyles.Bottom | WinForms.AnchorStyles.Right)));
            this._btnPasteFromClipboard.FlatStyle = WinForms.FlatStyle.System;
            this._btnPasteFromClipboard.Location = new System.Drawing.Point(502, 9);
            this._btnPasteFromClipboard.Name = "_btnPasteFromClipboard";
            this._btnPasteFromClipboard.Size = new System.Drawing.Size(185, 23);
            this._btnPasteFromClipboard.TabIndex = 0;
            this._btnPasteFromClipboard.Text = "%PasteImageFromClipboard%";
            this._btnPasteFromClipboard.UseVisualStyleBackColor = true;
            this._btnPasteFromClipboard.Click += this._btnPasteFromClipboard_Click;
            // 
            // _btnLoadFromFile
            // 
            this._btnLoadFromFile.Anchor = ((WinForms.AnchorStyles)((WinForms.AnchorStyles.Bottom | WinForms.AnchorStyles.Right)));
            this._btnLoadFromFile.FlatStyle = WinForms.FlatStyle.System;
            this._btnLoadFromFile.Location = new System.Drawing.Point(693, 9);
            this._btnLoadFromFile.Name = "_btnLoadFromFile";
            this._btnLoadFromFile.Size = new System.Drawing.Size(100, 23);
            this._btnLoadFromFile.TabIndex = 1;
            this._btnLoadFromFile.Text = "%Open%";
            this._btnLoadFromFile.UseVisualStyleBackColor = true;
            this._btnLoadFromFile.Click += this._btnLoadFromFile_Click;
            // 
            // _pnlImageSizeWarning
            // 
            this._pnlImageSizeWarning.Anchor = ((WinForms.AnchorStyles)(((WinForms.AnchorStyles.Bottom | WinForms.AnchorStyles.Left)
                        | WinForms.AnchorStyles.Right)));
            this._pnlImageSizeWarning.Controls.Add(pictureBox1);
            this._pnlImageSizeWarning.Controls.Add(label1);
            this._pnlImageSizeWarning.Location = new System.Drawing.Point(0, 5);
            this._pnlImageSizeWarning.Name = "_pnlImageSizeWarning";
            this._pnlImageSizeWarning.Size = new System.Drawing.Size(496, 26);
            this._pnlImageSizeWarning.TabIndex = 2;
            this._pnlImageSizeWarning.Visible = false;
            // 
            // ImageMatrixSetupControl
            // 
            base.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            base.AutoScaleMode = WinForms.AutoScaleMode.Dpi;
            base.Controls.Add(this._pnlImageSizeWarning);
            base.Controls.Add(this._btnLoadFromFile);
            base.Controls.Add(this._btnPasteFromClipboard);
            base.Name = "ImageMatrixSetupControl";
            base.Size = new System.Drawing.Size(792, 35);
            ((ISupportInitialize)pictureBox1).EndInit();
            this._pnlImageSizeWarning.ResumeLayout(false);
            base.ResumeLayout(false);

        }

    }

}
