/*
 * Example: the PrineRo calls that the plug-in does not make, against the stand-in camera system
 * (which must be running): discovery of the system manager, service info into a device storage,
 * an event manager with a listener, and an idle exporter polled and stopped.
 */
using System;
using System.Threading;
using PrineRo;

namespace PrineRoExample
{
    /// <summary>
    /// Console-only device storage handed to GetServiceInfoSync; it keeps no state, so each added,
    /// deleted or updated device is only printed with its UDN and attribute text.
    /// </summary>
    class PrintingStorage : IDeviceStorageNet
    {
        public void AddDevice(string sUDN, string sAttributes) { Console.WriteLine("  added {0}: {1}", sUDN, sAttributes); }
        public void DeleteDevice(string sUDN) { Console.WriteLine("  deleted {0}", sUDN); }
        public void UpdateDevice(string sUDN, string sXmlAttributes) { Console.WriteLine("  updated {0}: {1}", sUDN, sXmlAttributes); }
    }

    /// <summary>
    /// Prints each notified event with its type, device friendly name, UDN, UTC time and the raw
    /// response text; it stores nothing.
    /// </summary>
    class PrintingListener : IEventAgentNet
    {
        public void NotifyEvent(string sResponse, EventNet eventNet)
        {
            Console.WriteLine("  event type {0} from {1} ({2}) at {3}: {4}", eventNet.m_nType, eventNet.m_sDeviceFriendlyName, eventNet.m_sUdn, eventNet.m_sUtcTime, sResponse);
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            // Both credentials come from the arguments only when at least two are given; with none
            // or one argument, both user and password fall back to "admin".
            string user = args.Length > 1 ? args[0] : "admin";
            string password = args.Length > 1 ? args[1] : "admin";
            using (SystemManagerWrapperNet sm = new SystemManagerWrapperNet())
            {
                Console.WriteLine("AutoDiscoverSM found {0} system manager(s)", sm.AutoDiscoverSM(2000));
                // The login id from UserLogin is the one that GetServiceInfoSync and UserLogout
                // get below, all on the same sm.
                int loginId = sm.UserLogin(user, password);
                Console.WriteLine("UserLogin({0}) gave {1}", user, loginId);
                Console.WriteLine("GetServiceInfoSync for uuid:cam-lobby:");
                Console.WriteLine("  returned {0}", sm.GetServiceInfoSync(loginId, 1, "uuid:cam-lobby", new PrintingStorage()));
                sm.UserLogout(loginId);
            }

            Console.WriteLine("EventManagerNet with a listener, all event types:");
            using (EventManagerNet em = new EventManagerNet("127.0.0.1", "9716", new PrintingListener(), true, "127.0.0.1", "60001"))
            {
                Console.WriteLine("  Start gave {0}", em.Start(31));
                // Stop follows after one second, so only events that reach PrintingListener within
                // that second are printed.
                Thread.Sleep(1000);
                em.Stop();
            }

            using (EnduraExporterNet exporter = new EnduraExporterNet())
            {
                // C# evaluates the arguments left to right, so PollStatus runs first, StopExport
                // next and GetErrorCode last; the cast makes a defined code print as its enum
                // name, and any other as its number.
                Console.WriteLine("EnduraExporterNet: PollStatus {0}, StopExport {1}, GetErrorCode {2}", exporter.PollStatus(100), exporter.StopExport(), (ExportErrorCodeNet)exporter.GetErrorCode());
            }
        }
    }
}
