/*
 * Delegate signatures for the public events of MediaEventSink. Each one carries the values of one
 * kind of media notification. MediaEventHandler has no arguments and is shared by the three events
 * that report nothing but the fact that they happened.
 */
using System;

namespace Dranetia.Mpf
{
    public delegate void MediaEventHandler();
    public delegate void UserDataTimestampChangedHandler(DateTime dt);
    public delegate void VideoFrameRenderedHandler(IntPtr surface);
    public delegate void VideoDimensionsChangedHandler(int w, int h);
    public delegate void VideoCodecChangedHandler(int codec);
    public delegate void VideoFrameRateChangedHandler(double sourceRate, double actualRate);
    public delegate void VideoBitRateChangedHandler(UInt32 rate);
    public delegate void DecodedVideoDimensionsChangedHandler(int w, int h);
    public delegate void MaxLatencyExceededHandler(double seconds);
}
