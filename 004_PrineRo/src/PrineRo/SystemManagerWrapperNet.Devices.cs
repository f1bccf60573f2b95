/*
 * Creates the native manager and device store, lists devices into a caller's storage, gives a
 * device's service id, and destroys both native objects.
 */
namespace PrineRo {
    using System;
    using System.Runtime.InteropServices;

    public partial class SystemManagerWrapperNet {
        public unsafe SystemManagerWrapperNet() {
            // Both native objects are made together, because GetDevices needs the manager and
            // hands it the store.
            sm = SystemManagerWrapper.New();
            m_pStorage = DeviceStore.New();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetDevices(int loginId, ref int numSms, string sFilter, IDeviceStorageNet pStorage) {
            bool ret = false;
            // A null storage is refused before any native work, and the store is left as it was.
            if (pStorage == null) {
                return ret;
            }

            if (sm != null) {
                // The store keeps this storage after the call returns, until the next GetDevices
                // or DestroyWrapper replaces or frees it.
                DeviceStore.SetIDeviceStorage(m_pStorage, pStorage);
                IntPtr filterPtr = Marshal.StringToHGlobalAnsi(sFilter);
                // numSms goes through a local because a ref parameter's address can't be taken
                // here; the native value is copied back whether or not the call succeeds.
                int nSms = numSms;
                // The cast works because the store's IDeviceStorage part is its first field.
                ret = SystemManagerWrapper.GetDevices(sm, loginId, &nSms, (sbyte*)filterPtr.ToPointer(), (IDeviceStorage*)m_pStorage);
                numSms = nSms;
                Marshal.FreeHGlobal(filterPtr);
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetServiceID(int loginId, string sUdn, string sServiceType, ref string sServiceId) {
            bool ret = false;
            if (sm != null) {
                IntPtr udnPtr = Marshal.StringToHGlobalAnsi(sUdn);
                IntPtr typePtr = Marshal.StringToHGlobalAnsi(sServiceType);
                // A 256-byte stack buffer receives the id; sServiceId changes only on success.
                sbyte* serviceId = stackalloc sbyte[256];
                ret = SystemManagerWrapper.GetServiceID(sm, loginId, (sbyte*)udnPtr.ToPointer(), (sbyte*)typePtr.ToPointer(), serviceId, 256);
                if (ret) {
                    sServiceId = new string(serviceId);
                }
                Marshal.FreeHGlobal(typePtr);
                Marshal.FreeHGlobal(udnPtr);
            }
            return ret;
        }

        private unsafe void DestroyWrapper() {
            // The manager goes first, then the store; each pointer is cleared, so a second call
            // does nothing.
            if (sm != null) {
                SystemManagerWrapper.Delete(sm);
                sm = null;
            }
            if (m_pStorage != null) {
                DeviceStore.Delete(m_pStorage);
                m_pStorage = null;
            }
        }
    }
}
