/*
 * Creates a native event manager for a device address and port, optionally with a native agent
 * that calls back into NotifyEvent so events reach the managed listener. The constructor first
 * builds the agent, but only when a listener is given. It then copies the four strings to ANSI
 * memory, builds the manager with them and frees the copies. Both native objects are constructed
 * in memory from NativeModule.New, which is deleted if construction throws; a manager that fails
 * to construct releases the agent too. Dispose(true) hands cleanup to ReleaseNative.
 */
using System;
using System.Runtime.InteropServices;

namespace PrineRo
{
    public partial class EventManagerNet : System.IDisposable
    {
        private unsafe EventManager* m_pEventManager;
        private unsafe NativeEventAgent* m_pNativeEventAgent;
        private IEventAgentNet m_pAgentNet;

        public unsafe EventManagerNet(string sIp, string sPort, IEventAgentNet pAgent, bool bForceNotToUseSm, string sSmIp, string sSmPort)
        {
            m_pAgentNet = pAgent;
            // Native callbacks reach NotifyEvent through this delegate.
            CallbackDelegate pCallback = new CallbackDelegate(NotifyEvent);

            NativeEventAgent* pNativeEventAgent = null;
            if (pAgent != null)
            {
                NativeEventAgent* pAgentMemory = (NativeEventAgent*)NativeModule.New(12u);
                bool bAgentConstructed = false;
                try
                {
                    // bAgentConstructed is set only after construction returns, so the finally
                    // block deletes the raw memory only when the constructor throws.
                    pNativeEventAgent = (pAgentMemory != null) ? NativeModule.ConstructNativeEventAgent(pAgentMemory, pCallback) : null;
                    bAgentConstructed = true;
                }
                finally
                {
                    if (!bAgentConstructed)
                    {
                        NativeModule.Delete(pAgentMemory);
                    }
                }
            }
            m_pNativeEventAgent = pNativeEventAgent;

            // The native constructor needs char pointers, so each string is copied to unmanaged
            // ANSI memory and freed once construction is done or has failed.
            IntPtr ptrIpAddr = Marshal.StringToHGlobalAnsi(sIp);
            IntPtr ptrIpPort = Marshal.StringToHGlobalAnsi(sPort);
            IntPtr ptrSmIp = Marshal.StringToHGlobalAnsi(sSmIp);
            IntPtr ptrSmPort = Marshal.StringToHGlobalAnsi(sSmPort);

            EventManager* pManagerMemory = (EventManager*)NativeModule.New(8u);
            EventManager* pEventManager = null;
            bool bManagerConstructed = false;
            try
            {
                if (pManagerMemory != null)
                {
                    // Without a listener the manager gets a null agent, so no events are
                    // forwarded.
                    IEventAgent* pNativeAgent = (pAgent == null) ? null : (IEventAgent*)m_pNativeEventAgent;
                    pEventManager = NativeModule.ConstructEventManager(pManagerMemory, (sbyte*)ptrIpAddr.ToPointer(), (sbyte*)ptrIpPort.ToPointer(), pNativeAgent, bForceNotToUseSm, (sbyte*)ptrSmIp.ToPointer(), (sbyte*)ptrSmPort.ToPointer());
                }
                // This is also reached when allocation returned null, and then m_pEventManager
                // stays null.
                bManagerConstructed = true;
            }
            finally
            {
                if (!bManagerConstructed)
                {
                    NativeModule.Delete(pManagerMemory);
                    ReleaseNative();
                }

                Marshal.FreeHGlobal(ptrSmPort);
                Marshal.FreeHGlobal(ptrSmIp);
                Marshal.FreeHGlobal(ptrIpPort);
                Marshal.FreeHGlobal(ptrIpAddr);
            }
            m_pEventManager = pEventManager;
        }


        /// <summary>
        /// Only the disposing path calls ReleaseNative; a false argument does nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }

        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);

        }
    }
}
