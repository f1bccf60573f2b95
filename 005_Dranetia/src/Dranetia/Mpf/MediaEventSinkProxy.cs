/*
 * Relays native event notifications to a replaceable managed sink: Notify hands each event type
 * and raw event-data pointer to whichever sink is currently set, and disposal clears the sink so
 * later notifications are dropped.
 */
#pragma warning disable 108
using System;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Dranetia.Mpf;
using System.Runtime.CompilerServices;
#pragma warning restore 108
#nullable disable

namespace Dranetia.Mpf
{
public class MediaEventSinkProxy : IDisposable
{
    private MediaEventSink _sink;

    public MediaEventSinkProxy()
    {
    }

    public MediaEventSinkProxy(MediaEventSink sink)
    {
        _sink = sink;
    }

    #nullable disable
    private void ClearSink()
    {
        Sink = null;
    }

    #nullable disable
    public MediaEventSink Sink
    {
        get
        {
            MediaEventSink result = _sink;
            return result;
        }
        set
        {
            _sink = value;
        }
    }

    internal unsafe void Notify(EventType e, MPF.IEventData* eventData)
    {
        // With no sink attached, the event is discarded; the pointer is passed through unchanged
        // and never read here.
        if ((Sink != null))
            Sink.Notify(e, eventData);
    }

    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        // Only an explicit Dispose call clears the sink; a call with disposing false leaves it
        // attached.
        if ((disposing == true))
            ClearSink();
    }

    #nullable disable
    public void Dispose()
    {
        Dispose((bool)true);
        System.GC.SuppressFinalize((object)this);
    }
}
}
