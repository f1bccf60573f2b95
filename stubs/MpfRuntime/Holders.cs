/*
 * STAND-IN for the native runtime's interface pointer holders (smart pointers) that the glue names:
 * each holds one interface pointer, with the 32-bit size the glue assumes; the glue's Attach and
 * Release members fill and empty them.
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
