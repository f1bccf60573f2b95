/*
 * Tests the media framework wrapper. A Pipeline created from a Framework must expose its five
 * media objects. Events raised by object name through the static IMediaObject.Raise must reach
 * typed events on its MediaEventSink, and a disposed sink or an unregistered pipeline must stop
 * that delivery. An unknown class id must give an MpfException that carries the native error
 * chain. Disposing the pipeline and the framework must bring the native heap and object counters
 * back to where they started.
 */
using System;
using System.Collections.Generic;
using Dranetia.Mpf;
using MPF;
using NUnit.Framework;

namespace PelcoPlugin.Tests
{
    /// <summary>
    /// Raise goes through static registration, and the last test compares static counters, so tests
    /// running in parallel would disturb each other's results.
    /// </summary>
    [NonParallelizable]
    public class DranetiaMpfTests
    {
        [Test]
        public void APipelineFromTheFrameworkFindsItsObjectsAndItsSinkGetsTheirEventsWithData()
        {
            using (Framework framework = new Framework())
            using (Pipeline pipeline = framework.Create<Pipeline>())
            {
                // Create must fill in all five members of the pipeline before any event is raised.
                Assert.That(new object[] { pipeline.MediaControl, pipeline.RtpReceiver, pipeline.Quartz, pipeline.FfmpegDecoder, pipeline.WpfRenderer }, Has.None.Null);
                // Each handler appends one formatted line, so the list records both which typed
                // event fired and its data, in firing order.
                List<string> got = new List<string>();
                MediaEventSink sink = pipeline.MediaEventSink;
                sink.VideoDimensionsChanged += (w, h) => got.Add("dimensions " + w + "x" + h);
                sink.VideoCodecChanged += c => got.Add("codec " + c);
                sink.VideoFrameRateChanged += (s, a) => got.Add("rate " + s + "/" + a);
                sink.VideoBitRateChanged += r => got.Add("bitrate " + r);
                sink.UserDataTimestampChanged += t => got.Add("time " + t.ToString("o"));
                sink.MaxLatencyExceeded += s => got.Add("latency " + s);
                sink.NeedMoreData += () => got.Add("more data");
                sink.DecodedVideoDimensionsChanged += (w, h) => got.Add("decoded " + w + "x" + h);
                sink.VideoFrameRendered += p => got.Add("surface " + p);
                sink.StoppedReceivingBuffers += () => got.Add("no buffers");
                sink.StoppedReceivingPackets += () => got.Add("no packets");

                // The UTC time travels as a file time in the raw event, and the sink must turn it
                // back into an equal DateTime for the round-trip string to match.
                DateTime time = new DateTime(2026, 12, 1, 9, 15, 0, DateTimeKind.Utc);
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_STREAM_INFO_VIDEO_DIMENSIONS, new IEventData { m_nWidth = 640, m_nHeight = 480 });
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_STREAM_INFO_VIDEO_FORMAT, new IEventData { m_nCodec = 28 });
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_STREAM_INFO_FRAME_RATE, new IEventData { m_dSourceFrameRate = 30, m_dActualFrameRate = 25 });
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_STREAM_INFO_BIT_RATE, new IEventData { m_nBitRate = 2048 });
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_USER_DATA_TIME_STAMP, new IEventData { m_llTimestamp = time.ToFileTimeUtc() });
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_MAX_LATENCY_EXCEEDED, new IEventData { m_dSeconds = 1.5 });
                IMediaObject.Raise(Quartz.Name, EVENT.EVENT_NEED_MORE_DATA, new IEventData());
                IMediaObject.Raise(FfmpegDecoder.Name, EVENT.EVENT_DECODED_FRAME_DIMENSIONS_CHANGED, new IEventData { m_nWidth = 320, m_nHeight = 240 });
                // The surface pointer 0x1234 shows up in the list as the integer 4660, which is
                // the same value in decimal.
                unsafe { IMediaObject.Raise(WpfRenderer.Name, EVENT.EVENT_RENDERING_FRAME, new IEventData { m_pSurface = (void*)0x1234 }); }
                IMediaObject.Raise(WpfRenderer.Name, EVENT.EVENT_STOPPED_RECEIVING_BUFFERS, new IEventData());
                IMediaObject.Raise(RtpReceiver.Name, EVENT.EVENT_STOPPED_RECEIVING_PACKETS, new IEventData());

                // The expected order is the Raise order, so each raw event maps to exactly one
                // sink event, with none dropped or doubled.
                Assert.That(got, Is.EqualTo(new[] { "dimensions 640x480", "codec 28", "rate 30/25", "bitrate 2048", "time " + time.ToString("o"),
                    "latency 1.5", "more data", "decoded 320x240", "surface 4660", "no buffers", "no packets" }));
                // An event with no sink event returns 0, and so does NEED_MORE_DATA raised under
                // the receiver's name instead of Quartz's; the final count of 11 shows neither
                // adds a line.
                Assert.That(IMediaObject.Raise(Quartz.Name, EVENT.EVENT_STREAM_INFO_PLAYOUT_FRAME_RATE, new IEventData()), Is.EqualTo(0));
                Assert.That(IMediaObject.Raise(RtpReceiver.Name, EVENT.EVENT_NEED_MORE_DATA, new IEventData()), Is.EqualTo(0));

                // After UnregisterForEvents, the same Quartz event that was delivered earlier
                // returns 0 and adds nothing.
                pipeline.UnregisterForEvents();
                Assert.That(IMediaObject.Raise(Quartz.Name, EVENT.EVENT_NEED_MORE_DATA, new IEventData()), Is.EqualTo(0));
                Assert.That(got.Count, Is.EqualTo(11));
            }
        }

        [Test]
        public void ADisposedSinkDropsEventsStillRegistered()
        {
            using (Framework framework = new Framework())
            using (Pipeline pipeline = framework.Create<Pipeline>())
            {
                int count = 0;
                pipeline.MediaEventSink.NeedMoreData += () => count++;
                // The handler stays attached, but after Dispose the sink passes nothing on: Raise
                // still returns 1 while the counter stays at 0.
                pipeline.MediaEventSink.Dispose();
                Assert.That(IMediaObject.Raise(Quartz.Name, EVENT.EVENT_NEED_MORE_DATA, new IEventData()), Is.EqualTo(1));
                Assert.That(count, Is.EqualTo(0));
            }
        }

        [Test]
        public void AnUnknownClassGivesAnMpfExceptionWithTheNativeErrorAndItsCauses()
        {
            // PluginDirectory is set so the native chain names the directory it searched. The
            // expected message is the wrapper's own line, then the native error and each cause
            // with its code, file and line, joined by newlines.
            using (Framework framework = new Framework { PluginDirectory = "Codecs" })
            {
                MpfException e = Assert.Throws<MpfException>(() => framework.Create<Pipeline>("{00000000-0000-0000-0000-000000000001}"));
                Assert.That(e.Message, Is.EqualTo("Cannot create an object of class {00000000-0000-0000-0000-000000000001}\n"
                    + "class not registered: {00000000-0000-0000-0000-000000000001}\n"
                    + "MPF::FactoryError\nerror 4097: 'class not registered: {00000000-0000-0000-0000-000000000001}' in Factory.cpp: line 120"
                    + "\nerror 8194: 'no plug-in in 'Codecs' provides class {00000000-0000-0000-0000-000000000001}' in PluginLoader.cpp: line 57"));
                // Creating a MediaControl directly also throws MpfException in this framework.
                Assert.Throws<MpfException>(() => framework.Create<MediaControl>());
            }
        }

        [Test]
        public void DisposingThePipelineAndFrameworkFreesEveryHolderAndNativeObject()
        {
            // Both counters are read before anything is created, so only the allocations made by
            // this test are measured.
            int blocks = NativeHeap.Outstanding;
            int objects = PD_BASE.IPdUnknown.LiveObjects;
            Framework framework = new Framework();
            Pipeline pipeline = framework.Create<Pipeline>();
            Assert.That(NativeHeap.Outstanding, Is.GreaterThan(blocks));
            // The pipeline is disposed before the framework that created it, and after both the
            // counters must equal their starting values.
            pipeline.Dispose();
            framework.Dispose();
            Assert.That(NativeHeap.Outstanding, Is.EqualTo(blocks));
            Assert.That(PD_BASE.IPdUnknown.LiveObjects, Is.EqualTo(objects));
        }
    }
}
