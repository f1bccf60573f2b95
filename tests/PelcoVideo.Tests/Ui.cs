using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using PelcoPlugin.Models;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.Tests
{
    /// <summary>
    /// Runs a test body on a thread with a WinForms message loop (under Xvfb), as a host's UI
    /// thread, so that background work completes there and WinForms timers tick.
    /// </summary>
    public static class Ui
    {
        // Mono's WinForms marshals background work back to the first thread that ran a message
        // loop only, so every test body runs on this one thread.
        private static Form s_host;

        public static void Run(Action<Form> body)
        {
            if (s_host == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread thread = new Thread(() =>
                {
                    s_host = new Form { ShowInTaskbar = false };
                    s_host.Load += (s, e) => ready.Set();
                    Application.Run(s_host);
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne();
            }
            Exception error = null;
            s_host.Invoke(new Action(() =>
            {
                Form form = new Form { Width = 500, Height = 400 };
                form.Show();
                try { body(form); }
                catch (Exception ex) { error = ex; }
                finally { form.Close(); }
            }));
            if (error != null) { throw new Exception(error.Message, error); }
        }

        public static bool PumpUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) { return false; }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Plays the view model's video as its view would, and waits until it has started or failed.
        /// </summary>
        public static void Play(VideoControlViewModel video)
        {
            video.PlayVideo(IntPtr.Zero);
            Assert.That(PumpUntil(() => video.Initialized), Is.True, "session " + video.SessionID + ", " + video.ProgressMessage + ", " + System.Threading.SynchronizationContext.Current);
        }

        public static double[] PtzState(int cameraPort)
        {
            string[] state = CameraSystemFixture.Ask(cameraPort, "STATE");
            return new[] { 1, 2, 3, 4, 5, 6 }.Select(i => double.Parse(state[i], CultureInfo.InvariantCulture)).ToArray();
        }

        public static int Requests(int port)
        {
            return int.Parse(CameraSystemFixture.Ask(port, "COUNT")[1]);
        }
    }
}
