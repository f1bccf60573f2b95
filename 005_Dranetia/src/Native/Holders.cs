/*
 * Holders of one native interface pointer each, and the native media event sink, which keeps a
 * handle of its managed proxy after its interface pointer and a reference count after that.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativePipeline { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeLink { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeTemplate { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeSurfaceReader { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeRenderer { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeObjectParams { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeMediaEventSink { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeMediaEvent { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeMediaControl { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeFramework { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeEventData { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeQuartz { }

namespace Dranetia.Mpf
{
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public struct NativeMediaEventSink { }
}
