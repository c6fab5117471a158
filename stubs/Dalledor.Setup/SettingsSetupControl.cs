// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Setup), written from this
// library's calls: a setup page that edits a list of settings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup
{
    /// <summary>
    /// One row per visible setting: a label and an editor named after the setting (a check box for
    /// bool, a numeric box for numbers, a drop-down list for enums, a text box otherwise). An edit
    /// by the user marks the page modified; loading the editors does not.
    /// </summary>
    public class SettingsSetupControl : CommonSetupControl
    {
        private const int RowHeight = 30;

        private readonly List<KeyValuePair<IGeneralSetting, Control>> _editors = new List<KeyValuePair<IGeneralSetting, Control>>();
        private bool _isLoading;

        public SettingsSetupControl(IReadOnlyList<IGeneralSetting> settings)
        {
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));

            var table = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                ColumnCount = 2,
                Padding = new Padding(4),
            };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            foreach (var setting in settings)
            {
                if (setting == null || !setting.IsVisible)
                    continue;
                var editor = CreateEditor(setting);
                editor.Name = setting.Name;
                editor.Anchor = AnchorStyles.Left;
                var label = new Label
                {
                    Name = "_lbl" + setting.Name,
                    Text = setting.Name,
                    AutoSize = true,
                    Anchor = AnchorStyles.Left,
                };
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, RowHeight));
                table.Controls.Add(label, 0, _editors.Count);
                table.Controls.Add(editor, 1, _editors.Count);
                _editors.Add(new KeyValuePair<IGeneralSetting, Control>(setting, editor));
            }
            table.RowCount = _editors.Count;

            Controls.Add(table);
            Text = "Settings";
            Size = new Size(400, Math.Max(120, _editors.Count * RowHeight + 16));
        }

        protected IReadOnlyList<IGeneralSetting> Settings { get; }

        public override bool SupportsSetDefaults => true;

        protected override void InternalUpdateControl()
        {
            LoadEditors();
        }

        protected override bool InternalApply()
        {
            foreach (var pair in _editors)
            {
                WriteEditor(pair.Key, pair.Value);
            }
            return true;
        }

        protected override void InternalSetDefaults()
        {
            foreach (var setting in Settings)
            {
                setting?.SetDefault();
            }
            LoadEditors();
            Modify();
        }

        private void LoadEditors()
        {
            _isLoading = true;
            try
            {
                foreach (var pair in _editors)
                {
                    ReadEditor(pair.Key, pair.Value);
                }
            }
            finally
            {
                _isLoading = false;
            }
        }

        private void OnEditorChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
                Modify();
        }

        private Control CreateEditor(IGeneralSetting setting)
        {
            var type = setting.ValueType;
            if (type == typeof(bool))
            {
                var checkBox = new CheckBox { AutoSize = true };
                checkBox.CheckedChanged += OnEditorChanged;
                return checkBox;
            }
            if (type.IsEnum)
            {
                var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
                foreach (var item in Enum.GetValues(type))
                {
                    comboBox.Items.Add(item);
                }
                comboBox.SelectedIndexChanged += OnEditorChanged;
                return comboBox;
            }
            if (IsNumber(type))
            {
                bool isFloating = type == typeof(float) || type == typeof(double) || type == typeof(decimal);
                var numeric = new NumericUpDown
                {
                    Width = 140,
                    Minimum = isFloating ? decimal.MinValue : Convert.ToDecimal(type.GetField("MinValue").GetValue(null)),
                    Maximum = isFloating ? decimal.MaxValue : Convert.ToDecimal(type.GetField("MaxValue").GetValue(null)),
                    DecimalPlaces = isFloating ? 4 : 0,
                    Increment = isFloating ? 0.1m : 1m,
                };
                numeric.ValueChanged += OnEditorChanged;
                return numeric;
            }
            var textBox = new TextBox { Width = 220 };
            textBox.TextChanged += OnEditorChanged;
            return textBox;
        }

        private static void ReadEditor(IGeneralSetting setting, Control editor)
        {
            switch (editor)
            {
                case CheckBox checkBox:
                    checkBox.Checked = setting.Value is bool b && b;
                    break;
                case ComboBox comboBox:
                    comboBox.SelectedItem = setting.Value;
                    break;
                case NumericUpDown numeric:
                    numeric.Value = ToDecimal(setting.Value, numeric.Minimum, numeric.Maximum);
                    break;
                default:
                    editor.Text = setting.Value == null
                        ? string.Empty
                        : TypeDescriptor.GetConverter(setting.ValueType).ConvertToInvariantString(setting.Value);
                    break;
            }
        }

        private static void WriteEditor(IGeneralSetting setting, Control editor)
        {
            switch (editor)
            {
                case CheckBox checkBox:
                    setting.Value = checkBox.Checked;
                    break;
                case ComboBox comboBox:
                    if (comboBox.SelectedItem != null)
                        setting.Value = comboBox.SelectedItem;
                    break;
                case NumericUpDown numeric:
                    setting.Value = Convert.ChangeType(numeric.Value, setting.ValueType, CultureInfo.InvariantCulture);
                    break;
                default:
                    if (setting.ValueType == typeof(string))
                    {
                        setting.Value = editor.Text;
                    }
                    else
                    {
                        // Text that does not convert leaves the setting as it was.
                        try
                        {
                            setting.Value = TypeDescriptor.GetConverter(setting.ValueType).ConvertFromInvariantString(editor.Text);
                        }
                        catch (Exception e) when (e is FormatException || e is NotSupportedException || e.InnerException is FormatException)
                        {
                        }
                    }
                    break;
            }
        }

        private static bool IsNumber(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return !type.IsEnum;
                default:
                    return false;
            }
        }

        private static decimal ToDecimal(object value, decimal minimum, decimal maximum)
        {
            if (value == null)
                return Math.Max(minimum, Math.Min(maximum, 0m));
            if (value is float || value is double)
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsNaN(d))
                    return Math.Max(minimum, Math.Min(maximum, 0m));
                if (d <= (double)minimum)
                    return minimum;
                if (d >= (double)maximum)
                    return maximum;
                return Convert.ToDecimal(d);
            }
            decimal m = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            return Math.Max(minimum, Math.Min(maximum, m));
        }
    }
}
