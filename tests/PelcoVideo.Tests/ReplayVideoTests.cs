/*
 * Checks the replay view model against the camera system fixture. Each test builds a replay view
 * model and starts it through the Ui helpers on the shared message-loop thread. It then issues
 * speed, pause and drag commands and reads the recorder's session record back over the fixture's
 * recorder port. The tests assert on that record's fields and on the view model's tooltips, slider
 * range and messages.
 */
using System;
using NUnit.Framework;
using PelcoPlugin.Helpers;
using PelcoPlugin.Models;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.Tests
{
    public class ReplayVideoTests
    {
        /// <summary>
        /// Asks the recorder fixture for the record of this view model's session; the tests read
        /// field 2 as the camera id, field 3 as the speed, field 4 as the pause flag and field 5 as
        /// the seek position.
        /// </summary>
        static string[] Session(ReplayVideoViewModel replay)
        {
            return CameraSystemFixture.Ask(CameraSystemFixture.RecorderPort, "SESSION", replay.VideoControlViewModel.SessionID);
        }

        static string[] ToolTips(ReplayVideoViewModel replay)
        {
            // Ordered from the leftmost button to the rightmost, so assertions compare whole
            // arrays by position.
            return new[] { replay.R2XToolTip, replay.R1XToolTip, replay.PauseToolTip, replay.F1XToolTip, replay.F2XToolTip };
        }

        [Test]
        public void ReplayPlaysTheRecordedRangeWithSpeedStepsAndAFollowingSlider()
        {
            Ui.Run(form =>
            {
                // The requested window is 07:00 to 09:00, yet the assertions below expect replay
                // to begin at 08:00 and a slider range of 0 to 3600 seconds.
                DateTime begin = new DateTime(2026, 12, 1, 7, 0, 0), end = new DateTime(2026, 12, 1, 9, 0, 0);
                using (ReplayVideoViewModel replay = new PelcoVideo(null, null).CreateReplayVideoViewModel(PelcoPluginTests.CameraXml("Lobby Camera"), begin, end))
                {
                    Assert.That(ToolTips(replay), Is.EqualTo(new[] { "Reverse 2X", "Reverse 1X", "Pause", "Forward 1X", "Forward 2X" }));
                    // Play blocks until the view model is initialized, so the session queried
                    // below already exists.
                    Ui.Play(replay.VideoControlViewModel);
                    ServerModel server = replay.VideoControlViewModel.CameraModel.Server;
                    Assert.That(new[] { server.NetworkVideoRecorderIp, server.NetworkVideoRecorderPort, server.NetworkVideoRecorderId, server.NetworkVideoRecorderName },
                        Is.EqualTo(new[] { "127.0.0.1", "49210", "uuid:nvr-1", "Recorder One" }));
                    Assert.That(replay.VideoControlViewModel.CameraModel.ReplayBeginTime, Is.EqualTo(new DateTime(2026, 12, 1, 8, 0, 0)));
                    Assert.That(new object[] { Session(replay)[2], Session(replay)[3], replay.SliderTimeMinimum, replay.SliderTimeMaximum }, Is.EqualTo(new object[] { "uuid:cam-lobby", "1", 0.0, 3600.0 }));
                    // Pumps messages so that WinForms timers tick and move the slider, giving up
                    // after 3 seconds.
                    Assert.That(Ui.PumpUntil(() => replay.SliderTimeValue > 0, 3000), Is.True, "the slider follows playback");

                    // Each press doubles the forward speed: 1 becomes 2, then 4, and the forward
                    // tooltips move on to the next steps, 4X and 8X.
                    replay.Forward2XCommand.Execute(null);
                    replay.Forward2XCommand.Execute(null);
                    Assert.That(Session(replay)[3], Is.EqualTo("4"));
                    Assert.That(ToolTips(replay), Is.EqualTo(new[] { "Reverse 2X", "Reverse 1X", "Pause", "Forward 4X", "Forward 8X" }));
                    // From 4X forward, Reverse 2X sets -2, moves the reverse tooltips on, and
                    // resets the forward ones.
                    replay.Reverse2XCommand.Execute(null);
                    Assert.That(Session(replay)[3], Is.EqualTo("-2"));
                    Assert.That(ToolTips(replay), Is.EqualTo(new[] { "Reverse 4X", "Reverse 2X", "Pause", "Forward 1X", "Forward 2X" }));
                    replay.Reverse1XCommand.Execute(null);
                    Assert.That(Session(replay)[3], Is.EqualTo("-1"));
                    replay.PauseCommand.Execute(null);
                    Assert.That(Session(replay)[4], Is.EqualTo("1"));
                    // Forward 1X then Forward 2X leaves speed 2 and clears the pause flag.
                    replay.Forward1XCommand.Execute(null);
                    replay.Forward2XCommand.Execute(null);
                    Assert.That(new[] { Session(replay)[3], Session(replay)[4] }, Is.EqualTo(new[] { "2", "0" }));

                    // Starting a drag pauses; completing it seeks to the slider's 1200 seconds and
                    // resumes at the speed from before the drag, 2.
                    replay.TimerDragStartedCommand.Execute(null);
                    Assert.That(Session(replay)[4], Is.EqualTo("1"));
                    replay.SliderTimeValue = 1200;
                    replay.TimerDragCompletedCommand.Execute(null);
                    Assert.That(new[] { Session(replay)[3], Session(replay)[4], Session(replay)[5] }, Is.EqualTo(new[] { "2", "0", "1200" }));
                }
            });
        }

        [Test]
        public void ReplayFromAnOffsetStartsAndATimeWithNoRecordingFindsNoVideo()
        {
            Ui.Run(form =>
            {
                CameraModel yard = CameraModel.Parse(PelcoPluginTests.CameraXml("Yard"));
                // Uses the second offset that ReplayOffset.Enumerate produces for this camera.
                using (ReplayVideoViewModel replay = new ReplayVideoViewModel(ReplayOffset.Enumerate(yard)[1], PortManager.Instance))
                {
                    Ui.Play(replay.VideoControlViewModel);
                    Assert.That(Session(replay)[2], Is.EqualTo("uuid:cam-yard"));
                    Assert.That(replay.SliderTimeMaximum, Is.InRange(59.0, 60.0));
                }
                // A window on the day before, for which no recording is found; Play still returns,
                // and the view model reports the failure and hides.
                DateTime before = new DateTime(2026, 11, 30, 8, 0, 0);
                using (ReplayVideoViewModel replay = new PelcoVideo(null, null).CreateReplayVideoViewModel(PelcoPluginTests.CameraXml("Lobby Camera"), before, before.AddHours(1)))
                {
                    Ui.Play(replay.VideoControlViewModel);
                    Assert.That(replay.VideoControlViewModel.ProgressMessage, Is.EqualTo("No replay video found to play"));
                    Assert.That(replay.VideoControlViewModel.IsVisible, Is.False);
                }
            });
        }
    }
}
