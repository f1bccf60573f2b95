/*
 * Wraps a native viewer: stream queries, sessions and their playback, the display rectangle, the
 * timestamp overlay and manual recording. Each call copies its .NET strings into temporary ANSI
 * buffers and frees them after the native call returns; calls return their failure value when the
 * native viewer is gone. Dispose deletes the viewer only when disposing is true.
 */
namespace PrineRo {
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Filled in place by VideoQuery on success; width and height come straight from the native
    /// StreamInfo.
    /// </summary>
    public class StreamInfoNet {
        public string m_strStartTime;
        public string m_strEndTime;
        public int m_nVideoWidth;
        public int m_nVideoHeight;
    }

    public enum ViewerOverlayLocationNet {
        VIEWER_OVERLAY_LOCATION_BOTTOM_LEFT = 5
    }

    public enum ViewerDateFormatNet {
        VIEWER_DATE_FORMAT_MM_DD_YYYY = 0
    }

    public enum ViewerTimeFormatNet {
        VIEWER_TIME_FORMAT_24_HOUR = 1
    }

    /// <summary>
    /// Turned into a native ViewerOverlayInfo by DisplayTimestampOverlay: the enums go as ints and
    /// the colors as packed ARGB values.
    /// </summary>
    public class ViewerOverlayInfoNet {
        public ViewerOverlayLocationNet m_location;
        public ViewerDateFormatNet m_dateFormat;
        public ViewerTimeFormatNet m_timeFormat;
        public string m_fontNameStr;
        public Color m_fontColor;
        public int m_nFontSize;
        public Color m_fontBgColor;
    }

    public class PrineRoViewerNet : IDisposable {
        private unsafe PrineRoViewer* m_pViewer;

        public unsafe PrineRoViewerNet() {
            // m_pViewer keeps whatever PrineRoViewer.New gives; every method checks it for null
            // before use.
            m_pViewer = PrineRoViewer.New();
        }

        public unsafe void SetPluginDir(string sDir) {
            if (m_pViewer != null) {
                // The directory string is copied into an ANSI buffer that lives only for the
                // native call.
                IntPtr dirPtr = Marshal.StringToHGlobalAnsi(sDir);
                PrineRoViewer.SetPluginDir(m_pViewer, (sbyte*)dirPtr.ToPointer());
                Marshal.FreeHGlobal(dirPtr);
            }
        }

        public unsafe void SetWindowHandle(IntPtr hWnd) {
            if (m_pViewer != null) {
                PrineRoViewer.SetWindowHandle(m_pViewer, hWnd);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool VideoQuery(string sStartTime, string sEndTime, string sIp, string sPort, string sStreamType, string sChannel, string sDeviceUdn, bool bAudio, ref StreamInfoNet streamInfo) {
            bool ret = false;
            if (m_pViewer != null) {
                // ToAnsi keeps argument order, so index 0 is sStartTime and index 6 is sDeviceUdn;
                // a null string becomes a null pointer.
                IntPtr[] ptrs = ToAnsi(sStartTime, sEndTime, sIp, sPort, sStreamType, sChannel, sDeviceUdn);
                // The native call writes into this stack struct; it is read only when VideoQuery
                // reports success.
                StreamInfo info;
                ret = PrineRoViewer.VideoQuery(m_pViewer, At(ptrs, 0), At(ptrs, 1), At(ptrs, 2), At(ptrs, 3), At(ptrs, 4), At(ptrs, 5), At(ptrs, 6), bAudio, &info);
                if (ret) {
                    // streamInfo must be an existing object; its fields are set in place, and they
                    // stay as they were on failure.
                    streamInfo.m_strStartTime = new string(info.m_szStartTime);
                    streamInfo.m_strEndTime = new string(info.m_szEndTime);
                    streamInfo.m_nVideoWidth = info.m_nVideoWidth;
                    streamInfo.m_nVideoHeight = info.m_nVideoHeight;
                }
                // The buffers are freed on success and on failure alike.
                Free(ptrs);
            }
            return ret;
        }

        /// <summary>
        /// Gives the new session's id, or an empty string when the stream doesn't start.
        /// </summary>
        public unsafe string StartStream(string sStartTime, string sEndTime, string sIp, string sPort, string sChannel, string sRemoteRtp, string sDeviceUdn, string sStreamType, string sUserName, bool bVideoOnly, bool bMulticast, string sPassword) {
            string ret = string.Empty;
            if (m_pViewer != null) {
                IntPtr[] ptrs = ToAnsi(sStartTime, sEndTime, sIp, sPort, sChannel, sRemoteRtp, sDeviceUdn, sStreamType);
                // A 128-byte stack buffer receives the id; the native call is given that size as
                // its limit, and the id is read up to its first zero byte.
                sbyte* sessionId = stackalloc sbyte[128];
                if (PrineRoViewer.StartStream(m_pViewer, At(ptrs, 0), At(ptrs, 1), At(ptrs, 2), At(ptrs, 3), At(ptrs, 4), At(ptrs, 5), At(ptrs, 6), At(ptrs, 7), sessionId, 128)) {
                    ret = new string(sessionId);
                }
                Free(ptrs);
            }
            return ret;
        }

        public int PlayForward(string sSessionId, float fSpeed) {
            // The invariant culture keeps a period as the decimal point, so 1.5 is sent as "1.5"
            // in any locale.
            return Command(sSessionId, "PLAY", fSpeed.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Plays backwards at the speed's magnitude; PlayForward with a negative speed does the same.
        /// </summary>
        public int PlayReverse(string sSessionId, float fSpeed) {
            // Both 2 and -2 become -2, which is sent with PLAY as "-2".
            return PlayForward(sSessionId, -Math.Abs(fSpeed));
        }

        public int Pause(string sSessionId) {
            // Pause, Resume and StopStream send no argument; like every Command, they return -1
            // when the viewer is gone.
            return Command(sSessionId, "PAUSE", null);
        }

        public int Resume(string sSessionId) {
            return Command(sSessionId, "RESUME", null);
        }

        public int Seek(string sSessionId, int nSeconds) {
            return Command(sSessionId, "SEEK", nSeconds.ToString());
        }

        public int StopStream(string sSessionId) {
            return Command(sSessionId, "STOP", null);
        }

        public unsafe void SetDisplayRect(int left, int top, int right, int bottom) {
            if (m_pViewer != null) {
                PrineRoViewer.SetDisplayRect(m_pViewer, left, top, right, bottom);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DisplayTimestampOverlay(string sSessionId, bool bShow, ViewerOverlayInfoNet overlayInfo) {
            bool ret = false;
            if (m_pViewer != null) {
                IntPtr sessionPtr = Marshal.StringToHGlobalAnsi(sSessionId);
                // The font name buffer stays alive until after the native call, since
                // info.m_fontName points into it.
                IntPtr fontPtr = Marshal.StringToHGlobalAnsi(overlayInfo.m_fontNameStr);
                ViewerOverlayInfo info;
                info.m_location = (int)overlayInfo.m_location;
                info.m_dateFormat = (int)overlayInfo.m_dateFormat;
                info.m_timeFormat = (int)overlayInfo.m_timeFormat;
                info.m_fontName = (sbyte*)fontPtr.ToPointer();
                info.m_nFontSize = overlayInfo.m_nFontSize;
                // ToArgb packs alpha, red, green and blue into one int; opaque red, 0xFFFF0000,
                // becomes -65536.
                info.m_fontColor = overlayInfo.m_fontColor.ToArgb();
                info.m_fontBgColor = overlayInfo.m_fontBgColor.ToArgb();
                ret = PrineRoViewer.DisplayTimestampOverlay(m_pViewer, (sbyte*)sessionPtr.ToPointer(), bShow, &info);
                Marshal.FreeHGlobal(fontPtr);
                Marshal.FreeHGlobal(sessionPtr);
            }
            return ret;
        }

        /// <summary>
        /// Records the session on the recorder at the given address until StopManualRecording.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StartManualRecording(string sSessionId, string sStreamType, string sNvrIp, string sNvrPort, string sNvrChannel) {
            bool ret = false;
            if (m_pViewer != null) {
                // Only the session id and the recorder's IP and port are copied and passed on.
                IntPtr[] ptrs = ToAnsi(sSessionId, sNvrIp, sNvrPort);
                ret = PrineRoViewer.StartManualRecording(m_pViewer, At(ptrs, 0), At(ptrs, 1), At(ptrs, 2));
                Free(ptrs);
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StopManualRecording(string sSessionId) {
            bool ret = false;
            if (m_pViewer != null) {
                IntPtr sessionPtr = Marshal.StringToHGlobalAnsi(sSessionId);
                ret = PrineRoViewer.StopManualRecording(m_pViewer, (sbyte*)sessionPtr.ToPointer());
                Marshal.FreeHGlobal(sessionPtr);
            }
            return ret;
        }

        private unsafe int Command(string sSessionId, string sCommand, string sArgument) {
            // -1 is the result when the viewer is gone; otherwise the native command's own result
            // is returned.
            int ret = -1;
            if (m_pViewer != null) {
                IntPtr sessionPtr = Marshal.StringToHGlobalAnsi(sSessionId);
                ret = PrineRoViewer.Command(m_pViewer, (sbyte*)sessionPtr.ToPointer(), sCommand, sArgument);
                Marshal.FreeHGlobal(sessionPtr);
            }
            return ret;
        }

        /// <summary>
        /// Allocates one ANSI HGlobal buffer per string, in argument order; each buffer must go
        /// back through Free.
        /// </summary>
        private static IntPtr[] ToAnsi(params string[] values) {
            IntPtr[] ptrs = new IntPtr[values.Length];
            for (int i = 0; i < values.Length; i++) {
                ptrs[i] = Marshal.StringToHGlobalAnsi(values[i]);
            }
            return ptrs;
        }

        private static unsafe sbyte* At(IntPtr[] ptrs, int i) {
            return (sbyte*)ptrs[i].ToPointer();
        }

        /// <summary>
        /// Frees every buffer; a zero entry left by a null string is a no-op for FreeHGlobal.
        /// </summary>
        private static void Free(IntPtr[] ptrs) {
            foreach (IntPtr p in ptrs) {
                Marshal.FreeHGlobal(p);
            }
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing && m_pViewer != null) {
                PrineRoViewer.Delete(m_pViewer);
                // Clearing the pointer makes a second Dispose do nothing.
                m_pViewer = null;
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
