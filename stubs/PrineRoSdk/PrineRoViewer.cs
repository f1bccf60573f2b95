/*
 * STAND-IN for the SDK's native viewer. It asks the stand-in camera or recorder at the given
 * address for a stream's size and range, starts sessions there and sends them playback commands.
 * It renders nothing: the window handle and display rectangle are only kept.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PrineRo
{
    public unsafe struct StreamInfo
    {
        public fixed sbyte m_szStartTime[32];
        public fixed sbyte m_szEndTime[32];
        public int m_nVideoWidth;
        public int m_nVideoHeight;
    }

    public unsafe struct ViewerOverlayInfo
    {
        public int m_location;
        public int m_dateFormat;
        public int m_timeFormat;
        public sbyte* m_fontName;
        public int m_nFontSize;
        public int m_fontColor;
        public int m_fontBgColor;
    }

    public unsafe struct PrineRoViewer
    {
        class Client
        {
            public string PluginDir;
            public IntPtr Window;
            public int[] DisplayRect = new int[4];
            public ViewerOverlayInfo Overlay;
            // Each session's device address, and where a manual recording of it runs.
            public Dictionary<string, string[]> Sessions = new Dictionary<string, string[]>();
            public Dictionary<string, string[]> Recordings = new Dictionary<string, string[]>();
        }

        IntPtr m_hState;

        public static PrineRoViewer* New()
        {
            PrineRoViewer* p = (PrineRoViewer*)Marshal.AllocHGlobal(sizeof(PrineRoViewer));
            p->m_hState = SdkLink.NewState(new Client());
            return p;
        }

        public static void Delete(PrineRoViewer* p)
        {
            SdkLink.FreeState(p->m_hState);
            Marshal.FreeHGlobal((IntPtr)p);
        }

        static Client Of(PrineRoViewer* p)
        {
            return SdkLink.State<Client>(p->m_hState);
        }

        public static void SetPluginDir(PrineRoViewer* p, sbyte* sDir)
        {
            Of(p).PluginDir = SdkLink.Str(sDir);
        }

        public static void SetWindowHandle(PrineRoViewer* p, IntPtr hWnd)
        {
            Of(p).Window = hWnd;
        }

        public static bool VideoQuery(PrineRoViewer* p, sbyte* sStartTime, sbyte* sEndTime, sbyte* sIp, sbyte* sPort, sbyte* sStreamType, sbyte* sChannel, sbyte* sDeviceUdn, bool bAudio, StreamInfo* pInfo)
        {
            string[] r = SdkLink.Request(SdkLink.Str(sIp), SdkLink.Str(sPort), "QUERY", SdkLink.Str(sStartTime), SdkLink.Str(sEndTime), SdkLink.Str(sChannel), SdkLink.Str(sDeviceUdn));
            if (r == null) { return false; }
            pInfo->m_nVideoWidth = int.Parse(r[1]);
            pInfo->m_nVideoHeight = int.Parse(r[2]);
            SdkLink.CopyStr(r[3], pInfo->m_szStartTime, 32);
            SdkLink.CopyStr(r[4], pInfo->m_szEndTime, 32);
            return true;
        }

        /// <summary>
        /// Copies the new session's id into the buffer; false when the device refuses.
        /// </summary>
        public static bool StartStream(PrineRoViewer* p, sbyte* sStartTime, sbyte* sEndTime, sbyte* sIp, sbyte* sPort, sbyte* sChannel, sbyte* sRemoteRtp, sbyte* sDeviceUdn, sbyte* sStreamType, sbyte* sSessionId, int nSize)
        {
            string ip = SdkLink.Str(sIp), port = SdkLink.Str(sPort);
            string[] r = SdkLink.Request(ip, port, "START", SdkLink.Str(sStartTime), SdkLink.Str(sEndTime), SdkLink.Str(sChannel), SdkLink.Str(sRemoteRtp), SdkLink.Str(sDeviceUdn));
            if (r == null) { return false; }
            Of(p).Sessions[r[1]] = new[] { ip, port };
            SdkLink.CopyStr(r[1], sSessionId, nSize);
            return true;
        }

        /// <summary>
        /// Sends a playback command to the session's device; 0 when done, -1 for an unknown session
        /// or a refusal.
        /// </summary>
        public static int Command(PrineRoViewer* p, sbyte* sSessionId, string command, string argument)
        {
            string session = SdkLink.Str(sSessionId);
            string[] device;
            if (!Of(p).Sessions.TryGetValue(session, out device)) { return -1; }
            string[] r = argument == null ? SdkLink.Request(device[0], device[1], command, session) : SdkLink.Request(device[0], device[1], command, session, argument);
            if (r != null && command == "STOP") { Of(p).Sessions.Remove(session); }
            return r == null ? -1 : 0;
        }

        public static void SetDisplayRect(PrineRoViewer* p, int left, int top, int right, int bottom)
        {
            Of(p).DisplayRect = new[] { left, top, right, bottom };
        }

        /// <summary>
        /// Keeps the overlay's look (nothing is drawn here) and turns it on or off in the session;
        /// the font name stays the caller's.
        /// </summary>
        public static bool DisplayTimestampOverlay(PrineRoViewer* p, sbyte* sSessionId, bool bShow, ViewerOverlayInfo* pInfo)
        {
            Of(p).Overlay = *pInfo;
            return Command(p, sSessionId, "OVERLAY", bShow ? "1" : "0") == 0;
        }

        public static bool StartManualRecording(PrineRoViewer* p, sbyte* sSessionId, sbyte* sNvrIp, sbyte* sNvrPort)
        {
            string session = SdkLink.Str(sSessionId);
            string[] recorder = { SdkLink.Str(sNvrIp), SdkLink.Str(sNvrPort) };
            if (SdkLink.Request(recorder[0], recorder[1], "RECSTART", session) == null) { return false; }
            Of(p).Recordings[session] = recorder;
            return true;
        }

        public static bool StopManualRecording(PrineRoViewer* p, sbyte* sSessionId)
        {
            string session = SdkLink.Str(sSessionId);
            string[] recorder;
            if (!Of(p).Recordings.TryGetValue(session, out recorder)) { return false; }
            Of(p).Recordings.Remove(session);
            return SdkLink.Request(recorder[0], recorder[1], "RECSTOP", session) != null;
        }
    }
}
