using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using CameraSystem;
using NUnit.Framework;

namespace PelcoPlugin.Tests
{
    /// <summary>
    /// Starts the stand-in camera system on loopback once for all tests, from its shipped file.
    /// </summary>
    [SetUpFixture]
    public class CameraSystemFixture
    {
        public const string Host = "127.0.0.1";
        public const int ManagerPort = 60001;
        public const int EventPort = 9716;
        public const int LobbyPort = 49201, DockPort = 49202, YardPort = 49203, RecorderPort = 49210;

        static CameraSystemServer _server;

        [OneTimeSetUp]
        public void StartSystem()
        {
            _server = new CameraSystemServer(Path.Combine(TestContext.CurrentContext.TestDirectory, "system.xml"));
            _server.Start();
        }

        [OneTimeTearDown]
        public void StopSystem()
        {
            _server.Stop();
        }

        /// <summary>
        /// Asks a stand-in device directly, to see what a call did there.
        /// </summary>
        public static string[] Ask(int port, params string[] fields)
        {
            using (TcpClient client = new TcpClient(Host, port))
            {
                byte[] request = Encoding.UTF8.GetBytes(string.Join("\t", fields) + "\n");
                client.GetStream().Write(request, 0, request.Length);
                return new StreamReader(client.GetStream()).ReadLine().Split('\t');
            }
        }
    }
}
