/*
 * Keeps the module's startup and shutdown state, declares the native entry points it calls, and
 * supplies managed helpers for raw native memory. A load goes through InitializeNativeModule: it
 * raises DomainRefCount, records a failure message in a GCHandle slot, and undoes the count if
 * loading throws. OnAppDomainUnload later runs the exit callback once and tears down the default
 * domain when the count reaches zero. The two exit-list initializers first make sure a lazily
 * created lock object exists, counted by LockDepth, and then allocate encoded exit lists. The
 * other helpers convert narrow strings, keep a facet list freed at module exit, and manage holder
 * structs whose first word is a native interface pointer, built on Attach and Release calls.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// OnAppDomainUnload sets this to 1 with Interlocked.Exchange, and only the call that saw 0
    /// runs the exit callback, so repeated unload notifications do nothing. ResetExitCallbackRan
    /// puts it back to 0. FixedAddressValueType keeps each static in this group at one unchanging
    /// address.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitCallbackRan;
    
    /// <summary>
    /// Each progress state here is only written by its matching Reset method below, which sets it
    /// to Idle.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State StartupProgress;
    
    /// <summary>
    /// Cleared by ResetIsInitialized; nothing shown here sets it to true.
    /// </summary>
    [FixedAddressValueType]
    internal static bool IsInitialized;
    
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State ShutdownProgress;
    
    /// <summary>
    /// Gate for OnAppDomainUnload: while this is 0 an unload notification neither runs the exit
    /// callback nor changes DomainRefCount. ResetExitRegistered sets it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitRegistered;
    
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State ModuleProgress;
    
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State DomainProgress;
    
    /// <summary>
    /// Capacity recorded for the app-domain exit list. _initatexit_app_domain sets it to 32 when it
    /// allocates the 128-byte block behind the list.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    
    /// <summary>
    /// Start of the app-domain exit list. It holds the value returned by _encode_pointer, not the
    /// raw address from AllocHGlobal.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate* <void>* __onexitbegin_app_domain;
    
    /// <summary>
    /// Set equal to the begin pointer when the list is created. Begin equal to end marks a list
    /// with no entries yet.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate* <void>* __onexitend_app_domain;
    
    /// <summary>
    /// Raw form of a GCHandle. GetPinnedValue turns it back into a handle only when it is non-null.
    /// SetPinnedValue and EnsurePinnedValue clear it before storing a new lock object.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* GCHandleCookie;
    
    /// <summary>
    /// Nesting count for the lock object. EnsurePinnedValue resets it to 0 when it creates a fresh
    /// object and then adds 1, and the decrement methods release the object once the count falls
    /// back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int LockDepth;
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* _getFiberPtrId();
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="_amsg_exit")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void _amsg_exit(int p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void __security_init_cookie();
    
    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint="Sleep")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void Sleep(uint p0);
    
    /// <summary>
    /// Both ThrowModuleLoadException overloads bind the same native entry. InitializeNativeModule
    /// uses the two-argument form, passing the message read from the GCHandle slot and the caught
    /// exception, or null when the thrown object was not an Exception.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcm90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="ThrowModuleLoadException")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void ThrowModuleLoadException(string p0, global::System.Exception p1);
    
    [global::System.Runtime.InteropServices.DllImport("msvcm90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="ThrowModuleLoadException")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void ThrowModuleLoadException(string p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcm90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="TerminateModuleLoad")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void TerminateModuleLoad();
    
    /// <summary>
    /// CleanupAfterFailedInit calls this when undoing a failed load itself throws. p0 is the
    /// original failure and p1 is the cleanup failure.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcm90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="ThrowNestedModuleLoadException")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void ThrowNestedModuleLoadException(global::System.Exception p0, global::System.Exception p1);
    
    /// <summary>
    /// Receives the EventHandler that RegisterUnloadEventsOrReport wraps around OnAppDomainUnload.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcm90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="RegisterModuleUninitializer")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void RegisterModuleUninitializer(global::System.EventHandler p0);
    
    /// <summary>
    /// RunDomainExitCleanup calls this only when native initialization was started from the
    /// constructor path.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="_cexit")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void _cexit();
    
    [global::System.Runtime.InteropServices.DllImport("libstdc++.so.6", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="_ZSt9terminatev")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void terminate();
    
    /// <summary>
    /// With the ThisCall convention, as on this and the other ThisCall imports, p0 is the native
    /// object the member function acts on.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="DecrementFacetRef")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe Native.locale.facet* DecrementFacetRef(Native.locale.facet* p0);
    
    /// <summary>
    /// Two-buffer form: p0 is the target and p1 the source. A one-argument overload further down
    /// binds the same entry name, and a char-pointer overload binds a different entry.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="AssignBuffer")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe Native.NativeBuffer* AssignBuffer(Native.NativeBuffer* p0, Native.NativeBuffer* p1);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="DestroyBuffer")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void DestroyBuffer(Native.NativeBuffer* p0);
    
    /// <summary>
    /// Gives the character pointer of a native buffer. GetLogicErrorWhat, GetRuntimeErrorWhat and
    /// ConvertStdStringToManaged read their text through it.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="GetBufferChars")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* GetBufferChars(Native.NativeBuffer* p0);
    
    // operator new: the allocation stand-in hands out zeroed blocks of at least pointer size.
    public static unsafe void* @new(uint p0) {
        return NativeHeap.Allocate(p0);
    }
    
    // operator delete: frees what the allocation stand-in handed out.
    public static unsafe void delete(void* p0) {
        NativeHeap.Free(p0);
    }
    
    [global::System.Runtime.InteropServices.DllImport("libc", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="free")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void DeleteArray(void* p0);
    
    /// <summary>
    /// _Fac_tidy_m pairs this with LeaveLockit, using the same id of 0 for both calls.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="EnterLockit")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void EnterLockit(int p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="LeaveLockit")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void LeaveLockit(int p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="CopyException")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe Native.exception* CopyException(Native.exception* p0, Native.exception* p1);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="DestroyException")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void DestroyException(Native.exception* p0);
    
    [global::System.Runtime.InteropServices.DllImport("libc", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="abort")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void abort();
    
    /// <summary>
    /// Used on the begin pointers of both exit lists as they are created. _decode_pointer reverses
    /// it.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="_encode_pointer")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* _encode_pointer(void* p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="_decode_pointer")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* _decode_pointer(void* p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="_encoded_null")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* _encoded_null();
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="__FrameUnwindFilter")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="GetBufferLength")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe uint GetBufferLength(Native.NativeBuffer* p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="AssignCopyOnly")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe Native.NativeCopyOnly* AssignCopyOnly(Native.NativeCopyOnly* p0, Native.NativeCopyOnly* p1);
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="__CxxQueryExceptionSize")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern int __CxxQueryExceptionSize();
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="__CxxDetectRethrow")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int __CxxDetectRethrow(void* p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="__CxxUnregisterExceptionObject")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="__CxxExceptionFilter")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
    
    /// <summary>
    /// GetWideCharLengthOf calls this with a null destination and size 0 to learn the required
    /// length. ConvertMultiByteToWide calls it again with a real buffer and capacity.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint="MultiByteToWideChar")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);
    
    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint="WideCharToMultiByte")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="__CxxRegisterExceptionObject")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);
    
    /// <summary>
    /// Bound to malloc. Memory from it pairs with DeleteArray, which is bound to free.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("libc", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="malloc")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* AllocateMemory(uint p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="GetExceptionWhat")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* GetExceptionWhat(Native.exception* p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="??4ae@std@@QAEAAV01@PBD@Z")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe Native.NativeBuffer* AssignBuffer(Native.NativeBuffer* p0, sbyte* p1);
    
    /// <summary>
    /// Two ConstructUuid overloads bind one entry: this one builds from narrow text, the later one
    /// from a _PD_UUID pointer. DestroyUuid is the matching teardown for both.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("PdCore.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="ConstructUuid")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe PD_CORE.PdUuid* ConstructUuid(PD_CORE.PdUuid* p0, sbyte* p1);
    
    [global::System.Runtime.InteropServices.DllImport("PdCore.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="DestroyUuid")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void DestroyUuid(PD_CORE.PdUuid* p0);
    
    [global::System.Runtime.InteropServices.DllImport("PdCore.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="??BPdUuid@PD_CORE@@QAEPAU_PD_UUID@@XZ")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe _PD_UUID* GetUuidPointer(PD_CORE.PdUuid* p0);
    
    /// <summary>
    /// ConvertNativeStringToManaged uses it to measure a null-terminated narrow string before
    /// marshaling it.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("libc", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="strlen")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe uint strlen(sbyte* p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="AssignBuffer")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe Native.NativeBuffer* AssignBuffer(Native.NativeBuffer* p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="GetBufferCharAt")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* GetBufferCharAt(Native.NativeBuffer* p0, uint p1);
    
    [global::System.Runtime.InteropServices.DllImport("msvcp90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="ResizeBuffer")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void ResizeBuffer(Native.NativeBuffer* p0, uint p1);
    
    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint="LoadLibraryW")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe HINSTANCE__* LoadLibraryW(char* p0);
    
    [global::System.Runtime.InteropServices.DllImport("msvcr90.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="_purecall")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern int _purecall();
    
    [global::System.Runtime.InteropServices.DllImport("PdCore.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="ConstructUuid")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe PD_CORE.PdUuid* ConstructUuid(PD_CORE.PdUuid* p0, _PD_UUID* p1);
    
    [global::System.Runtime.InteropServices.DllImport("PdCore.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="CompareUuid")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int CompareUuid(PD_CORE.PdUuid* p0, _PD_UUID* p1);
    
    /// <summary>
    /// These PdBase imports read the message, code, line, file and function of a native exception
    /// object. The object is passed as p0 under ThisCall.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("PdBase.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="GetPdExceptionMessage")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* GetPdExceptionMessage(PD_BASE.PdException* p0);
    
    [global::System.Runtime.InteropServices.DllImport("PdBase.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="GetPdExceptionCode")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int GetPdExceptionCode(PD_BASE.PdException* p0);
    
    [global::System.Runtime.InteropServices.DllImport("PdBase.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="GetPdExceptionLine")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int GetPdExceptionLine(PD_BASE.PdException* p0);
    
    [global::System.Runtime.InteropServices.DllImport("PdBase.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="GetPdExceptionFile")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* GetPdExceptionFile(PD_BASE.PdException* p0);
    
    [global::System.Runtime.InteropServices.DllImport("PdBase.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="GetPdExceptionFunction")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* GetPdExceptionFunction(PD_BASE.PdException* p0);
    
    [global::System.Runtime.InteropServices.DllImport("PdBase.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="CopyPdException")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe PD_BASE.PdException* CopyPdException(PD_BASE.PdException* p0);
    
    [global::System.Runtime.InteropServices.DllImport("PdCore.dll", SetLastError=true, CallingConvention=global::System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint="UuidToString")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe Native.NativeBuffer* UuidToString(PD_CORE.PdUuid* p0, Native.NativeBuffer* p1);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe IppStatus ippiYUV420ToRGB_8u_P3AC4R(byte** p0, int* p1, byte* p2, int p3, IppiSize p4);
    
    /// <summary>
    /// uint.MaxValue marks a reason that was never recorded, so any recorded value, including 0,
    /// counts as attached.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainAttached() {
        return __native_dllmain_reason != uint.MaxValue;
    }
    
    /// <summary>
    /// True only when the recorded DllMain reason is exactly 1. The unset marker uint.MaxValue
    /// gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainProcessAttach() {
        return __native_dllmain_reason == 1u;
    }
    
    /// <summary>
    /// True only when the recorded DllMain reason is exactly 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainProcessDetach() {
        return __native_dllmain_reason == 0u;
    }
    
    /// <summary>
    /// Uses the same uint.MaxValue marker as IsDllMainAttached, but reads the separate vcclrit
    /// reason.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsVcclritAttached() {
        return __native_vcclrit_reason != uint.MaxValue;
    }
    
    /// <summary>
    /// The checks run in order and the first match decides the result. Trace: DllMain reason unset
    /// gives true; reason 1 with the vcclrit reason unset gives false; reason 2 with the vcclrit
    /// reason unset gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeUnloadPending() {
        // An unrecorded DllMain reason answers true at once, before the vcclrit reason is looked
        // at.
        if (__native_dllmain_reason == uint.MaxValue) {
            return true;
        }
        // Any recorded vcclrit reason answers true, whatever the DllMain reason holds.
        if (__native_vcclrit_reason != uint.MaxValue) {
            return true;
        }
        // Here the DllMain reason is recorded and the vcclrit reason is not. Only the values 1 and
        // 0 give false.
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }
    
    /// <summary>
    /// Ignores the cookie and always reports 0.
    /// </summary>
    internal static unsafe int ReleaseCookieCallback(void* cookie) {
        global::System.GC.KeepAlive((int.MaxValue));
        return 0;
    }
    
    /// <summary>
    /// True in either of two cases. First, per-process initialization exists and has not run.
    /// Second, native initialization exists, has not run, and the startup state is still
    /// uninitialized. A native startup already in progress or finished makes the second case false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunStartupExit() {
        return (HasPerProcessInit() && !PerProcessInitialized)
            || (HasNativeInit() && !NativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized);
    }
    
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLoaderLockHeld() {
        return LoaderLockHeld;
    }

    /// <summary>
    /// Each Reset method writes one independent field, so they can run in any order.
    /// </summary>
    internal static void ResetExitRegistered() {
        ExitRegistered = 0;
    }
    
    internal static void ResetExitCallbackRan() {
        ExitCallbackRan = 0;
    }
    
    internal static void ResetIsInitialized() {
        IsInitialized = false;
    }
    
    internal static void ResetModuleProgress() {
        ModuleProgress=CrtImplementationDetails.Progress.State.Idle;
    }
    
    internal static void ResetShutdownProgress() {
        ShutdownProgress=CrtImplementationDetails.Progress.State.Idle;
    }

    internal static void ResetDomainProgress() {
        DomainProgress=CrtImplementationDetails.Progress.State.Idle;
    }
    
    internal static void ResetStartupProgress() {
        StartupProgress=CrtImplementationDetails.Progress.State.Idle;
    }
    
    /// <summary>
    /// The message is stored before InitializeDefaultDomain runs. If that call throws, the text
    /// read back from the slot by InitializeNativeModule is this one rather than the generic load
    /// message.
    /// </summary>
    internal static unsafe void ReportDefaultDomainLoadFailure(CrtImplementationDetails.LanguageSupport* languageSupport) {
        SetGCHandleMessage(((StringHandleSlot*)(languageSupport)), "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }
    
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void RegisterUnloadEventsOrReport(CrtImplementationDetails.LanguageSupport* languageSupport) {
        // Replaces the slot message first, so a failure while registering OnAppDomainUnload is
        // reported with this text.
        SetGCHandleMessage(((StringHandleSlot*)(languageSupport)), "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new global::System.EventHandler(OnAppDomainUnload));
    }
    
    /// <summary>
    /// CleanupAfterFailedInit runs the exit callback through this wrapper, while OnAppDomainUnload
    /// calls _app_exit_callback directly.
    /// </summary>
    internal static void RunAppExitCallback() {
        _app_exit_callback();
    }
    
    /// <summary>
    /// Runs the exit callback, then clears the initialization flags. Native shutdown through _cexit
    /// happens before the startup state is reset, so that state reads uninitialized only after the
    /// shutdown work is done. The cookie is ignored and the result is always 0.
    /// </summary>
    internal static unsafe int RunDomainExitCleanup(void* cookie) {
        _exit_callback();
        PerProcessInitialized = false;
        // Only a native initialization started from the constructor is shut down here. Otherwise
        // NativeInitialized is cleared without calling _cexit.
        if (NativeInitializedFromConstructor) {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            NativeInitializedFromConstructor = false;
        }
        NativeInitialized = false;
        return 0;
    }
    
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Runtime.ConstrainedExecution.PrePrepareMethod()]
    internal static void OnAppDomainUnload(object source, global::System.EventArgs arguments) {
        // Unload notifications that arrive before exit registration leave every counter alone.
        if ((ExitRegistered != 0)) {
            // Exchange returns the old value, so only the first caller sees 0 and runs the body.
            // Any later or concurrent caller finds 1 and skips it.
            if ((global::System.Threading.Interlocked.Exchange(ref ExitCallbackRan, 1) == 0)) {
                // The decrement happens before the callback and its result is kept. For example, a
                // count of 2 drops to 1 and the default domain stays up; a count of 1 drops to 0
                // and it is uninitialized after the callback.
                bool flag = (global::System.Threading.Interlocked.Decrement(ref DomainRefCount) == 0);
                _app_exit_callback();
                if (flag) {
                    UninitializeDefaultDomain();
                }
            }
        }
    }

    /// <summary>
    /// Undoes the DomainRefCount increment made by InitializeNativeModule, runs the exit callback,
    /// and uninitializes the default domain if this was the last reference. Any exception during
    /// that cleanup is reported together with innerException, so neither failure is lost.
    /// </summary>
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void CleanupAfterFailedInit(CrtImplementationDetails.LanguageSupport* languageSupport, global::System.Exception innerException) {
        try {
            // Captured before the callback runs, as in OnAppDomainUnload. Reaching 0 means no
            // other domain still holds the module.
            bool flag = (global::System.Threading.Interlocked.Decrement(ref DomainRefCount) == 0);
            RunAppExitCallback();
            if (flag) {
                UninitializeDefaultDomain();
            }
        }
        catch (global::System.Exception exception) {
            // Reports both the load failure and the cleanup failure as one nested load exception.
            ThrowNestedModuleLoadException(innerException, exception);
        }
        catch {
            // This catch handles thrown objects that are not System.Exception, so there is no
            // second exception to pass and null is given.
            ThrowNestedModuleLoadException(innerException, null);
        }
    }
    
    /// <summary>
    /// Sets a generic failure message, takes a domain reference, then runs InitializeCore. On any
    /// failure, the reference is given back only if it was taken, and a load exception is raised
    /// with whatever message the slot holds by then. Steps inside InitializeCore may have replaced
    /// that message with a more specific one.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void InitializeNativeModule(CrtImplementationDetails.LanguageSupport* languageSupport) {
        // Records whether DomainRefCount was incremented, so the catch blocks undo only an
        // increment that actually happened.
        bool flag = false;
        global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try {
            SetGCHandleMessage(((StringHandleSlot*)(languageSupport)), "The C++ module failed to load.\n");
            global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The work sits in the finally of an empty try because a thread abort does not
            // interrupt a finally block. The increment and the flag therefore change together or
            // not at all.
            try {
            }
            finally {
                global::System.Threading.Interlocked.Increment(ref DomainRefCount);
                flag = true;
            }
            // Exceptions from here reach the catches below with the flag already true, so cleanup
            // always runs for them.
            InitializeCore(languageSupport);
        }
        catch (global::System.Exception dotnetException) {
            // Without the flag an exception from setting the message would skip
            // CleanupAfterFailedInit, since no reference had been taken.
            if (flag) {
                CleanupAfterFailedInit(languageSupport, dotnetException);
            }
            // The message is read after cleanup, so it reflects the last step that set it before
            // the failure.
            ThrowModuleLoadException(GetGCHandleMessage(((StringHandleSlot*)(languageSupport))), dotnetException);
        }
        catch {
            // Same path as above for thrown objects that are not System.Exception. The load
            // exception is raised with a null inner exception.
            if (flag) {
                CleanupAfterFailedInit(languageSupport, null);
            }
            ThrowModuleLoadException(GetGCHandleMessage(((StringHandleSlot*)(languageSupport))), ((global::System.Exception)(null)));
        }
    }
    
    /// <summary>
    /// The language-support block is used as a slot whose first word holds a GCHandle. This
    /// allocates that handle with a null target and returns the same pointer.
    /// </summary>
    internal static unsafe CrtImplementationDetails.LanguageSupport* AllocateLanguageSupport(CrtImplementationDetails.LanguageSupport* languageSupport) {
        AllocateGCHandleSlot(((StringHandleSlot*)(languageSupport)));
        return languageSupport;
    }
    
    /// <summary>
    /// Frees the handle created by AllocateLanguageSupport. After this, SetGCHandleMessage and
    /// GetGCHandleMessage must not be used on the block.
    /// </summary>
    internal static unsafe void ReleaseLanguageSupport(CrtImplementationDetails.LanguageSupport* languageSupport) {
        FreeGCHandleSlot(((StringHandleSlot*)(languageSupport)));
    }
    
    /// <summary>
    /// GCHandle.Alloc(null) gives a normal handle with no target yet. Its raw value is written into
    /// the slot's first word, so later calls can rebuild the handle from that word.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe StringHandleSlot* AllocateGCHandleSlot(StringHandleSlot* slot) {
        global::System.IntPtr value = ((global::System.IntPtr)(global::System.Runtime.InteropServices.GCHandle.Alloc(null)));
        *((void**)(slot)) = value.ToPointer();
        return slot;
    }

    /// <summary>
    /// Rebuilds the handle from the slot's first word, frees it, then writes 0 to the first 32 bits
    /// of the slot. Freeing a slot twice or one never allocated is not guarded here.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeGCHandleSlot(StringHandleSlot* slot) {
        global::System.IntPtr ptr = new global::System.IntPtr(*((void**)(slot)));
        global::System.Runtime.InteropServices.GCHandle value = (global::System.Runtime.InteropServices.GCHandle)(ptr);
        value.Free();
        *((int*)(slot)) = 0;
    }
    
    /// <summary>
    /// Rebuilds the handle from the slot and retargets it to the given string; the handle itself
    /// stays the same. The slot must have been allocated first, otherwise the conversion from
    /// IntPtr fails.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe StringHandleSlot* SetGCHandleMessage(StringHandleSlot* slot, string handle) {
        global::System.IntPtr ptr = new global::System.IntPtr(*((void**)(slot)));
        global::System.Runtime.InteropServices.GCHandle value = (global::System.Runtime.InteropServices.GCHandle)(ptr);
        value.Target = handle;
        return slot;
    }
    
    /// <summary>
    /// Returns the string currently targeted by the slot's handle, which is the last text stored by
    /// SetGCHandleMessage. The target is null if no message was ever set.
    /// </summary>
    internal static unsafe string GetGCHandleMessage(StringHandleSlot* slot) {
        global::System.IntPtr ptr = new global::System.IntPtr(*((void**)(slot)));
        global::System.Runtime.InteropServices.GCHandle value = (global::System.Runtime.InteropServices.GCHandle)(ptr);
        return ((string)(value.Target));
    }
    
    /// <summary>
    /// Copies nothing from source: target is returned as it was.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Native._Container_base_aux* AssignContainerBaseAux(Native._Container_base_aux* target, Native._Container_base_aux* source) {
        return target;
    }
    
    /// <summary>
    /// The message buffer lives at byte offset 12 inside the native error object. Its characters
    /// are read with GetBufferChars, and GetRuntimeErrorWhat uses the same offset.
    /// </summary>
    internal static unsafe sbyte* GetLogicErrorWhat(Native.logic_error* error) {
        return GetBufferChars(((Native.NativeBuffer*)(((byte*)(error)) + 12)));
    }
    
    internal static unsafe sbyte* GetRuntimeErrorWhat(Native.runtime_error* error) {
        return GetBufferChars(((Native.NativeBuffer*)(((byte*)(error)) + 12)));
    }
    
    /// <summary>
    /// Adds pf to the app-domain exit list through _atexit_m_appdomain. Any nonzero result is
    /// treated as fatal and ends the process with abort rather than returning an error.
    /// </summary>
    internal static unsafe void _AtModuleExit_m(delegate* <void> pf) {
        if ((_atexit_m_appdomain(pf) != 0)) {
            abort();
        }
    }
    
    /// <summary>
    /// Node layout: the next-node pointer is at byte 0 and the facet pointer at byte 4, which is
    /// the same layout RegisterFacet fills in by hand.
    /// </summary>
    internal static unsafe Native._Fac_node* InitFacetNode(Native._Fac_node* node, Native._Fac_node* _Nextarg, Native.locale.facet* _Facptrarg) {
        *((Native._Fac_node**)(node)) = _Nextarg;
        *((Native.locale.facet**)(((byte*)(node)) + 4)) = _Facptrarg;
        return node;
    }
    
    /// <summary>
    /// Empties the facet list under the native lock with id 0. Each node is unlinked from the head
    /// before it is destroyed and freed. RegisterFacet schedules this to run at module exit.
    /// </summary>
    internal static unsafe void _Fac_tidy_m() {
        Native._Fac_node* temp;
        // The same id must be given to EnterLockit and LeaveLockit.
        int dwLockId = 0;
        bool flag = false;
        global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try {
            global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The lock is taken in a finally so that it and the flag cannot be split by an abort.
            // The outer finally leaves the lock only if the flag shows it was entered.
            try {
            }
            finally {
                EnterLockit(dwLockId);
                flag = true;
            }
            // The head is advanced before the old node is destroyed, so the next pointer is read
            // while the node is still valid.
            while (FacetListHead != null) {
                temp = FacetListHead;
                FacetListHead = *((Native._Fac_node**)(FacetListHead));
                // Flag bit 1 makes DestroyFacetNode free the node memory as well as its contents.
                DestroyFacetNode(temp, 1u);
            }
        }
        finally {
            // If EnterLockit never completed, LeaveLockit is skipped so an unheld lock is not
            // released.
            if (flag) {
                LeaveLockit(dwLockId);
            }
        }
    }

    /// <summary>
    /// Destroys the node contents, then frees the node only when bit 0 of flags is set. A flags
    /// value of 0 leaves the memory for the caller. The same pointer is returned either way.
    /// </summary>
    internal static unsafe void* DestroyFacetNode(Native._Fac_node* node, uint flags) {
        DestroyFacetNodeContents(node);
        if (((flags & 1) != 0)) {
            delete(node);
        }
        return node;
    }
    
    /// <summary>
    /// Pushes a new 8-byte node holding the facet onto the front of the list. The first
    /// registration, made while the list is empty, also schedules _Fac_tidy_m for module exit, so
    /// the list is freed once at teardown.
    /// </summary>
    internal static unsafe void RegisterFacet(Native.locale.facet* _Facptrarg) {
        // The list is empty only before the first registration or after a tidy, so the exit hook
        // is scheduled again if facets are registered after a cleanup.
        if ((FacetListHead == null)) {
            _AtModuleExit_m(&_Fac_tidy_m);
        }
        // 8 bytes hold the 4-byte next pointer at offset 0 and the 4-byte facet pointer at offset
        // 4.
        Native._Fac_node* memory=((Native._Fac_node*)(@new(8u)));
        bool constructed = false;
        Native._Fac_node* result;
        // The node links to the current head, so the newest facet sits at the front. A null
        // allocation gives a null result.
        try {
            if (memory != null) {
                *((Native._Fac_node**)(memory)) = FacetListHead;
                *((Native.locale.facet**)(((byte*)(memory)) + 4)) = _Facptrarg;
                result = memory;
            }
            else {
                result = null;
            }
            constructed = true;
        }
        finally {
            // Frees the block only if filling it did not finish. After a normal run, the list owns
            // the node.
            if ((!(constructed))) {
                delete(memory);
            }
        }
        // The head is changed only after the node is fully built.
        FacetListHead = result;
    }
    
    /// <summary>
    /// Like AssignContainerBaseAux, it returns target unchanged and reads nothing from source.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Native.NativeSlot* AssignSlotValue(Native.NativeSlot* target, Native.NativeSlot* source) {
        return target;
    }
    
    /// <summary>
    /// Returns the GCHandle rebuilt from GCHandleCookie, boxed as a ValueType, or null when the
    /// cookie is null.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe global::System.ValueType GetPinnedValue() {
        if ((GCHandleCookie != null)) {
            global::System.IntPtr ptr = new global::System.IntPtr(GCHandleCookie);
            return ((global::System.ValueType)(global::System.Runtime.InteropServices.GCHandle.FromIntPtr(ptr)));
        }
        return null;
    }
    
    /// <summary>
    /// Clears the cookie before storing the new object through StorePinnedObject, so GetPinnedValue
    /// returns null afterwards until the cookie is set again.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void SetPinnedValue(object value) {
        GCHandleCookie = null;
        StorePinnedObject(value);
    }
    
    /// <summary>
    /// Asks GetPinnedObject directly and ignores GCHandleCookie.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasPinnedValue() {
        return GetPinnedObject() != null;
    }
    
    /// <summary>
    /// Creates the lock object on first use and counts each call. The first call creates it and
    /// leaves LockDepth at 1; a second call, with the object present, makes it 2. Each call should
    /// be matched by one of the decrement methods.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void EnsurePinnedValue() {
        // A fresh object means no earlier nesting is valid, so the count restarts from 0 before
        // the increment below.
        if ((!(HasPinnedValue()))) {
            global::System.Object temp=((global::System.Object)(new global::System.Object()));
            GCHandleCookie = null;
            StorePinnedObject(((global::System.Object)(temp)));
            LockDepth = 0;
        }
        // unchecked means the increment wraps at int.MaxValue instead of throwing.
        LockDepth = unchecked((LockDepth + 1));
    }
    
    /// <summary>
    /// Undoes one EnsurePinnedValue. For example, a depth of 2 drops to 1 and the object stays; 1
    /// drops to 0 and ReleasePinnedObject runs. A call at depth 0 goes to -1 and releases nothing.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static void DecrementLockDepth() {
        LockDepth = unchecked((LockDepth - 1));
        if ((LockDepth == 0)) {
            ReleasePinnedObject();
        }
    }
    
    /// <summary>
    /// Monitor.Enter throws ArgumentNullException when there is no object, so EnsurePinnedValue
    /// must have run first. ExitLock has the same precondition and must be called on the thread
    /// that entered.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static void EnterLock() {
        global::System.Threading.Monitor.Enter(GetPinnedObject());
    }
    
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static void ExitLock() {
        global::System.Threading.Monitor.Exit(GetPinnedObject());
    }
    
    /// <summary>
    /// Safe form of EnterLock: it returns false and enters nothing when no lock object exists. A
    /// true result must be matched by an exit.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterLock() {
        bool locked = false;
        if (HasPinnedValue()) {
            global::System.Threading.Monitor.Enter(GetPinnedObject());
            locked = true;
        }
        return locked;
    }
    
    /// <summary>
    /// Mirror of TryEnterLock. It reports whether an object existed to exit, not whether this
    /// thread held the lock.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitLock() {
        bool locked = false;
        if (HasPinnedValue()) {
            global::System.Threading.Monitor.Exit(GetPinnedObject());
            locked = true;
        }
        return locked;
    }
    
    /// <summary>
    /// Creates or counts the lock object, then confirms it is present. The exit-list initializers
    /// test this result.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureAndCheckPinned() {
        EnsurePinnedValue();
        return HasPinnedValue();
    }
    
    /// <summary>
    /// Does exactly what DecrementLockDepth does.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static void DecrementLockDepthAlt() {
        LockDepth = unchecked((LockDepth - 1));
        if ((LockDepth == 0)) {
            ReleasePinnedObject();
        }
    }
    
    /// <summary>
    /// Allocates the module exit list once the lock object is present. The list starts empty, with
    /// begin equal to end, and the stored begin pointer is encoded. Returns 1 on success and 0 when
    /// the lock object check fails, in which case nothing is allocated.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe int _initatexit_m() {
        bool lockExists = true;
        int result = 0;
        if ((EnsureAndCheckPinned() == lockExists)) {
            // 128 bytes back the list whose capacity is recorded as 32 entries below. Memory from
            // AllocHGlobal is not freed anywhere in this file.
            global::System.IntPtr ptr = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            ExitListBegin = ((delegate* <void>*)(_encode_pointer(ptr.ToPointer())));
            ExitListEnd = ExitListBegin;
            ExitListSize = 32u;
            result = 1;
        }
        return result;
    }
    
    /// <summary>
    /// Same setup as _initatexit_m but for the app-domain list. It returns 1 even when the lock
    /// check fails and no list was allocated.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe int _initatexit_app_domain() {
        bool lockExists = true;
        if ((EnsureAndCheckPinned() == lockExists)) {
            global::System.IntPtr ptr = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = ((delegate* <void>*)(_encode_pointer(ptr.ToPointer())));
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }
    
    /// <summary>
    /// Takes the module of the ThisModule type, so tokens resolved through this handle are looked
    /// up in this module's metadata.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static global::System.ModuleHandle GetModuleHandleOfThisModule() {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }
    
    /// <summary>
    /// Treats the pointer value passed in as a metadata method token and not as an address. It
    /// resolves that token in this module and returns the method's native entry address.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe delegate* <void*> ResolveMethodPointer(delegate* <void*> methodToken) {
        global::System.IntPtr ptr;
        global::System.RuntimeMethodHandle RtMethodHandle;
        global::System.ModuleHandle module = GetModuleHandleOfThisModule();
        // The unchecked cast keeps the low 32 bits as the token. A value outside this module's
        // method tokens makes ResolveMethodHandle throw.
        RtMethodHandle = module.ResolveMethodHandle(unchecked((int)(methodToken)));
        ptr = RtMethodHandle.GetFunctionPointer();
        return ((delegate* <void*>)(ptr.ToPointer()));
    }
    
    /// <summary>
    /// Returns the number of wide characters needed for _count narrow bytes, plus 1 for the
    /// terminator. If the conversion reports 5 characters, the result is 6.
    /// </summary>
    internal static unsafe uint GetWideCharLengthOf(sbyte* _str, uint _count) {
        uint numOfChars = 0;
        // The native call takes an int count, so sizes above int.MaxValue are rejected before the
        // cast would turn them negative.
        if ((_count > unchecked((uint)(System.Int32.MaxValue)))) {
            throw new global::System.ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        // A null destination with size 0 makes the call report the required length without writing
        // anything.
        numOfChars = unchecked((uint)(MultiByteToWideChar(3u, 0, _str, unchecked((int)(_count)), null, 0)));
        // Zero characters is a failure only when there was input. With _count 0 the result is 0 +
        // 1 = 1, just room for the terminator.
        if (((numOfChars == 0) 
                    && (_count != 0))) {
            throw new global::System.ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        numOfChars = unchecked((numOfChars + 1));
        return numOfChars;
    }
    
    /// <summary>
    /// Converts _count narrow bytes into _dest, which holds _size wide characters, and always
    /// terminates the result. Callers size the buffer with GetWideCharLengthOf.
    /// </summary>
    internal static unsafe void ConvertMultiByteToWide(char* _dest, uint _size, sbyte* _src, uint _count) {
        if (((_size > unchecked((uint)(System.Int32.MaxValue))) 
                    || (_count > unchecked((uint)(System.Int32.MaxValue))))) {
            throw new global::System.ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        // Unlike the length query, this call writes up to _size characters into _dest.
        uint charCount = unchecked((uint)(MultiByteToWideChar(3u, 0, _src, unchecked((int)(_count)), _dest, unchecked((int)(_size)))));
        // At least one slot must be left for the terminator. With _size 6, 5 converted characters
        // pass and 6 throw. A zero result is accepted only when _size is 1, where just the
        // terminator fits.
        if (((charCount >= _size) 
                    || ((charCount == 0) 
                    && (_size != 1)))) {
            throw new global::System.ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        // Terminates right after the last converted character, for example at index 5 when 5
        // characters were written.
        _dest[charCount] = '\0';
    }
    
    /// <summary>
    /// Uses the buffer's stored length, not a scan for a terminator, so embedded zero bytes are
    /// carried into the managed string.
    /// </summary>
    internal static unsafe string ConvertStdStringToManaged(Native.NativeBuffer* _from_obj) {
        return MarshalNarrowString(GetBufferChars(_from_obj), GetBufferLength(_from_obj));
    }
    
    /// <summary>
    /// Releases the held device pointer, then frees the holder itself only when bit 0 of flags is
    /// set. The other Destroy*Handle methods below follow the same pattern.
    /// </summary>
    internal static unsafe void* DestroyDeviceHandle(NativeDevice* holder, uint flags) {
        DestroyDevicePtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }
    
    internal static unsafe void* DestroyPluginHandle(NativePlugin* holder, uint flags) {
        DestroyPluginPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }
    
    /// <summary>
    /// Copies two 32-bit values, at byte offsets 0 and 4 of the native type, into the managed Class
    /// and Subclass enums. Values are cast without range checks, so an unknown number becomes an
    /// unnamed enum value.
    /// </summary>
    internal static unsafe Dranetia.Mpf.DeviceType ConvertDeviceType(MPF._DEVICE_TYPE* from) {
        Dranetia.Mpf.DeviceType retval = null;
        retval = new Dranetia.Mpf.DeviceType();
        retval.Class = ((Dranetia.Mpf.DeviceClass)(*((int*)(from))));
        retval.Subclass = ((Dranetia.Mpf.DeviceSubclass)(*((int*)(((byte*)(from)) + 4))));
        return retval;
    }
    
    /// <summary>
    /// The holder's only field is the pointer at its first word. The holder takes ownership, and
    /// FreeWideStringHolder later hands that memory to delete.
    /// </summary>
    internal static unsafe Native.WideStringHolder* InitWideStringHolder(Native.WideStringHolder* holder, char* _Ptr) {
        *((char**)(holder)) = _Ptr;
        return holder;
    }
    
    internal static unsafe void FreeWideStringHolder(Native.WideStringHolder* holder) {
        delete(*((void**)(holder)));
    }
    
    internal static unsafe char* GetWideStringPointer(Native.WideStringHolder* holder) {
        return *((char**)(holder));
    }
    
    /// <summary>
    /// Same ownership rule as the wide holder: FreeNarrowStringHolder passes the stored pointer to
    /// delete.
    /// </summary>
    internal static unsafe Native.NarrowStringHolder* InitNarrowStringHolder(Native.NarrowStringHolder* holder, sbyte* _Ptr) {
        *((sbyte**)(holder)) = _Ptr;
        return holder;
    }
    
    internal static unsafe void FreeNarrowStringHolder(Native.NarrowStringHolder* holder) {
        delete(*((void**)(holder)));
    }
    
    internal static unsafe sbyte* GetNarrowStringPointer(Native.NarrowStringHolder* holder) {
        return *((sbyte**)(holder));
    }
    
    /// <summary>
    /// Hands ownership back to the caller: the pointer is returned and the holder's first 32 bits
    /// are zeroed, so the holder no longer refers to the string.
    /// </summary>
    internal static unsafe sbyte* ReleaseNarrowStringPointer(Native.NarrowStringHolder* holder) {
        sbyte* pointer = *((sbyte**)(holder));
        *((int*)(holder)) = 0;
        return pointer;
    }
    
    /// <summary>
    /// Zeroes the stored pointer first so the holder starts empty before AttachUnknownPtr stores
    /// pointer. addRef is passed through unchanged. Each Init*PtrHolder below follows this order.
    /// </summary>
    internal static unsafe NativeUnknown* InitUnknownPtrHolder(NativeUnknown* holder, PD_BASE.IPdUnknown* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachUnknownPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Copy construction: start empty, then assign from other. When other is a different holder,
    /// this attaches its pointer with addRef 1.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeUnknown* CopyUnknownPtrHolder(NativeUnknown* holder, NativeUnknown* other) {
        *((int*)(holder)) = 0;
        AssignUnknownPtrHolder(holder, other);
        return holder;
    }
    
    /// <summary>
    /// Drops the held pointer through ReleaseUnknownPtr and leaves the holder's memory in place.
    /// </summary>
    internal static unsafe void DestroyUnknownPtrHolder(NativeUnknown* holder) {
        ReleaseUnknownPtr(holder);
    }
    
    internal static unsafe PD_BASE.IPdUnknown* GetUnknownPtr(NativeUnknown* holder) {
        return *((PD_BASE.IPdUnknown**)(holder));
    }
    
    /// <summary>
    /// Looks only at the first 32 bits of the holder and returns 1 for zero and 0 otherwise. The
    /// Is*PtrNull methods below work the same way.
    /// </summary>
    internal static unsafe int IsUnknownPtrNull(NativeUnknown* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Device holder initializer: it empties the holder, then attaches pointer with the caller's
    /// addRef flag.
    /// </summary>
    internal static unsafe NativeDevice* InitDevicePtrHolder(NativeDevice* holder, MPF.IDevice* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachDevicePtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Builds a device holder as a copy of other. The self-check in AssignDevicePtrHolder cannot
    /// fire here because the two addresses differ.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeDevice* CopyDevicePtrHolder(NativeDevice* holder, NativeDevice* other) {
        *((int*)(holder)) = 0;
        AssignDevicePtrHolder(holder, other);
        return holder;
    }
    
    /// <summary>
    /// Releases the held device pointer. This is also the first step of DestroyDeviceHandle.
    /// </summary>
    internal static unsafe void DestroyDevicePtrHolder(NativeDevice* holder) {
        ReleaseDevicePtr(holder);
    }
    
    internal static unsafe MPF.IDevice* GetDevicePtr(NativeDevice* holder) {
        return *((MPF.IDevice**)(holder));
    }
    
    /// <summary>
    /// Assigns one device holder from another. Assigning a holder to itself returns at once, so the
    /// pointer is not re-attached over itself.
    /// </summary>
    internal static unsafe NativeDevice* AssignDevicePtrHolder(NativeDevice* holder, NativeDevice* other) {
        NativeDevice* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            // Reads the raw pointer out of other and attaches it with addRef 1, so both holders
            // end up referring to the same interface.
            MPF.IDevice* _InterfacePtr = GetDevicePtrValue(other);
            AttachDevicePtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Returns the address of the holder's pointer field. A write through it replaces the stored
    /// pointer without going through AttachDevicePtr or ReleaseDevicePtr.
    /// </summary>
    internal static unsafe MPF.IDevice** GetDevicePtrAddress(NativeDevice* holder) {
        return ((MPF.IDevice**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when no device pointer is held.
    /// </summary>
    internal static unsafe int IsDevicePtrNull(NativeDevice* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the held pointer and returns the same holder, so it can be reused or reassigned.
    /// </summary>
    internal static unsafe NativeDevice* ResetDevicePtrHolder(NativeDevice* holder) {
        ReleaseDevicePtr(holder);
        return holder;
    }
    
    /// <summary>
    /// Plugin holder initializer, in the same empty-then-attach order as the other holders.
    /// </summary>
    internal static unsafe NativePlugin* InitPluginPtrHolder(NativePlugin* holder, MPF.IPlugin* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachPluginPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Copy construction for plugin holders goes through AssignPluginPtrHolder after emptying the
    /// new holder.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativePlugin* CopyPluginPtrHolder(NativePlugin* holder, NativePlugin* other) {
        *((int*)(holder)) = 0;
        AssignPluginPtrHolder(holder, other);
        return holder;
    }
    
    /// <summary>
    /// Stores a raw plugin pointer with addRef 0, whereas holder-to-holder assignment passes 1.
    /// </summary>
    internal static unsafe NativePlugin* AssignPluginPtr(NativePlugin* holder, MPF.IPlugin* _InterfacePtr) {
        AttachPluginPtr(holder, _InterfacePtr, 0);
        return holder;
    }
    
    internal static unsafe void DestroyPluginPtrHolder(NativePlugin* holder) {
        ReleasePluginPtr(holder);
    }
    
    /// <summary>
    /// A plugin holder assigned to itself is returned unchanged. Otherwise other's pointer is
    /// attached with addRef 1.
    /// </summary>
    internal static unsafe NativePlugin* AssignPluginPtrHolder(NativePlugin* holder, NativePlugin* other) {
        NativePlugin* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IPlugin* _InterfacePtr = GetPluginPtrValue(other);
            AttachPluginPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Exposes the pointer field for direct writes, outside the attach and release pair.
    /// </summary>
    internal static unsafe MPF.IPlugin** GetPluginPtrAddress(NativePlugin* holder) {
        return ((MPF.IPlugin**)(holder));
    }
    
    /// <summary>
    /// Releases the plugin pointer and returns the holder for reuse.
    /// </summary>
    internal static unsafe NativePlugin* ResetPluginPtrHolder(NativePlugin* holder) {
        ReleasePluginPtr(holder);
        return holder;
    }
    
    /// <summary>
    /// Same self-check and addRef 1 attach as the other holder assignments, applied to the base
    /// unknown interface.
    /// </summary>
    internal static unsafe NativeUnknown* AssignUnknownPtrHolder(NativeUnknown* holder, NativeUnknown* other) {
        NativeUnknown* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            PD_BASE.IPdUnknown* _InterfacePtr = GetUnknownPtrValue(other);
            AttachUnknownPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Reads the same word as GetDevicePtr. The Assign methods use these *Value readers on the
    /// source holder.
    /// </summary>
    internal static unsafe MPF.IDevice* GetDevicePtrValue(NativeDevice* holder) {
        return *((MPF.IDevice**)(holder));
    }

    internal static unsafe MPF.IPlugin* GetPluginPtrValue(NativePlugin* holder) {
        return *((MPF.IPlugin**)(holder));
    }
    
    internal static unsafe PD_BASE.IPdUnknown* GetUnknownPtrValue(NativeUnknown* holder) {
        return *((PD_BASE.IPdUnknown**)(holder));
    }
    
    /// <summary>
    /// Releases the event-data pointer, then frees the holder only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyEventDataHandle(NativeEventData* holder, uint flags) {
        DestroyEventDataPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }

    /// <summary>
    /// Event-data holder initializer: it zeroes the pointer field, then attaches with the given
    /// addRef.
    /// </summary>
    internal static unsafe NativeEventData* InitEventDataPtrHolder(NativeEventData* holder, MPF.IEventData* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachEventDataPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Event-data copy: start empty, then take other's pointer with addRef 1.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeEventData* CopyEventDataPtrHolder(NativeEventData* holder, NativeEventData* other) {
        *((int*)(holder)) = 0;
        AssignEventDataPtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyEventDataPtrHolder(NativeEventData* holder) {
        ReleaseEventDataPtr(holder);
    }
    
    internal static unsafe MPF.IEventData* GetEventDataPtr(NativeEventData* holder) {
        return *((MPF.IEventData**)(holder));
    }
    
    /// <summary>
    /// Self-assignment leaves the holder untouched. A different source is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeEventData* AssignEventDataPtrHolder(NativeEventData* holder, NativeEventData* other) {
        NativeEventData* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IEventData* _InterfacePtr = GetEventDataPtrValue(other);
            AttachEventDataPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// The returned address lets native code fill the holder directly.
    /// </summary>
    internal static unsafe MPF.IEventData** GetEventDataPtrAddress(NativeEventData* holder) {
        return ((MPF.IEventData**)(holder));
    }

    /// <summary>
    /// Returns 1 when the event-data holder is empty.
    /// </summary>
    internal static unsafe int IsEventDataPtrNull(NativeEventData* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the event-data pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeEventData* ResetEventDataPtrHolder(NativeEventData* holder) {
        ReleaseEventDataPtr(holder);
        return holder;
    }
    
    internal static unsafe MPF.IEventData* GetEventDataPtrValue(NativeEventData* holder) {
        return *((MPF.IEventData**)(holder));
    }
    
    /// <summary>
    /// Stores a raw unknown pointer with addRef 0, unlike holder-to-holder assignment, which passes
    /// 1.
    /// </summary>
    internal static unsafe NativeUnknown* AssignUnknownPtrFromRaw(NativeUnknown* holder, PD_BASE.IPdUnknown* _InterfacePtr) {
        AttachUnknownPtr(holder, _InterfacePtr, 0);
        return holder;
    }
    
    /// <summary>
    /// Releases the held factory pointer. No Destroy*Handle wrapper for factory holders appears
    /// here.
    /// </summary>
    internal static unsafe void DestroyFactoryPtrHolder(NativeFactory* holder) {
        ReleaseFactoryPtr(holder);
    }
    
    internal static unsafe MPF.IFactory* GetFactoryPtr(NativeFactory* holder) {
        return *((MPF.IFactory**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when no factory pointer is held.
    /// </summary>
    internal static unsafe int IsFactoryPtrNull(NativeFactory* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Converts a pointer to a narrow string into a managed one, giving null for a null pointer
    /// instead of calling strlen on it.
    /// </summary>
    internal static unsafe string ConvertNativeStringToManaged(sbyte** _from_object) {
        string result;
        // Only the first 32 bits of the pointer are tested for zero.
        if ((*((int*)(_from_object)) == 0)) {
            result = null;
        }
        else {
            result = MarshalNarrowString(*_from_object, strlen(*_from_object));
        }
        return result;
    }
    
    /// <summary>
    /// Releases the media-object pointer, then frees the holder if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyMediaObjectHandle(NativeMedia* holder, uint flags) {
        DestroyMediaObjectPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }
    
    /// <summary>
    /// Same release-then-optional-free steps for renderer holders.
    /// </summary>
    internal static unsafe void* DestroyRendererHandle(NativeRenderer* holder, uint flags) {
        DestroyRendererPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }

    /// <summary>
    /// Media-object holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeMedia* InitMediaObjectPtrHolder(NativeMedia* holder, MPF.IMediaObject* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachMediaObjectPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Copy construction for media-object holders, through the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeMedia* CopyMediaObjectPtrHolder(NativeMedia* holder, NativeMedia* other) {
        *((int*)(holder)) = 0;
        AssignMediaObjectPtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyMediaObjectPtrHolder(NativeMedia* holder) {
        ReleaseMediaObjectPtr(holder);
    }
    
    /// <summary>
    /// A holder assigned to itself is left as is. Otherwise the source pointer is attached with
    /// addRef 1.
    /// </summary>
    internal static unsafe NativeMedia* AssignMediaObjectPtrHolder(NativeMedia* holder, NativeMedia* other) {
        NativeMedia* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IMediaObject* _InterfacePtr = GetMediaObjectPtrValue(other);
            AttachMediaObjectPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the media-object pointer field.
    /// </summary>
    internal static unsafe MPF.IMediaObject** GetMediaObjectPtrAddress(NativeMedia* holder) {
        return ((MPF.IMediaObject**)(holder));
    }
    
    /// <summary>
    /// Releases the media-object pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeMedia* ResetMediaObjectPtrHolder(NativeMedia* holder) {
        ReleaseMediaObjectPtr(holder);
        return holder;
    }

    /// <summary>
    /// Renderer holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeRenderer* InitRendererPtrHolder(NativeRenderer* holder, MPF_PLUGINS.IRenderer* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachRendererPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Renderer copy: start empty, then assign from other.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeRenderer* CopyRendererPtrHolder(NativeRenderer* holder, NativeRenderer* other) {
        *((int*)(holder)) = 0;
        AssignRendererPtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyRendererPtrHolder(NativeRenderer* holder) {
        ReleaseRendererPtr(holder);
    }
    
    /// <summary>
    /// Assignment skips self-assignment and otherwise attaches with addRef 1.
    /// </summary>
    internal static unsafe NativeRenderer* AssignRendererPtrHolder(NativeRenderer* holder, NativeRenderer* other) {
        NativeRenderer* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF_PLUGINS.IRenderer* _InterfacePtr = GetRendererPtrValue(other);
            AttachRendererPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the renderer pointer field.
    /// </summary>
    internal static unsafe MPF_PLUGINS.IRenderer** GetRendererPtrAddress(NativeRenderer* holder) {
        return ((MPF_PLUGINS.IRenderer**)(holder));
    }
    
    /// <summary>
    /// Releases the renderer pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeRenderer* ResetRendererPtrHolder(NativeRenderer* holder) {
        ReleaseRendererPtr(holder);
        return holder;
    }

    internal static unsafe MPF.IMediaObject* GetMediaObjectPtrValue(NativeMedia* holder) {
        return *((MPF.IMediaObject**)(holder));
    }

    internal static unsafe MPF_PLUGINS.IRenderer* GetRendererPtrValue(NativeRenderer* holder) {
        return *((MPF_PLUGINS.IRenderer**)(holder));
    }
    
    /// <summary>
    /// Releases the framework pointer, then frees the holder if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyFrameworkHandle(NativeFramework* holder, uint flags) {
        DestroyFrameworkPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }

    /// <summary>
    /// Framework holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeFramework* InitFrameworkPtrHolder(NativeFramework* holder, MPF.IFramework* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachFrameworkPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Framework copy via the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeFramework* CopyFrameworkPtrHolder(NativeFramework* holder, NativeFramework* other) {
        *((int*)(holder)) = 0;
        AssignFrameworkPtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyFrameworkPtrHolder(NativeFramework* holder) {
        ReleaseFrameworkPtr(holder);
    }
    
    internal static unsafe MPF.IFramework* GetFrameworkPtr(NativeFramework* holder) {
        return *((MPF.IFramework**)(holder));
    }
    
    /// <summary>
    /// Self-assignment returns at once. A different source is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeFramework* AssignFrameworkPtrHolder(NativeFramework* holder, NativeFramework* other) {
        NativeFramework* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IFramework* _InterfacePtr = GetFrameworkPtrValue(other);
            AttachFrameworkPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the framework pointer field.
    /// </summary>
    internal static unsafe MPF.IFramework** GetFrameworkPtrAddress(NativeFramework* holder) {
        return ((MPF.IFramework**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the framework holder is empty.
    /// </summary>
    internal static unsafe int IsFrameworkPtrNull(NativeFramework* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the framework pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeFramework* ResetFrameworkPtrHolder(NativeFramework* holder) {
        ReleaseFrameworkPtr(holder);
        return holder;
    }

    /// <summary>
    /// Factory holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeFactory* InitFactoryPtrHolder(NativeFactory* holder, MPF.IFactory* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachFactoryPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Factory copy: start empty, then assign from other.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeFactory* CopyFactoryPtrHolder(NativeFactory* holder, NativeFactory* other) {
        *((int*)(holder)) = 0;
        AssignFactoryPtrHolder(holder, other);
        return holder;
    }

    /// <summary>
    /// Direct address of the factory pointer field.
    /// </summary>
    internal static unsafe MPF.IFactory** GetFactoryPtrAddress(NativeFactory* holder) {
        return ((MPF.IFactory**)(holder));
    }
    
    internal static unsafe MPF.IFramework* GetFrameworkPtrValue(NativeFramework* holder) {
        return *((MPF.IFramework**)(holder));
    }
    
    /// <summary>
    /// Self-assignment is a no-op. Otherwise other's factory pointer is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeFactory* AssignFactoryPtrHolder(NativeFactory* holder, NativeFactory* other) {
        NativeFactory* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IFactory* _InterfacePtr = GetFactoryPtrValue(other);
            AttachFactoryPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }

    internal static unsafe MPF.IFactory* GetFactoryPtrValue(NativeFactory* holder) {
        return *((MPF.IFactory**)(holder));
    }
    
    /// <summary>
    /// Releases the link pointer, then frees the holder if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyLinkHandle(NativeLink* holder, uint flags) {
        DestroyLinkPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }

    /// <summary>
    /// Link holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeLink* InitLinkPtrHolder(NativeLink* holder, MPF.ILink* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachLinkPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Link copy via the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeLink* CopyLinkPtrHolder(NativeLink* holder, NativeLink* other) {
        *((int*)(holder)) = 0;
        AssignLinkPtrHolder(holder, other);
        return holder;
    }
    
    /// <summary>
    /// Raw link pointer stored with addRef 0.
    /// </summary>
    internal static unsafe NativeLink* AssignLinkPtr(NativeLink* holder, MPF.ILink* _InterfacePtr) {
        AttachLinkPtr(holder, _InterfacePtr, 0);
        return holder;
    }
    
    internal static unsafe void DestroyLinkPtrHolder(NativeLink* holder) {
        ReleaseLinkPtr(holder);
    }
    
    internal static unsafe MPF.ILink* GetLinkPtr(NativeLink* holder) {
        return *((MPF.ILink**)(holder));
    }
    
    /// <summary>
    /// Self-assignment returns unchanged. A different source is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeLink* AssignLinkPtrHolder(NativeLink* holder, NativeLink* other) {
        NativeLink* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.ILink* _InterfacePtr = GetLinkPtrValue(other);
            AttachLinkPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the link pointer field.
    /// </summary>
    internal static unsafe MPF.ILink** GetLinkPtrAddress(NativeLink* holder) {
        return ((MPF.ILink**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the link holder is empty.
    /// </summary>
    internal static unsafe int IsLinkPtrNull(NativeLink* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the link pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeLink* ResetLinkPtrHolder(NativeLink* holder) {
        ReleaseLinkPtr(holder);
        return holder;
    }

    internal static unsafe MPF.ILink* GetLinkPtrValue(NativeLink* holder) {
        return *((MPF.ILink**)(holder));
    }
    
    /// <summary>
    /// Releases the media-control pointer, then frees the holder if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyMediaControlHandle(NativeMediaControl* holder, uint flags) {
        DestroyMediaControlPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }

    /// <summary>
    /// Media-control holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeMediaControl* InitMediaControlPtrHolder(NativeMediaControl* holder, MPF.IMediaControl* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachMediaControlPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Media-control copy via the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeMediaControl* CopyMediaControlPtrHolder(NativeMediaControl* holder, NativeMediaControl* other) {
        *((int*)(holder)) = 0;
        AssignMediaControlPtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyMediaControlPtrHolder(NativeMediaControl* holder) {
        ReleaseMediaControlPtr(holder);
    }
    
    internal static unsafe MPF.IMediaControl* GetMediaControlPtr(NativeMediaControl* holder) {
        return *((MPF.IMediaControl**)(holder));
    }
    
    /// <summary>
    /// Self-assignment is skipped. Otherwise the source pointer is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeMediaControl* AssignMediaControlPtrHolder(NativeMediaControl* holder, NativeMediaControl* other) {
        NativeMediaControl* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IMediaControl* _InterfacePtr = GetMediaControlPtrValue(other);
            AttachMediaControlPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the media-control pointer field.
    /// </summary>
    internal static unsafe MPF.IMediaControl** GetMediaControlPtrAddress(NativeMediaControl* holder) {
        return ((MPF.IMediaControl**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the media-control holder is empty.
    /// </summary>
    internal static unsafe int IsMediaControlPtrNull(NativeMediaControl* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the media-control pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeMediaControl* ResetMediaControlPtrHolder(NativeMediaControl* holder) {
        ReleaseMediaControlPtr(holder);
        return holder;
    }

    internal static unsafe MPF.IMediaControl* GetMediaControlPtrValue(NativeMediaControl* holder) {
        return *((MPF.IMediaControl**)(holder));
    }
    
    /// <summary>
    /// Releases the media-event pointer, then frees the holder if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyMediaEventHandle(NativeMediaEvent* holder, uint flags) {
        DestroyMediaEventPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }
    
    /// <summary>
    /// Same steps for media-event-sink holders.
    /// </summary>
    internal static unsafe void* DestroyMediaEventSinkHandle(NativeMediaEventSink* holder, uint flags) {
        DestroyMediaEventSinkPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }

    /// <summary>
    /// Media-event holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeMediaEvent* InitMediaEventPtrHolder(NativeMediaEvent* holder, MPF.IMediaEvent* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachMediaEventPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Media-event copy via the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeMediaEvent* CopyMediaEventPtrHolder(NativeMediaEvent* holder, NativeMediaEvent* other) {
        *((int*)(holder)) = 0;
        AssignMediaEventPtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyMediaEventPtrHolder(NativeMediaEvent* holder) {
        ReleaseMediaEventPtr(holder);
    }
    
    internal static unsafe MPF.IMediaEvent* GetMediaEventPtr(NativeMediaEvent* holder) {
        return *((MPF.IMediaEvent**)(holder));
    }
    
    /// <summary>
    /// Self-assignment returns unchanged. A different source is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeMediaEvent* AssignMediaEventPtrHolder(NativeMediaEvent* holder, NativeMediaEvent* other) {
        NativeMediaEvent* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IMediaEvent* _InterfacePtr = GetMediaEventPtrValue(other);
            AttachMediaEventPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the media-event pointer field.
    /// </summary>
    internal static unsafe MPF.IMediaEvent** GetMediaEventPtrAddress(NativeMediaEvent* holder) {
        return ((MPF.IMediaEvent**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the media-event holder is empty.
    /// </summary>
    internal static unsafe int IsMediaEventPtrNull(NativeMediaEvent* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the media-event pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeMediaEvent* ResetMediaEventPtrHolder(NativeMediaEvent* holder) {
        ReleaseMediaEventPtr(holder);
        return holder;
    }

    /// <summary>
    /// Event-sink holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeMediaEventSink* InitMediaEventSinkPtrHolder(NativeMediaEventSink* holder, MPF.IMediaEventSink* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachMediaEventSinkPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Event-sink copy via the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeMediaEventSink* CopyMediaEventSinkPtrHolder(NativeMediaEventSink* holder, NativeMediaEventSink* other) {
        *((int*)(holder)) = 0;
        AssignMediaEventSinkPtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyMediaEventSinkPtrHolder(NativeMediaEventSink* holder) {
        ReleaseMediaEventSinkPtr(holder);
    }
    
    /// <summary>
    /// Self-assignment is skipped. Otherwise the sink pointer is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeMediaEventSink* AssignMediaEventSinkPtrHolder(NativeMediaEventSink* holder, NativeMediaEventSink* other) {
        NativeMediaEventSink* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IMediaEventSink* _InterfacePtr = GetMediaEventSinkPtrValue(other);
            AttachMediaEventSinkPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the sink pointer field.
    /// </summary>
    internal static unsafe MPF.IMediaEventSink** GetMediaEventSinkPtrAddress(NativeMediaEventSink* holder) {
        return ((MPF.IMediaEventSink**)(holder));
    }
    
    /// <summary>
    /// Releases the sink pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeMediaEventSink* ResetMediaEventSinkPtrHolder(NativeMediaEventSink* holder) {
        ReleaseMediaEventSinkPtr(holder);
        return holder;
    }

    internal static unsafe MPF.IMediaEvent* GetMediaEventPtrValue(NativeMediaEvent* holder) {
        return *((MPF.IMediaEvent**)(holder));
    }

    internal static unsafe MPF.IMediaEventSink* GetMediaEventSinkPtrValue(NativeMediaEventSink* holder) {
        return *((MPF.IMediaEventSink**)(holder));
    }

    /// <summary>
    /// The native sink keeps a 32-bit count at byte offset 8. This reads it, adds 1, writes it back
    /// and returns the new value, so 2 becomes 3. The step is a plain read and write, not an
    /// interlocked one.
    /// </summary>
    internal static unsafe int IncrementSinkRefCount(Dranetia.Mpf.NativeMediaEventSink* sink) {
        *((int*)(((byte*)(sink)) + 8)) = (*((int*)(((byte*)(sink)) + 8)) + 1);
        return *((int*)(((byte*)(sink)) + 8));
    }
    
    /// <summary>
    /// Converts the native event to the managed EventType, then passes it with the event data to
    /// the proxy stored in the holder at byte offset 4. pAppData is not used.
    /// </summary>
    internal static unsafe void DispatchNativeMediaEvent(Dranetia.Mpf.NativeMediaEventSink* sink, MPF.EVENT evt, MPF.IEventData* pEventData, void* pAppData) {
        Dranetia.Mpf.EventType type = Dranetia.Mpf.EventConverter.Convert(evt);
        GetSinkProxy(((msclr.SinkProxyHolder*)(((byte*)(sink)) + 4))).Notify(type, pEventData);
    }
    
    internal static unsafe NativeMediaEventSink* AssignMediaEventSinkPtr(NativeMediaEventSink* holder, MPF.IMediaEventSink* _InterfacePtr) {
        AttachMediaEventSinkPtr(holder, _InterfacePtr, 0);
        return holder;
    }
    
    /// <summary>
    /// Allocates a GCHandle for the proxy in the holder's first word, which keeps the managed proxy
    /// reachable while only native memory refers to it.
    /// </summary>
    internal static unsafe msclr.SinkProxyHolder* InitSinkProxyHolder(msclr.SinkProxyHolder* holder, Dranetia.Mpf.MediaEventSinkProxy _ptr) {
        AllocateSinkProxyHandle(((SinkProxyHandle*)(holder)), _ptr);
        return holder;
    }
    
    /// <summary>
    /// Assigning a new proxy goes through SetSinkProxy, which disposes the old one.
    /// </summary>
    internal static unsafe msclr.SinkProxyHolder* AssignSinkProxyHolder(msclr.SinkProxyHolder* holder, Dranetia.Mpf.MediaEventSinkProxy _right) {
        return ReplaceSinkProxy(holder, _right);
    }
    
    internal static unsafe Dranetia.Mpf.MediaEventSinkProxy GetSinkProxy(msclr.SinkProxyHolder* holder) {
        return GetSinkProxyTarget(((SinkProxyHandle*)(holder)));
    }
    
    /// <summary>
    /// Returns the holder so assignments can be chained.
    /// </summary>
    internal static unsafe msclr.SinkProxyHolder* ReplaceSinkProxy(msclr.SinkProxyHolder* holder, Dranetia.Mpf.MediaEventSinkProxy _right) {
        SetSinkProxy(holder, _right);
        return holder;
    }
    
    /// <summary>
    /// True when the holder's handle currently targets a proxy.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasSinkProxy(msclr.SinkProxyHolder* holder) {
        bool result;
        if ((GetSinkProxyTarget(((SinkProxyHandle*)(holder))) == null)) {
            result = false;
        }
        else {
            result = true;
        }
        return result;
    }
    
    /// <summary>
    /// GCHandle.Alloc gives a normal, unpinned handle, and its raw value is stored in the handle's
    /// first word. FreeSinkProxyHandle must later free it.
    /// </summary>
    internal static unsafe SinkProxyHandle* AllocateSinkProxyHandle(SinkProxyHandle* handle, Dranetia.Mpf.MediaEventSinkProxy proxy) {
        global::System.IntPtr value = ((global::System.IntPtr)(global::System.Runtime.InteropServices.GCHandle.Alloc(proxy)));
        *((void**)(handle)) = value.ToPointer();
        return handle;
    }
    
    /// <summary>
    /// Frees the handle, then zeroes the first 32 bits of the slot. Calling it twice on one slot is
    /// not guarded.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeSinkProxyHandle(SinkProxyHandle* handle) {
        global::System.IntPtr ptr = new global::System.IntPtr(*((void**)(handle)));
        global::System.Runtime.InteropServices.GCHandle value = (global::System.Runtime.InteropServices.GCHandle)(ptr);
        value.Free();
        *((int*)(handle)) = 0;
    }
    
    /// <summary>
    /// Rebuilds the handle from the slot and returns its target cast to the proxy type, or null if
    /// it has none.
    /// </summary>
    internal static unsafe Dranetia.Mpf.MediaEventSinkProxy GetSinkProxyTarget(SinkProxyHandle* handle) {
        global::System.IntPtr ptr = new global::System.IntPtr(*((void**)(handle)));
        global::System.Runtime.InteropServices.GCHandle value = (global::System.Runtime.InteropServices.GCHandle)(ptr);
        return ((Dranetia.Mpf.MediaEventSinkProxy)(value.Target));
    }
    
    /// <summary>
    /// Replacing with the same object does nothing, so a proxy is never disposed while it is still
    /// stored. Otherwise the old proxy, if any, is disposed before the handle is pointed at the new
    /// one, which may be null.
    /// </summary>
    internal static unsafe void SetSinkProxy(msclr.SinkProxyHolder* holder, Dranetia.Mpf.MediaEventSinkProxy _new_ptr) {
        if ((!(ReferenceEquals(GetSinkProxyTarget(((SinkProxyHandle*)(holder))), _new_ptr)))) {
            if (HasSinkProxy(holder)) {
                global::System.IDisposable tmpptr=((global::System.IDisposable)(GetSinkProxyTarget(((SinkProxyHandle*)(holder)))));
                if (tmpptr != null) {
                    tmpptr.Dispose();
                }
            }
            SetSinkProxyTarget(((SinkProxyHandle*)(holder)), _new_ptr);
        }
    }
    
    /// <summary>
    /// Retargets the existing handle rather than allocating a new one, so the handle value stored
    /// in native memory stays the same.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe SinkProxyHandle* SetSinkProxyTarget(SinkProxyHandle* handle, Dranetia.Mpf.MediaEventSinkProxy proxy) {
        global::System.IntPtr ptr = new global::System.IntPtr(*((void**)(handle)));
        global::System.Runtime.InteropServices.GCHandle value = (global::System.Runtime.InteropServices.GCHandle)(ptr);
        value.Target = proxy;
        return handle;
    }
    
    /// <summary>
    /// Releases the pipeline pointer, then frees the holder if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyPipelineHandle(NativePipeline* holder, uint flags) {
        DestroyPipelinePtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }
    
    /// <summary>
    /// Same steps for object-params holders.
    /// </summary>
    internal static unsafe void* DestroyObjectParamsHandle(NativeObjectParams* holder, uint flags) {
        DestroyObjectParamsPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }
    
    /// <summary>
    /// Reads the same word as GetMediaObjectPtrValue.
    /// </summary>
    internal static unsafe MPF.IMediaObject* GetMediaObjectPtrFromHolder(NativeMedia* holder) {
        return *((MPF.IMediaObject**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the media-object holder is empty.
    /// </summary>
    internal static unsafe int IsMediaObjectPtrNull(NativeMedia* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Pipeline holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativePipeline* InitPipelinePtrHolder(NativePipeline* holder, MPF.IPipeline* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachPipelinePtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Pipeline copy via the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativePipeline* CopyPipelinePtrHolder(NativePipeline* holder, NativePipeline* other) {
        *((int*)(holder)) = 0;
        AssignPipelinePtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyPipelinePtrHolder(NativePipeline* holder) {
        ReleasePipelinePtr(holder);
    }
    
    /// <summary>
    /// Self-assignment returns unchanged. A different source is attached with addRef 1.
    /// </summary>
    internal static unsafe NativePipeline* AssignPipelinePtrHolder(NativePipeline* holder, NativePipeline* other) {
        NativePipeline* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IPipeline* _InterfacePtr = GetPipelinePtrValue(other);
            AttachPipelinePtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the pipeline pointer field.
    /// </summary>
    internal static unsafe MPF.IPipeline** GetPipelinePtrAddress(NativePipeline* holder) {
        return ((MPF.IPipeline**)(holder));
    }
    
    /// <summary>
    /// Releases the pipeline pointer and returns the holder.
    /// </summary>
    internal static unsafe NativePipeline* ResetPipelinePtrHolder(NativePipeline* holder) {
        ReleasePipelinePtr(holder);
        return holder;
    }

    /// <summary>
    /// Raw device pointer stored with addRef 0.
    /// </summary>
    internal static unsafe NativeDevice* AssignDevicePtr(NativeDevice* holder, MPF.IDevice* _InterfacePtr) {
        AttachDevicePtr(holder, _InterfacePtr, 0);
        return holder;
    }

    /// <summary>
    /// Object-params holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeObjectParams* InitObjectParamsPtrHolder(NativeObjectParams* holder, MPF.IObjectParams* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachObjectParamsPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Object-params copy via the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeObjectParams* CopyObjectParamsPtrHolder(NativeObjectParams* holder, NativeObjectParams* other) {
        *((int*)(holder)) = 0;
        AssignObjectParamsPtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyObjectParamsPtrHolder(NativeObjectParams* holder) {
        ReleaseObjectParamsPtr(holder);
    }
    
    /// <summary>
    /// Self-assignment is skipped. Otherwise the params pointer is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeObjectParams* AssignObjectParamsPtrHolder(NativeObjectParams* holder, NativeObjectParams* other) {
        NativeObjectParams* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.IObjectParams* _InterfacePtr = GetObjectParamsPtrValue(other);
            AttachObjectParamsPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the object-params pointer field.
    /// </summary>
    internal static unsafe MPF.IObjectParams** GetObjectParamsPtrAddress(NativeObjectParams* holder) {
        return ((MPF.IObjectParams**)(holder));
    }
    
    /// <summary>
    /// Releases the object-params pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeObjectParams* ResetObjectParamsPtrHolder(NativeObjectParams* holder) {
        ReleaseObjectParamsPtr(holder);
        return holder;
    }

    internal static unsafe MPF.IPipeline* GetPipelinePtrValue(NativePipeline* holder) {
        return *((MPF.IPipeline**)(holder));
    }

    internal static unsafe MPF.IObjectParams* GetObjectParamsPtrValue(NativeObjectParams* holder) {
        return *((MPF.IObjectParams**)(holder));
    }

    internal static unsafe MPF.IObjectParams* GetObjectParamsPtr(NativeObjectParams* holder) {
        return *((MPF.IObjectParams**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the object-params holder is empty.
    /// </summary>
    internal static unsafe int IsObjectParamsPtrNull(NativeObjectParams* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }

    internal static unsafe MPF.IPipeline* GetPipelinePtr(NativePipeline* holder) {
        return *((MPF.IPipeline**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the pipeline holder is empty.
    /// </summary>
    internal static unsafe int IsPipelinePtrNull(NativePipeline* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Raw media-object pointer stored with addRef 0.
    /// </summary>
    internal static unsafe NativeMedia* AssignMediaObjectPtr(NativeMedia* holder, MPF.IMediaObject* _InterfacePtr) {
        AttachMediaObjectPtr(holder, _InterfacePtr, 0);
        return holder;
    }

    internal static unsafe MPF.IPlugin* GetPluginPtr(NativePlugin* holder) {
        return *((MPF.IPlugin**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the plugin holder is empty.
    /// </summary>
    internal static unsafe int IsPluginPtrNull(NativePlugin* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Quartz holder initializer, empty then attach. No copy or assign helpers exist for this
    /// holder type here.
    /// </summary>
    internal static unsafe NativeQuartz* InitQuartzPtrHolder(NativeQuartz* holder, MPF_PLUGINS.IQuartz* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachQuartzPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Releases the Quartz pointer held by the holder.
    /// </summary>
    internal static unsafe void DestroyQuartzPtrHolder(NativeQuartz* holder) {
        ReleaseQuartzPtr(holder);
    }
    
    internal static unsafe MPF_PLUGINS.IQuartz* GetQuartzPtr(NativeQuartz* holder) {
        return *((MPF_PLUGINS.IQuartz**)(holder));
    }
    
    /// <summary>
    /// Direct address of the Quartz pointer field.
    /// </summary>
    internal static unsafe MPF_PLUGINS.IQuartz** GetQuartzPtrAddress(NativeQuartz* holder) {
        return ((MPF_PLUGINS.IQuartz**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the Quartz holder is empty.
    /// </summary>
    internal static unsafe int IsQuartzPtrNull(NativeQuartz* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }

    internal static unsafe MPF_PLUGINS.IRenderer* GetRendererPtr(NativeRenderer* holder) {
        return *((MPF_PLUGINS.IRenderer**)(holder));
    }

    /// <summary>
    /// Returns 1 when the renderer holder is empty.
    /// </summary>
    internal static unsafe int IsRendererPtrNull(NativeRenderer* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the surface-reader pointer, then frees the holder if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroySurfaceReaderHandle(NativeSurfaceReader* holder, uint flags) {
        DestroySurfaceReaderPtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }

    /// <summary>
    /// Surface-reader holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeSurfaceReader* InitSurfaceReaderPtrHolder(NativeSurfaceReader* holder, MPF_PLUGINS_RENDERER_WPF.ISurfaceReader* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachSurfaceReaderPtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Surface-reader copy via the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeSurfaceReader* CopySurfaceReaderPtrHolder(NativeSurfaceReader* holder, NativeSurfaceReader* other) {
        *((int*)(holder)) = 0;
        AssignSurfaceReaderPtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroySurfaceReaderPtrHolder(NativeSurfaceReader* holder) {
        ReleaseSurfaceReaderPtr(holder);
    }
    
    internal static unsafe MPF_PLUGINS_RENDERER_WPF.ISurfaceReader* GetSurfaceReaderPtr(NativeSurfaceReader* holder) {
        return *((MPF_PLUGINS_RENDERER_WPF.ISurfaceReader**)(holder));
    }
    
    /// <summary>
    /// Self-assignment returns unchanged. A different source is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeSurfaceReader* AssignSurfaceReaderPtrHolder(NativeSurfaceReader* holder, NativeSurfaceReader* other) {
        NativeSurfaceReader* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF_PLUGINS_RENDERER_WPF.ISurfaceReader* _InterfacePtr = GetSurfaceReaderPtrValue(other);
            AttachSurfaceReaderPtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the surface-reader pointer field.
    /// </summary>
    internal static unsafe MPF_PLUGINS_RENDERER_WPF.ISurfaceReader** GetSurfaceReaderPtrAddress(NativeSurfaceReader* holder) {
        return ((MPF_PLUGINS_RENDERER_WPF.ISurfaceReader**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the surface-reader holder is empty.
    /// </summary>
    internal static unsafe int IsSurfaceReaderPtrNull(NativeSurfaceReader* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the surface-reader pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeSurfaceReader* ResetSurfaceReaderPtrHolder(NativeSurfaceReader* holder) {
        ReleaseSurfaceReaderPtr(holder);
        return holder;
    }

    internal static unsafe MPF_PLUGINS_RENDERER_WPF.ISurfaceReader* GetSurfaceReaderPtrValue(NativeSurfaceReader* holder) {
        return *((MPF_PLUGINS_RENDERER_WPF.ISurfaceReader**)(holder));
    }
    
    /// <summary>
    /// Releases the template pointer, then frees the holder if bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DestroyTemplateHandle(NativeTemplate* holder, uint flags) {
        DestroyTemplatePtrHolder(holder);
        if (((flags & 1) != 0)) {
            delete(holder);
        }
        return holder;
    }

    /// <summary>
    /// Template holder initializer, empty then attach.
    /// </summary>
    internal static unsafe NativeTemplate* InitTemplatePtrHolder(NativeTemplate* holder, MPF.ITemplate* pointer, int addRef) {
        *((int*)(holder)) = 0;
        AttachTemplatePtr(holder, pointer, addRef);
        return holder;
    }
    
    /// <summary>
    /// Template copy via the self-checking assignment.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe NativeTemplate* CopyTemplatePtrHolder(NativeTemplate* holder, NativeTemplate* other) {
        *((int*)(holder)) = 0;
        AssignTemplatePtrHolder(holder, other);
        return holder;
    }
    
    internal static unsafe void DestroyTemplatePtrHolder(NativeTemplate* holder) {
        ReleaseTemplatePtr(holder);
    }
    
    internal static unsafe MPF.ITemplate* GetTemplatePtr(NativeTemplate* holder) {
        return *((MPF.ITemplate**)(holder));
    }
    
    /// <summary>
    /// Self-assignment is skipped. Otherwise the template pointer is attached with addRef 1.
    /// </summary>
    internal static unsafe NativeTemplate* AssignTemplatePtrHolder(NativeTemplate* holder, NativeTemplate* other) {
        NativeTemplate* result;
        if ((other == holder)) {
            result = holder;
        }
        else {
            MPF.ITemplate* _InterfacePtr = GetTemplatePtrValue(other);
            AttachTemplatePtr(holder, _InterfacePtr, 1);
            result = holder;
        }
        return result;
    }
    
    /// <summary>
    /// Direct address of the template pointer field.
    /// </summary>
    internal static unsafe MPF.ITemplate** GetTemplatePtrAddress(NativeTemplate* holder) {
        return ((MPF.ITemplate**)(holder));
    }
    
    /// <summary>
    /// Returns 1 when the template holder is empty.
    /// </summary>
    internal static unsafe int IsTemplatePtrNull(NativeTemplate* holder) {
        int result;
        if ((*((int*)(holder)) == 0)) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    
    /// <summary>
    /// Releases the template pointer and returns the holder.
    /// </summary>
    internal static unsafe NativeTemplate* ResetTemplatePtrHolder(NativeTemplate* holder) {
        ReleaseTemplatePtr(holder);
        return holder;
    }

    /// <summary>
    /// Raw pipeline pointer stored with addRef 0.
    /// </summary>
    internal static unsafe NativePipeline* AssignPipelinePtr(NativePipeline* holder, MPF.IPipeline* _InterfacePtr) {
        AttachPipelinePtr(holder, _InterfacePtr, 0);
        return holder;
    }

    /// <summary>
    /// Reads the same word as GetTemplatePtr. AssignTemplatePtrHolder uses it on the source holder.
    /// </summary>
    internal static unsafe MPF.ITemplate* GetTemplatePtrValue(NativeTemplate* holder) {
        return *((MPF.ITemplate**)(holder));
    }
}
