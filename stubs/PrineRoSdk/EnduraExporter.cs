/*
 * STAND-IN for the SDK's native exporter. Nothing here starts an export, so it stays idle: there
 * is nothing to stop, polling reports no export running (-1), and no error has happened.
 */
using System;
using System.Runtime.InteropServices;

namespace PrineRo
{
    public unsafe struct EnduraExporter
    {
        int m_nRunning;
        int m_nErrorCode;

        public static EnduraExporter* New()
        {
            EnduraExporter* p = (EnduraExporter*)Marshal.AllocHGlobal(sizeof(EnduraExporter));
            *p = new EnduraExporter();
            return p;
        }

        public static void Delete(EnduraExporter* p)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }

        public bool StopExport()
        {
            bool wasRunning = m_nRunning != 0;
            m_nRunning = 0;
            return wasRunning;
        }

        public int PollStatus(int timeout)
        {
            return m_nRunning != 0 ? 0 : -1;
        }

        public int GetErrorCode()
        {
            return m_nErrorCode;
        }
    }
}
