using System.Drawing;
using System.Windows.Forms;

namespace BelbedexCustomControlsLib
{
    /// <summary>
    /// Common base of the application's windows. The derived forms set their texts themselves
    /// through T.getText.
    /// </summary>
    public class LocalizableForm : Form
    {
        public LocalizableForm()
        {
        }

        /// <summary>
        /// A null icon keeps the form's own icon.
        /// </summary>
        public LocalizableForm(bool hideTitlebarIcon, Icon icon, bool showInTaskbar)
        {
            if (icon != null)
            {
                Icon = icon;
            }
            ShowInTaskbar = showInTaskbar;
            if (hideTitlebarIcon)
            {
                HideTitlebarIcon(this);
            }
        }

        /// <summary>
        /// Removes the icon from the window caption. With keepIcon false the form's custom icon is
        /// dropped too, so no icon of it shows anywhere (e.g. in the task switcher).
        /// </summary>
        public void HideTitlebarIcon(Form form, bool keepIcon = true)
        {
            form.ShowIcon = false;
            if (!keepIcon)
            {
                form.Icon = null;
            }
        }
    }
}
