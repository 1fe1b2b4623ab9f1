using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace myControl
{
    /// <summary>
    /// Columns of words falling down the control, green on its background colour and fading
    /// towards the top of each column. Each new column takes its words at random from the array,
    /// and its font size, length and speed (in lines per frame) at random from the ranges set.
    /// </summary>
    public class WordRain : UserControl
    {
        private class Column
        {
            public float X;
            public float Y;
            public float Speed;
            public Font Font;
            public string[] Words;
        }

        private static readonly Random rand = new Random();

        private readonly List<Column> mColumns = new List<Column>();
        private readonly Timer mFrameTimer = new Timer { Interval = 40 };
        private readonly Timer mSpawnTimer = new Timer { Interval = 150 };
        private ArrayList mWords = new ArrayList();
        private int mMinFontSize = 8, mMaxFontSize = 20;
        private int mMinCount = 8, mMaxCount = 16;
        private float mMinSpeed = 0.2f, mMaxSpeed = 0.5f;

        public WordRain()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            DoubleBuffered = true;
            mFrameTimer.Tick += (sender, e) =>
            {
                moveColumns();
                Invalidate();
            };
            mSpawnTimer.Tick += (sender, e) => addColumn();
            mFrameTimer.Start();
            mSpawnTimer.Start();
        }

        public void SetArrayValue(ArrayList words)
        {
            mWords = words ?? new ArrayList();
        }

        public void SetFontSizeRange(int min, int max)
        {
            mMinFontSize = Math.Max(1, min);
            mMaxFontSize = Math.Max(mMinFontSize, max);
        }

        public void SetCountRange(int min, int max)
        {
            mMinCount = Math.Max(1, min);
            mMaxCount = Math.Max(mMinCount, max);
        }

        public void SetSpeedRange(float min, float max)
        {
            mMinSpeed = min;
            mMaxSpeed = Math.Max(min, max);
        }

        private void addColumn()
        {
            if (mWords.Count == 0 || Width <= 0)
            {
                return;
            }
            Column column = new Column
            {
                X = rand.Next(Width),
                Speed = mMinSpeed + (float)rand.NextDouble() * (mMaxSpeed - mMinSpeed),
                Font = new Font(FontFamily.GenericMonospace, rand.Next(mMinFontSize, mMaxFontSize + 1), FontStyle.Bold, GraphicsUnit.Pixel),
                Words = new string[rand.Next(mMinCount, mMaxCount + 1)]
            };
            for (int i = 0; i < column.Words.Length; i++)
            {
                column.Words[i] = Convert.ToString(mWords[rand.Next(mWords.Count)]);
            }
            mColumns.Add(column);
        }

        /// <summary>
        /// A column leaves once its last word has passed the bottom edge.
        /// </summary>
        private void moveColumns()
        {
            for (int i = mColumns.Count - 1; i >= 0; i--)
            {
                Column column = mColumns[i];
                column.Y += column.Speed * column.Font.Height;
                if (column.Y - column.Words.Length * column.Font.Height > Height)
                {
                    column.Font.Dispose();
                    mColumns.RemoveAt(i);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Column column in mColumns)
            {
                for (int i = 0; i < column.Words.Length; i++)
                {
                    // The head is drawn pale; the words above it fade out.
                    int alpha = 255 - 230 * i / column.Words.Length;
                    Color color = i == 0 ? Color.FromArgb(255, 200, 255, 200) : Color.FromArgb(alpha, 0, 230, 60);
                    using (SolidBrush brush = new SolidBrush(color))
                    {
                        e.Graphics.DrawString(column.Words[i], column.Font, brush, column.X, column.Y - i * column.Font.Height);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mFrameTimer.Dispose();
                mSpawnTimer.Dispose();
                foreach (Column column in mColumns)
                {
                    column.Font.Dispose();
                }
                mColumns.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
