using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace BelbedexCustomControlsLib
{
    public class WaitWindowEventArgs : EventArgs
    {
        public List<object> Arguments { get; private set; }

        public object Result { get; set; }

        internal WaitWindowEventArgs(object[] args)
        {
            Arguments = new List<object>(args ?? new object[0]);
        }
    }

    /// <summary>
    /// Runs a worker on a background thread while a modal window shows a message and a progress
    /// bar. The calling thread keeps pumping messages, so the worker may Invoke onto the forms;
    /// the window closes when the worker returns, and Show hands back the worker's e.Result, or
    /// rethrows the exception the worker ended with.
    /// </summary>
    public class WaitWindow
    {
        private static WaitWindow instance;

        /// <summary>
        /// The wait window being shown, null when none is running. A wait window started while
        /// another runs replaces it until it ends.
        /// </summary>
        public static WaitWindow Instance
        {
            get { return instance; }
        }

        private readonly WaitWindowGUI mGui;
        private readonly ManualResetEvent mDone = new ManualResetEvent(false);
        private bool mHidden;

        /// <summary>
        /// indeterminate: the bar moves without showing a percentage until the first
        /// setProgress.
        /// </summary>
        private WaitWindow(bool indeterminate)
        {
            mGui = new WaitWindowGUI(indeterminate);
        }

        public static WaitWindow getNewInstance(bool indeterminate)
        {
            return new WaitWindow(indeterminate);
        }

        public static object Show(EventHandler<WaitWindowEventArgs> worker, string message, bool indeterminate, params object[] args)
        {
            return getNewInstance(indeterminate).ShowInstance(worker, message, args);
        }

        public object ShowInstance(EventHandler<WaitWindowEventArgs> worker, string message, params object[] args)
        {
            WaitWindow previous = instance;
            instance = this;
            var e = new WaitWindowEventArgs(args);
            Exception error = null;
            try
            {
                mGui.SetMessage(message);
                mGui.Shown += (s, a) => new Thread(() =>
                {
                    try
                    {
                        worker(mGui, e);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    mDone.Set();
                    mGui.CloseWhenDone();
                }) { IsBackground = true, Name = "WaitWindow worker" }.Start();
                mGui.ShowDialog();
                // Hide ends the modal loop early; messages are pumped until the worker ends.
                while (!mDone.WaitOne(10))
                {
                    Application.DoEvents();
                }
            }
            finally
            {
                instance = previous;
                mGui.Dispose();
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return e.Result;
        }

        public void setProgress(int percent)
        {
            mGui.SetProgress(percent);
        }

        public void setText(string text)
        {
            mGui.SetMessage(text);
        }

        public WaitWindowGUI GetGUI()
        {
            return mGui;
        }

        /// <summary>
        /// Takes the window off the screen (e.g. before an error box) while the worker goes on.
        /// </summary>
        public void Hide()
        {
            if (!mHidden && !mGui.IsDisposed)
            {
                mHidden = true;
                mGui.Hide();
            }
        }
    }
}
