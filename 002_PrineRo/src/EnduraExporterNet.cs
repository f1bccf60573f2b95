/*
 * Wraps one native exporter pointer. The constructor allocates it, StopExport, PollStatus and
 * GetErrorCode forward their calls to it, and Dispose releases it through DeleteExporter.
 */
using System;
using System.Runtime.InteropServices;

namespace PrineRo
{
    public unsafe class EnduraExporterNet : IDisposable
    {
        /// <summary>
        /// This class owns the native instance. The pointer becomes null once the instance is
        /// deleted.
        /// </summary>
        private EnduraExporter* m_pEnduraExporter;

        public EnduraExporterNet()
        {
            m_pEnduraExporter = EnduraExporter.New();
        }

        private unsafe void DeleteExporter()
        {
            if (m_pEnduraExporter != null)
            {
                EnduraExporter.Delete(m_pEnduraExporter);
                // Clearing the pointer makes a repeated Dispose call skip Delete instead of
                // releasing the instance twice.
                m_pEnduraExporter = null;
            }
        }

        /// <summary>
        /// Marshals the result as a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool StopExport()
        {
            return m_pEnduraExporter->StopExport();
        }

        public int PollStatus(int timeout)
        {
            return m_pEnduraExporter->PollStatus(timeout);
        }

        public int GetErrorCode()
        {
            return m_pEnduraExporter->GetErrorCode();
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The native instance is released only when disposing is true, which the public
            // Dispose passes.
            if (disposing)
            {
                DeleteExporter();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
