/*
 * The native media event sink: it keeps a handle of its managed proxy after its interface pointer,
 * and a reference count after that.
 */
using System.Runtime.InteropServices;

namespace Dranetia.Mpf
{
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public struct NativeMediaEventSink { }
}
