using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace BelbedexCustomControlsLib
{
    /// <summary>
    /// While alive, centres the next native dialog (window class #32770) that the owner's thread
    /// opens over the owner. It works through Win32 calls, so elsewhere (Mono on Linux) it does
    /// nothing.
    /// </summary>
    public class CenterWinDialog : IDisposable
    {
        private delegate bool EnumThreadWndProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int threadId, EnumThreadWndProc callback, IntPtr lParam);
        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder buffer, int maxLength);
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);
        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        private readonly Form mOwner;
        private int mTries;
        private bool mDisposed;

        public CenterWinDialog(Form owner)
        {
            mOwner = owner;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && owner.IsHandleCreated)
            {
                owner.BeginInvoke(new MethodInvoker(findDialog));
            }
        }

        /// <summary>
        /// Runs from the owner's message queue, i.e. once the dialog's own message loop runs; it
        /// tries again for a while when the dialog is not open yet.
        /// </summary>
        private void findDialog()
        {
            if (mDisposed || ++mTries > 10)
            {
                return;
            }
            if (EnumThreadWindows(GetCurrentThreadId(), centerIfDialog, IntPtr.Zero))
            {
                mOwner.BeginInvoke(new MethodInvoker(findDialog));
            }
        }

        private bool centerIfDialog(IntPtr hWnd, IntPtr lParam)
        {
            var className = new StringBuilder(260);
            GetClassName(hWnd, className, className.Capacity);
            if (className.ToString() != "#32770")
            {
                return true;
            }
            RECT dialog;
            GetWindowRect(hWnd, out dialog);
            var owner = mOwner.RectangleToScreen(mOwner.ClientRectangle);
            int width = dialog.Right - dialog.Left, height = dialog.Bottom - dialog.Top;
            MoveWindow(hWnd, owner.Left + (owner.Width - width) / 2, owner.Top + (owner.Height - height) / 2, width, height, true);
            return false;
        }

        public void Dispose()
        {
            mDisposed = true;
        }
    }
}
