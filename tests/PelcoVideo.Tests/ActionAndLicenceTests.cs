using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using NUnit.Framework;
using PelcoPlugin.Actions;
using PelcoPlugin.Licensing;
using PelcoPlugin.Models;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.Tests
{
    public class ActionAndLicenceTests
    {
        [Test]
        public void ActionsGoToXmlAndBackAndOnlyKnownCompleteOnesAreMade()
        {
            DateTime retrieval = new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc);
            // The clip action is written to XML and parsed back through the factory, so the cast
            // also checks that the factory builds the clip type from the action's XML.
            DisplayVideoClipAction clip = (DisplayVideoClipAction)VideoActionBase.CreateFromXML(new DisplayVideoClipAction(retrieval, 10, 20).ToXml().ToString());
            Assert.That(new object[] { clip.RetrievalTime, clip.PreEvent, clip.PostEvent }, Is.EqualTo(new object[] { retrieval, 10, 20 }));
            GotoPresetAction preset = (GotoPresetAction)VideoActionBase.CreateFromXML(GotoPresetAction.GeneratePresetActionXml(4));
            Assert.That(preset.PresetId, Is.EqualTo(4));
            // These four elements either lack the fields their type needs or carry the type number
            // 99, and the factory is expected to give null for each of them rather than a partly
            // filled action.
            Assert.That(VideoActionBase.CreateFromXML("<action><actiontype>3</actiontype></action>"), Is.Null);
            Assert.That(VideoActionBase.CreateFromXML("<action><actiontype>99</actiontype><presetid>1</presetid></action>"), Is.Null);
            Assert.That(VideoActionBase.CreateFromXML("<action><actiontype>4</actiontype></action>"), Is.Null);
            Assert.That(VideoActionBase.CreateFromXML("<action><actiontype>2</actiontype></action>"), Is.Null);
        }

        [Test]
        public void TheGotoPresetEditorFindsWhetherTheCameraHasPtzAndKeepsThePreset()
        {
            PelcoVideo plugin = new PelcoVideo(null, null);
            foreach (string camera in new[] { "Yard", "Loading Dock" })
            {
                GotoPresetConfigViewModel editor = plugin.CreateGotoPresetConfigViewModel(GotoPresetAction.GeneratePresetActionXml(6).ToString(), PelcoPluginTests.CameraXml(camera));
                // Polls up to 500 times at 20 ms each, about 10 seconds, until the editor's
                // connection attempt ends, before its flags are read.
                for (int i = 0; i < 500 && editor.IsConnectionProgress; i++) { Thread.Sleep(20); }
                // Yard is expected to report PTZ and Loading Dock not, and the two PTZ flags must
                // always be opposite once connecting has ended.
                Assert.That(new[] { editor.IsConnectionProgress, editor.IsPtzCamera, editor.IsNotPtzCamera }, Is.EqualTo(new[] { false, camera == "Yard", camera != "Yard" }));
                Assert.That(editor.PresetId, Is.EqualTo(6m));
            }
            GotoPresetConfigViewModel added = plugin.CreateGotoPresetConfigViewModel(null, PelcoPluginTests.CameraXml("Yard"));
            added.PresetId = 12.7m;
            // A preset of 12.7 is written as "12", so the fraction is dropped rather than rounded
            // up to 13.
            Assert.That(added.ToXml.Root.Element("presetid").Value, Is.EqualTo("12"));
        }

        [Test]
        public void RunningActionsMovesToThePresetAndReplaysTheClipAroundTheRetrievalTime()
        {
            PelcoVideo plugin = new PelcoVideo(null, null);
            Assert.That(plugin.RunAction(GotoPresetAction.GeneratePresetActionXml(1).ToString(), PelcoPluginTests.CameraXml("Lobby Camera")), Is.Null);
            // Skip(1) drops the status field of the STATE reply, and the last field must show
            // preset 1 after the action has run.
            Assert.That(CameraSystemFixture.Ask(CameraSystemFixture.LobbyPort, "STATE").Skip(1).ToArray(), Is.EqualTo(new[] { "10", "5", "2", "0", "0", "0", "PRESET1" }));

            Ui.Run(form =>
            {
                DateTime retrieval = new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc);
                string action = new DisplayVideoClipAction(retrieval, 30, 60).ToXml().ToString();
                using (ReplayVideoViewModel clip = plugin.RunAction(action, PelcoPluginTests.CameraXml("Lobby Camera")))
                {
                    Ui.Play(clip.VideoControlViewModel);
                    CameraModel camera = clip.VideoControlViewModel.CameraModel;
                    // With 30 seconds before and 60 after the retrieval time, the replay starts 30
                    // seconds earlier and ends one minute later, and the slider spans 30 + 60 = 90
                    // seconds.
                    Assert.That(new[] { camera.ReplayBeginTime, camera.ReplayEndTime }, Is.EqualTo(new[] { new DateTime(2026, 12, 1, 8, 59, 30), new DateTime(2026, 12, 1, 9, 1, 0) }));
                    Assert.That(clip.SliderTimeMaximum, Is.EqualTo(90));
                }
            });
        }

        [Test]
        public void CreatingAClipRecordsThePostRecordTimeOnTheRecorder()
        {
            CameraModel camera = CameraModel.Parse(PelcoPluginTests.CameraXml("Loading Dock"));
            camera.PostRecordTime.Value = 1;
            // Counting the recordings first keeps the check valid whatever earlier tests left on
            // the shared recorder.
            int before = CameraSystemFixture.Ask(CameraSystemFixture.RecorderPort, "RECORDINGS", "uuid:cam-dock").Length;
            new PelcoVideo(null, null).CreateVideoClip(camera.ToXmlDocument());
            string[] recordings = CameraSystemFixture.Ask(CameraSystemFixture.RecorderPort, "RECORDINGS", "uuid:cam-dock");
            Assert.That(recordings.Length, Is.EqualTo(before + 1));
            string[] range = recordings.Last().Split('/');
            // Each entry is "start/end"; with a post-record time of 1 second, the span is allowed
            // to be 1 to 2 seconds for timing slack.
            Assert.That((DateTime.Parse(range[1]) - DateTime.Parse(range[0])).TotalSeconds, Is.InRange(1, 2));
        }

        /// <summary>
        /// Clicks the button and gives the title and trigger code of each dialog it opened, closing
        /// each dialog as a user would.
        /// </summary>
        static List<string> Click(Form main, string button)
        {
            List<string> opened = new List<string>();
            // A WinForms timer ticks on the UI thread, so it still fires inside the modal loop
            // that PerformClick enters, and closing the dialog lets PerformClick return.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                // Takes a snapshot with ToArray first, because closing a form changes
                // Application.OpenForms while the loop runs.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    ManualActivation activation = dialog as ManualActivation;
                    opened.Add(dialog.GetType().Name + " " + (activation != null ? activation.TriggerCode.ToString() : dialog.Text));
                    dialog.Close();
                }
            };
            closer.Start();
            ((Button)main.Controls.Find(button, true)[0]).PerformClick();
            // Pumps messages for 300 ms with a condition that never holds, so a dialog that opens
            // late is still caught and closed before the timer stops.
            Ui.PumpUntil(() => false, 300);
            closer.Stop();
            return opened;
        }

        [Test]
        public void TheLicenceDialogShowsTheTrialAndEveryActivationIsRefused()
        {
            string licence = Path.GetTempFileName();
            // Sets the licence file's write time ten days back before the dialog reads it; the
            // checks below expect a trial period of 20.
            File.SetLastWriteTime(licence, DateTime.Now.AddDays(-10));
            Ui.Run(form =>
            {
                using (LicenseActivationMainForm main = new PelcoVideo(licence, "secret").CreateLicenseDialog())
                {
                    main.Show();
                    Assert.That(new object[] { main.IsInTrialMode, main.TrialPeriod }, Is.EqualTo(new object[] { true, 20 }));
                    Assert.That(main.Controls.Find("labelTrialPeriod", true)[0].Text, Is.EqualTo("20"));
                    Assert.That(main.Controls.Find("btnUpgradeNumberOfAvailableLicenses", true)[0].Visible, Is.False);

                    // Mono checks the first radio button when it takes the focus on Show; neither is chosen here.
                    ((RadioButton)main.Controls.Find("radioButtonOnline", true)[0]).Checked = false;
                    // With neither radio button checked, the activate button must open no dialog
                    // at all.
                    Assert.That(Click(main, "btnActivateTrialVersion"), Is.Empty);
                    ((RadioButton)main.Controls.Find("radioButtonManual", true)[0]).Checked = true;
                    Assert.That(Click(main, "btnActivateTrialVersion"), Is.EqualTo(new[] { "ManualActivation ActivateFromDemo" }));
                    Assert.That(Click(main, "btnExtendTrialPeriod"), Is.EqualTo(new[] { "ManualActivation ExtendTrialPeriod" }));
                    ((RadioButton)main.Controls.Find("radioButtonOnline", true)[0]).Checked = true;
                    Assert.That(Click(main, "btnActivateTrialVersion"), Is.EqualTo(new[] { "OnlineActivation ActivateFromDemo" }));
                    // Online extension of the trial shows only a message box, while online
                    // activation opens the OnlineActivation dialog.
                    Assert.That(Click(main, "btnExtendTrialPeriod"), Is.EqualTo(new[] { "MessageBoxForm Extend Trial Period" }));
                    // The main form must still be shown with no dialog result, so no button closed
                    // it.
                    Assert.That(main.Visible && main.DialogResult == DialogResult.None, Is.True);
                }
            });
            File.Delete(licence);
        }
    }
}
