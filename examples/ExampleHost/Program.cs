/*
 * Example host: does what the video-management host does with the plug-in, against the stand-in
 * camera system (which must be running): creates PelcoVideo and calls it. WPF can't run under
 * Mono, so where a request gives a view model whose WPF view the host would show, it stops before
 * the view and says so.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using PelcoPlugin;
using PelcoPlugin.Actions;
using PelcoPlugin.Licensing;
using PelcoPlugin.Models;
using PelcoPlugin.UI.ViewModels;

namespace ExampleHost
{
    static class Program
    {
        /// <summary>
        /// Runs the host's requests on a UI thread with a WinForms message loop, as a host does.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The form is invisible and kept out of the taskbar; it exists only to own the message
            // loop.
            Form host = new Form { ShowInTaskbar = false, Opacity = 0 };
            host.Load += (s, e) =>
            {
                // Running the requests inside Load puts them on the UI thread while
                // Application.Run is pumping. Closing the form afterwards ends Run and the
                // program.
                RunHost(args);
                host.Close();
            };
            Application.Run(host);
        }

        static void RunHost(string[] args)
        {
            // Credentials are taken only when at least two arguments are given; a single argument
            // leaves both user and password at their defaults.
            string user = args.Length > 1 ? args[0] : "admin";
            string password = args.Length > 1 ? args[1] : "admin";
            PelcoVideo plugin = new PelcoVideo("PelcoPlugin.lic", "licence-password");

            Console.WriteLine("== Server configuration");
            ServerConfigViewModel server = plugin.CreateServerConfigViewModel(null);
            server.HostOrIP = "127.0.0.1";
            server.Port = "60001";
            server.UserName = user;
            server.Password = password;
            // TestConnection blocks until the test ends or ten seconds pass, then returns whatever
            // TestResult holds.
            Console.WriteLine("Test Connection as {0}: {1}", user, TestConnection(server));
            bool refresh;
            // The server XML built here is the input for discovery below and for state monitoring
            // at the end.
            XDocument serverXml = server.GetDeviceConfig(out refresh);
            Console.WriteLine("Server XML: {0}", serverXml.Root);
            Console.WriteLine("(the host would now show ServerConfigView: WPF, not shown under Mono)");

            Console.WriteLine("== Discovery");
            XDocument nodes = plugin.DiscoverDescendents(serverXml);
            // Only nodes that carry a configuration element describe cameras; the other nodes are
            // skipped.
            foreach (XElement node in nodes.Descendants("node").Where(n => n.Element("configuration") != null))
            {
                CameraModel camera = CameraModel.Parse(node.Element("configuration").Element(CameraModel.XML_ROOT));
                Console.WriteLine("Camera {0}: {1}:{2} channel {3} ({4})", camera.Name, camera.CameraIpAddress, camera.CameraPort, camera.CameraChannel, camera.CameraUID);
            }
            // An answer with no configuration at all is read as a refused login, and the remaining
            // steps are skipped because every later step needs a camera.
            if (nodes.Descendants("configuration").FirstOrDefault() == null)
            {
                Console.WriteLine("No cameras: the system manager refused the login");
                return;
            }
            XDocument lobby = CameraXml(nodes, "Lobby Camera");

            Console.WriteLine("== Camera configuration");
            // The using block disposes the view model when it ends.
            using (CameraConfigViewModel camera = plugin.CreateCameraConfigViewModel(lobby))
            {
                Console.WriteLine("{0} (unique id {1}, index {2}), trial: {3}", camera.CameraName, camera.CameraUniqueId, camera.CameraIndex, camera.VideoControlViewModel.CameraModel.IsInTrialMode);
                Console.WriteLine("(the host would now show CameraConfigView, whose VideoControlView starts the live picture: WPF, not shown under Mono; the example starts it)");
                // Starts playback with a zero handle in place of a window the host would supply.
                // WaitFor then pumps messages until Initialized turns true.
                camera.VideoControlViewModel.PlayVideo(IntPtr.Zero);
                WaitFor(() => camera.VideoControlViewModel.Initialized);
                Console.WriteLine("Live session {0}, {1}x{2}, PTZ: {3}", camera.VideoControlViewModel.SessionID, camera.VideoControlViewModel.VideoWidth, camera.VideoControlViewModel.VideoHeight, camera.IsPTZEnabled);
                camera.PreRecordTime = 10;
                try
                {
                    // Any exception from setting 150 is caught and printed, so the run goes on to
                    // read back the saved configuration.
                    camera.PostRecordTime = 150;
                }
                catch (Exception e)
                {
                    Console.WriteLine("Post-record time 150: {0}", e.Message);
                }
                // Parsing the view model's own configuration output shows which pre- and
                // post-record values were kept.
                CameraModel saved = CameraModel.Parse(camera.GetDeviceConfig(out refresh));
                Console.WriteLine("Saved pre-record {0} s, post-record {1} s", saved.PreRecordTime.Value, saved.PostRecordTime.Value);
            }

            Console.WriteLine("== Live video, PTZ and presets");
            Console.WriteLine("(the host would show LiveVideoView, whose VideoControlView and VideoPictureBox start the picture and turn mouse and keys into these commands: WPF, not shown under Mono)");
            using (LiveVideoViewModel live = plugin.CreateLiveVideoViewModel(CameraXml(nodes, "Yard")))
            {
                VideoControlViewModel video = live.VideoControlViewModel;
                video.PlayVideo(IntPtr.Zero);
                WaitFor(() => video.Initialized);
                Console.WriteLine("Yard: live session {0}, {1}x{2}, PTZ: {3}", video.SessionID, video.VideoWidth, video.VideoHeight, video.IsPTZEnabled);
                // Pan 10 and tilt -5 are sent as one point. Movement lasts until StopMovingCommand
                // half a second later.
                video.LiveVideoCommands.MoveCommand.Execute(new System.Windows.Point(10, -5));
                Thread.Sleep(500);
                video.LiveVideoCommands.StopMovingCommand.Execute(null);
                // The zoom command is given 250, the same figure the message below reports as
                // milliseconds of zooming in.
                video.LiveVideoCommands.ZoomCommand.Execute(250);
                Thread.Sleep(500);
                Console.WriteLine("Moved (pan 10, tilt -5) for half a second, then zoomed in for 250 ms");
                // Stores the current position as preset 3. The short sleep that follows gives the
                // store time to take effect before it is recalled.
                new ModifyPresetViewModel(video).SetPresetCommand.Execute(3m);
                Thread.Sleep(300);
                // Both results are printed side by side to contrast a stored preset with one that
                // was never set.
                Console.WriteLine("Preset 3 stored; going back to it: {0}; to preset 9, never stored: {1}", video.PtzWrapper.GotoPreset(3), video.PtzWrapper.GotoPreset(9));
            }

            Console.WriteLine("== Replay");
            Console.WriteLine("(the host would show ReplayVideoView with its buttons and time slider: WPF, not shown under Mono)");
            DateTime begin = new DateTime(2026, 12, 1, 8, 30, 0);
            // Opens a thirty-minute replay window on the same lobby camera that was configured
            // above.
            using (ReplayVideoViewModel replay = plugin.CreateReplayVideoViewModel(lobby, begin, begin.AddMinutes(30)))
            {
                VideoControlViewModel video = replay.VideoControlViewModel;
                video.PlayVideo(IntPtr.Zero);
                WaitFor(() => video.Initialized);
                Console.WriteLine("Lobby from {0:t}: session {1} on recorder {2}, slider 0 to {3} s", begin, video.SessionID, video.CameraModel.Server.NetworkVideoRecorderName, replay.SliderTimeMaximum);
                // Waits until the slider reports a positive position, which shows that playback is
                // feeding it.
                WaitFor(() => replay.SliderTimeValue > 0);
                Console.WriteLine("The slider follows playback: {0} s", replay.SliderTimeValue);
                // Forward 2X is pressed twice so the tooltips printed next reflect the state after
                // a repeated press.
                replay.Forward2XCommand.Execute(null);
                replay.Forward2XCommand.Execute(null);
                Console.WriteLine("Forward 2X twice: buttons now say {0} and {1}", replay.F1XToolTip, replay.F2XToolTip);
                replay.Reverse2XCommand.Execute(null);
                Console.WriteLine("Reverse 2X: buttons now say {0} and {1}", replay.R1XToolTip, replay.R2XToolTip);
            }
            DateTime before = new DateTime(2026, 11, 30, 8, 0, 0);
            // A second replay opens a one-hour window that starts earlier. Only its progress
            // message is printed.
            using (ReplayVideoViewModel replay = plugin.CreateReplayVideoViewModel(lobby, before, before.AddHours(1)))
            {
                replay.VideoControlViewModel.PlayVideo(IntPtr.Zero);
                WaitFor(() => replay.VideoControlViewModel.Initialized);
                Console.WriteLine("Lobby from {0:g}: {1}", before, replay.VideoControlViewModel.ProgressMessage);
            }

            Console.WriteLine("== Rule actions");
            Console.WriteLine("(the host would show GotoPresetConfig and DisplayVideoClipConfig to edit them: WPF, not shown under Mono)");
            GotoPresetConfigViewModel editor = plugin.CreateGotoPresetConfigViewModel(null, lobby);
            editor.PresetId = 1;
            // Setting PresetId is followed by a wait on IsConnectionProgress, so IsPtzCamera is
            // read only after that progress ends or ten seconds pass.
            WaitFor(() => !editor.IsConnectionProgress);
            Console.WriteLine("Goto-preset editor: camera has PTZ: {0}; action XML: {1}", editor.IsPtzCamera, editor.ToXml.Root.ToString(SaveOptions.DisableFormatting));
            // The editor's XML is fed back as an action string; its return value is not used here.
            plugin.RunAction(editor.ToXml.ToString(), lobby);
            Console.WriteLine("Ran it: the lobby camera went to preset 1");
            DateTime retrieval = new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc);
            // The action is serialised and then run through RunAction, the same path the editor's
            // XML takes.
            string clipXml = new DisplayVideoClipAction(retrieval, 30, 60).ToXml().ToString();
            Console.WriteLine("Display-clip action: {0}", XElement.Parse(clipXml).ToString(SaveOptions.DisableFormatting));
            // For this action RunAction returns a replay view model, which the using block
            // disposes.
            using (ReplayVideoViewModel clip = plugin.RunAction(clipXml, lobby))
            {
                clip.VideoControlViewModel.PlayVideo(IntPtr.Zero);
                WaitFor(() => clip.VideoControlViewModel.Initialized);
                Console.WriteLine("Ran it: replay of {0:T} to {1:T}, session {2}", clip.VideoControlViewModel.CameraModel.ReplayBeginTime, clip.VideoControlViewModel.CameraModel.ReplayEndTime, clip.VideoControlViewModel.SessionID);
            }

            Console.WriteLine("== Create a video clip (post-record time 2 s)");
            CameraModel dock = CameraModel.Parse(CameraXml(nodes, "Loading Dock"));
            // The post-record time is set to 2 s before the camera is re-serialised. The timing
            // around CreateVideoClip measures how long the call blocks.
            dock.PostRecordTime.Value = 2;
            DateTime started = DateTime.Now;
            plugin.CreateVideoClip(dock.ToXmlDocument());
            Console.WriteLine("Recorded manually on the recorder for {0:F1} s", (DateTime.Now - started).TotalSeconds);

            Console.WriteLine("== Licence dialog");
            using (LicenseActivationMainForm licence = plugin.CreateLicenseDialog())
            {
                Console.WriteLine("Trial: {0}, days left: {1}", licence.IsInTrialMode, licence.TrialPeriod);
                // Activating may open modal dialogs that would block the Shown handler. This timer
                // ticks inside their message loops, printing each dialog's title and control texts
                // and then closing it.
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f != licence).ToArray())
                    {
                        Console.WriteLine("{0} opened: {1}", dialog.Text, string.Join(" ", dialog.Controls.Cast<Control>().Select(c => c.Text)));
                        dialog.Close();
                    }
                };
                // Everything runs from Shown, so the controls exist and ShowDialog's loop is
                // already pumping.
                licence.Shown += (s, e) =>
                {
                    closer.Start();
                    ((RadioButton)licence.Controls.Find("radioButtonManual", true)[0]).Checked = true;
                    ((Button)licence.Controls.Find("btnActivateTrialVersion", true)[0]).PerformClick();
                    // This line runs only after PerformClick returns, that is, after any dialogs
                    // it opened have been closed by the timer.
                    Console.WriteLine("After Activate the licence dialog is still open: {0}", licence.Visible);
                    closer.Stop();
                    // Closing here ends ShowDialog, and the using block then disposes the form.
                    licence.Close();
                };
                licence.ShowDialog();
            }

            Console.WriteLine("== Camera state monitoring (events printed by the plug-in)");
            plugin.StartStateMonitoring(serverXml);
            // WaitFor with a deadline keeps pumping messages for 1.5 s, so monitoring events can
            // be printed. This stays well inside WaitFor's ten-second limit.
            DateTime until = DateTime.Now.AddSeconds(1.5);
            WaitFor(() => DateTime.Now > until);
            plugin.StopStateMonitoring();
            Console.WriteLine("Monitoring stopped");
        }

        static XDocument CameraXml(XDocument nodes, string name)
        {
            // Single throws if no node, or more than one node, has this name.
            XElement node = nodes.Descendants("node").Single(n => (string)n.Element("name") == name);
            // Wraps the camera element in a new document, the form that the create and run calls
            // above take.
            return new XDocument(node.Element("configuration").Element(CameraModel.XML_ROOT));
        }

        static void WaitFor(Func<bool> condition)
        {
            // Gives up after 200 rounds of 50 ms, that is 10 s, and returns silently whether or
            // not the condition ever held. DoEvents lets UI-thread callbacks run meanwhile.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        static string TestConnection(ServerConfigViewModel server)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler is attached before Execute so the change cannot be missed. The flag
            // turning true again is taken as the end of the test.
            server.PropertyChanged += (s, e) => { if (e.PropertyName == "IsTestConnectionEnabled" && server.IsTestConnectionEnabled) { done.Set(); } };
            server.TestConnectionCommand.Execute(null);
            done.WaitOne(10000);
            return server.TestResult;
        }
    }
}
