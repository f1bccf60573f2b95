/*
 * STAND-IN for the camera system: starts CameraSystemServer on 127.0.0.1 with the system file given
 * as the first argument (system.xml beside the program when none is given) and runs until ended.
 */
using System;
using System.IO;
using System.Threading;

namespace CameraSystem
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.xml");
            CameraSystemServer server = new CameraSystemServer(file);
            server.Start();
            Console.WriteLine("Stand-in camera system on 127.0.0.1: system manager port {0}, event source port {1}", server.ManagerPort, server.EventPort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
