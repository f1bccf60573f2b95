/*
 * Starts, polls and stops the native event manager, turns native events into EventNet for the
 * listener, and releases both native objects.
 */
using System;
using System.Runtime.InteropServices;

namespace PrineRo
{
    public partial class EventManagerNet
    {
        /// <summary>
        /// Returns false without a native call once ReleaseNative has cleared the manager; the U1
        /// attribute marshals the result as a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Start(int nEventMask)
        {
            bool ret = false;
            if (m_pEventManager != null)
            {
                ret = EventManager.Start(m_pEventManager, nEventMask);
            }
            return ret;
        }

        public unsafe void Stop()
        {
            // Stop is skipped, not failed, when the manager is already gone, so calling it after
            // Dispose does nothing.
            if (m_pEventManager != null)
            {
                EventManager.Stop(m_pEventManager);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool PollEvent(ref string sResponse, ref EventNet eventNet)
        {
            // sResponse and eventNet are written only when a native event was taken, so on false
            // the caller's values stay as they were.
            bool ret = false;
            if (m_pEventManager != null)
            {
                sbyte* pResponse = null;
                Event* pEvent = null;
                // The native manager fills both out-pointers; they are read only when it reports
                // an event.
                ret = EventManager.PollEvent(m_pEventManager, &pResponse, &pEvent);
                if (ret)
                {
                    // Both values are copied into managed objects first, because FreeEvent
                    // releases the native memory that pResponse and pEvent point into.
                    sResponse = new string(pResponse);
                    eventNet = ToEventNet(pEvent);
                    EventManager.FreeEvent(pResponse, pEvent);
                }
            }
            return ret;
        }

        /// <summary>
        /// The native agent's callback; it reaches the listener only when there is one.
        /// </summary>
        public unsafe void NotifyEvent(sbyte* sResponse, Event* pEvent)
        {
            if (m_pAgentNet != null)
            {
                // The listener receives managed copies made from the native response and event.
                m_pAgentNet.NotifyEvent(new string(sResponse), ToEventNet(pEvent));
            }
        }

        private static unsafe EventNet ToEventNet(Event* pEvent)
        {
            // Copies each native string field into a new managed string and turns the byte flags
            // into bools, with any nonzero value becoming true.
            EventNet eventNet = new EventNet();
            eventNet.m_sUdn = new string(pEvent->m_sUdn);
            eventNet.m_sServiceId = new string(pEvent->m_sServiceId);
            eventNet.m_sUtcTime = new string(pEvent->m_sUtcTime);
            eventNet.m_nType = pEvent->m_nType;
            eventNet.m_sDeviceFriendlyName = new string(pEvent->m_sDeviceFriendlyName);
            eventNet.m_sAssociateCameraUdn = new string(pEvent->m_sAssociateCameraUdn);
            eventNet.m_bAlarmState = pEvent->m_bAlarmState != 0;
            eventNet.m_nVideoAnalyticsSeverity = pEvent->m_nVideoAnalyticsSeverity;
            // The array has exactly m_nAlarmOrRelayCount entries, so a count of 0 gives an empty
            // array rather than null; with a count of 2, entries 0 and 1 are read from
            // m_pAlarmOrRelayInfo.
            eventNet.m_alarmOrRelayInfo = new AlarmOrRelayInfoNet[pEvent->m_nAlarmOrRelayCount];
            for (int i = 0; i < pEvent->m_nAlarmOrRelayCount; i++)
            {
                AlarmOrRelayInfo* pInfo = &pEvent->m_pAlarmOrRelayInfo[i];
                eventNet.m_alarmOrRelayInfo[i] = new AlarmOrRelayInfoNet();
                eventNet.m_alarmOrRelayInfo[i].m_nId = pInfo->m_nId;
                eventNet.m_alarmOrRelayInfo[i].m_nSeverity = pInfo->m_nSeverity;
                eventNet.m_alarmOrRelayInfo[i].m_bChanged = pInfo->m_bChanged != 0;
                eventNet.m_alarmOrRelayInfo[i].m_bState = pInfo->m_bState != 0;
            }
            return eventNet;
        }

        /// <summary>
        /// Destroys the manager before the agent that it calls, and clears both pointers so that a
        /// second Dispose does nothing.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (m_pEventManager != null)
            {
                EventManager.Destruct(m_pEventManager);
                // Destruct runs the object's native teardown in place; NativeModule.Delete then
                // frees the memory block itself with FreeHGlobal.
                NativeModule.Delete(m_pEventManager);
                m_pEventManager = null;
            }
            if (m_pNativeEventAgent != null)
            {
                NativeEventAgent.Delete(m_pNativeEventAgent);
                m_pNativeEventAgent = null;
            }
        }
    }
}
