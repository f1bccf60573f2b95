/*
 * How the wrappers reach their native objects: each wrapper names the holder of its interface
 * pointer and the interface it asks for, Convert gives another wrapper of the same native object,
 * and Release frees the holder. The framework creates objects through its native factory, the
 * pipeline finds its media objects by name, media events register sinks, and the sink turns each
 * native event and its data into its .NET event.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dranetia.Mpf
{
    public abstract partial class Wrapper
    {
        /// <summary>
        /// The address of the interface pointer in this wrapper's holder; null when it has none.
        /// </summary>
        internal unsafe virtual void** PointerAddress
        {
            // The base wrapper has no holder, so its Unknown is null and Convert gives null for
            // it; subclasses with a native holder override this.
            get { return null; }
        }

        /// <summary>
        /// The interface through which this wrapper reaches its native object.
        /// </summary>
        internal virtual Guid InterfaceId
        {
            // Guid.Empty unless a subclass names its interface; SetPointer asks the native object
            // for this id.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Frees this wrapper's native holder, and the reference it holds, once.
        /// </summary>
        protected virtual void ReleasePointer()
        {
        }

        internal unsafe PD_BASE.IPdUnknown* Unknown
        {
            get
            {
                // Null when the wrapper has no holder; otherwise it is whatever the holder's slot
                // holds, which is null until SetPointer fills it.
                void** address = PointerAddress;
                return address == null ? null : (PD_BASE.IPdUnknown*)*address;
            }
        }

        /// <summary>
        /// A wrapper of type T over the same native object, or null when the object doesn't have
        /// T's interface.
        /// </summary>
        public unsafe T Convert<T>() where T : Wrapper, new()
        {
            T converted = null;
            if (Unknown != null)
            {
                // T's new() constraint lets Convert build an empty wrapper whose holder then
                // receives the queried pointer.
                converted = new T();
                if (!converted.SetPointer(Unknown))
                {
                    // Disposing the rejected wrapper releases its holder right away.
                    converted.Dispose();
                    converted = null;
                }
            }
            return converted;
        }

        internal unsafe bool SetPointer(PD_BASE.IPdUnknown* unknown)
        {
            // QueryInterface returns null when the native object lacks InterfaceId, and that is
            // the only way this method fails.
            void* pointer = PD_BASE.IPdUnknown.QueryInterface(unknown, InterfaceId);
            if (pointer == null)
            {
                return false;
            }
            *PointerAddress = pointer;
            // The hook runs only after the pointer is stored, so it can reach the native object
            // through Unknown.
            OnSetPointer();
            return true;
        }
    }

    public sealed partial class Framework
    {
        /// <summary>
        /// Create&lt;T&gt;() knows only Pipeline; for every other type it throws, and
        /// Create&lt;T&gt;(uuid) must be used instead.
        /// </summary>
        private static readonly Dictionary<Type, string> DefaultClasses = new Dictionary<Type, string>
        {
            { typeof(Pipeline), MPF.CLSID.Pipeline }
        };

        public T Create<T>() where T : Wrapper
        {
            string uuid;
            if (!DefaultClasses.TryGetValue(typeof(T), out uuid))
            {
                throw new MpfException("No class is known for " + typeof(T).Name);
            }
            return Create<T>(uuid);
        }

        /// <summary>
        /// Opens the native framework on first use and creates an object of the class through its
        /// factory.
        /// </summary>
        public unsafe T Create<T>(string uuid) where T : Wrapper
        {
            if (!_isInit)
            {
                Module1.AttachFrameworkPtr(_framework, MPF.IFramework.Open(_libraryName, _pluginDirectory), 0);
                _isInit = true;
            }
            // The factory interface is taken afresh on each call and released right after
            // CreateObject.
            MPF.IFactory* factory = (MPF.IFactory*)PD_BASE.IPdUnknown.QueryInterface(Module1.GetFrameworkPtr(_framework), typeof(MPF.IFactory).GUID);
            PD_BASE.PdException* error = null;
            // On failure CreateObject returns null and can leave its error in the out-pointer.
            PD_BASE.IPdUnknown* created = MPF.IFactory.CreateObject(factory, uuid, &error);
            PD_BASE.IPdUnknown.Release(factory);
            if (created == null)
            {
                // The exception is built from error before PdException.Delete frees it, so the
                // error's details survive the delete.
                MpfException failure = new MpfException("Cannot create an object of class " + uuid, error);
                PD_BASE.PdException.Delete(error);
                throw failure;
            }
            // Activator is used because this overload has no new() constraint on T.
            T wrapper = (T)Activator.CreateInstance(typeof(T));
            bool isSet = wrapper.SetPointer(created);
            // The reference from CreateObject is dropped whether or not SetPointer succeeded; the
            // wrapper keeps only the pointer it queried.
            PD_BASE.IPdUnknown.Release(created);
            if (!isSet)
            {
                // The rejected wrapper is disposed before the throw, so its holder is not left
                // behind.
                wrapper.Dispose();
                throw new MpfException("An object of class " + uuid + " is not a " + typeof(T).Name);
            }
            return wrapper;
        }

        protected override unsafe void ReleasePointer()
        {
            if (_framework != null)
            {
                Module1.DestroyFrameworkHandle(_framework, 1u);
                _framework = null;
                // Clearing _isInit along with the handle means the framework counts as unopened
                // after release.
                _isInit = false;
            }
        }
    }

    public partial class Pipeline
    {
        internal override unsafe void** PointerAddress
        {
            // Null when the pipeline's holder is gone, so Unknown is null too and Convert gives
            // null.
            get { return _pipeline == null ? null : (void**)Module1.GetPipelinePtrAddress(_pipeline); }
        }

        internal override Guid InterfaceId
        {
            get { return typeof(MPF.IPipeline).GUID; }
        }

        /// <summary>
        /// The pipeline's media object with that name, or null when it has none.
        /// </summary>
        public unsafe MediaObject FindObjectByName(string name)
        {
            MediaObject found = null;
            // The name buffer is freed right after the native lookup; the native side gets it only
            // for that call.
            IntPtr namePtr = Marshal.StringToHGlobalAnsi(name);
            MPF.IMediaObject* pointer = MPF.IPipeline.FindObjectByName(Module1.GetPipelinePtr(_pipeline), (sbyte*)namePtr.ToPointer());
            Marshal.FreeHGlobal(namePtr);
            if (pointer != null)
            {
                found = new MediaObject();
                // The media object takes its own interface through SetPointer, and then the
                // reference from FindObjectByName is released.
                found.SetPointer((PD_BASE.IPdUnknown*)pointer);
                PD_BASE.IPdUnknown.Release(pointer);
            }
            return found;
        }

        /// <summary>
        /// Unregisters the sink and disposes the parts that OnSetPointer made.
        /// </summary>
        protected override void OnRelease()
        {
            // The sink is unregistered first, so no event arrives while the parts, the sink among
            // them, are disposed.
            UnregisterForEvents();
            foreach (Wrapper part in new Wrapper[] { _mediaControl, _rtpReceiver, _quartz, _ffmpegDecoder, _wpfRenderer, _mediaEventSink })
            {
                if (part != null)
                {
                    part.Dispose();
                }
            }
            // Nulling the fields means a repeated OnRelease disposes nothing twice.
            _mediaControl = null;
            _rtpReceiver = null;
            _quartz = null;
            _ffmpegDecoder = null;
            _wpfRenderer = null;
            _mediaEventSink = null;
        }

        protected override unsafe void ReleasePointer()
        {
            if (_pipeline != null)
            {
                Module1.DestroyPipelineHandle(_pipeline, 1u);
                _pipeline = null;
            }
        }
    }

    public partial class MediaControl
    {
        internal override unsafe void** PointerAddress
        {
            get { return _media == null ? null : (void**)Module1.GetMediaControlPtrAddress(_media); }
        }

        internal override Guid InterfaceId
        {
            get { return typeof(MPF.IMediaControl).GUID; }
        }

        protected override unsafe void ReleasePointer()
        {
            if (_media != null)
            {
                Module1.DestroyMediaControlHandle(_media, 1u);
                _media = null;
            }
        }
    }

    public partial class MediaObject
    {
        internal override unsafe void** PointerAddress
        {
            get { return _media == null ? null : (void**)Module1.GetMediaObjectPtrAddress(_media); }
        }

        internal override Guid InterfaceId
        {
            get { return typeof(MPF.IMediaObject).GUID; }
        }

        protected override unsafe void ReleasePointer()
        {
            if (_media != null)
            {
                Module1.DestroyMediaObjectHandle(_media, 1u);
                _media = null;
            }
        }
    }

    public partial class ObjectParams
    {
        internal override unsafe void** PointerAddress
        {
            get { return _native == null ? null : (void**)Module1.GetObjectParamsPtrAddress(_native); }
        }

        internal override Guid InterfaceId
        {
            get { return typeof(MPF.IObjectParams).GUID; }
        }

        protected override unsafe void ReleasePointer()
        {
            if (_native != null)
            {
                Module1.DestroyObjectParamsHandle(_native, 1u);
                _native = null;
            }
        }
    }

    public partial class MediaEvent
    {
        internal override unsafe void** PointerAddress
        {
            get { return _native == null ? null : (void**)Module1.GetMediaEventPtrAddress(_native); }
        }

        internal override Guid InterfaceId
        {
            get { return typeof(MPF.IMediaEvent).GUID; }
        }

        public unsafe void Register(MediaEventSink sink, EventType type)
        {
            // Reading NativeSink creates the native sink on the sink's first registration; later
            // registrations reuse it.
            MPF.IMediaEvent.Register(Module1.GetMediaEventPtr(_native), EventConverter.Convert(type), sink.NativeSink, null);
        }

        public unsafe void UnregisterAll(MediaEventSink sink)
        {
            MPF.IMediaEvent.UnregisterAll(Module1.GetMediaEventPtr(_native), sink.NativeSink);
        }

        protected override unsafe void ReleasePointer()
        {
            if (_native != null)
            {
                Module1.DestroyMediaEventHandle(_native, 1u);
                _native = null;
            }
        }
    }

    public partial class MediaEventSink
    {
        /// <summary>
        /// The native sink that hands events to this sink's proxy, made on first use.
        /// </summary>
        internal unsafe MPF.IMediaEventSink* NativeSink
        {
            get
            {
                if (_native == null)
                {
                    // Built once from the proxy and kept until ReleasePointer, so every
                    // registration shares one native sink.
                    _native = Module1.ConstructNativeMediaEventSink(_proxy);
                }
                return (MPF.IMediaEventSink*)_native;
            }
        }

        internal unsafe void Notify(EventType e, MPF.IEventData* eventData)
        {
            // Each case reads only the eventData fields its event carries; event types with no
            // case are ignored.
            switch (e)
            {
                case EventType.NeedMoreData:
                    raise_NeedMoreData();
                    break;
                case EventType.UserDataTimeStamp:
                    // m_llTimestamp is read as a Windows file time and turned into a UTC DateTime.
                    raise_UserDataTimestampChanged(DateTime.FromFileTimeUtc(eventData->m_llTimestamp));
                    break;
                case EventType.RenderingFrame:
                    // The surface pointer is passed on as an IntPtr; nothing is copied.
                    raise_VideoFrameRendered((IntPtr)eventData->m_pSurface);
                    break;
                case EventType.StreamInfoVideoDimensions:
                    raise_VideoDimensionsChanged(eventData->m_nWidth, eventData->m_nHeight);
                    break;
                case EventType.StreamInfoVideoFormat:
                    raise_VideoCodecChanged(eventData->m_nCodec);
                    break;
                case EventType.StreamInfoFrameRate:
                    raise_VideoFrameRateChanged(eventData->m_dSourceFrameRate, eventData->m_dActualFrameRate);
                    break;
                case EventType.StreamInfoBitRate:
                    raise_VideoBitRateChanged(eventData->m_nBitRate);
                    break;
                case EventType.DecodedFrameDimensionsChanged:
                    raise_DecodedVideoDimensionsChanged(eventData->m_nWidth, eventData->m_nHeight);
                    break;
                case EventType.MaxLatencyExceeded:
                    raise_MaxLatencyExceeded(eventData->m_dSeconds);
                    break;
                case EventType.StoppedReceivingPackets:
                    raise_StoppedReceivingPackets();
                    break;
                case EventType.StoppedReceivingBuffers:
                    raise_StoppedReceivingBuffers();
                    break;
            }
        }

        /// <summary>
        /// Disposes the proxy, so that events still on their way are dropped, and releases the
        /// native sink.
        /// </summary>
        protected override unsafe void ReleasePointer()
        {
            _proxy.Dispose();
            if (_native != null)
            {
                // The native sink's reference is released once and the field cleared, so reading
                // NativeSink again would build a new one.
                PD_BASE.IPdUnknown.Release(_native);
                _native = null;
            }
        }
    }

    public partial class EventConverter
    {
        /// <summary>
        /// An event's position here is its EventType value, so this order must follow EventType's;
        /// EVENT_NEED_MORE_DATA at index 3 converts to (EventType)3 and back.
        /// </summary>
        private static readonly MPF.EVENT[] NativeEvents =
        {
            MPF.EVENT.EVENT_UNKNOWN,
            MPF.EVENT.EVENT_DECODED_FRAME_DIMENSIONS_CHANGED,
            MPF.EVENT.EVENT_MAX_LATENCY_EXCEEDED,
            MPF.EVENT.EVENT_NEED_MORE_DATA,
            MPF.EVENT.EVENT_RENDERING_FRAME,
            MPF.EVENT.EVENT_STOPPED_RECEIVING_BUFFERS,
            MPF.EVENT.EVENT_STOPPED_RECEIVING_PACKETS,
            MPF.EVENT.EVENT_STREAM_INFO_BIT_RATE,
            MPF.EVENT.EVENT_STREAM_INFO_FRAME_RATE,
            MPF.EVENT.EVENT_STREAM_INFO_PLAYOUT_FRAME_RATE,
            MPF.EVENT.EVENT_STREAM_INFO_VIDEO_DIMENSIONS,
            MPF.EVENT.EVENT_STREAM_INFO_VIDEO_FORMAT,
            MPF.EVENT.EVENT_USER_DATA_TIME_STAMP
        };

        /// <summary>
        /// The event type of a native event; Unknown for one it doesn't know.
        /// </summary>
        internal static EventType Convert(MPF.EVENT evt)
        {
            // A linear search over the 13 entries; a native event that isn't listed gives -1,
            // hence Unknown.
            int index = Array.IndexOf(NativeEvents, evt);
            return index < 0 ? EventType.Unknown : (EventType)index;
        }

        internal static MPF.EVENT Convert(EventType type)
        {
            // Indexes the table by the EventType value, the reverse of the lookup above.
            return NativeEvents[(int)type];
        }
    }

    public partial class Device
    {
        protected override unsafe void ReleasePointer()
        {
            // As in each ReleasePointer here, the null check and the cleared field let the holder
            // be destroyed only once.
            if (_device != null)
            {
                Module1.DestroyDeviceHandle(_device, 1u);
                _device = null;
            }
        }
    }

    public partial class Plugin
    {
        protected override unsafe void ReleasePointer()
        {
            // The plugin's holder is destroyed once, and the cleared field makes a repeated
            // release do nothing.
            if (_plugin != null)
            {
                Module1.DestroyPluginHandle(_plugin, 1u);
                _plugin = null;
            }
        }
    }

    public partial class EventData
    {
        protected override unsafe void ReleasePointer()
        {
            // The event data's holder is destroyed once, and its field is cleared.
            if (_native != null)
            {
                Module1.DestroyEventDataHandle(_native, 1u);
                _native = null;
            }
        }
    }

    public partial class Renderer
    {
        protected override unsafe void ReleasePointer()
        {
            // The renderer's holder is destroyed once, and its field is cleared.
            if (_native != null)
            {
                Module1.DestroyRendererHandle(_native, 1u);
                _native = null;
            }
        }
    }

    public partial class Link
    {
        protected override unsafe void ReleasePointer()
        {
            // The link's holder is destroyed once, and its field is cleared.
            if (_link != null)
            {
                Module1.DestroyLinkHandle(_link, 1u);
                _link = null;
            }
        }
    }

    public partial class Template
    {
        protected override unsafe void ReleasePointer()
        {
            // The template's holder is destroyed once, and its field is cleared.
            if (_template != null)
            {
                Module1.DestroyTemplateHandle(_template, 1u);
                _template = null;
            }
        }
    }

    public partial class SurfaceReader
    {
        protected override unsafe void ReleasePointer()
        {
            // The surface reader's holder is destroyed once, and its field is cleared, so a second
            // release does nothing.
            if (_surface != null)
            {
                Module1.DestroySurfaceReaderHandle(_surface, 1u);
                _surface = null;
            }
        }
    }
}
