/*
 * Wraps a native PTZ control of one camera. Preset names are copied into temporary ANSI buffers
 * and freed after the native call; calls return false when the native control is gone. Dispose
 * deletes the control only when disposing is true.
 */
namespace PrineRo {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds one native PTZ control; m_pPtz is null after Dispose, and every call checks it before
    /// touching the native side.
    /// </summary>
    public class ManagedPTZControlWrapperNet : IDisposable {
        private unsafe PTZControl* m_pPtz;

        public unsafe ManagedPTZControlWrapperNet(string sIp, int nPort, int nChannel) {
            // The IP address is copied into an ANSI buffer that is freed as soon as PTZControl.New
            // returns, so it lives only for that call.
            IntPtr ipPtr = Marshal.StringToHGlobalAnsi(sIp);
            m_pPtz = PTZControl.New((sbyte*)ipPtr.ToPointer(), nPort, nChannel);
            Marshal.FreeHGlobal(ipPtr);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsPTZCamera() {
            // The && stops before the native call when the control is gone, so the result is
            // simply false.
            return m_pPtz != null && PTZControl.IsPTZCamera(m_pPtz);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GotoPreset(string sPresetName) {
            bool ret = false;
            if (m_pPtz != null) {
                // The preset name's buffer is freed right after the native call, whatever that
                // call returns.
                IntPtr namePtr = Marshal.StringToHGlobalAnsi(sPresetName);
                ret = PTZControl.GotoPreset(m_pPtz, (sbyte*)namePtr.ToPointer());
                Marshal.FreeHGlobal(namePtr);
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetPreset(string sPresetName) {
            bool ret = false;
            if (m_pPtz != null) {
                IntPtr namePtr = Marshal.StringToHGlobalAnsi(sPresetName);
                ret = PTZControl.SetPreset(m_pPtz, (sbyte*)namePtr.ToPointer());
                Marshal.FreeHGlobal(namePtr);
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ContinuousPan(int nSpeed) {
            // Speed values go to the native control unchanged; no range is checked here.
            return m_pPtz != null && PTZControl.ContinuousPan(m_pPtz, nSpeed);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ContinuousTilt(int nSpeed) {
            return m_pPtz != null && PTZControl.ContinuousTilt(m_pPtz, nSpeed);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ContinuousMove(int nPanSpeed, int nTiltSpeed) {
            return m_pPtz != null && PTZControl.ContinuousMove(m_pPtz, nPanSpeed, nTiltSpeed);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StopContinuous() {
            return m_pPtz != null && PTZControl.StopContinuous(m_pPtz);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Zoom(int nInOut) {
            return m_pPtz != null && PTZControl.Zoom(m_pPtz, nInOut);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing && m_pPtz != null) {
                PTZControl.Delete(m_pPtz);
                // Clearing m_pPtz makes a second Dispose a no-op and makes every later call return
                // false.
                m_pPtz = null;
            }
        }

        public void Dispose() {
            Dispose(true);
            // SuppressFinalize keeps any finalizer from running once the native control has been
            // deleted.
            GC.SuppressFinalize(this);
        }
    }
}
