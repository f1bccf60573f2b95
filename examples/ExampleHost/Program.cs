/*
 * Example host: does what the video-management host does with the plug-in, against the stand-in
 * camera system (which must be running): creates PelcoVideo and calls it. WPF can't run under
 * Mono, so where a request gives a view model whose WPF view the host would show, it stops before
 * the view and says so.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using PelcoPlugin;
using PelcoPlugin.Models;
using PelcoPlugin.UI.ViewModels;

namespace ExampleHost
{
    static class Program
    {
        static void Main(string[] args)
        {
            string user = args.Length > 1 ? args[0] : "admin";
            string password = args.Length > 1 ? args[1] : "admin";
            PelcoVideo plugin = new PelcoVideo("PelcoPlugin.lic", "licence-password");

            Console.WriteLine("== Server configuration");
            ServerConfigViewModel server = plugin.CreateServerConfigViewModel(null);
            server.HostOrIP = "127.0.0.1";
            server.Port = "60001";
            server.UserName = user;
            server.Password = password;
            Console.WriteLine("Test Connection as {0}: {1}", user, TestConnection(server));
            bool refresh;
            XDocument serverXml = server.GetDeviceConfig(out refresh);
            Console.WriteLine("Server XML: {0}", serverXml.Root);
            Console.WriteLine("(the host would now show ServerConfigView: WPF, not shown under Mono)");

            Console.WriteLine("== Discovery");
            XDocument nodes = plugin.DiscoverDescendents(serverXml);
            foreach (XElement node in nodes.Descendants("node").Where(n => n.Element("configuration") != null))
            {
                CameraModel camera = CameraModel.Parse(node.Element("configuration").Element(CameraModel.XML_ROOT));
                Console.WriteLine("Camera {0}: {1}:{2} channel {3} ({4})", camera.Name, camera.CameraIpAddress, camera.CameraPort, camera.CameraChannel, camera.CameraUID);
            }
            XDocument lobby = CameraXml(nodes, "Lobby Camera");

            Console.WriteLine("== Camera configuration");
            using (CameraConfigViewModel camera = plugin.CreateCameraConfigViewModel(lobby))
            {
                Console.WriteLine("{0} (unique id {1}, index {2}), trial: {3}", camera.CameraName, camera.CameraUniqueId, camera.CameraIndex, camera.VideoControlViewModel.CameraModel.IsInTrialMode);
                Console.WriteLine("(the host would now show CameraConfigView, whose VideoControlView starts the live picture: WPF, not shown under Mono; the example starts it)");
                camera.VideoControlViewModel.PlayVideo(IntPtr.Zero);
                WaitFor(() => camera.VideoControlViewModel.Initialized);
                Console.WriteLine("Live session {0}, {1}x{2}, PTZ: {3}", camera.VideoControlViewModel.SessionID, camera.VideoControlViewModel.VideoWidth, camera.VideoControlViewModel.VideoHeight, camera.IsPTZEnabled);
                camera.PreRecordTime = 10;
                try
                {
                    camera.PostRecordTime = 150;
                }
                catch (Exception e)
                {
                    Console.WriteLine("Post-record time 150: {0}", e.Message);
                }
                CameraModel saved = CameraModel.Parse(camera.GetDeviceConfig(out refresh));
                Console.WriteLine("Saved pre-record {0} s, post-record {1} s", saved.PreRecordTime.Value, saved.PostRecordTime.Value);
            }

            Console.WriteLine("== Camera state monitoring (events printed by the plug-in)");
            plugin.StartStateMonitoring(serverXml);
            Thread.Sleep(1500);
            plugin.StopStateMonitoring();
            Console.WriteLine("Monitoring stopped");
        }

        static XDocument CameraXml(XDocument nodes, string name)
        {
            XElement node = nodes.Descendants("node").Single(n => (string)n.Element("name") == name);
            return new XDocument(node.Element("configuration").Element(CameraModel.XML_ROOT));
        }

        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
        }

        static string TestConnection(ServerConfigViewModel server)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            server.PropertyChanged += (s, e) => { if (e.PropertyName == "IsTestConnectionEnabled" && server.IsTestConnectionEnabled) { done.Set(); } };
            server.TestConnectionCommand.Execute(null);
            done.WaitOne(10000);
            return server.TestResult;
        }
    }
}
