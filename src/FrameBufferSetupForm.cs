/*
 * Modal dialog that edits the buffer frame count and duty ratio of a
 * ConvenientMatrixPreparationConfiguration. The constructor loads the current values and the
 * stored defaults into two numeric fields, and the defaults button puts the defaults back into the
 * fields. Only the OK click writes the fields back into the configuration, so Cancel or closing
 * the window leaves the configuration unchanged.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;
using Recar2.UI;
using Recar2.UI.Renderers;

#endregion

namespace Recar2.Algorithms
{
    sealed class FrameBufferSetupForm : Form
    {
        #region Fields

        readonly ConvenientMatrixPreparationConfiguration _configuration;
        static LocalizationScope LocalizationScope { get; } = new LocalizationScope($"Recar2.Algorithms.{nameof(FrameBufferSetupForm)}");

        IContainer components;
        Recar2.UI.NumericUpDown _txtFrameCount;
        Recar2.UI.NumericUpDown _txtDutyRatio;
        Button _btnCancel;
        Button _btnOK;
        Button _btnSetDefaults;
        Panel _pnlContent;
        ToolTip toolTip1;

        #endregion

        #region Construction and destruction

        public FrameBufferSetupForm(ConvenientMatrixPreparationConfiguration configuration)
        {
            Argument.IsNotNull(configuration, nameof(configuration));
            _configuration = configuration;

            // Controls must exist before localization and value loading can act on them; the
            // values loaded below replace the 99 set in the designer code.
            InitializeComponent();
            this.Localize(LocalizationScope);
            toolTip1.SetLocalizedToolTip(_txtFrameCount, LocalizationScope, "FrameCountTip");
            // Replaces the font set in InitializeComponent with the system message box font.
            Font = SystemFonts.MessageBoxFont;

            _txtFrameCount.Value = _configuration.BufferFrameCount;
            _txtFrameCount.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.BufferFrameCount;

            _txtDutyRatio.Value = _configuration.BufferFrameDutyRatio;
            _txtDutyRatio.DefaultValue = ConvenientMatrixPreparationConfiguration.Defaults.BufferFrameDutyRatio;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Implementation

        void _btnOK_Click(object sender, EventArgs args)
        {
            // The cast drops any fraction of the decimal value. The form closes through the
            // button's DialogResult, not through this handler.
            _configuration.BufferFrameCount = (int)_txtFrameCount.Value;
            _configuration.BufferFrameDutyRatio = (int)_txtDutyRatio.Value;
        }

        void _btnSetDefaults_Click(object sender, EventArgs e)
        {
            // Changes only the fields; the configuration stays untouched until OK is clicked.
            _txtFrameCount.SetDefault();
            _txtDutyRatio.SetDefault();
        }

        #endregion

        #region Designer

        /// <summary>
        /// Designer layout: the frame count field goes up to 99 in steps of 5 and the duty ratio
        /// field ranges from 1 to 99. OK and Cancel are the form's accept and cancel buttons, so
        /// Enter and Esc trigger them.
        /// </summary>
        void InitializeComponent()
        {
            components = new Container();
            _txtFrameCount = new Recar2.UI.NumericUpDown();
            _txtDutyRatio = new Recar2.UI.NumericUpDown();
            _btnCancel = new Button();
            _btnOK = new Button();
            _btnSetDefaults = new Button();
            _pnlContent = new Panel();
            toolTip1 = new ToolTip(components);
            var label1 = new Label();
            var label2 = new Label();
            var label3 = new Label();
            var separator = new Panel();
            ((ISupportInitialize)_txtFrameCount).BeginInit();
            ((ISupportInitialize)_txtDutyRatio).BeginInit();
            _pnlContent.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(6, 9);
            label1.Name = "label1";
            label1.Size = new Size(58, 15);
            label1.TabIndex = 2;
            label1.Text = "%label1%";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(6, 38);
            label2.Name = "label2";
            label2.Size = new Size(58, 15);
            label2.TabIndex = 3;
            label2.Text = "%label2%";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(192, 38);
            label3.Name = "label3";
            label3.Size = new Size(58, 15);
            label3.TabIndex = 4;
            label3.Text = "%label3%";
            // 
            // _separator
            // 
            separator.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            separator.BackColor = SystemColors.ControlLight;
            separator.Location = new Point(0, 68);
            separator.Name = "_separator";
            separator.Size = new Size(310, 1);
            separator.TabIndex = 6;
            // 
            // _txtFrameCount
            // 
            _txtFrameCount.AltBackColor = Color.Bisque;
            _txtFrameCount.BackColor = Color.Empty;
            _txtFrameCount.DefaultValue = 0m;
            _txtFrameCount.Increment = 5m;
            _txtFrameCount.Location = new Point(128, 7);
            _txtFrameCount.Maximum = 99m;
            _txtFrameCount.Name = "_txtFrameCount";
            _txtFrameCount.Size = new Size(63, 23);
            _txtFrameCount.TabIndex = 1;
            _txtFrameCount.TextAlign = HorizontalAlignment.Center;
            _txtFrameCount.Value = 99m;
            // 
            // _txtDutyRatio
            // 
            _txtDutyRatio.AltBackColor = Color.Bisque;
            _txtDutyRatio.BackColor = Color.Empty;
            _txtDutyRatio.DefaultValue = 0m;
            _txtDutyRatio.Location = new Point(128, 36);
            _txtDutyRatio.Maximum = 99m;
            _txtDutyRatio.Minimum = 1m;
            _txtDutyRatio.Name = "_txtDutyRatio";
            _txtDutyRatio.Size = new Size(63, 23);
            _txtDutyRatio.TabIndex = 2;
            _txtDutyRatio.TextAlign = HorizontalAlignment.Center;
            _txtDutyRatio.Value = 99m;
            // 
            // _btnCancel
            // 
            _btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.FlatStyle = FlatStyle.System;
            _btnCancel.Location = new Point(228, 77);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new Size(75, 23);
            _btnCancel.TabIndex = 5;
            _btnCancel.Text = "%Cancel%";
            _btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOK
            // 
            _btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnOK.DialogResult = DialogResult.OK;
            _btnOK.FlatStyle = FlatStyle.System;
            _btnOK.Location = new Point(147, 77);
            _btnOK.Name = "_btnOK";
            _btnOK.Size = new Size(75, 23);
            _btnOK.TabIndex = 4;
            _btnOK.Text = "%OK%";
            _btnOK.UseVisualStyleBackColor = true;
            _btnOK.Click += _btnOK_Click;
            // 
            // _btnSetDefaults
            // 
            _btnSetDefaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnSetDefaults.FlatStyle = FlatStyle.System;
            _btnSetDefaults.Location = new Point(7, 77);
            _btnSetDefaults.Name = "_btnSetDefaults";
            _btnSetDefaults.Size = new Size(100, 23);
            _btnSetDefaults.TabIndex = 3;
            _btnSetDefaults.Text = "%SetDefaults%";
            _btnSetDefaults.UseVisualStyleBackColor = true;
            _btnSetDefaults.Click += _btnSetDefaults_Click;
            // 
            // _pnlContent
            // 
            _pnlContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _pnlContent.BackColor = SystemColors.Window;
            _pnlContent.Controls.Add(label1);
            _pnlContent.Controls.Add(_txtFrameCount);
            _pnlContent.Controls.Add(_txtDutyRatio);
            _pnlContent.Controls.Add(label2);
            _pnlContent.Controls.Add(label3);
            _pnlContent.Location = new Point(0, 0);
            _pnlContent.Name = "_pnlContent";
            _pnlContent.Size = new Size(310, 68);
            _pnlContent.TabIndex = 0;
            // 
            // FrameBufferSetupForm
            // 
            AcceptButton = _btnOK;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = _btnCancel;
            ClientSize = new Size(310, 108);
            Controls.Add(_pnlContent);
            Controls.Add(separator);
            Controls.Add(_btnSetDefaults);
            Controls.Add(_btnOK);
            Controls.Add(_btnCancel);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 204);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrameBufferSetupForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "%FrameBufferSetup%";
            ((ISupportInitialize)_txtFrameCount).EndInit();
            ((ISupportInitialize)_txtDutyRatio).EndInit();
            _pnlContent.ResumeLayout(false);
            _pnlContent.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
