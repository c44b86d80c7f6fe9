using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EmlReadeerTest.Tests
{
    /// <summary>
    /// Runs test bodies on one STA thread with a message loop, as the program runs its forms.
    /// </summary>
    internal static class Ui
    {
        private static readonly Control s_marshal;

        static Ui()
        {
            // The program's data folder (index, previews) goes to a folder of the test run's own.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "eml-tests-" + Guid.NewGuid().ToString("N")));
            var ready = new ManualResetEvent(false);
            Control marshal = null;
            var thread = new Thread(() =>
            {
                marshal = new Control();
                marshal.CreateControl();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            s_marshal = marshal;
        }

        public static void Run(Action body)
        {
            Exception error = null;
            s_marshal.Invoke((MethodInvoker)(() =>
            {
                try { body(); }
                catch (Exception ex) { error = ex; }
            }));
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>Pumps messages until the condition holds; fails after the timeout.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 120)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Answers the next modal dialog that opens with the given result and returns its text
        /// through the callback.
        /// </summary>
        public static void AnswerNextDialog(Form owner, Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f != owner);
                if (dialog != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    answer(dialog);
                }
            };
            timer.Start();
        }
    }
}
