/*
 * STAND-IN for the native media pipeline framework (MPF) and its plug-ins. It is not the real
 * framework and renders or decodes nothing: a framework creates pipelines, and a pipeline holds its
 * media objects by name (RTP receiver, Quartz clock, decoder, WPF renderer). Each media object takes
 * event registrations for a sink and, when Raise is called for its name, notifies the sinks
 * registered for that event with the event's data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PD_BASE;

namespace MPF
{
    public enum EVENT
    {
        EVENT_UNKNOWN = 0,
        EVENT_DECODED_FRAME_DIMENSIONS_CHANGED = 0x101,
        EVENT_MAX_LATENCY_EXCEEDED = 0x102,
        EVENT_NEED_MORE_DATA = 0x103,
        EVENT_RENDERING_FRAME = 0x104,
        EVENT_STOPPED_RECEIVING_BUFFERS = 0x105,
        EVENT_STOPPED_RECEIVING_PACKETS = 0x106,
        EVENT_STREAM_INFO_BIT_RATE = 0x107,
        EVENT_STREAM_INFO_FRAME_RATE = 0x108,
        EVENT_STREAM_INFO_PLAYOUT_FRAME_RATE = 0x109,
        EVENT_STREAM_INFO_VIDEO_DIMENSIONS = 0x10A,
        EVENT_STREAM_INFO_VIDEO_FORMAT = 0x10B,
        EVENT_USER_DATA_TIME_STAMP = 0x10C
    }

    /// <summary>
    /// The class ids the factory knows.
    /// </summary>
    public static class CLSID
    {
        public const string Pipeline = "{6D1E3A52-2F7B-4C1D-9B7E-0A4C5E8F1D20}";
    }

    public struct _DEVICE_TYPE
    {
        public int m_nClass;
        public int m_nSubclass;
    }

    public struct _MEDIA_TYPE
    {
        public int m_nClass;
        public int m_nSubclass;
    }

    /// <summary>
    /// An event's data; each event fills the fields that it carries.
    /// </summary>
    public unsafe struct IEventData
    {
        public int m_nWidth;
        public int m_nHeight;
        public int m_nCodec;
        public double m_dSourceFrameRate;
        public double m_dActualFrameRate;
        public uint m_nBitRate;
        public long m_llTimestamp;
        public void* m_pSurface;
        public double m_dSeconds;
    }

    public struct IDevice { }
    public struct IPlugin { }
    public struct ILink { }
    public struct ITemplate { }
    public struct IObjectParams { }
    public struct IMediaControl { }

    public unsafe struct IFramework
    {
        /// <summary>
        /// Opens the framework from its library and plug-in folder; this stand-in is that library.
        /// </summary>
        public static IFramework* Open(string libraryName, string pluginDirectory)
        {
            return (IFramework*)new FrameworkObject(libraryName, pluginDirectory).Address;
        }
    }

    public unsafe struct IFactory
    {
        /// <summary>
        /// Creates an object of the class; null with an error record for a class it doesn't know.
        /// </summary>
        public static IPdUnknown* CreateObject(IFactory* factory, string classUuid, PdException** error)
        {
            FrameworkObject framework = (FrameworkObject)IPdUnknown.Of(factory);
            if (string.Equals(classUuid, CLSID.Pipeline, StringComparison.OrdinalIgnoreCase))
            {
                return (IPdUnknown*)new PipelineObject().Address;
            }
            PdException* cause = PdException.New("no plug-in in '" + framework.PluginDirectory + "' provides class " + classUuid, "MPF::PluginError", 0x2002, "PluginLoader.cpp", 57, null);
            *error = PdException.New("class not registered: " + classUuid, "MPF::FactoryError", 0x1001, "Factory.cpp", 120, cause);
            return null;
        }
    }

    public unsafe struct IPipeline
    {
        /// <summary>
        /// The pipeline's media object with that name, with a reference added; null when it has none.
        /// </summary>
        public static IMediaObject* FindObjectByName(IPipeline* pipeline, sbyte* name)
        {
            PipelineObject owner = (PipelineObject)IPdUnknown.Of(pipeline);
            MediaObjectImpl found = owner.Find(Marshal.PtrToStringAnsi((IntPtr)name));
            if (found == null) { return null; }
            found.AddRef();
            return (IMediaObject*)found.Address;
        }
    }

    public unsafe struct IMediaObject
    {
        /// <summary>
        /// Raises the event with its data from every live media object with that name; gives how
        /// many sinks were notified.
        /// </summary>
        public static int Raise(string objectName, EVENT evt, IEventData data)
        {
            int notified = 0;
            foreach (MediaObjectImpl impl in MediaObjectImpl.Named(objectName))
            {
                notified += impl.Raise(evt, data);
            }
            return notified;
        }
    }

    public unsafe struct IMediaEvent
    {
        public static int Register(IMediaEvent* source, EVENT evt, IMediaEventSink* sink, void* appData)
        {
            ((EventSource)IPdUnknown.Of(source)).Register(evt, sink, appData);
            return 0;
        }

        public static int UnregisterAll(IMediaEvent* source, IMediaEventSink* sink)
        {
            ((EventSource)IPdUnknown.Of(source)).UnregisterAll(sink);
            return 0;
        }
    }

    /// <summary>
    /// What implements a sink: the framework calls Notify for each event it was registered for.
    /// </summary>
    public unsafe interface IMediaEventSinkCallback : IPdObject
    {
        void Notify(EVENT evt, IEventData* eventData, void* appData);
    }

    public unsafe struct IMediaEventSink
    {
        public static void Notify(IMediaEventSink* sink, EVENT evt, IEventData* eventData, void* appData)
        {
            ((IMediaEventSinkCallback)IPdUnknown.Of(sink)).Notify(evt, eventData, appData);
        }
    }

    /// <summary>
    /// A reference-counted object at a block of native memory; freed with its last reference.
    /// </summary>
    internal abstract unsafe class StandInObject : IPdObject
    {
        private int _references = 1;

        protected StandInObject(uint size = 1)
        {
            Address = NativeHeap.Allocate(size);
            IPdUnknown.Bind(Address, this);
        }

        public void* Address { get; private set; }

        public uint AddRef()
        {
            return (uint)System.Threading.Interlocked.Increment(ref _references);
        }

        public uint Release()
        {
            int left = System.Threading.Interlocked.Decrement(ref _references);
            if (left == 0)
            {
                OnFinalRelease();
                IPdUnknown.Unbind(Address);
                NativeHeap.Free(Address);
                Address = null;
            }
            return (uint)left;
        }

        public abstract bool Supports(Guid iid);

        protected virtual void OnFinalRelease()
        {
        }
    }

    internal sealed class FrameworkObject : StandInObject
    {
        public FrameworkObject(string libraryName, string pluginDirectory)
        {
            PluginDirectory = pluginDirectory;
        }

        public string PluginDirectory { get; private set; }

        public override bool Supports(Guid iid)
        {
            return iid == typeof(IFramework).GUID || iid == typeof(IFactory).GUID;
        }
    }

    /// <summary>
    /// Keeps which sinks are registered for which events, each holding a reference to its sink.
    /// </summary>
    internal abstract unsafe class EventSource : StandInObject
    {
        private readonly List<KeyValuePair<EVENT, IntPtr[]>> _registrations = new List<KeyValuePair<EVENT, IntPtr[]>>();

        public void Register(EVENT evt, IMediaEventSink* sink, void* appData)
        {
            IPdUnknown.AddRef(sink);
            lock (_registrations) { _registrations.Add(new KeyValuePair<EVENT, IntPtr[]>(evt, new[] { (IntPtr)sink, (IntPtr)appData })); }
        }

        public void UnregisterAll(IMediaEventSink* sink)
        {
            List<KeyValuePair<EVENT, IntPtr[]>> removed;
            lock (_registrations)
            {
                removed = _registrations.FindAll(r => r.Value[0] == (IntPtr)sink);
                _registrations.RemoveAll(r => r.Value[0] == (IntPtr)sink);
            }
            foreach (KeyValuePair<EVENT, IntPtr[]> r in removed) { IPdUnknown.Release((void*)r.Value[0]); }
        }

        public int Raise(EVENT evt, IEventData data)
        {
            List<KeyValuePair<EVENT, IntPtr[]>> targets;
            lock (_registrations) { targets = _registrations.FindAll(r => r.Key == evt); }
            if (targets.Count == 0) { return 0; }
            EventDataObject holder = new EventDataObject(data);
            foreach (KeyValuePair<EVENT, IntPtr[]> r in targets)
            {
                IMediaEventSink.Notify((IMediaEventSink*)r.Value[0], evt, (IEventData*)holder.Address, (void*)r.Value[1]);
            }
            holder.Release();
            return targets.Count;
        }

        protected override void OnFinalRelease()
        {
            foreach (KeyValuePair<EVENT, IntPtr[]> r in _registrations) { IPdUnknown.Release((void*)r.Value[0]); }
            _registrations.Clear();
        }
    }

    internal sealed class PipelineObject : EventSource
    {
        private readonly List<MediaObjectImpl> _objects = new List<MediaObjectImpl>();

        public PipelineObject()
        {
            foreach (string name in new[] { "Mpf_RtpReceiver", "Mpf_Quartz", "Mpf_FfmpegDecoder", "Mpf_WPFRenderer" })
            {
                _objects.Add(new MediaObjectImpl(name));
            }
        }

        public MediaObjectImpl Find(string name)
        {
            return _objects.Find(o => o.Name == name);
        }

        public override bool Supports(Guid iid)
        {
            return iid == typeof(IPipeline).GUID || iid == typeof(IMediaControl).GUID || iid == typeof(IMediaEvent).GUID;
        }

        protected override void OnFinalRelease()
        {
            base.OnFinalRelease();
            foreach (MediaObjectImpl o in _objects) { o.Release(); }
        }
    }

    internal sealed class MediaObjectImpl : EventSource
    {
        private static readonly List<MediaObjectImpl> s_live = new List<MediaObjectImpl>();

        public MediaObjectImpl(string name)
        {
            Name = name;
            lock (s_live) { s_live.Add(this); }
        }

        public string Name { get; private set; }

        public static List<MediaObjectImpl> Named(string name)
        {
            lock (s_live) { return s_live.FindAll(o => o.Name == name); }
        }

        public override bool Supports(Guid iid)
        {
            return iid == typeof(IMediaObject).GUID || iid == typeof(IMediaEvent).GUID || iid == typeof(IObjectParams).GUID
                || (Name == "Mpf_Quartz" && iid == typeof(MPF_PLUGINS.IQuartz).GUID)
                || (Name == "Mpf_WPFRenderer" && iid == typeof(MPF_PLUGINS.IRenderer).GUID);
        }

        protected override void OnFinalRelease()
        {
            base.OnFinalRelease();
            lock (s_live) { s_live.Remove(this); }
        }
    }

    internal sealed unsafe class EventDataObject : StandInObject
    {
        public EventDataObject(IEventData data) : base((uint)sizeof(IEventData))
        {
            *(IEventData*)Address = data;
        }

        public override bool Supports(Guid iid)
        {
            return iid == typeof(IEventData).GUID;
        }
    }
}

namespace MPF_PLUGINS
{
    public struct IRenderer { }
    public struct IQuartz { }
}

namespace MPF_PLUGINS_RENDERER_WPF
{
    public struct ISurfaceReader { }
}

public enum IppStatus
{
    ippStsNoErr = 0
}

public struct IppiSize
{
    public int width;
    public int height;
}
