/*
 * Numeric codes for media notifications. Pipeline.RegisterForEvents passes these codes to
 * MediaEvent.Register to choose which notifications each component reports to the pipeline's
 * MediaEventSink.
 */
namespace Dranetia.Mpf
{
    public enum EventType
    {
        Unknown = 0,
        DecodedFrameDimensionsChanged = 1,
        MaxLatencyExceeded = 2,
        NeedMoreData = 3,
        RenderingFrame = 4,
        StoppedReceivingBuffers = 5,
        StoppedReceivingPackets = 6,
        StreamInfoBitRate = 7,
        StreamInfoFrameRate = 8,
        StreamInfoPlayoutFrameRate = 9,
        StreamInfoVideoDimensions = 10,
        StreamInfoVideoFormat = 11,
        UserDataTimeStamp = 12
    };
}
