/*
 * Turns native media notifications into .NET events. Each protected raise_ method fires its event
 * only when at least one handler is attached, so a notification with no subscribers is dropped.
 * The constructor binds a MediaEventSinkProxy to the new instance. Pipeline registers one sink
 * with the event sources of its components. Disposal releases the wrapped object and then always
 * runs the base disposal.
 */
using System;

namespace Dranetia.Mpf
{
    public partial class MediaEventSink : Wrapper
    {
        // Event Handlers

        public event MediaEventHandler NeedMoreData;
        public event UserDataTimestampChangedHandler UserDataTimestampChanged;
        public event VideoFrameRenderedHandler VideoFrameRendered;
        public event VideoDimensionsChangedHandler VideoDimensionsChanged;
        public event VideoCodecChangedHandler VideoCodecChanged;
        public event VideoFrameRateChangedHandler VideoFrameRateChanged;
        public event VideoBitRateChangedHandler VideoBitRateChanged;
        public event DecodedVideoDimensionsChangedHandler DecodedVideoDimensionsChanged;
        public event MaxLatencyExceededHandler MaxLatencyExceeded;
        public event MediaEventHandler StoppedReceivingPackets;
        public event MediaEventHandler StoppedReceivingBuffers;

        /// <summary>
        /// Typed native pointer for this sink. Nothing in this part of the class assigns it.
        /// </summary>
        protected unsafe NativeMediaEventSink* _native;
        /// <summary>
        /// Created once in the constructor and held for the life of the sink.
        /// </summary>
        private MediaEventSinkProxy _proxy;

        // Event Notifiers

        protected void raise_NeedMoreData()
        {
            // The null-conditional call reads the delegate only once. A handler removed between
            // the check and the call therefore can't cause a NullReferenceException.
            NeedMoreData?.Invoke();
        }

        protected void raise_UserDataTimestampChanged(DateTime dt)
        {
            UserDataTimestampChanged?.Invoke(dt);
        }

        protected void raise_VideoFrameRendered(IntPtr surface)
        {
            VideoFrameRendered?.Invoke(surface);
        }

        protected void raise_VideoDimensionsChanged(int w, int h)
        {
            VideoDimensionsChanged?.Invoke(w, h);
        }

        protected void raise_VideoCodecChanged(int codec)
        {
            VideoCodecChanged?.Invoke(codec);
        }

        protected void raise_VideoFrameRateChanged(double sourceRate, double actualRate)
        {
            VideoFrameRateChanged?.Invoke(sourceRate, actualRate);
        }

        /// <summary>
        /// uint is the same type as the UInt32 in VideoBitRateChangedHandler, so the rate is passed
        /// on unchanged.
        /// </summary>
        protected void raise_VideoBitRateChanged(uint rate)
        {
            VideoBitRateChanged?.Invoke(rate);
        }

        protected void raise_DecodedVideoDimensionsChanged(int w, int h)
        {
            DecodedVideoDimensionsChanged?.Invoke(w, h);
        }

        protected void raise_MaxLatencyExceeded(double seconds)
        {
            MaxLatencyExceeded?.Invoke(seconds);
        }

        protected void raise_StoppedReceivingPackets()
        {
            StoppedReceivingPackets?.Invoke();
        }

        protected void raise_StoppedReceivingBuffers()
        {
            StoppedReceivingBuffers?.Invoke();
        }

        // Base Class Implementations

        public MediaEventSink()
        {
            _proxy = new MediaEventSinkProxy(this);
        }

        private void DisposeCore()
        {
            FinalizeCore();
        }

        private void FinalizeCore()
        {
            Release();
        }

        /// <summary>
        /// Both branches lead to Release, because DisposeCore just calls FinalizeCore. The finally
        /// block makes base.Dispose run even if Release throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    DisposeCore();
                else
                    FinalizeCore();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
