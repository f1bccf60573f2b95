/*
 * The native storage given to the SDK: its entries forward each device to the managed
 * IDeviceStorageNet that was set last.
 */
namespace PrineRo {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// m_base must stay the first field, because the native side receives a DeviceStore* as an
    /// IDeviceStorage* and StorageOf casts that pointer straight back.
    /// </summary>
    internal unsafe struct DeviceStore {
        private static readonly IDeviceStorage.DeviceCall s_add = Add;
        private static readonly IDeviceStorage.DeviceCall s_delete = Remove;
        private static readonly IDeviceStorage.DeviceCall s_update = Update;
        /// <summary>
        /// Each delegate stays reachable through its static field and a GCHandle that nothing here
        /// frees, so every DeviceStore shares the same three entries.
        /// </summary>
        private static readonly IntPtr s_pfnAdd = GCHandle.ToIntPtr(GCHandle.Alloc(s_add));
        private static readonly IntPtr s_pfnDelete = GCHandle.ToIntPtr(GCHandle.Alloc(s_delete));
        private static readonly IntPtr s_pfnUpdate = GCHandle.ToIntPtr(GCHandle.Alloc(s_update));

        public IDeviceStorage m_base;
        /// <summary>
        /// GCHandle of the current managed storage; IntPtr.Zero means none is set, and the three
        /// entries then do nothing.
        /// </summary>
        private IntPtr m_hStorageNet;

        public static DeviceStore* New() {
            // NativeModule.New scales the 16 bytes to the pointer size, giving 32 on a 64-bit
            // process, and zeroes them, so m_hStorageNet starts as IntPtr.Zero.
            DeviceStore* p = (DeviceStore*)NativeModule.New(16u);
            p->m_base.m_pfnAddDevice = s_pfnAdd;
            p->m_base.m_pfnDeleteDevice = s_pfnDelete;
            p->m_base.m_pfnUpdateDevice = s_pfnUpdate;
            return p;
        }

        public static void Delete(DeviceStore* p) {
            // Setting null frees the storage handle before the memory that holds it goes away.
            SetIDeviceStorage(p, null);
            NativeModule.Delete(p);
        }

        public static void SetIDeviceStorage(DeviceStore* p, IDeviceStorageNet pStorage) {
            // The old handle is freed first, so calling again with a new storage, or the same one,
            // leaves exactly one handle alive.
            if (p->m_hStorageNet != IntPtr.Zero) {
                GCHandle.FromIntPtr(p->m_hStorageNet).Free();
                p->m_hStorageNet = IntPtr.Zero;
            }
            if (pStorage != null) {
                p->m_hStorageNet = GCHandle.ToIntPtr(GCHandle.Alloc(pStorage));
            }
        }

        private static IDeviceStorageNet StorageOf(IDeviceStorage* self) {
            IntPtr h = ((DeviceStore*)self)->m_hStorageNet;
            return h == IntPtr.Zero ? null : (IDeviceStorageNet)GCHandle.FromIntPtr(h).Target;
        }

        private static void Add(IDeviceStorage* self, sbyte* sUdn, sbyte* sAttributes) {
            IDeviceStorageNet storage = StorageOf(self);
            if (storage != null) {
                storage.AddDevice(new string(sUdn), new string(sAttributes));
            }
        }

        private static void Remove(IDeviceStorage* self, sbyte* sUdn, sbyte* sAttributes) {
            IDeviceStorageNet storage = StorageOf(self);
            if (storage != null) {
                // DeleteDevice takes only the UDN; sAttributes is not passed on.
                storage.DeleteDevice(new string(sUdn));
            }
        }

        private static void Update(IDeviceStorage* self, sbyte* sUdn, sbyte* sAttributes) {
            IDeviceStorageNet storage = StorageOf(self);
            if (storage != null) {
                storage.UpdateDevice(new string(sUdn), new string(sAttributes));
            }
        }
    }
}
