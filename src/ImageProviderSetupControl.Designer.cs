namespace Recar2.Algorithms
{
    partial class ImageProviderSetupControl
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeImpl();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Обязательный метод для поддержки конструктора - не меняйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._btnSave = new System.Windows.Forms.Button();
            this._btnSetupBuffer = new System.Windows.Forms.Button();
            this._trkVideoBuffer = new System.Windows.Forms.TrackBar();
            this._btnPauseVideo = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._trkVideoBuffer)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnSave
            // 
            this._btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSave.Enabled = false;
            this._btnSave.Location = new System.Drawing.Point(761, 4);
            this._btnSave.Name = "_btnSave";
            this._btnSave.Size = new System.Drawing.Size(32, 32);
            this._btnSave.TabIndex = 10;
            this._btnSave.Text = "SV";
            this._btnSave.UseVisualStyleBackColor = true;
            this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
            // 
            // _btnSetupBuffer
            // 
            this._btnSetupBuffer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSetupBuffer.Location = new System.Drawing.Point(726, 4);
            this._btnSetupBuffer.Name = "_btnSetupBuffer";
            this._btnSetupBuffer.Size = new System.Drawing.Size(32, 32);
            this._btnSetupBuffer.TabIndex = 9;
            this._btnSetupBuffer.Text = "ST";
            this._btnSetupBuffer.UseVisualStyleBackColor = true;
            this._btnSetupBuffer.Click += new System.EventHandler(this._btnSetupBuffer_Click);
            // 
            // _trkVideoBuffer
            // 
            this._trkVideoBuffer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._trkVideoBuffer.Enabled = false;
            this._trkVideoBuffer.Location = new System.Drawing.Point(0, 9);
            this._trkVideoBuffer.Name = "_trkVideoBuffer";
            this._trkVideoBuffer.Size = new System.Drawing.Size(682, 45);
            this._trkVideoBuffer.TabIndex = 8;
            this._trkVideoBuffer.Scroll += new System.EventHandler(this._trkVideoBuffer_Scroll);
            // 
            // _btnPauseVideo
            // 
            this._btnPauseVideo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnPauseVideo.Location = new System.Drawing.Point(688, 4);
            this._btnPauseVideo.Name = "_btnPauseVideo";
            this._btnPauseVideo.Size = new System.Drawing.Size(32, 32);
            this._btnPauseVideo.TabIndex = 7;
            this._btnPauseVideo.Text = "PS";
            this._btnPauseVideo.UseVisualStyleBackColor = true;
            this._btnPauseVideo.Click += new System.EventHandler(this._btnPauseVideo_Click);
            // 
            // ImageProviderSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._btnSave);
            this.Controls.Add(this._btnSetupBuffer);
            this.Controls.Add(this._trkVideoBuffer);
            this.Controls.Add(this._btnPauseVideo);
            this.Name = "ImageProviderSetupControl";
            this.Size = new System.Drawing.Size(792, 35);
            ((System.ComponentModel.ISupportInitialize)(this._trkVideoBuffer)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Button _btnSave;
        private System.Windows.Forms.Button _btnSetupBuffer;
        private System.Windows.Forms.TrackBar _trkVideoBuffer;
        private System.Windows.Forms.Button _btnPauseVideo;
        private System.Windows.Forms.ToolTip _toolTip;
    }
}
