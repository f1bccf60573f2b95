/*
 * Tests plugin-level behaviour against the fixture's camera system: discovery through PelcoVideo
 * and PrineRoWrapper, a generated large system, logging to PelcoPlugin.log, and replay offsets and
 * resources. The live video tests also use CameraXml. Each call runs a full discovery and returns
 * the named camera's configuration element as a document of its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CameraSystem;
using NUnit.Framework;
using PelcoPlugin.Models;
using PelcoPlugin.Properties;

namespace PelcoPlugin.Tests
{
    public class PelcoPluginTests
    {
        public static XDocument ServerXml(string password = "admin")
        {
            // Server settings point at the fixture's manager port; only the password varies, so a
            // refused login can be tested.
            return new ServerModel { HostOrIP = CameraSystemFixture.Host, Port = CameraSystemFixture.ManagerPort.ToString(), UserName = "admin", Password = password }.ToXmlDocument();
        }

        /// <summary>
        /// The camera XML of a discovered camera, as the host keeps it.
        /// </summary>
        public static XDocument CameraXml(string name)
        {
            XDocument nodes = new PelcoVideo(null, null).DiscoverDescendents(ServerXml());
            // Single throws if the name is missing or appears twice, so camera names in the
            // fixture must be unique.
            XElement node = nodes.Descendants("node").Single(n => (string)n.Element("name") == name);
            return new XDocument(node.Element("configuration").Element(CameraModel.XML_ROOT));
        }

        [Test]
        public void DiscoveryThroughPelcoVideoListsEveryCameraWithItsAddressAndChannel()
        {
            XDocument nodes = new PelcoVideo(null, null).DiscoverDescendents(ServerXml());
            // Discovery nests the cameras under the children element of the first node below the
            // root.
            XElement[] cameras = nodes.Root.Element("node").Element("children").Elements("node").ToArray();
            Assert.That(cameras.Select(c => (string)c.Element("name")), Is.EquivalentTo(new[] { "Lobby Camera", "Loading Dock", "Yard" }));
            CameraModel yard = CameraModel.Parse(cameras.Single(c => (string)c.Element("name") == "Yard").Element("configuration").Element(CameraModel.XML_ROOT));
            Assert.That(new[] { yard.CameraIpAddress, yard.CameraPort, yard.CameraChannel, yard.CameraUID }, Is.EqualTo(new[] { "127.0.0.1", "49203", "3", "uuid:cam-yard" }));
            Assert.That(yard.Server.Port, Is.EqualTo("60001"));
        }

        [Test]
        public void DiscoveryWithAWrongPasswordGivesNoCameras()
        {
            XDocument nodes = new PrineRoWrapper().DiscoverDescendents(ServerModel.Parse(ServerXml("wrong").Root));
            // A refused login gives the server node with no children element rather than an
            // exception.
            Assert.That(nodes.Root.Element("node").Element("children"), Is.Null);
        }

        [Test]
        public void DiscoveryListsEveryCameraOfALargeSystem()
        {
            string file = Path.GetTempFileName();
            // Writes a system of 120 cameras that share one port and have no PTZ, with a manager
            // on ports distinct from the shared fixture's.
            new XDocument(new XElement("system",
                new XElement("manager", new XAttribute("udn", "uuid:sm-2"), new XAttribute("name", "Large"), new XAttribute("port", 60011), new XAttribute("discoveryPort", 60012)),
                new XElement("eventSource", new XAttribute("port", 9717)),
                new XElement("user", new XAttribute("name", "admin"), new XAttribute("password", "admin")),
                Enumerable.Range(1, 120).Select(i => new XElement("camera", new XAttribute("udn", "uuid:cam-" + i), new XAttribute("name", "Camera " + i), new XAttribute("port", 49301),
                    new XAttribute("serviceId", "svc-VideoOutput-" + i), new XAttribute("width", 640), new XAttribute("height", 480), new XAttribute("ptz", false))))).Save(file);
            CameraSystemServer large = new CameraSystemServer(file);
            large.Start();
            try
            {
                ServerModel server = new ServerModel { HostOrIP = CameraSystemFixture.Host, Port = "60011", UserName = "admin", Password = "admin" };
                Assert.That(new PrineRoWrapper().DiscoverDescendents(server).Descendants("camera").Count(), Is.EqualTo(120));
            }
            finally
            {
                // The extra server is stopped and its file deleted even when the assertion fails.
                large.Stop();
                File.Delete(file);
            }
        }

        [Test]
        public void TheLogWritesInfoWithArgumentsErrorsWithTheirExceptionAndTypedMessages()
        {
            // A fresh marker ties each expected line to this run, because the live video tests
            // read the same log file.
            string marker = Guid.NewGuid().ToString("N");
            PelcoVideo.Log.Info("info {0} {1}", marker, 7);
            PelcoVideo.WriteToLog(new InvalidOperationException("boom " + marker));
            PelcoVideo.WriteToLog("debug " + marker, PelcoPlugin.Enums.LogTypes.Debug);
            NLog.LogManager.Flush();
            string log = System.IO.File.ReadAllText(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "PelcoPlugin.log"));
            StringAssert.Contains("INFO info " + marker + " 7", log);
            // An exception is logged at ERROR as its message followed by the exception's type and
            // message.
            StringAssert.Contains("ERROR boom " + marker + " System.InvalidOperationException: boom " + marker, log);
            StringAssert.Contains("DEBUG debug " + marker, log);
        }

        [Test]
        public void ReplayOffsetsComeFromTheResourceForTheCamera()
        {
            CameraModel camera = new CameraModel();
            var offsets = ReplayOffset.Enumerate(camera);
            // A default CameraModel gets five offsets in seconds, and each keeps a reference to
            // that same camera instance.
            Assert.That(offsets.Select(o => o.Offset), Is.EqualTo(new[] { 30, 60, 300, 900, 3600 }));
            Assert.That(offsets[1].Label, Is.EqualTo("1 minute ago"));
            Assert.That(offsets.All(o => o.Camera == camera), Is.True);
            // The resources load: the Pause image is 48 pixels wide and arrowUp is not empty.
            Assert.That(Resources.Pause.Width, Is.EqualTo(48));
            Assert.That(Resources.arrowUp.Length, Is.GreaterThan(0));
        }
    }
}
