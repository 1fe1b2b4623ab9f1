using System.Drawing;
using System.Windows.Forms;

namespace BelbedexCustomControlsLib
{
    // The product's controls: the style is set as defaults in the constructor, so whatever the
    // designer code assigns afterwards wins.

    public class StyledButton1 : Button
    {
        public StyledButton1()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderColor = Color.FromArgb(13, 203, 245);
            BackColor = Color.LightGray;
            ForeColor = Color.Black;
            UseVisualStyleBackColor = false;
        }
    }

    public class StyledLabel1 : Label
    {
        public StyledLabel1()
        {
            ForeColor = Color.Black;
        }
    }

    public class StyledTextBox1 : TextBox
    {
        public StyledTextBox1()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }
    }
}
