/*
 * STAND-IN for the SDK's native system manager client and its device storage interface. It keeps
 * the system manager's address, logs in and out, lists devices and services into an
 * IDeviceStorage, gives service ids, and finds a system manager by a discovery datagram.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace PrineRo
{
    /// <summary>
    /// A native storage that receives devices. Its three entries hold GCHandles of DeviceCall
    /// delegates, set by the implementing class.
    /// </summary>
    public unsafe struct IDeviceStorage
    {
        public delegate void DeviceCall(IDeviceStorage* self, sbyte* sUdn, sbyte* sAttributes);

        public IntPtr m_pfnAddDevice;
        public IntPtr m_pfnDeleteDevice;
        public IntPtr m_pfnUpdateDevice;

        public static void AddDevice(IDeviceStorage* self, string sUdn, string sAttributes)
        {
            Call(self, self->m_pfnAddDevice, sUdn, sAttributes);
        }

        public static void UpdateDevice(IDeviceStorage* self, string sUdn, string sAttributes)
        {
            Call(self, self->m_pfnUpdateDevice, sUdn, sAttributes);
        }

        static void Call(IDeviceStorage* self, IntPtr entry, string sUdn, string sAttributes)
        {
            sbyte* udn = SdkLink.AllocStr(sUdn);
            sbyte* attributes = SdkLink.AllocStr(sAttributes);
            try
            {
                SdkLink.State<DeviceCall>(entry)(self, udn, attributes);
            }
            finally
            {
                Marshal.FreeHGlobal((IntPtr)attributes);
                Marshal.FreeHGlobal((IntPtr)udn);
            }
        }
    }

    public unsafe struct SystemManagerWrapper
    {
        /// <summary>
        /// The discovery datagram goes to this port on this machine; the stand-in camera system
        /// answers it.
        /// </summary>
        public const int DiscoveryPort = 60002;

        class Client
        {
            public string Ip;
            public string Port;
        }

        IntPtr m_hState;

        public static SystemManagerWrapper* New()
        {
            SystemManagerWrapper* sm = (SystemManagerWrapper*)Marshal.AllocHGlobal(sizeof(SystemManagerWrapper));
            sm->m_hState = SdkLink.NewState(new Client());
            return sm;
        }

        public static void Delete(SystemManagerWrapper* sm)
        {
            SdkLink.FreeState(sm->m_hState);
            Marshal.FreeHGlobal((IntPtr)sm);
        }

        static Client Of(SystemManagerWrapper* sm)
        {
            return SdkLink.State<Client>(sm->m_hState);
        }

        static string[] Request(SystemManagerWrapper* sm, params string[] fields)
        {
            Client c = Of(sm);
            return c.Ip == null ? null : SdkLink.Request(c.Ip, c.Port, fields);
        }

        public static void SetSMAddress(SystemManagerWrapper* sm, sbyte* ipAddress, int port)
        {
            Of(sm).Ip = SdkLink.Str(ipAddress);
            Of(sm).Port = port.ToString();
        }

        /// <summary>
        /// Gives the login id, or -1 when the system manager refuses or doesn't answer.
        /// </summary>
        public static int UserLogin(SystemManagerWrapper* sm, sbyte* userName, sbyte* password)
        {
            string[] r = Request(sm, "LOGIN", SdkLink.Str(userName), SdkLink.Str(password));
            return r == null ? -1 : int.Parse(r[1]);
        }

        public static void UserLogout(SystemManagerWrapper* sm, int loginId)
        {
            Request(sm, "LOGOUT", loginId.ToString());
        }

        /// <summary>
        /// Adds every device to the storage and counts the system managers among them.
        /// </summary>
        public static bool GetDevices(SystemManagerWrapper* sm, int loginId, int* numSms, sbyte* sFilter, IDeviceStorage* pStorage)
        {
            string[] r = Request(sm, "DEVICES", loginId.ToString());
            if (r == null) { return false; }
            *numSms = 0;
            for (int i = 1; i + 1 < r.Length; i += 2)
            {
                if (r[i + 1].Contains(":device:SystemManager:")) { (*numSms)++; }
                IDeviceStorage.AddDevice(pStorage, r[i], r[i + 1]);
            }
            return true;
        }

        public static bool GetServiceID(SystemManagerWrapper* sm, int loginId, sbyte* sUdn, sbyte* sServiceType, sbyte* sServiceId, int nSize)
        {
            string[] r = Request(sm, "SERVICEID", loginId.ToString(), SdkLink.Str(sUdn), SdkLink.Str(sServiceType));
            if (r == null) { return false; }
            SdkLink.CopyStr(r[1], sServiceId, nSize);
            return true;
        }

        /// <summary>
        /// Updates the storage with each service of the device, keyed by its service id.
        /// </summary>
        public static bool GetServiceInfoSync(SystemManagerWrapper* sm, int loginId, int rSeqNum, sbyte* sDeviceUUID, IDeviceStorage* pStorage)
        {
            string[] r = Request(sm, "SERVICEINFO", loginId.ToString(), rSeqNum.ToString(), SdkLink.Str(sDeviceUUID));
            if (r == null) { return false; }
            for (int i = 1; i + 1 < r.Length; i += 2)
            {
                IDeviceStorage.UpdateDevice(pStorage, r[i], r[i + 1]);
            }
            return true;
        }

        /// <summary>
        /// Asks for a system manager on this machine and waits up to timeout milliseconds; one that
        /// answers becomes this client's address. Gives the number found.
        /// </summary>
        public static int AutoDiscoverSM(SystemManagerWrapper* sm, int timeout)
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udp.Client.ReceiveTimeout = Math.Max(timeout, 1);
                byte[] request = Encoding.ASCII.GetBytes("DISCOVER");
                udp.Send(request, request.Length, new IPEndPoint(IPAddress.Loopback, DiscoveryPort));
                try
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    string[] answer = Encoding.ASCII.GetString(udp.Receive(ref from)).Split('\t');
                    if (sm != null)
                    {
                        Of(sm).Ip = answer[1];
                        Of(sm).Port = answer[2];
                    }
                    return 1;
                }
                catch (SocketException)
                {
                    return 0;
                }
            }
        }
    }
}
