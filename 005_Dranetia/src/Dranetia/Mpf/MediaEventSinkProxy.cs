/*
 * Relays native event notifications to a replaceable managed sink: Notify hands each event type
 * and raw event-data pointer to whichever sink is currently set, and disposal clears the sink so
 * later notifications are dropped.
 */
using System;
using System.Runtime.InteropServices;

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

    private void ClearSink()
    {
        Sink = null;
    }

    public MediaEventSink Sink
    {
        get
        {
            return _sink;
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
        if (Sink != null)
            Sink.Notify(e, eventData);
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Only an explicit Dispose call clears the sink; a call with disposing false leaves it
        // attached.
        if (disposing)
            ClearSink();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
}
