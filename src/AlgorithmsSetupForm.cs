/*
 * Hosts one setup control in a dialog, resizes the dialog so the control fits the padded host
 * panel, and routes the dialog buttons to that control. The constructor subscribes to the
 * control's Modified event and then calls BeforeSetup. OnLoad refreshes the control's data inside
 * an update scope, so Modified events raised during that refresh do not enable Apply. OnClosed
 * calls AfterSetup and then unsubscribes. Apply and OK push settings only from controls whose
 * IsModify is true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
	public class AlgorithmsSetupForm : Form
	{
		/// <summary>
		/// List of setup controls
		/// </summary>
		private readonly List<ISetupControl> _setupControls = new List<ISetupControl>();

		#region Private constants and fields

		/// <summary>
		/// Opened by UpdateData; while its scope is open, IsUpdating is true and
		/// SetupControlOnModified ignores notifications.
		/// </summary>
		private readonly UpdateTracker _updateTracker = new UpdateTracker();

		private System.ComponentModel.IContainer components;
		private Button _btnCancel;
		private Button _btnOK;
		private Button _btnApply;
		private Button _btnSetDefaults;
		private Panel _pnlControlHost;
		private Panel _separator;

		#endregion
		#region Constructors and destructor

		public AlgorithmsSetupForm(ISetupControl setupControl)
		{
			Argument.IsNotNull(setupControl, "setupControl");

			// initialize stuff
			InitializeComponent();

			// Localization
			this.Localize(LocalizationScope);

			// Setup font defaults
			Font = SystemFonts.MessageBoxFont;

			// Add setup controls
			var control = (Control)setupControl;
			// Runs before Dock and Parent are set, while the control still has its own size; the
			// form grows or shrinks by the difference.
			ResizeTo(control);
			control.Dock = DockStyle.Fill;
			control.Parent = _pnlControlHost;
			_setupControls.Add(setupControl);
			// Form title
			Text = control.Text;

			// Prepare controls.
			Prepare();
		}

		/// <summary>
		/// Changes ClientSize by the gap between the control's size and the host panel's inner
		/// area. Example: a 600x400 control in the 848x608 panel with padding 8 has an inner area
		/// of 832x592, so the client area shrinks by 232x192, from 848x648 to 616x456.
		/// </summary>
		private void ResizeTo(Control control)
		{
			// Resize form to fit tab.
			Size controlSize = control.Size;
			Size hostClientSize = _pnlControlHost.Size;
			Padding padding = _pnlControlHost.Padding;
			hostClientSize.Width -= padding.Horizontal;
			hostClientSize.Height -= padding.Vertical;

			int deltaWidth = controlSize.Width - hostClientSize.Width;
			int deltaHeight = controlSize.Height - hostClientSize.Height;

			Size clientSize = ClientSize;
			clientSize.Width += deltaWidth;
			clientSize.Height += deltaHeight;
			ClientSize = clientSize;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Designer

		private void InitializeComponent()
		{
			this._btnCancel = new Button();
			this._btnOK = new Button();
			this._btnApply = new Button();
			this._btnSetDefaults = new Button();
			this._pnlControlHost = new Panel();
			this._separator = new Panel();
			this.SuspendLayout();
			//
			// _btnCancel
			//
			this._btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this._btnCancel.DialogResult = DialogResult.Cancel;
			this._btnCancel.FlatStyle = FlatStyle.System;
			this._btnCancel.Location = new Point(675, 617);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new Size(80, 23);
			this._btnCancel.TabIndex = 3;
			this._btnCancel.Text = "%Cancel%";
			this._btnCancel.UseVisualStyleBackColor = true;
			this._btnCancel.Click += new EventHandler(this._btnCancel_Click);
			//
			// _btnOK
			//
			this._btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this._btnOK.DialogResult = DialogResult.OK;
			this._btnOK.FlatStyle = FlatStyle.System;
			this._btnOK.Location = new Point(589, 617);
			this._btnOK.Name = "_btnOK";
			this._btnOK.Size = new Size(80, 23);
			this._btnOK.TabIndex = 2;
			this._btnOK.Text = "%OK%";
			this._btnOK.UseVisualStyleBackColor = true;
			this._btnOK.Click += new EventHandler(this._btnOK_Click);
			//
			// _btnApply
			//
			this._btnApply.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this._btnApply.FlatStyle = FlatStyle.System;
			this._btnApply.Location = new Point(761, 617);
			this._btnApply.Name = "_btnApply";
			this._btnApply.Size = new Size(80, 23);
			this._btnApply.TabIndex = 4;
			this._btnApply.Text = "%Apply%";
			this._btnApply.UseVisualStyleBackColor = true;
			this._btnApply.Click += new EventHandler(this._btnApply_Click);
			//
			// _btnSetDefaults
			//
			this._btnSetDefaults.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this._btnSetDefaults.FlatStyle = FlatStyle.System;
			this._btnSetDefaults.Location = new Point(7, 617);
			this._btnSetDefaults.Name = "_btnSetDefaults";
			this._btnSetDefaults.Size = new Size(100, 23);
			this._btnSetDefaults.TabIndex = 1;
			this._btnSetDefaults.Text = "%SetDefaults%";
			this._btnSetDefaults.UseVisualStyleBackColor = true;
			this._btnSetDefaults.Click += new EventHandler(this._btnSetDefaults_Click);
			//
			// _pnlControlHost
			//
			this._pnlControlHost.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this._pnlControlHost.BackColor = SystemColors.Window;
			this._pnlControlHost.Location = new Point(0, 0);
			this._pnlControlHost.Name = "_pnlControlHost";
			this._pnlControlHost.Padding = new Padding(8);
			this._pnlControlHost.Size = new Size(848, 608);
			this._pnlControlHost.TabIndex = 0;
			//
			// _separator
			//
			this._separator.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
				| AnchorStyles.Right)));
			this._separator.BackColor = SystemColors.ControlLight;
			this._separator.Location = new Point(0, 608);
			this._separator.Name = "_separator";
			this._separator.Size = new Size(848, 1);
			this._separator.TabIndex = 5;
			//
			// AlgorithmsSetupForm
			//
			this.AcceptButton = this._btnOK;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.CancelButton = this._btnCancel;
			this.ClientSize = new Size(848, 648);
			this.Controls.Add(this._pnlControlHost);
			this.Controls.Add(this._separator);
			this.Controls.Add(this._btnSetDefaults);
			this.Controls.Add(this._btnApply);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._btnCancel);
			this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.MinimizeBox = false;
			this.Name = "AlgorithmsSetupForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Show;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "AlgorithmsSetupForm";
			this.ResumeLayout(false);
		}

		#endregion
		#region Protected and private methods

		/// <summary>
		/// Gets value which indicates that something is updates
		/// </summary>
		private bool IsUpdating
		{
			get
			{
				return _updateTracker.IsUpdating;
			}
		}

		/// <summary>
		/// Subscribes every control before calling BeforeSetup on any of them, so a Modified event
		/// raised from BeforeSetup already reaches the form.
		/// </summary>
		private void Prepare()
		{
			foreach (var setupControl in _setupControls)
			{
				setupControl.Modified += SetupControlOnModified;
			}

			foreach (var setupControl in _setupControls)
			{
				setupControl.BeforeSetup();
			}
		}

		/// <summary>
		/// Updates controls data
		/// </summary>
		private void UpdateData()
		{
			using (_updateTracker.BeginUpdate())
			{
				// Update data in each control
				foreach (var setupControl in _setupControls)
				{
					setupControl.UpdateControl();
				}
			}
		}

		/// <summary>
		/// Apply settings to all modified controls
		/// </summary>
		private void Apply()
		{
			// Starts true, so when nothing is modified Apply is simply disabled. One failing
			// control keeps Apply enabled, but the loop still applies the rest.
			bool applied = true;

			// Apply settings to all modified controls
			foreach (var setupControl in _setupControls.Where(s => s.IsModify))
			{
				if (!setupControl.Apply())
				{
					applied = false;
				}
			}

			if (applied)
			{
				_btnApply.Enabled = false;
			}
		}

		/// <summary>
		/// Set settings to defaults in all controls
		/// </summary>
		private void SetDefaults()
		{
			// Set all controls to its default settings
			foreach (var setupControl in _setupControls)
			{
				setupControl.SetDefaults();
			}
		}

		#endregion
		#region Event listeners

		/// <summary>
		/// Runs after the constructor's resize, so the minimum size is the fitted size. Apply is
		/// disabled after UpdateData, so loading never leaves it enabled.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Update data.
			UpdateData();

			// Make form's size as minimum size
			MinimumSize = Size;

			// Disable "Apply" button by default
			_btnApply.Enabled = false;

			base.OnLoad(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			// Deinitialize all controls
			foreach (var setupControl in _setupControls)
			{
				setupControl.AfterSetup();
			}
			
			// Unsubscribe from modify notification
			foreach (var setupControl in _setupControls)
			{
				setupControl.Modified -= SetupControlOnModified;
			}

			base.OnClosed(e);
		}

		private void _btnSetDefaults_Click(object sender, EventArgs args)
		{
			// Defaults are set only after a Yes answer. The prompt text comes from the form's
			// localization scope plus "Sure".
			if (MessageBox.Show(this, Locale.Current.GetString(LocalizationScope + "Sure", null), Locale.Current.GetString("Application", null), MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.Yes)
			{
				SetDefaults();
			}
		}

		/// <summary>
		/// Only ever enables Apply, and only when the sender reports IsModify; it is disabled again
		/// in OnLoad and after a fully successful Apply.
		/// </summary>
		private void SetupControlOnModified(object sender, ValueModifiedEventArg valueModifiedEventArg)
		{
			// If form is updating, just escape
			if (IsUpdating)
				return;

			var setupControl = (ISetupControl)sender;
			if (setupControl.IsModify)
			{
				// Turn "Apply" button on
				_btnApply.Enabled = true;
			}
		}

		private void _btnApply_Click(object sender, EventArgs args)
		{
			Apply();
		}

		/// <summary>
		/// Close follows Apply even when a control fails to apply.
		/// </summary>
		private void _btnOK_Click(object sender, EventArgs args)
		{
			Apply();
			Close();
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		#endregion
		#region Static
		
		/// <summary>
		/// Key prefix "Recar2.Algorithms.AlgorithmsSetupForm", used by Localize and by the reset
		/// prompt.
		/// </summary>
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(string.Format("Recar2.Algorithms.{0}", typeof(AlgorithmsSetupForm).Name));

		#endregion
	}
}
