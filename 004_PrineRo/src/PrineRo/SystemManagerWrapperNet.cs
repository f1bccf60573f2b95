/*
 * Wraps a native manager object held through the sm pointer. Each call copies its .NET strings
 * into temporary ANSI buffers and frees them after the native call returns. The address, login,
 * logout and service-info calls check sm first and return their failure value when it is null.
 * GetServiceInfoSync gives the caller's storage to the native DeviceStore in m_pStorage, which
 * then serves as the native storage for the query. Dispose calls DestroyWrapper only when
 * disposing is true.
 */
namespace PrineRo {
    using System;
    using System.Runtime.InteropServices;

    public partial class SystemManagerWrapperNet: IDisposable {
        private unsafe DeviceStore* m_pStorage;
        private unsafe SystemManagerWrapper* sm;
        public unsafe void  SetSMAddress(string ipAddress, int port)  {
            if (sm != null) {
                IntPtr ipAddressPtr = Marshal.StringToHGlobalAnsi(ipAddress);
                SystemManagerWrapper.SetSMAddress(sm, (sbyte*)ipAddressPtr.ToPointer(), port);
                Marshal.FreeHGlobal(ipAddressPtr);
            }
        }
        
        public unsafe int UserLogin(string userName, string password) {
            // Callers get -1 when sm is null and no login is attempted.
            int ret = -1;
            if (sm != null) {
                IntPtr userPtr = Marshal.StringToHGlobalAnsi(userName);
                IntPtr pswdPtr = Marshal.StringToHGlobalAnsi(password);
                ret = SystemManagerWrapper.UserLogin(sm, (sbyte*)userPtr.ToPointer(), (sbyte*)pswdPtr.ToPointer());
                Marshal.FreeHGlobal(pswdPtr);
                Marshal.FreeHGlobal(userPtr);
            }
            return ret;
        }

        public unsafe void UserLogout(int loginId) {
            if (sm != null) {
                SystemManagerWrapper.UserLogout(sm, loginId);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetServiceInfoSync(
        int loginId, 
        int rSeqNum, 
        string sDeviceUUID, 
        IDeviceStorageNet pStorage) {
            bool ret = false;
            // A null storage returns false before any native call or change to m_pStorage.
            if (pStorage == null) {
                return ret;
            }

            if (sm != null) {
                // Must come before the native call, because m_pStorage is passed to it as the
                // storage and must already forward to this call's pStorage.
                DeviceStore.SetIDeviceStorage(m_pStorage, pStorage);
                IntPtr devStrPtr = Marshal.StringToHGlobalAnsi(sDeviceUUID);
                ret = SystemManagerWrapper.GetServiceInfoSync(sm, loginId, rSeqNum, (sbyte*)devStrPtr.ToPointer(), (IDeviceStorage*)m_pStorage);
                Marshal.FreeHGlobal(devStrPtr);
            }
            return ret;
        }

        public unsafe int AutoDiscoverSM(int timeout) {
            return SystemManagerWrapper.AutoDiscoverSM(sm, timeout);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                this.DestroyWrapper();
            }
        }

        public void Dispose() {
            Dispose(true);
            // This object has already been disposed here, so the runtime is told not to finalize
            // it.
            GC.SuppressFinalize(this);
        }
    }
}
