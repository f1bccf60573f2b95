/*
 * Runs end-to-end tests of live video against the simulated camera system. Each LiveVideoViewModel
 * is built from discovered camera XML and played through the Ui helpers. Its session, port
 * allocation, PTZ commands, mouse and key input, presets and context menu are then checked by
 * querying the fixture's camera ports. PTZ effects happen asynchronously, so assertions poll the
 * camera state with Until instead of reading it once. Ports taken from the shared PortManager are
 * released again so later tests still find free ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using PelcoPlugin.Enums;
using PelcoPlugin.Exceptions;
using PelcoPlugin.Helpers;
using PelcoPlugin.Models;
using PelcoPlugin.UI.ViewModels;
using PelcoPlugin.UI.WinFormControls;
using WpfPoint = System.Windows.Point;

namespace PelcoPlugin.Tests
{
    public class LiveVideoTests
    {
        /// <summary>
        /// These are indexes into the array Ui.PtzState returns; below, only the three speeds and
        /// Zoomed are read.
        /// </summary>
        const int PanRight = 0, TiltUp = 1, Zoomed = 2, PanSpeed = 3, TiltSpeed = 4, ZoomSpeed = 5;

        /// <summary>
        /// Exposes VideoPictureBox's protected input handlers so tests can feed it synthetic mouse
        /// and key events without real input.
        /// </summary>
        class InputBox : VideoPictureBox
        {
            public void Mouse(string what, int x, int y, int delta = 0)
            {
                // Every mouse event uses the left button; what selects the handler, and an
                // unrecognized value does nothing.
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, delta);
                if (what == "move") { OnMouseMove(e); }
                if (what == "down") { OnMouseDown(e); }
                if (what == "up") { OnMouseUp(e); }
                if (what == "wheel") { OnMouseWheel(e); }
            }

            public void Key(string what, Keys key)
            {
                if (what == "down") { OnKeyDown(new KeyEventArgs(key)); } else { OnKeyUp(new KeyEventArgs(key)); }
            }
        }

        /// <summary>
        /// Presses or releases the left Control key at the system level through xdotool, because
        /// building KeyEventArgs alone does not change the global modifier state. WaitForExit makes
        /// the change land before the next synthetic event.
        /// </summary>
        static void Ctrl(string upOrDown)
        {
            Process.Start("xdotool", "key" + upOrDown + " Control_L").WaitForExit();
        }

        static bool Until(Func<bool> condition)
        {
            // Polls at most 200 times with 20 ms sleeps, about four seconds in all. The final
            // evaluation is returned, so a condition that turns true during the last sleep still
            // passes.
            for (int i = 0; i < 200 && !condition(); i++) { Thread.Sleep(20); }
            return condition();
        }

        static LiveVideoViewModel PlayLive(string camera)
        {
            // Builds the view model straight from the camera XML with the shared PortManager
            // singleton and plays it, bypassing PelcoVideo.CreateLiveVideoViewModel.
            LiveVideoViewModel live = new LiveVideoViewModel(CameraModel.Parse(PelcoPluginTests.CameraXml(camera)), PortManager.Instance);
            Ui.Play(live.VideoControlViewModel);
            return live;
        }

        [Test]
        public void LiveVideoStartsASessionWithTheCameraSizeOverlayAndPtz()
        {
            Ui.Run(form =>
            {
                LiveVideoViewModel live = new PelcoVideo(null, null).CreateLiveVideoViewModel(PelcoPluginTests.CameraXml("Yard"));
                VideoControlViewModel video = live.VideoControlViewModel;
                Ui.Play(video);
                Assert.That(new object[] { video.IsVisible, video.VideoWidth, video.VideoHeight, video.IsPTZEnabled }, Is.EqualTo(new object[] { true, 1280, 720, true }));
                // The fixture is asked about the session by its id; fields 2, 3, 4 and 6 of its
                // answer must be the camera's UDN followed by 1, 0 and 1.
                string[] session = CameraSystemFixture.Ask(CameraSystemFixture.YardPort, "SESSION", video.SessionID);
                Assert.That(new[] { session[2], session[3], session[4], session[6] }, Is.EqualTo(new[] { "uuid:cam-yard", "1", "0", "1" }));
                uint port = video.CameraModel.LiveVideoPort;
                // The receive port taken for the camera must lie between 7192 and 7228.
                Assert.That(port, Is.InRange(7192u, 7228u));
                // The id is saved before Dispose; afterwards the fixture answers ERR for it, which
                // shows that disposing ends the session on the camera.
                string sessionId = video.SessionID;
                live.Dispose();
                Assert.That(CameraSystemFixture.Ask(CameraSystemFixture.YardPort, "SESSION", sessionId)[0], Is.EqualTo("ERR"));
            });
        }

        [Test]
        public void LiveVideoFailsToConnectToACameraThatDoesNotAnswerOrWithNoPortLeft()
        {
            Ui.Run(form =>
            {
                CameraModel camera = CameraModel.Parse(PelcoPluginTests.CameraXml("Yard"));
                // With a camera port that does not answer, playing reports Failed To Connect and
                // leaves PTZ disabled.
                camera.CameraPort = "49299";
                using (LiveVideoViewModel live = new LiveVideoViewModel(camera, PortManager.Instance))
                {
                    Ui.Play(live.VideoControlViewModel);
                    Assert.That(live.VideoControlViewModel.ProgressMessage, Is.EqualTo("Failed To Connect"));
                    Assert.That(live.VideoControlViewModel.IsPTZEnabled, Is.False);
                }

                List<uint> taken = new List<uint>();
                // Takes ports until GetPort throws NoAvailablePortsException, which empties the
                // pool so the next play has no port to receive on.
                Assert.Throws<NoAvailablePortsException>(() => { while (true) { taken.Add(PortManager.Instance.GetPort()); } });
                using (LiveVideoViewModel live = new PelcoVideo(null, null).CreateLiveVideoViewModel(PelcoPluginTests.CameraXml("Yard")))
                {
                    Ui.Play(live.VideoControlViewModel);
                    Assert.That(live.VideoControlViewModel.ProgressMessage, Is.EqualTo("Failed To Connect"));
                }
                // Every taken port goes back to the shared singleton so later tests can play; the
                // count of 10 shows there were ten free ports at that point.
                taken.ForEach(PortManager.Instance.ReleasePort);
                Assert.That(taken.Count, Is.EqualTo(10));
            });
        }

        [Test]
        public void CameraCommandsMoveStopAndZoomThePtzCameraAndLeaveAFixedOneAlone()
        {
            Ui.Run(form =>
            {
                using (LiveVideoViewModel live = PlayLive("Yard"))
                {
                    VideoControlViewModel video = live.VideoControlViewModel;
                    var commands = video.LiveVideoCommands;
                    // A move of 4.6 across becomes a pan speed of 5, and a y of -3 below becomes a
                    // tilt speed of -3.
                    commands.MoveCommand.Execute(new WpfPoint(4.6, 0));
                    Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[PanSpeed] == 5), Is.True);
                    commands.StopMovingCommand.Execute(null);
                    Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[PanSpeed] == 0), Is.True);
                    commands.MoveCommand.Execute(new WpfPoint(0, -3));
                    Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[TiltSpeed] == -3), Is.True);
                    commands.StopMovingCommand.Execute(null);
                    Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[TiltSpeed] == 0), Is.True);
                    commands.MoveCommand.Execute(new WpfPoint(2, 2));
                    // A diagonal move sets both speeds with one command, and Skip and Take read
                    // pan and tilt speed together.
                    Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort).Skip(PanSpeed).Take(2).SequenceEqual(new double[] { 2, 2 })), Is.True);
                    commands.StopMovingCommand.Execute(null);

                    double zoom = Ui.PtzState(CameraSystemFixture.YardPort)[Zoomed];
                    commands.ZoomCommand.Execute(5);
                    // Zoom 5 must raise the zoom position and then stop on its own, with the speed
                    // back at 0 and no stop command sent.
                    Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[Zoomed] > zoom), Is.True, "zooms in for the 20 ms minimum");
                    Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[ZoomSpeed] == 0), Is.True);
                    zoom = Ui.PtzState(CameraSystemFixture.YardPort)[Zoomed];
                    // Zoom -300 zooms out and must lower the position by more than 0.2 before the
                    // speed returns to 0.
                    commands.ZoomCommand.Execute(-300);
                    Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[Zoomed] < zoom - 0.2 && Ui.PtzState(CameraSystemFixture.YardPort)[ZoomSpeed] == 0), Is.True);
                    int requests = Ui.Requests(CameraSystemFixture.YardPort);
                    // Zoom 0 sends nothing, so the camera's request count is unchanged after 200
                    // ms.
                    commands.ZoomCommand.Execute(0);
                    Thread.Sleep(200);
                    Assert.That(Ui.Requests(CameraSystemFixture.YardPort), Is.EqualTo(requests));
                }

                using (LiveVideoViewModel live = PlayLive("Loading Dock"))
                {
                    // The fixed camera has PTZ disabled, so moving, stopping and GotoPreset send
                    // no request, and GotoPreset returns false.
                    Assert.That(live.VideoControlViewModel.IsPTZEnabled, Is.False);
                    int requests = Ui.Requests(CameraSystemFixture.DockPort);
                    live.VideoControlViewModel.LiveVideoCommands.MoveCommand.Execute(new WpfPoint(1, 1));
                    live.VideoControlViewModel.LiveVideoCommands.StopMovingCommand.Execute(null);
                    Assert.That(live.VideoControlViewModel.PtzWrapper.GotoPreset(1), Is.False);
                    Thread.Sleep(200);
                    Assert.That(Ui.Requests(CameraSystemFixture.DockPort), Is.EqualTo(requests));
                }
            });
        }

        [Test]
        public void ThePictureBoxTurnsMouseAndKeysIntoCameraCommands()
        {
            Ui.Run(form =>
            {
                using (LiveVideoViewModel live = PlayLive("Yard"))
                {
                    VideoControlViewModel video = live.VideoControlViewModel;
                    // The box is 400 by 300. With Control held, a press near the right edge at
                    // mid-height pans right and one near the top at mid-width tilts up, each at
                    // speed 10000, and releasing the button stops it.
                    InputBox box = new InputBox { Width = 400, Height = 300 };
                    form.Controls.Add(box);
                    box.InitializeCommands(video.LiveVideoCommands);
                    box.InitializeDisplayMode(DisplayMode.LiveVideo, video.IsPTZEnabled);
                    // Control is held for the clicks below, and the finally block releases it even
                    // if an assertion fails, so the real keyboard is never left with Control down.
                    try
                    {
                        Ctrl("down");
                        box.Mouse("move", 380, 150);
                        box.Mouse("down", 380, 150);
                        Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[PanSpeed] == 10000), Is.True, "pan right");
                        box.Mouse("up", 380, 150);
                        Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[PanSpeed] == 0), Is.True);
                        box.Mouse("move", 200, 20);
                        box.Mouse("down", 200, 20);
                        Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[TiltSpeed] == 10000), Is.True, "tilt up");
                        box.Mouse("up", 200, 20);
                        Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[TiltSpeed] == 0), Is.True);
                        Ctrl("up");
                        // The synthetic key-up matches the real release, keeping the box's own key
                        // state in step with the system.
                        box.Key("up", Keys.ControlKey);

                        double zoom = Ui.PtzState(CameraSystemFixture.YardPort)[Zoomed];
                        Ctrl("down");
                        box.Key("down", Keys.ControlKey);
                        // Ctrl+I, with Control held both globally and in the box, zooms in once
                        // and then stops.
                        box.Key("down", Keys.I);
                        Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[Zoomed] > zoom && Ui.PtzState(CameraSystemFixture.YardPort)[ZoomSpeed] == 0), Is.True, "Ctrl+I zooms in");
                    }
                    finally
                    {
                        Ctrl("up");
                    }
                    box.Key("up", Keys.ControlKey);
                    double before = Ui.PtzState(CameraSystemFixture.YardPort)[Zoomed];
                    // A wheel delta of -120, one notch toward the user, zooms out with Control
                    // released.
                    box.Mouse("wheel", 200, 150, -120);
                    Assert.That(Until(() => Ui.PtzState(CameraSystemFixture.YardPort)[Zoomed] < before && Ui.PtzState(CameraSystemFixture.YardPort)[ZoomSpeed] == 0), Is.True, "the wheel zooms out");
                    box.Dispose();
                }
            });
        }

        [Test]
        public void PresetsAreStoredAndRecalledOnTheCameraAndOneNeverStoredFails()
        {
            Ui.Run(form =>
            {
                using (LiveVideoViewModel live = PlayLive("Yard"))
                {
                    VideoControlViewModel video = live.VideoControlViewModel;
                    // Preset 7 is set twice to show a repeated set is accepted. GotoPreset(7) is
                    // polled because the set runs on a background worker and only succeeds once
                    // the camera has stored it.
                    ModifyPresetViewModel modify = new ModifyPresetViewModel(video);
                    modify.SetPresetCommand.Execute(7m);
                    modify.SetPresetCommand.Execute(7m);
                    Assert.That(Until(() => video.PtzWrapper.GotoPreset(7)), Is.True);
                    GotoPresetViewModel gotoPreset = new GotoPresetViewModel(video);
                    gotoPreset.GotoPresetCommand.Execute(7m);
                    gotoPreset.GotoPresetCommand.Execute(7m);
                    // Field 7 of the camera's STATE answer names the preset recalled last.
                    Assert.That(Until(() => CameraSystemFixture.Ask(CameraSystemFixture.YardPort, "STATE")[7] == "PRESET7"), Is.True);
                    // Preset 9 was never set, so recalling it fails and the camera stays on preset
                    // 7.
                    Assert.That(video.PtzWrapper.GotoPreset(9), Is.False);
                    Assert.That(CameraSystemFixture.Ask(CameraSystemFixture.YardPort, "STATE")[7], Is.EqualTo("PRESET7"));

                    LiveVideoContextMenuStrip menu = new LiveVideoContextMenuStrip(video.LiveVideoContextCommands, video.CameraModel);
                    // The context menu has three top items, and the third Replay entry carries the
                    // 300-second offset, in ReplayOffset.Enumerate's order.
                    Assert.That(menu.Items.Cast<ToolStripItem>().Select(i => i.Text), Is.EqualTo(new[] { "Replay", "Go To Preset", "Modify Preset" }));
                    ToolStripItemCollection replay = ((ToolStripMenuItem)menu.Items[0]).DropDownItems;
                    Assert.That(((ReplayOffset)replay[2].Tag).Offset, Is.EqualTo(300));

                    // The live video closes while the preset dialog is open: its OK fails, and the log says so.
                    modify = new ModifyPresetViewModel(video);
                    live.Dispose();
                    string log = Path.Combine(TestContext.CurrentContext.TestDirectory, "PelcoPlugin.log");
                    // Counts the worker's name in the log by splitting on it, which gives
                    // occurrences plus one; flushing NLog first makes pending entries readable.
                    Func<int> failures = () => { NLog.LogManager.Flush(); return File.ReadAllText(log).Split(new[] { "ModifyPresetWorker_DoWork" }, StringSplitOptions.None).Length; };
                    int before = failures();
                    modify.SetPresetCommand.Execute(8m);
                    // PumpUntil keeps the UI loop running for up to 3000 ms while it waits for a
                    // new failure entry.
                    Assert.That(Ui.PumpUntil(() => failures() > before, 3000), Is.True);
                }
            });
        }
    }
}
