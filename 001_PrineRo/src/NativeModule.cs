/*
 * The wrapper's own native glue: raw memory for native objects, constructors that build them in
 * that memory, and the native event agent that hands events to a CallbackDelegate.
 */
using System;
using System.Runtime.InteropServices;

namespace PrineRo
{
    internal static unsafe class NativeModule
    {
        /// <summary>
        /// Gives zeroed memory. Callers give sizes of the 32-bit layout, so they are scaled to this
        /// process's pointer size.
        /// </summary>
        public static void* New(uint size)
        {
            int bytes = (int)size * IntPtr.Size / 4;
            byte* p = (byte*)Marshal.AllocHGlobal(bytes);
            for (int i = 0; i < bytes; i++) { p[i] = 0; }
            return p;
        }

        public static void Delete(void* p)
        {
            if (p != null)
            {
                Marshal.FreeHGlobal((IntPtr)p);
            }
        }

        public static NativeEventAgent* ConstructNativeEventAgent(NativeEventAgent* p, CallbackDelegate pCallback)
        {
            return NativeEventAgent.Construct(p, pCallback);
        }

        public static EventManager* ConstructEventManager(EventManager* p, sbyte* sIp, sbyte* sPort, IEventAgent* pAgent, bool bForceNotToUseSm, sbyte* sSmIp, sbyte* sSmPort)
        {
            return EventManager.Construct(p, sIp, sPort, pAgent, bForceNotToUseSm, sSmIp, sSmPort);
        }
    }

    /// <summary>
    /// A native IEventAgent whose NotifyEvent calls the managed callback it holds.
    /// </summary>
    internal unsafe struct NativeEventAgent
    {
        private static readonly IEventAgent.NotifyEventCall s_notify = Notify;
        private static readonly IntPtr s_pfnNotify = GCHandle.ToIntPtr(GCHandle.Alloc(s_notify));

        public IEventAgent m_base;
        private IntPtr m_hCallback;

        public static NativeEventAgent* Construct(NativeEventAgent* p, CallbackDelegate pCallback)
        {
            p->m_base.m_pfnNotifyEvent = s_pfnNotify;
            p->m_hCallback = GCHandle.ToIntPtr(GCHandle.Alloc(pCallback));
            return p;
        }

        /// <summary>
        /// Frees the agent's handle of its callback and the memory it was built in.
        /// </summary>
        public static void Delete(NativeEventAgent* p)
        {
            if (p->m_hCallback != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(p->m_hCallback).Free();
            }
            NativeModule.Delete(p);
        }

        private static void Notify(IEventAgent* self, sbyte* sResponse, Event* pEvent)
        {
            NativeEventAgent* p = (NativeEventAgent*)self;
            if (p->m_hCallback != IntPtr.Zero)
            {
                ((CallbackDelegate)GCHandle.FromIntPtr(p->m_hCallback).Target)(sResponse, pEvent);
            }
        }
    }
}
