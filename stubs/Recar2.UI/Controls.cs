// Stand-in for the missing Recar2.UI assembly, written from this library's calls: editors that keep
// a default value and show AltBackColor while they differ from it, and the standard icons.
using System;
using System.Drawing;

namespace Recar2.UI
{
    public class NumericUpDown : System.Windows.Forms.NumericUpDown
    {
        private decimal _defaultValue;
        private Color _altBackColor;

        public Color AltBackColor
        {
            get => _altBackColor;
            set { _altBackColor = value; UpdateBackColor(); }
        }

        public decimal DefaultValue
        {
            get => _defaultValue;
            set { _defaultValue = value; UpdateBackColor(); }
        }

        public void SetDefault() => Value = Math.Min(Maximum, Math.Max(Minimum, DefaultValue));

        protected override void OnValueChanged(EventArgs e)
        {
            UpdateBackColor();
            base.OnValueChanged(e);
        }

        private void UpdateBackColor() => BackColor = Value != DefaultValue ? AltBackColor : Color.Empty;
    }

    public class CheckBox : System.Windows.Forms.CheckBox
    {
        private bool _defaultChecked;
        private Color _altBackColor;

        public Color AltBackColor
        {
            get => _altBackColor;
            set { _altBackColor = value; UpdateBackColor(); }
        }

        public bool DefaultChecked
        {
            get => _defaultChecked;
            set { _defaultChecked = value; UpdateBackColor(); }
        }

        public void SetDefault() => Checked = DefaultChecked;

        protected override void OnCheckedChanged(EventArgs e)
        {
            UpdateBackColor();
            base.OnCheckedChanged(e);
        }

        private void UpdateBackColor() => BackColor = Checked != DefaultChecked ? AltBackColor : Color.Empty;
    }

    /// <summary>
    /// Blank 16x16 placeholders for the standard icons.
    /// </summary>
    public static class StandardIcons
    {
        public static Image Settings16x16 { get; } = new Bitmap(16, 16);

        public static Image Pause16x16 { get; } = new Bitmap(16, 16);

        public static Image Start16x16 { get; } = new Bitmap(16, 16);

        public static Image Save16x16 { get; } = new Bitmap(16, 16);
    }
}
