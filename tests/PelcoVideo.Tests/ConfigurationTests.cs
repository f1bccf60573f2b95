using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using NUnit.Framework;
using PelcoPlugin.Exceptions;
using PelcoPlugin.Helpers;
using PelcoPlugin.Models;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Runs the command and blocks until IsTestConnectionEnabled turns true again, then gives
        /// the text the editor reported.
        /// </summary>
        static string TestConnection(ServerConfigViewModel server)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            bool sawBusy = false;
            server.PropertyChanged += (s, e) =>
            {
                // Set only when progress turns on, so this is true only if the command was
                // disabled while it was busy.
                if (e.PropertyName == "IsTestConnectionProgress" && server.IsTestConnectionProgress) { sawBusy = !server.IsTestConnectionEnabled; }
                if (e.PropertyName == "IsTestConnectionEnabled" && server.IsTestConnectionEnabled) { done.Set(); }
            };
            server.TestConnectionCommand.Execute(null);
            // Waits up to 10 seconds; a timeout means the command was never enabled again.
            Assert.That(done.WaitOne(10000), Is.True);
            // The run must have been busy and disabled at some point, and must no longer be in
            // progress at the end.
            Assert.That(sawBusy && !server.IsTestConnectionProgress, Is.True);
            return server.TestResult;
        }

        [Test]
        public void ServerConfigurationTestsTheLoginAndGivesTheServerXml()
        {
            PelcoVideo plugin = new PelcoVideo(null, null);
            ServerConfigViewModel server = plugin.CreateServerConfigViewModel(PelcoPluginTests.ServerXml());
            Assert.That(TestConnection(server), Is.EqualTo("Connected Successfully"));
            bool refresh;
            Assert.That(server.GetDeviceConfig(out refresh).Root.Element("host").Attribute("url").Value, Is.EqualTo("127.0.0.1"));
            // After a successful login the refresh flag stays false; after the failed login below
            // it becomes true.
            Assert.That(refresh, Is.False);
            server.Password = "wrong";
            Assert.That(TestConnection(server), Is.EqualTo("Failed To Connect"));
            // The XML returned after the failure still carries the wrong password as it was
            // entered.
            Assert.That(server.GetDeviceConfig(out refresh).Root.Element("password").Value, Is.EqualTo("wrong"));
            Assert.That(refresh, Is.True);

            ServerConfigViewModel added = plugin.CreateServerConfigViewModel(null);
            added.HostOrIP = "127.0.0.1";
            added.UserName = "operator";
            added.Password = "op-secret";
            // A new editor's port defaults to the manager port the fixture serves on.
            Assert.That(added.Port, Is.EqualTo("60001"));
            Assert.That(TestConnection(added), Is.EqualTo("Connected Successfully"));
            Assert.That(added.GetDeviceConfig(out refresh), Is.Not.Null);
            Assert.That(refresh, Is.False);

            // A port of "abc" in the XML is not kept; the editor falls back to the same default
            // port.
            ServerConfigViewModel unreadable = plugin.CreateServerConfigViewModel(XDocument.Parse("<server><port>abc</port></server>"));
            unreadable.HostOrIP = "127.0.0.1";
            unreadable.UserName = "admin";
            unreadable.Password = "admin";
            Assert.That(unreadable.Port, Is.EqualTo("60001"));
            Assert.That(TestConnection(unreadable), Is.EqualTo("Connected Successfully"));
        }

        [Test]
        public void ServerErrorTextsAreHeldBackUntilValidateAsksForThem()
        {
            ServerConfigViewModel server = new ServerConfigViewModel(null);
            server.Port = "abc";
            // A bad port has already been set, yet every field gives null until Validate has been
            // called.
            foreach (string name in new[] { "HostOrIP", "Port", "UserName", "Password" }) { Assert.That(server[name], Is.Null); }
            string message;
            Assert.That(server.Validate(out message), Is.False);
            // Several fields are invalid, and Validate reports the host's text as its message.
            Assert.That(message, Is.EqualTo("A host is required"));
            Assert.That(server["Port"], Is.EqualTo("Port value must be numeric"));
            Assert.That(server["UserName"], Is.EqualTo("Username cannot be null or empty string"));
            Assert.That(server["Password"], Is.EqualTo("Password cannot be null or empty string"));
            server.Port = "70000";
            Assert.That(server["Port"], Is.EqualTo("Port value must be between 0 and 65535"));
            server.Port = " ";
            // Both 70000 and a blank are given the range text, not the numeric text, once
            // validation has been asked for.
            Assert.That(server["Port"], Is.EqualTo("Port value must be between 0 and 65535"));
            string shown = null;
            server.PropertyChanged += (s, e) => { if (e.PropertyName == "Error") { shown = server.Error; } };
            server.HostOrIP = "127.0.0.1";
            Assert.That(server["HostOrIP"], Is.Null);
            // Fixing the host raises Error with the port text, which is the one still wrong.
            Assert.That(shown, Is.EqualTo("Port value must be between 0 and 65535"));
            bool refresh;
            Assert.That(server.GetDeviceConfig(out refresh), Is.Null);

            // With invalid input the command stays enabled and gives no result, so no connection
            // is attempted.
            server.TestConnectionCommand.Execute(null);
            Assert.That(server.IsTestConnectionEnabled, Is.True);
            Assert.That(server.TestResult, Is.Null);
        }

        [Test]
        public void CameraConfigurationShowsTheCameraAndKeepsRecordTimesInRange()
        {
            // The licence file does not exist, and the camera model is expected to be in trial
            // mode.
            using (CameraConfigViewModel camera = new PelcoVideo("no-such.lic", "pw").CreateCameraConfigViewModel(PelcoPluginTests.CameraXml("Lobby Camera")))
            {
                Assert.That(new object[] { camera.CameraName, camera.CameraUniqueId, camera.CameraIndex }, Is.EqualTo(new object[] { "Lobby Camera", "uuid:cam-lobby", 0 }));
                Assert.That(camera.VideoControlViewModel.CameraModel.IsInTrialMode, Is.True);
                ManualResetEvent ptz = new ManualResetEvent(false);
                camera.PropertyChanged += (s, e) => { if (e.PropertyName == "IsPTZEnabled") { ptz.Set(); } };
                camera.VideoControlViewModel.PlayVideo(IntPtr.Zero);
                // PlayVideo is given a zero handle; the PTZ flag is awaited for up to 10 seconds
                // through PropertyChanged.
                Assert.That(ptz.WaitOne(10000) && camera.IsPTZEnabled, Is.True);

                camera.PreRecordTime = 0;
                camera.PostRecordTime = 100;
                Assert.Throws<RecordTimeOutOfRangeException>(() => camera.PreRecordTime = 101);
                // 0 and 100 are accepted while 101 and -1 throw, so each record time is kept
                // within 0 to 100 inclusive, and the saved values below show that the rejected
                // assignments changed nothing.
                Assert.Throws<RecordTimeOutOfRangeException>(() => camera.PostRecordTime = -1);
                bool refresh;
                CameraModel saved = CameraModel.Parse(camera.GetDeviceConfig(out refresh));
                Assert.That(new[] { saved.PreRecordTime.Value, saved.PostRecordTime.Value }, Is.EqualTo(new[] { 0, 100 }));
                Assert.That(saved.CameraUID, Is.EqualTo("uuid:cam-lobby"));
            }

            XElement unreadable = new XElement(CameraModel.XML_ROOT, new XElement(CameraModel.XML_UNIQUEID, "first"));
            string error;
            Assert.That(CameraModel.Validate(unreadable, out error), Is.False);
            Assert.That(error, Is.Not.Empty);
            // The element holds only a unique id, so it fails validation; the editor still opens
            // and shows "Not Yet" as the camera name.
            using (CameraConfigViewModel camera = new CameraConfigViewModel(new XDocument(unreadable), true, PortManager.Instance))
            {
                Assert.That(camera.CameraName, Is.EqualTo("Not Yet"));
            }
            // A null document must build and dispose without an exception.
            new CameraConfigViewModel(null, true, PortManager.Instance).Dispose();
        }

        [Test]
        public void StateMonitoringPrintsEachPolledEventUntilStopped()
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Synchronized, because monitoring writes while this thread reads the buffer.
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                PelcoVideo plugin = new PelcoVideo(null, null);
                plugin.StartStateMonitoring(PelcoPluginTests.ServerXml());
                // Polls up to 100 times at 50 ms, about 5 seconds, until the recorder's event text
                // has been printed.
                for (int i = 0; i < 100 && !output.ToString().Contains("disk 1 healthy"); i++) { Thread.Sleep(50); }
                plugin.StopStateMonitoring();
            }
            finally
            {
                // Restored in finally so that a failure cannot leave later tests writing into the
                // buffer.
                Console.SetOut(console);
            }
            string text = output.ToString();
            StringAssert.Contains("Notify EVENT 1:\n\tUDN: uuid:cam-lobby\n", text);
            // Each alarm line is tab-indented under its camera, and the alarm details under it
            // carry one more tab.
            StringAssert.Contains("\tAssociated Camera UDN: uuid:cam-lobby\n\tAlarm ID: 1\n\t\tSeverity: 3\n\t\tChanged: Yes\n\t\tState: On\n\tAlarm ID: 2\n", text);
            StringAssert.Contains("\tType: 2\n\tFriendly Name: Loading Dock\n\tAlarm ID: 1\n\t\tChanged: Yes\n\t\tState: Off\n", text);
            StringAssert.Contains("\tType: 4\n\tFriendly Name: Yard\n\tAlarm State: On\n", text);
            StringAssert.Contains("\tAlarm State: On\n\tSeverity: 5\nEVENT Details:\nobject left behind\n", text);
            StringAssert.Contains("\tType: 16\n\tFriendly Name: Recorder One\nEVENT Details:\ndisk 1 healthy\n", text);
        }
    }
}
