/*
 * STAND-IN for the SDK's native PTZ control of one camera: each call is a request to the stand-in
 * camera at the address given at construction; false when the camera refuses or doesn't answer.
 */
using System;
using System.Runtime.InteropServices;

namespace PrineRo
{
    public unsafe struct PTZControl
    {
        class Client
        {
            public string Ip, Port;
        }

        IntPtr m_hState;

        public static PTZControl* New(sbyte* sIp, int nPort, int nChannel)
        {
            PTZControl* p = (PTZControl*)Marshal.AllocHGlobal(sizeof(PTZControl));
            p->m_hState = SdkLink.NewState(new Client { Ip = SdkLink.Str(sIp), Port = nPort.ToString() });
            return p;
        }

        public static void Delete(PTZControl* p)
        {
            SdkLink.FreeState(p->m_hState);
            Marshal.FreeHGlobal((IntPtr)p);
        }

        static string[] Request(PTZControl* p, params string[] fields)
        {
            Client c = SdkLink.State<Client>(p->m_hState);
            return SdkLink.Request(c.Ip, c.Port, fields);
        }

        public static bool IsPTZCamera(PTZControl* p)
        {
            string[] r = Request(p, "PTZ");
            return r != null && r[1] == "1";
        }

        public static bool GotoPreset(PTZControl* p, sbyte* sName)
        {
            return Request(p, "PRESETGO", SdkLink.Str(sName)) != null;
        }

        public static bool SetPreset(PTZControl* p, sbyte* sName)
        {
            return Request(p, "PRESETSET", SdkLink.Str(sName)) != null;
        }

        public static bool ContinuousPan(PTZControl* p, int nSpeed)
        {
            return Request(p, "MOVE", nSpeed.ToString(), "0") != null;
        }

        public static bool ContinuousTilt(PTZControl* p, int nSpeed)
        {
            return Request(p, "MOVE", "0", nSpeed.ToString()) != null;
        }

        public static bool ContinuousMove(PTZControl* p, int nPanSpeed, int nTiltSpeed)
        {
            return Request(p, "MOVE", nPanSpeed.ToString(), nTiltSpeed.ToString()) != null;
        }

        public static bool StopContinuous(PTZControl* p)
        {
            return Request(p, "STOPMOVE") != null;
        }

        public static bool Zoom(PTZControl* p, int nInOut)
        {
            return Request(p, "ZOOM", nInOut.ToString()) != null;
        }
    }
}
