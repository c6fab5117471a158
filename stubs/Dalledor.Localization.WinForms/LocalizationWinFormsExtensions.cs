// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Localization.WinForms),
// written from this library's calls: puts looked-up strings into WinForms controls.
using System.Windows.Forms;

namespace Dalledor.Localization.WinForms
{
    public static class LocalizationWinFormsExtensions
    {
        /// <summary>
        /// Replaces every "%Name%" text of the control and of its children with the string
        /// "Scope.Name", or with "Name" when the tables have none.
        /// </summary>
        public static void Localize(this Control control, LocalizationScope scope)
        {
            string text = control.Text;
            if (text != null && text.Length > 2 && text[0] == '%' && text[text.Length - 1] == '%')
            {
                string name = text.Substring(1, text.Length - 2);
                control.Text = Locale.Current.GetString(scope + name, name);
            }
            foreach (Control child in control.Controls)
            {
                child.Localize(scope);
            }
        }

        public static void SetLocalizedToolTip(this ToolTip toolTip, Control control, string key) =>
            toolTip.SetToolTip(control, Locale.Current.GetString(key));

        public static void SetLocalizedToolTip(this ToolTip toolTip, Control control, LocalizationScope scope, string name) =>
            toolTip.SetLocalizedToolTip(control, scope + name);
    }
}
