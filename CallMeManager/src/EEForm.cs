/*
 * Shows a borderless, topmost, maximized window filled by a WordRain control that animates 256
 * single-character strings picked at random when the form is built. InitializeComponent runs first
 * so that wordRain exists before the constructor configures it. Resize keeps the control matched
 * to the form's size, and a click on the control closes the form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CallMeManager
{
    public class EEForm : Form
    {
        /// <summary>
        /// Static, so every instance and every AsciiCharacter call draw from one generator.
        /// </summary>
        private static Random rand = new Random();

        private System.ComponentModel.IContainer components = null;
        private myControl.WordRain wordRain;

        private static char AsciiCharacter
        {
            get
            {
                // Next(10) gives 0–9: 0–3 (4 in 10) picks from the first table, 4–6 (3 in 10) from
                // the second, and 7–9 (3 in 10) a code from 0x3041 up to 0x30F6, because the upper
                // bound is exclusive.
                int luckyNumber = rand.Next(10);
                if (luckyNumber <= 3)
                {
                    char[] chars = FromHex("4A414E4520444F45204558414D504C45");
                    // The 32 hex digits give 16 chars, so Next(16) stays within the array.
                    return chars[rand.Next(16)];
                }
                else if (luckyNumber <= 6)
                {
                    char[] chars = FromHex("6A616E6520646F65206578616D706C65");
                    return chars[rand.Next(16)];
                }
                else
                {
                    return (char)rand.Next(0x3041, 0x30F7);
                }
            }
        }

        /// <summary>
        /// Each pair of hex digits becomes one byte and then one char, so only codes 0–255 come
        /// out. An odd length throws ArgumentException, and a non-hex pair makes Convert.ToByte
        /// throw FormatException.
        /// </summary>
        private static char[] FromHex(string hexString)
        {
            if (hexString.Length % 2 != 0)
            {
                throw new ArgumentException("Hex string must have an even number of characters.");
            }

            char[] result = new char[hexString.Length / 2];

            for (int i = 0; i < hexString.Length; i += 2)
            {
                result[i / 2] = Convert.ToChar(Convert.ToByte(hexString.Substring(i, 2), 16));
            }

            return result;
        }

        public EEForm()
        {
            this.InitializeComponent();

            // Each entry is a one-character string, so repeats are expected across the 256 draws.
            string[] randomWords = new string[256];
            for (int i = 0; i < randomWords.Length; ++i)
            {
                randomWords[i] = AsciiCharacter.ToString();
            }

            this.wordRain.SetArrayValue(new ArrayList(randomWords));
            this.wordRain.SetFontSizeRange(1, 25);
            this.wordRain.SetCountRange(16, 32);
            this.wordRain.SetSpeedRange(0.1f, 0.3f);
        }

        private void EEForm_Resize(object sender, EventArgs e)
        {
            // Uses the outer Width and Height, not ClientSize, so the control covers the whole
            // form including its frame area.
            this.wordRain.Width = this.Width;
            this.wordRain.Height = this.Height;
        }

        private void wordRain_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void wordRain_Click(object sender, EventArgs e)
        {
            // The control covers the form, so clicking anywhere closes it.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.wordRain = new myControl.WordRain();
            this.SuspendLayout();
            // 
            // wordRain
            // 
            this.wordRain.BackColor = System.Drawing.Color.Black;
            this.wordRain.Location = new System.Drawing.Point(-3, -2);
            this.wordRain.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.wordRain.Name = "wordRain";
            this.wordRain.Size = new System.Drawing.Size(1096, 696);
            this.wordRain.TabIndex = 0;
            this.wordRain.Click += new System.EventHandler(this.wordRain_Click);
            this.wordRain.KeyUp += new System.Windows.Forms.KeyEventHandler(this.wordRain_KeyUp);
            // 
            // EEForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1087, 687);
            this.ControlBox = false;
            this.Controls.Add(this.wordRain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EEForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Resize += new System.EventHandler(this.EEForm_Resize);
            this.ResumeLayout(false);
        }
    }
}
