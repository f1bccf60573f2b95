/*
 * Tests the PrineRo wrapper classes directly against the fixture: system manager login, device and
 * service lookups, auto-discovery, polled and pushed events, and an idle exporter. Storage and
 * Listener are in-memory implementations of the callback interfaces through which the wrappers
 * hand back devices and events. Manager points a SystemManagerWrapperNet at the fixture host and
 * manager port, and the device and service calls need a login id from UserLogin.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using PrineRo;

namespace PelcoPlugin.Tests
{
    public class PrineRoTests
    {
        class Storage : IDeviceStorageNet
        {
            /// <summary>
            /// Keyed by UDN or service id, so a repeated add or an update replaces the earlier
            /// attributes.
            /// </summary>
            public Dictionary<string, string> Devices = new Dictionary<string, string>();
            public void AddDevice(string sUDN, string sAttributes) { Devices[sUDN] = sAttributes; }
            public void DeleteDevice(string sUDN) { Devices.Remove(sUDN); }
            public void UpdateDevice(string sUDN, string sXmlAttributes) { Devices[sUDN] = sXmlAttributes; }
        }

        class Listener : IEventAgentNet
        {
            public List<EventNet> Events = new List<EventNet>();
            /// <summary>
            /// Adds are locked because the wrapper may call NotifyEvent from another thread while
            /// the test reads the count.
            /// </summary>
            public void NotifyEvent(string sResponse, EventNet eventNet) { lock (Events) { Events.Add(eventNet); } }
        }

        static SystemManagerWrapperNet Manager()
        {
            SystemManagerWrapperNet sm = new SystemManagerWrapperNet();
            sm.SetSMAddress(CameraSystemFixture.Host, CameraSystemFixture.ManagerPort);
            return sm;
        }

        [Test]
        public void LoginSucceedsForAKnownUserAndIsRefusedForAWrongPassword()
        {
            using (SystemManagerWrapperNet sm = Manager())
            {
                int loginId = sm.UserLogin("admin", "admin");
                Assert.That(loginId, Is.GreaterThan(0));
                sm.UserLogout(loginId);
                // A wrong password gives -1 instead of an exception.
                Assert.That(sm.UserLogin("admin", "wrong"), Is.EqualTo(-1));
            }
        }

        [Test]
        public void DevicesServiceIdsAndServiceInfoComeFromTheSystemManager()
        {
            using (SystemManagerWrapperNet sm = Manager())
            {
                int loginId = sm.UserLogin("operator", "op-secret");
                Storage storage = new Storage();
                // GetDevices fills numSms by reference, and here it reports one system manager.
                int numSms = 0;
                Assert.That(sm.GetDevices(loginId, ref numSms, string.Empty, storage), Is.True);
                Assert.That(numSms, Is.EqualTo(1));
                Assert.That(storage.Devices["uuid:cam-dock"], Does.Contain("http://127.0.0.1:49202/"));
                // Five devices arrive through the storage callback, each with attributes that
                // include its address.
                Assert.That(storage.Devices.Count, Is.EqualTo(5));

                string serviceId = string.Empty;
                Assert.That(sm.GetServiceID(loginId, "uuid:cam-yard", "VideoOutput", ref serviceId), Is.True);
                Assert.That(serviceId, Is.EqualTo("svc-VideoOutput-3"));
                // A service type the camera lacks returns false.
                Assert.That(sm.GetServiceID(loginId, "uuid:cam-yard", "Audio", ref serviceId), Is.False);

                Storage services = new Storage();
                Assert.That(sm.GetServiceInfoSync(loginId, 7, "uuid:cam-lobby", services), Is.True);
                Assert.That(services.Devices.Keys, Is.EquivalentTo(new[] { "svc-VideoOutput-1", "svc-AlarmArray-1" }));
                // With no storage to receive the results, GetServiceInfoSync returns false.
                Assert.That(sm.GetServiceInfoSync(loginId, 7, "uuid:cam-lobby", null), Is.False);

                sm.UserLogout(loginId);
                // After logout the same login id is refused.
                Assert.That(sm.GetDevices(loginId, ref numSms, string.Empty, new Storage()), Is.False);
            }
        }

        [Test]
        public void AutoDiscoveryFindsTheSystemManager()
        {
            using (SystemManagerWrapperNet sm = new SystemManagerWrapperNet())
            {
                // AutoDiscoverSM takes 2000 as its argument and returns 1 for the fixture's
                // manager; after that, login works without SetSMAddress.
                Assert.That(sm.AutoDiscoverSM(2000), Is.EqualTo(1));
                Assert.That(sm.UserLogin("admin", "admin"), Is.GreaterThan(0));
            }
        }

        [Test]
        public void PolledEventsCarryTheirFieldsAndOnlyTheStartedTypes()
        {
            using (EventManagerNet em = new EventManagerNet(CameraSystemFixture.Host, CameraSystemFixture.EventPort.ToString(), null, false, CameraSystemFixture.Host, CameraSystemFixture.ManagerPort.ToString()))
            {
                // The mask 1 | 8 selects types 1 and 8. Polling yields exactly those two in order
                // and then returns false once nothing is left, so other types are filtered out.
                Assert.That(em.Start(1 | 8), Is.True);
                string response = null;
                EventNet e = null;
                Assert.That(em.PollEvent(ref response, ref e), Is.True);
                Assert.That(e.m_nType, Is.EqualTo(1));
                Assert.That(response, Is.EqualTo("alarm input 1 on"));
                Assert.That(e.m_sDeviceFriendlyName, Is.EqualTo("Lobby"));
                Assert.That(e.m_alarmOrRelayInfo.Select(a => a.m_nId), Is.EqualTo(new[] { 1, 2 }));
                Assert.That(e.m_alarmOrRelayInfo[0].m_nSeverity == 3 && e.m_alarmOrRelayInfo[0].m_bState && !e.m_alarmOrRelayInfo[1].m_bChanged, Is.True);
                Assert.That(em.PollEvent(ref response, ref e), Is.True);
                Assert.That(e.m_nType, Is.EqualTo(8));
                Assert.That(e.m_bAlarmState && e.m_nVideoAnalyticsSeverity == 5, Is.True);
                Assert.That(em.PollEvent(ref response, ref e), Is.False);
                em.Stop();
            }
        }

        [Test]
        public void AListenerReceivesFileEventsAndThoseADeviceRaises()
        {
            Listener listener = new Listener();
            using (EventManagerNet em = new EventManagerNet(CameraSystemFixture.Host, CameraSystemFixture.EventPort.ToString(), listener, true, "", ""))
            {
                Assert.That(em.Start(4), Is.True);
                // The pause gives the started event manager time before the device is asked to
                // raise its event.
                Thread.Sleep(300);
                // The fixture raises a type 4 event on the dock camera; the listener must receive
                // the yard camera's event first and then this one.
                CameraSystemFixture.Ask(CameraSystemFixture.DockPort, "RAISE", "4", "1", "motion at dock");
                for (int i = 0; i < 50 && listener.Events.Count < 2; i++) { Thread.Sleep(50); }
                Assert.That(listener.Events.Select(e => e.m_sUdn), Is.EqualTo(new[] { "uuid:cam-yard", "uuid:cam-dock" }));
                string response = null;
                EventNet polled = null;
                // Events handed to the listener are not also queued for polling.
                Assert.That(em.PollEvent(ref response, ref polled), Is.False);
            }
        }

        [Test]
        public void AnIdleExporterHasNothingToStopAndNoError()
        {
            using (EnduraExporterNet exporter = new EnduraExporterNet())
            {
                // With no export started, StopExport reports false, PollStatus returns -1 and the
                // error code is the no-error value.
                Assert.That(exporter.StopExport(), Is.False);
                Assert.That(exporter.PollStatus(10), Is.EqualTo(-1));
                Assert.That(exporter.GetErrorCode(), Is.EqualTo((int)ExportErrorCodeNet.EXPORT_STATUS_NO_ERROR));
            }
            // An ExportInfoNet with only these fields set is still not valid, while a playlist
            // export built through its constructor is.
            Assert.That(new ExportInfoNet { sDeviceID = "d", sAudioDeviceID = "a", sNvrID = "n", sAudioNvrID = "m", sStartTime = "s" }.is_valid(), Is.False);
            Assert.That(new PlaylistExportInfoNet("d", "a", "s", "e", true, 1).is_valid(), Is.True);
            new EventArbiterNet().Dispose();
        }
    }
}
