/*
 * Builds and shows a modal dialog in place of MessageBox.Show. Show turns the button set into an
 * ordered array of DialogResult values and makes one styled button per value. It puts an optional
 * system icon beside the wrapped text and returns the value carried by the clicked button. iconOf
 * picks the icon, and defaultText labels any button the caller leaves unlabelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using USharpShared;

namespace BelbedexCustomControlsLib
{
    /// <summary>
    /// The product's message box: the buttons, icon and returned DialogResult mean what they mean
    /// for MessageBox.Show. buttonTexts, when given, relabels the buttons in order; the result
    /// stays the standard one.
    /// </summary>
    public static class FFMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, string[] buttonTexts = null)
        {
            DialogResult[] results;
            // The array order is the left-to-right button order and decides the Accept and Cancel
            // buttons below. OK and any value not listed give a single OK button.
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                default: results = new[] { DialogResult.OK }; break;
            }

            // ShowDialog only hides a form when it closes, so the using block is what disposes the
            // form and its controls.
            using (var form = new Form())
            {
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                form.Padding = new Padding(12);

                // Column 0 holds the icon and column 1 holds the text above the button row, so the
                // buttons line up under the text even when there is no icon.
                var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, RowCount = 2 };
                Icon systemIcon = iconOf(icon);
                if (systemIcon != null)
                {
                    layout.Controls.Add(new PictureBox { Image = systemIcon.ToBitmap(), Size = new Size(32, 32), Margin = new Padding(0, 0, 12, 0) }, 0, 0);
                }
                // A MaximumSize of 480 by 0 wraps the text at 480 pixels and leaves the height
                // unbounded; the auto-sizing form then grows to fit.
                layout.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(480, 0), Margin = new Padding(0, 6, 0, 12) }, 1, 0);

                var buttonPanel = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
                for (int i = 0; i < results.Length; i++)
                {
                    var button = new StyledButton1 { DialogResult = results[i], AutoSize = true, MinimumSize = new Size(88, 30) };
                    // A missing, short or null entry falls back button by button: YesNoCancel with
                    // { "Save", null } gives Save, then the default No and Cancel, and still
                    // returns Yes, No or Cancel.
                    button.Text = buttonTexts != null && i < buttonTexts.Length && buttonTexts[i] != null ? buttonTexts[i] : defaultText(results[i]);
                    buttonPanel.Controls.Add(button);
                    if (i == 0)
                    {
                        form.AcceptButton = button;
                    }
                    // The last button takes Escape. With a single OK button it is both the accept
                    // and the cancel button, so Escape also returns OK.
                    if (i == results.Length - 1)
                    {
                        form.CancelButton = button;
                    }
                }
                layout.Controls.Add(buttonPanel, 1, 1);
                form.Controls.Add(layout);

                // An owner that is not on screen (a form never shown) cannot centre the box.
                Control ownerControl = owner as Control;
                if (ownerControl != null && !ownerControl.Visible)
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                    return form.ShowDialog();
                }
                return form.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Hand and Stop share Error's value, Exclamation shares Warning's and Asterisk shares
        /// Information's, so those map too. None gives null, which leaves the icon cell empty.
        /// </summary>
        private static Icon iconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: return SystemIcons.Error;
                case MessageBoxIcon.Warning: return SystemIcons.Warning;
                case MessageBoxIcon.Information: return SystemIcons.Information;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                default: return null;
            }
        }

        private static string defaultText(DialogResult result)
        {
            // DialogResult.Yes gives the key STR_YES. A reply equal to the key is treated as
            // having no translation, and the plain name Yes is shown instead.
            string key = "STR_" + result.ToString().ToUpperInvariant();
            string text = T.getText(key);
            return text == key ? result.ToString() : text;
        }
    }
}
