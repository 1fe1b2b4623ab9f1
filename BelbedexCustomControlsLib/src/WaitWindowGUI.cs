using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace BelbedexCustomControlsLib
{
    /// <summary>
    /// The window shown by WaitWindow and the sender of every worker. SetProgress and SetMessage
    /// may be called from any thread; the user cannot close it.
    /// </summary>
    public class WaitWindowGUI : Form
    {
        private readonly Label mLabel;
        private readonly ProgressBar mProgress;
        private readonly int mUiThread = Thread.CurrentThread.ManagedThreadId;
        private bool mDone;

        internal WaitWindowGUI(bool indeterminate)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 90);
            mLabel = new Label { AutoEllipsis = true, Location = new Point(12, 12), Size = new Size(376, 34), TextAlign = ContentAlignment.MiddleLeft };
            mProgress = new ProgressBar { Location = new Point(12, 54), Size = new Size(376, 22), Maximum = 100 };
            if (indeterminate)
            {
                mProgress.Style = ProgressBarStyle.Marquee;
            }
            Controls.Add(mLabel);
            Controls.Add(mProgress);
        }

        public void SetProgress(int percent)
        {
            onUiThread(() =>
            {
                mProgress.Style = ProgressBarStyle.Continuous;
                mProgress.Value = Math.Max(0, Math.Min(100, percent));
            });
        }

        public void SetMessage(string message)
        {
            onUiThread(() => mLabel.Text = message);
        }

        internal void CloseWhenDone()
        {
            onUiThread(() =>
            {
                mDone = true;
                // Mono ignores the close of a window disabled under a box opened above it: it
                // closes when enabled again.
                if (!Enabled)
                {
                    EnabledChanged += (s, e) => { if (Enabled) Close(); };
                }
                Close();
            });
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = !mDone && e.CloseReason == CloseReason.UserClosing;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Runs the change on the window's thread, posted without waiting when called from
        /// another thread; while the window is not on screen (not yet, or no longer) a change
        /// from another thread is dropped.
        /// </summary>
        private void onUiThread(Action action)
        {
            try
            {
                Action guarded = () =>
                {
                    if (!IsDisposed)
                    {
                        action();
                    }
                };
                if (Thread.CurrentThread.ManagedThreadId == mUiThread)
                {
                    guarded();
                }
                else if (IsHandleCreated)
                {
                    BeginInvoke(guarded);
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ObjectDisposedException)
            {
            }
        }
    }
}
