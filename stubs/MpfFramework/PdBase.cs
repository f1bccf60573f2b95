/*
 * STAND-IN for the native media framework's base library (PD_BASE, PD_CORE): reference-counted
 * objects reached through interface pointers, interface ids, and native error records with a chain
 * of causes. It is not the real library. An interface pointer is the address of a small block of
 * native memory; the object behind it is found in a table of live objects, so no layout is assumed
 * inside the block. Memory comes from NativeHeap, which counts what is still allocated.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public unsafe static class NativeHeap
{
    [DllImport("libc")]
    private static extern void* calloc(UIntPtr count, UIntPtr size);

    [DllImport("libc")]
    private static extern void free(void* p);

    private static int s_outstanding;

    /// <summary>
    /// Blocks not yet freed.
    /// </summary>
    public static int Outstanding { get { return s_outstanding; } }

    /// <summary>
    /// Zeroed memory of at least pointer size, from the C library.
    /// </summary>
    public static void* Allocate(uint size)
    {
        System.Threading.Interlocked.Increment(ref s_outstanding);
        return calloc((UIntPtr)Math.Max(size, (uint)IntPtr.Size), (UIntPtr)1);
    }

    public static void Free(void* p)
    {
        if (p != null)
        {
            System.Threading.Interlocked.Decrement(ref s_outstanding);
            free(p);
        }
    }
}

public struct _PD_UUID
{
    public Guid Value;
}

namespace PD_CORE
{
    public struct PdUuid
    {
        public _PD_UUID m_uuid;
    }
}

namespace PD_BASE
{
    /// <summary>
    /// What stands behind an interface pointer.
    /// </summary>
    public interface IPdObject
    {
        uint AddRef();

        uint Release();

        bool Supports(Guid iid);
    }

    public unsafe struct IPdUnknown
    {
        private static readonly Dictionary<IntPtr, IPdObject> s_objects = new Dictionary<IntPtr, IPdObject>();

        public static int LiveObjects
        {
            get { lock (s_objects) { return s_objects.Count; } }
        }

        public static void Bind(void* p, IPdObject impl)
        {
            lock (s_objects) { s_objects[(IntPtr)p] = impl; }
        }

        public static void Unbind(void* p)
        {
            lock (s_objects) { s_objects.Remove((IntPtr)p); }
        }

        public static IPdObject Of(void* p)
        {
            lock (s_objects) { return s_objects[(IntPtr)p]; }
        }

        public static uint AddRef(void* p)
        {
            return Of(p).AddRef();
        }

        public static uint Release(void* p)
        {
            return Of(p).Release();
        }

        /// <summary>
        /// The same pointer, with a reference added, when the object has the interface; else null.
        /// </summary>
        public static void* QueryInterface(void* p, Guid iid)
        {
            IPdObject impl = Of(p);
            if (!impl.Supports(iid)) { return null; }
            impl.AddRef();
            return p;
        }
    }

    /// <summary>
    /// A native error record: message, type, id, file and line, and the error that caused it.
    /// </summary>
    public unsafe struct PdException
    {
        public sbyte* m_sMessage;
        public sbyte* m_sErrorType;
        public int m_nErrorId;
        public sbyte* m_sFilename;
        public int m_nLineNumber;
        public PdException* m_pExtCause;

        public static PdException* New(string message, string errorType, int errorId, string filename, int line, PdException* cause)
        {
            PdException* e = (PdException*)NativeHeap.Allocate((uint)sizeof(PdException));
            e->m_sMessage = (sbyte*)Marshal.StringToHGlobalAnsi(message);
            e->m_sErrorType = (sbyte*)Marshal.StringToHGlobalAnsi(errorType);
            e->m_nErrorId = errorId;
            e->m_sFilename = (sbyte*)Marshal.StringToHGlobalAnsi(filename);
            e->m_nLineNumber = line;
            e->m_pExtCause = cause;
            return e;
        }

        /// <summary>
        /// Frees the record and its chain of causes.
        /// </summary>
        public static void Delete(PdException* e)
        {
            while (e != null)
            {
                PdException* cause = e->m_pExtCause;
                Marshal.FreeHGlobal((IntPtr)e->m_sMessage);
                Marshal.FreeHGlobal((IntPtr)e->m_sErrorType);
                Marshal.FreeHGlobal((IntPtr)e->m_sFilename);
                NativeHeap.Free(e);
                e = cause;
            }
        }
    }
}
