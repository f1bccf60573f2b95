/*
 * STAND-IN for the SDK's native event classes. EventManager subscribes to the event source at the
 * address it is given; each event it receives goes to its agent when it has one, else waits for
 * PollEvent. Events are handed over as native Event structs whose strings the SDK owns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace PrineRo
{
    public struct AlarmOrRelayInfo
    {
        public int m_nId;
        public int m_nSeverity;
        public byte m_bChanged;
        public byte m_bState;
    }

    public unsafe struct Event
    {
        public sbyte* m_sUdn;
        public sbyte* m_sServiceId;
        public sbyte* m_sUtcTime;
        public int m_nType;
        public sbyte* m_sDeviceFriendlyName;
        public sbyte* m_sAssociateCameraUdn;
        public byte m_bAlarmState;
        public int m_nVideoAnalyticsSeverity;
        public int m_nAlarmOrRelayCount;
        public AlarmOrRelayInfo* m_pAlarmOrRelayInfo;
    }

    /// <summary>
    /// A native listener. m_pfnNotifyEvent holds the GCHandle of a NotifyEventCall delegate, set
    /// by the implementing class.
    /// </summary>
    public unsafe struct IEventAgent
    {
        public delegate void NotifyEventCall(IEventAgent* self, sbyte* sResponse, Event* pEvent);

        public IntPtr m_pfnNotifyEvent;

        public static void NotifyEvent(IEventAgent* self, sbyte* sResponse, Event* pEvent)
        {
            SdkLink.State<NotifyEventCall>(self->m_pfnNotifyEvent)(self, sResponse, pEvent);
        }
    }

    public unsafe struct EventArbiter
    {
        IntPtr m_hState;

        public static void Delete(EventArbiter* p)
        {
            SdkLink.FreeState(p->m_hState);
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    public unsafe struct EventManager
    {
        class Client
        {
            public string Ip, Port, SmIp, SmPort;
            public bool ForceNotToUseSm;
            public IntPtr Agent;
            public TcpClient Connection;
            public Thread Receiver;
            public Queue<string> Events = new Queue<string>();
        }

        IntPtr m_hState;

        /// <summary>
        /// Builds the manager in memory that the caller allocated.
        /// </summary>
        public static EventManager* Construct(EventManager* p, sbyte* sIp, sbyte* sPort, IEventAgent* pAgent, bool bForceNotToUseSm, sbyte* sSmIp, sbyte* sSmPort)
        {
            p->m_hState = SdkLink.NewState(new Client
            {
                Ip = SdkLink.Str(sIp), Port = SdkLink.Str(sPort), SmIp = SdkLink.Str(sSmIp), SmPort = SdkLink.Str(sSmPort),
                ForceNotToUseSm = bForceNotToUseSm, Agent = (IntPtr)pAgent
            });
            return p;
        }

        /// <summary>
        /// Stops the manager and frees its state; the memory stays the caller's.
        /// </summary>
        public static void Destruct(EventManager* p)
        {
            Stop(p);
            SdkLink.FreeState(p->m_hState);
            p->m_hState = IntPtr.Zero;
        }

        static Client Of(EventManager* p)
        {
            return SdkLink.State<Client>(p->m_hState);
        }

        /// <summary>
        /// Subscribes to the event types in the mask; false when the event source doesn't answer.
        /// </summary>
        public static bool Start(EventManager* p, int nEventMask)
        {
            Client c = Of(p);
            Stop(p);
            try
            {
                c.Connection = new TcpClient();
                c.Connection.Connect(c.Ip, int.Parse(c.Port));
                byte[] request = Encoding.UTF8.GetBytes("SUBSCRIBE\t" + nEventMask + "\n");
                c.Connection.GetStream().Write(request, 0, request.Length);
            }
            catch (Exception)
            {
                c.Connection = null;
                return false;
            }
            TcpClient connection = c.Connection;
            c.Receiver = new Thread(() => Receive(c, connection)) { IsBackground = true };
            c.Receiver.Start();
            return true;
        }

        /// <summary>
        /// Ends the subscription; no event reaches the agent once Stop returns, unless Stop is
        /// called from the agent itself.
        /// </summary>
        public static void Stop(EventManager* p)
        {
            Client c = Of(p);
            if (c.Connection != null)
            {
                c.Connection.Close();
                c.Connection = null;
                if (c.Receiver != Thread.CurrentThread)
                {
                    c.Receiver.Join();
                }
            }
        }

        static void Receive(Client c, TcpClient connection)
        {
            try
            {
                StreamReader reader = new StreamReader(connection.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (c.Agent != IntPtr.Zero)
                    {
                        sbyte* response;
                        Event* e = ToEvent(line, out response);
                        IEventAgent.NotifyEvent((IEventAgent*)c.Agent, response, e);
                        FreeEvent(response, e);
                    }
                    else
                    {
                        lock (c.Events)
                        {
                            c.Events.Enqueue(line);
                            Monitor.PulseAll(c.Events);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Waits up to 200 ms for an event; the caller frees what it gets with FreeEvent.
        /// </summary>
        public static bool PollEvent(EventManager* p, sbyte** ppResponse, Event** ppEvent)
        {
            Client c = Of(p);
            string line;
            lock (c.Events)
            {
                if (c.Events.Count == 0) { Monitor.Wait(c.Events, 200); }
                if (c.Events.Count == 0) { return false; }
                line = c.Events.Dequeue();
            }
            *ppEvent = ToEvent(line, out *ppResponse);
            return true;
        }

        static Event* ToEvent(string line, out sbyte* response)
        {
            string[] f = line.Split('\t');
            Event* e = (Event*)Marshal.AllocHGlobal(sizeof(Event));
            e->m_sUdn = SdkLink.AllocStr(f[1]);
            e->m_sServiceId = SdkLink.AllocStr(f[2]);
            e->m_sUtcTime = SdkLink.AllocStr(f[3]);
            e->m_nType = int.Parse(f[4]);
            e->m_sDeviceFriendlyName = SdkLink.AllocStr(f[5]);
            e->m_sAssociateCameraUdn = SdkLink.AllocStr(f[6]);
            e->m_bAlarmState = byte.Parse(f[7]);
            e->m_nVideoAnalyticsSeverity = int.Parse(f[8]);
            string[] alarms = f[9].Length == 0 ? new string[0] : f[9].Split(';');
            e->m_nAlarmOrRelayCount = alarms.Length;
            e->m_pAlarmOrRelayInfo = (AlarmOrRelayInfo*)Marshal.AllocHGlobal(sizeof(AlarmOrRelayInfo) * Math.Max(alarms.Length, 1));
            for (int i = 0; i < alarms.Length; i++)
            {
                string[] a = alarms[i].Split(',');
                e->m_pAlarmOrRelayInfo[i] = new AlarmOrRelayInfo { m_nId = int.Parse(a[0]), m_nSeverity = int.Parse(a[1]), m_bChanged = byte.Parse(a[2]), m_bState = byte.Parse(a[3]) };
            }
            response = SdkLink.AllocStr(f[10]);
            return e;
        }

        public static void FreeEvent(sbyte* sResponse, Event* e)
        {
            Marshal.FreeHGlobal((IntPtr)sResponse);
            Marshal.FreeHGlobal((IntPtr)e->m_sUdn);
            Marshal.FreeHGlobal((IntPtr)e->m_sServiceId);
            Marshal.FreeHGlobal((IntPtr)e->m_sUtcTime);
            Marshal.FreeHGlobal((IntPtr)e->m_sDeviceFriendlyName);
            Marshal.FreeHGlobal((IntPtr)e->m_sAssociateCameraUdn);
            Marshal.FreeHGlobal((IntPtr)e->m_pAlarmOrRelayInfo);
            Marshal.FreeHGlobal((IntPtr)e);
        }
    }
}
