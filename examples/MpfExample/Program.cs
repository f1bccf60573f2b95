/*
 * Example: a Dranetia.Mpf framework creates a pipeline on the stand-in media framework; the
 * pipeline's objects raise events and the sink's handlers print what they received.
 */
using System;
using Dranetia.Mpf;
using MPF;

namespace MpfExample
{
    static class Program
    {
        static void Main()
        {
            // At the end of the block both objects are disposed, the pipeline before the
            // framework.
            using (Framework framework = new Framework())
            using (Pipeline pipeline = framework.Create<Pipeline>())
            {
                Console.WriteLine("Pipeline objects: {0}, {1}, {2}, {3}", RtpReceiver.Name, Quartz.Name, FfmpegDecoder.Name, WpfRenderer.Name);
                // The handlers must be attached before the Raise calls below, because they are the
                // only output.
                MediaEventSink sink = pipeline.MediaEventSink;
                sink.VideoDimensionsChanged += (w, h) => Console.WriteLine("VideoDimensionsChanged: {0}x{1}", w, h);
                sink.VideoFrameRateChanged += (s, a) => Console.WriteLine("VideoFrameRateChanged: source {0}, actual {1}", s, a);
                sink.UserDataTimestampChanged += t => Console.WriteLine("UserDataTimestampChanged: {0:o}", t);
                sink.DecodedVideoDimensionsChanged += (w, h) => Console.WriteLine("DecodedVideoDimensionsChanged: {0}x{1}", w, h);
                sink.StoppedReceivingPackets += () => Console.WriteLine("StoppedReceivingPackets");

                // Each Raise names an object and an event kind with its data; the sink routes it
                // to the matching handler, so this one prints 704x576.
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_STREAM_INFO_VIDEO_DIMENSIONS, new IEventData { m_nWidth = 704, m_nHeight = 576 });
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_STREAM_INFO_FRAME_RATE, new IEventData { m_dSourceFrameRate = 30, m_dActualFrameRate = 29.97 });
                // The timestamp is passed as a UTC file time, taken from the current clock.
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_USER_DATA_TIME_STAMP, new IEventData { m_llTimestamp = DateTime.UtcNow.ToFileTimeUtc() });
                IMediaObject.Raise(FfmpegDecoder.Name, EVENT.EVENT_DECODED_FRAME_DIMENSIONS_CHANGED, new IEventData { m_nWidth = 352, m_nHeight = 288 });
                IMediaObject.Raise(RtpReceiver.Name, EVENT.EVENT_STOPPED_RECEIVING_PACKETS, new IEventData());
            }
            // Creating a pipeline from this identifier string may raise an MpfException; the catch
            // prints its message instead of letting the program fail.
            try
            {
                using (Framework framework = new Framework())
                {
                    framework.Create<Pipeline>("{00000000-0000-0000-0000-000000000001}");
                }
            }
            catch (MpfException e)
            {
                Console.WriteLine("MpfException: {0}", e.Message);
            }
        }
    }
}
