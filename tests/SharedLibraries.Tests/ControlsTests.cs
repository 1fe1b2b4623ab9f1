/*
 * Drives the shared controls on a live UI thread. WaitWindow.Show runs its worker delegate on
 * another thread while the calling thread keeps pumping messages, hands the worker extra
 * arguments, returns e.Result and rethrows the worker's exception. After either outcome
 * WaitWindow.Instance is null. FFMessageBox is answered by a Forms timer that finds the box by
 * title, reads its button labels and clicks Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BelbedexCustomControlsLib;
using Xunit;

namespace SharedLibraries.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void WaitWindowRunsTheWorkerOffTheUiThreadAndReturnsItsResult()
        {
            int uiThread = Thread.CurrentThread.ManagedThreadId;
            using (var owner = new Form())
            {
                owner.Show();
                object result = WaitWindow.Show((sender, e) =>
                {
                    Assert.NotEqual(uiThread, Thread.CurrentThread.ManagedThreadId);
                    Assert.NotNull(WaitWindow.Instance);
                    WaitWindow.Instance.setProgress(150);
                    WaitWindow.Instance.setText("step 2");
                    // The UI thread keeps pumping: Invoke onto the owner returns.
                    int invoked = (int)owner.Invoke(new Func<int>(() => Thread.CurrentThread.ManagedThreadId));
                    var gui = (WaitWindowGUI)sender;
                    // Hiding the window through its own thread before the worker ends must not
                    // lose the result set after the sleep.
                    gui.Invoke(new MethodInvoker(() => WaitWindow.Instance.Hide()));
                    Thread.Sleep(200);
                    // The extra arguments "a" and 2 arrive in e.Arguments, giving uiThread +
                    // ":a,2".
                    e.Result = invoked + ":" + string.Join(",", e.Arguments);
                }, "Please wait...", false, "a", 2);
                Assert.Equal(uiThread + ":a,2", result);
                Assert.Null(WaitWindow.Instance);
            }
        }

        [Fact]
        public void WaitWindowPassesTheWorkersExceptionToTheCaller()
        {
            var ww = WaitWindow.getNewInstance(true);
            var ex = Assert.Throws<InvalidOperationException>(() =>
                ww.ShowInstance((sender, e) => { throw new InvalidOperationException("device busy"); }, "Connecting"));
            Assert.Equal("device busy", ex.Message);
            Assert.Null(WaitWindow.Instance);
        }

        [Fact]
        public void MessageBoxReturnsTheButtonPressed()
        {
            List<string> labels = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The box is null until it opens, so the timer keeps ticking; LastOrDefault takes
                // the most recent form titled "Question".
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Text == "Question");
                if (box == null) return;
                timer.Stop();
                var buttons = all(box).OfType<Button>().ToList();
                // Sorting by Left reads the labels left to right; the custom labels replace the
                // standard OK and Cancel texts.
                labels = buttons.OrderBy(b => b.Left).Select(b => b.Text).ToList();
                // The button with DialogResult.Cancel carries the label "Review again".
                buttons.First(b => b.DialogResult == DialogResult.Cancel).PerformClick();
            };
            using (var owner = new Form())
            {
                owner.Show();
                timer.Start();
                DialogResult r = FFMessageBox.Show(owner, "Review the privacy terms?", "Question", MessageBoxButtons.OKCancel,
                                                   MessageBoxIcon.Exclamation, new[] { "OK", "Review again" });
                Assert.Equal(DialogResult.Cancel, r);
                Assert.Equal(new[] { "OK", "Review again" }, labels);
            }
            timer.Dispose();
        }

        private static IEnumerable<Control> all(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(all(x)));
        }
    }
}
