/*
 * The glue's own pieces that the holders, wrappers and marshalers call: attaching an interface
 * pointer to a holder (adding a reference when asked, releasing the one it replaces) and releasing
 * it, reading a native error record, the native media event sink that hands events to its managed
 * proxy, and string and buffer helpers.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// Reads the old pointer first, adds a reference to the new one when addRef is nonzero, stores
    /// it, and only then releases the old one. Because AddRef comes before Release, attaching the
    /// pointer the holder already has with addRef set leaves its count unchanged (n to n+1 to n).
    /// With addRef zero the holder takes over the reference the caller already had. A null pointer
    /// just empties the holder and releases whatever it held.
    /// </summary>
    private static unsafe void AttachPointer(void** address, void* pointer, int addRef) {
        void* old = *address;
        if (pointer != null && addRef != 0) {
            PD_BASE.IPdUnknown.AddRef(pointer);
        }
        *address = pointer;
        // A null old value means the holder was empty, so there is nothing to release.
        if (old != null) {
            PD_BASE.IPdUnknown.Release(old);
        }
    }

    /// <summary>
    /// The slot is set to null before Release runs, so the holder is already empty if the object is
    /// freed. Calling this on an empty holder does nothing.
    /// </summary>
    private static unsafe void ReleasePointer(void** address) {
        void* old = *address;
        *address = null;
        if (old != null) {
            PD_BASE.IPdUnknown.Release(old);
        }
    }

    /// <summary>
    /// Each typed Attach and Release pair below casts its holder to a single interface-pointer slot
    /// and forwards to the shared helpers. A holder type only works here if its storage starts with
    /// that pointer.
    /// </summary>
    internal static unsafe void AttachUnknownPtr(NativeUnknown* holder, PD_BASE.IPdUnknown* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseUnknownPtr(NativeUnknown* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachDevicePtr(NativeDevice* holder, MPF.IDevice* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseDevicePtr(NativeDevice* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachPluginPtr(NativePlugin* holder, MPF.IPlugin* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleasePluginPtr(NativePlugin* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachEventDataPtr(NativeEventData* holder, MPF.IEventData* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseEventDataPtr(NativeEventData* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachFactoryPtr(NativeFactory* holder, MPF.IFactory* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseFactoryPtr(NativeFactory* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachMediaObjectPtr(NativeMedia* holder, MPF.IMediaObject* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseMediaObjectPtr(NativeMedia* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachRendererPtr(NativeRenderer* holder, MPF_PLUGINS.IRenderer* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseRendererPtr(NativeRenderer* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachFrameworkPtr(NativeFramework* holder, MPF.IFramework* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseFrameworkPtr(NativeFramework* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachLinkPtr(NativeLink* holder, MPF.ILink* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseLinkPtr(NativeLink* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachMediaControlPtr(NativeMediaControl* holder, MPF.IMediaControl* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseMediaControlPtr(NativeMediaControl* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachMediaEventPtr(NativeMediaEvent* holder, MPF.IMediaEvent* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseMediaEventPtr(NativeMediaEvent* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachMediaEventSinkPtr(NativeMediaEventSink* holder, MPF.IMediaEventSink* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseMediaEventSinkPtr(NativeMediaEventSink* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachPipelinePtr(NativePipeline* holder, MPF.IPipeline* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleasePipelinePtr(NativePipeline* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachObjectParamsPtr(NativeObjectParams* holder, MPF.IObjectParams* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseObjectParamsPtr(NativeObjectParams* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachQuartzPtr(NativeQuartz* holder, MPF_PLUGINS.IQuartz* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseQuartzPtr(NativeQuartz* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachSurfaceReaderPtr(NativeSurfaceReader* holder, MPF_PLUGINS_RENDERER_WPF.ISurfaceReader* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseSurfaceReaderPtr(NativeSurfaceReader* holder) {
        ReleasePointer((void**)holder);
    }

    internal static unsafe void AttachTemplatePtr(NativeTemplate* holder, MPF.ITemplate* pointer, int addRef) {
        AttachPointer((void**)holder, pointer, addRef);
    }

    internal static unsafe void ReleaseTemplatePtr(NativeTemplate* holder) {
        ReleasePointer((void**)holder);
    }

    /// <summary>
    /// Each accessor returns one field of the native error record, read directly through e, so e
    /// must not be null. The text fields are returned as the record's own narrow character
    /// pointers.
    /// </summary>
    internal static unsafe sbyte* AccessPdExceptionMessagePtr(PD_BASE.PdException* e) {
        return e->m_sMessage;
    }

    internal static unsafe sbyte* AccessPdExceptionErrorTypePtr(PD_BASE.PdException* e) {
        return e->m_sErrorType;
    }

    internal static unsafe int AccessPdExceptionErrorIdPtr(PD_BASE.PdException* e) {
        return e->m_nErrorId;
    }

    internal static unsafe sbyte* AccessPdExceptionFilenamePtr(PD_BASE.PdException* e) {
        return e->m_sFilename;
    }

    internal static unsafe int AccessPdExceptionLineNumberPtr(PD_BASE.PdException* e) {
        return e->m_nLineNumber;
    }

    /// <summary>
    /// Returns the nested cause record, which is read with these same accessors.
    /// </summary>
    internal static unsafe PD_BASE.PdException* AccessPdExceptionExtCausePtr(PD_BASE.PdException* e) {
        return e->m_pExtCause;
    }

    /// <summary>
    /// A native media event sink for the proxy: its handle of the proxy follows its interface
    /// pointer; its references are counted by the object that the framework reaches it through.
    /// </summary>
    internal static unsafe Dranetia.Mpf.NativeMediaEventSink* ConstructNativeMediaEventSink(Dranetia.Mpf.MediaEventSinkProxy proxy) {
        // Allocates 12 bytes of native memory for the sink.
        Dranetia.Mpf.NativeMediaEventSink* sink = (Dranetia.Mpf.NativeMediaEventSink*)@new(12u);
        // The proxy holder lives at byte offset 4 of the sink. Release frees the handle at this
        // same offset, so the two places must stay in step.
        InitSinkProxyHolder((msclr.SinkProxyHolder*)(((byte*)(sink)) + 4), proxy);
        // Binds the native sink to a managed object whose count starts at 1, so the caller owns
        // one reference to the returned sink.
        PD_BASE.IPdUnknown.Bind(sink, new NativeMediaEventSinkObject(sink));
        return sink;
    }

    /// <summary>
    /// The reference-counted object behind a native sink. When its count reaches zero it tears down
    /// the sink that ConstructNativeMediaEventSink built.
    /// </summary>
    private sealed unsafe class NativeMediaEventSinkObject : MPF.IMediaEventSinkCallback {
        private readonly Dranetia.Mpf.NativeMediaEventSink* _sink;
        /// <summary>
        /// Starts at 1 for the reference that the constructing caller holds.
        /// </summary>
        private int _references = 1;

        public NativeMediaEventSinkObject(Dranetia.Mpf.NativeMediaEventSink* sink) {
            _sink = sink;
        }

        /// <summary>
        /// Interlocked keeps counts from being lost when AddRef and Release run on different
        /// threads.
        /// </summary>
        public uint AddRef() {
            return (uint)System.Threading.Interlocked.Increment(ref _references);
        }

        /// <summary>
        /// Releasing the last reference frees the proxy handle, unbinds the sink and only then
        /// deletes its memory, so nothing still refers to the sink once it is freed. For example,
        /// the count goes 1 at construction, 2 after AddRef, 1 after Release, and 0 after another
        /// Release, which frees it.
        /// </summary>
        public uint Release() {
            int left = System.Threading.Interlocked.Decrement(ref _references);
            if (left == 0) {
                FreeSinkProxyHandle((SinkProxyHandle*)(((byte*)(_sink)) + 4));
                PD_BASE.IPdUnknown.Unbind(_sink);
                delete(_sink);
            }
            return (uint)left;
        }

        /// <summary>
        /// Only the sink interface's GUID is reported as supported; every other iid gives false.
        /// </summary>
        public bool Supports(System.Guid iid) {
            return iid == typeof(MPF.IMediaEventSink).GUID;
        }

        /// <summary>
        /// Forwards each event, with its data and app pointer, to DispatchNativeMediaEvent along
        /// with the sink pointer.
        /// </summary>
        public void Notify(MPF.EVENT evt, MPF.IEventData* eventData, void* appData) {
            DispatchNativeMediaEvent(_sink, evt, eventData, appData);
        }
    }

    /// <summary>
    /// Converts exactly length bytes starting at text, using the system ANSI code page.
    /// </summary>
    internal static unsafe string MarshalNarrowString(sbyte* text, uint length) {
        return Marshal.PtrToStringAnsi((System.IntPtr)text, (int)length);
    }

    /// <summary>
    /// Thin wrappers that pass native buffers and arrays straight to the module's own copy, destroy
    /// and delete routines.
    /// </summary>
    internal static unsafe void CopyNativeBuffer(Native.NativeBuffer* target, Native.NativeBuffer* source) {
        AssignBuffer(target, source);
    }

    internal static unsafe void DestroyNativeBuffer(Native.NativeBuffer* value) {
        DestroyBuffer(value);
    }

    internal static unsafe void CopyNativeCopyOnly(Native.NativeCopyOnly* target, Native.NativeCopyOnly* source) {
        AssignCopyOnly(target, source);
    }

    internal static unsafe void FreeNativeArray(void* p) {
        DeleteArray(p);
    }
}
