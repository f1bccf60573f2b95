/*
 * The managed side of an event: the listener interface, the event with its alarm or relay
 * entries, and the delegate through which the native agent calls back.
 */
namespace PrineRo
{
    public interface IEventAgentNet
    {
        void NotifyEvent(string sResponse, EventNet eventNet);
    }

    public class AlarmOrRelayInfoNet
    {
        public int m_nId;
        public int m_nSeverity;
        public bool m_bChanged;
        public bool m_bState;
    }

    public class EventNet
    {
        public string m_sUdn;
        public string m_sServiceId;
        public string m_sUtcTime;
        public int m_nType;
        public string m_sDeviceFriendlyName;
        public string m_sAssociateCameraUdn;
        public bool m_bAlarmState;
        public int m_nVideoAnalyticsSeverity;
        public AlarmOrRelayInfoNet[] m_alarmOrRelayInfo;
    }

    public unsafe delegate void CallbackDelegate(sbyte* sResponse, Event* pEvent);
}
