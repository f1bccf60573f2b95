/*
 * Pipeline wraps a native pipeline and, once its pointer is set, builds typed views of its named
 * child components: RTP receiver, Quartz, FFmpeg decoder and WPF renderer. OnSetPointer fills
 * these properties, creates a fresh MediaEventSink and then calls RegisterForEvents, which
 * subscribes the sink to each present component's event source. UnregisterForEvents undoes this
 * from the same properties. If a component or the sink property is replaced between the two calls,
 * the objects it unregisters are not the ones that were registered. _isRegisteredForEvents keeps
 * the two calls paired.
 */
namespace Dranetia.Mpf
{
    public partial class Pipeline : Wrapper
    {
        private MediaControl _mediaControl;
        private RtpReceiver _rtpReceiver;
        private Quartz _quartz;
        private FfmpegDecoder _ffmpegDecoder;
        private WpfRenderer _wpfRenderer;
        private MediaEventSink _mediaEventSink;
        protected unsafe NativePipeline* _pipeline;
        /// <summary>
        /// Becomes true only at the end of a registration pass and false only at the end of an
        /// unregistration pass. A second RegisterForEvents is ignored, and UnregisterForEvents
        /// before any registration does nothing.
        /// </summary>
        private bool _isRegisteredForEvents;

        public unsafe Pipeline()
        {
            NativePipeline* holder = (NativePipeline*)Module1.@new(4u);
            // A null allocation leaves _pipeline null instead of calling the init helper on it.
            _pipeline = holder != null ? Module1.InitPipelinePtrHolder(holder, null, 0) : null;
            _isRegisteredForEvents = false;
        }

        public MediaControl MediaControl
        {
            get { return _mediaControl; }
            set { _mediaControl = value; }
        }

        public RtpReceiver RtpReceiver
        {
            get { return _rtpReceiver; }
            set { _rtpReceiver = value; }
        }

        public Quartz Quartz
        {
            get { return _quartz; }
            set { _quartz = value; }
        }

        public FfmpegDecoder FfmpegDecoder
        {
            get { return _ffmpegDecoder; }
            set { _ffmpegDecoder = value; }
        }

        public WpfRenderer WpfRenderer
        {
            get { return _wpfRenderer; }
            set { _wpfRenderer = value; }
        }

        /// <summary>
        /// A plain setter with no registration logic. Replacing the sink after RegisterForEvents
        /// does not move the existing subscriptions to the new sink.
        /// </summary>
        public MediaEventSink MediaEventSink
        {
            get { return _mediaEventSink; }
            set { _mediaEventSink = value; }
        }

        /// <summary>
        /// Runs only when not yet registered and a sink exists. Every component is optional, and a
        /// failed Convert is skipped without error. Mapping: receiver gives
        /// StoppedReceivingPackets; Quartz gives seven stream-info, data and latency codes; decoder
        /// gives DecodedFrameDimensionsChanged; renderer gives RenderingFrame and
        /// StoppedReceivingBuffers.
        /// </summary>
        public void RegisterForEvents()
        {
            MediaEvent quartzEvents = null;
            MediaEvent rendererEvents = null;
            MediaEvent decoderEvents = null;
            MediaEvent rtpEvents = null;

            if (!_isRegisteredForEvents && this.MediaEventSink != null)
            {
                if (this.RtpReceiver != null)
                {
                    rtpEvents = this.RtpReceiver.Convert<MediaEvent>();
                    if (rtpEvents != null)
                    {
                        rtpEvents.Register(this.MediaEventSink, EventType.StoppedReceivingPackets);
                        // The MediaEvent view is released right after its registrations. None is
                        // kept, which is why UnregisterForEvents converts each component again.
                        rtpEvents.Release();
                    }
                }

                if (this.Quartz != null)
                {
                    quartzEvents = this.Quartz.Convert<MediaEvent>();
                    if (quartzEvents != null)
                    {
                        quartzEvents.Register(this.MediaEventSink, EventType.NeedMoreData);
                        quartzEvents.Register(this.MediaEventSink, EventType.StreamInfoVideoDimensions);
                        quartzEvents.Register(this.MediaEventSink, EventType.StreamInfoVideoFormat);
                        quartzEvents.Register(this.MediaEventSink, EventType.UserDataTimeStamp);
                        quartzEvents.Register(this.MediaEventSink, EventType.StreamInfoFrameRate);
                        quartzEvents.Register(this.MediaEventSink, EventType.MaxLatencyExceeded);
                        quartzEvents.Register(this.MediaEventSink, EventType.StreamInfoBitRate);
                        quartzEvents.Release();
                    }
                }

                if (this.FfmpegDecoder != null)
                {
                    decoderEvents = this.FfmpegDecoder.Convert<MediaEvent>();
                    if (decoderEvents != null)
                    {
                        decoderEvents.Register(this.MediaEventSink, EventType.DecodedFrameDimensionsChanged);
                        decoderEvents.Release();
                    }
                }

                if (this.WpfRenderer != null)
                {
                    rendererEvents = this.WpfRenderer.Convert<MediaEvent>();
                    if (rendererEvents != null)
                    {
                        rendererEvents.Register(this.MediaEventSink, EventType.RenderingFrame);
                        rendererEvents.Register(this.MediaEventSink, EventType.StoppedReceivingBuffers);
                        rendererEvents.Release();
                    }
                }

                // Set even when none of the four components was present, so a later call won't
                // register components assigned afterwards unless UnregisterForEvents runs first.
                _isRegisteredForEvents = true;
            }
        }

        /// <summary>
        /// Removes every subscription of the current sink from each present component. If the sink
        /// property became null in the meantime, no component is touched, but the flag is still
        /// cleared.
        /// </summary>
        public void UnregisterForEvents()
        {
            MediaEvent quartzEvents = null;
            MediaEvent rendererEvents = null;
            MediaEvent decoderEvents = null;
            MediaEvent rtpEvents = null;

            if (_isRegisteredForEvents)
            {
                if (this.MediaEventSink != null)
                {
                    if (this.RtpReceiver != null)
                    {
                        rtpEvents = this.RtpReceiver.Convert<MediaEvent>();
                        if (rtpEvents != null)
                        {
                            rtpEvents.UnregisterAll(this.MediaEventSink);
                            rtpEvents.Release();
                        }
                    }

                    if (this.Quartz != null)
                    {
                        quartzEvents = this.Quartz.Convert<MediaEvent>();
                        if (quartzEvents != null)
                        {
                            quartzEvents.UnregisterAll(this.MediaEventSink);
                            quartzEvents.Release();
                        }
                    }

                    if (this.FfmpegDecoder != null)
                    {
                        decoderEvents = this.FfmpegDecoder.Convert<MediaEvent>();
                        if (decoderEvents != null)
                        {
                            decoderEvents.UnregisterAll(this.MediaEventSink);
                            decoderEvents.Release();
                        }
                    }

                    if (this.WpfRenderer != null)
                    {
                        rendererEvents = this.WpfRenderer.Convert<MediaEvent>();
                        if (rendererEvents != null)
                        {
                            rendererEvents.UnregisterAll(this.MediaEventSink);
                            rendererEvents.Release();
                        }
                    }
                }

                _isRegisteredForEvents = false;
            }
        }

        /// <summary>
        /// Order matters: the typed views must be assigned before RegisterForEvents, which reads
        /// them. Each component is looked up by its class's static Name. If a name is not found,
        /// the property keeps its previous value. A new MediaEventSink is made on each call, but if
        /// the pipeline is already registered, RegisterForEvents ignores it.
        /// </summary>
        protected override void OnSetPointer()
        {
            this.MediaControl = this.Convert<MediaControl>();

            this.MediaEventSink = new MediaEventSink();

            MediaObject mpo = null;

            mpo = FindObjectByName(Dranetia.Mpf.RtpReceiver.Name);

            if (mpo != null)
            {
                this.RtpReceiver = mpo.Convert<RtpReceiver>();
                // The looked-up generic MediaObject is disposed once the typed view exists. Only
                // the view returned by Convert is kept.
                mpo.Dispose();
                mpo = null;
            }

            mpo = FindObjectByName(Dranetia.Mpf.Quartz.Name);

            if (mpo != null)
            {
                this.Quartz = mpo.Convert<Quartz>();
                mpo.Dispose();
                mpo = null;
            }

            mpo = FindObjectByName(Dranetia.Mpf.FfmpegDecoder.Name);

            if (mpo != null)
            {
                this.FfmpegDecoder = mpo.Convert<FfmpegDecoder>();
                mpo.Dispose();
                mpo = null;
            }

            mpo = FindObjectByName(Dranetia.Mpf.WpfRenderer.Name);

            if (mpo != null)
            {
                this.WpfRenderer = mpo.Convert<WpfRenderer>();
                mpo.Dispose();
                mpo = null;
            }

            RegisterForEvents();
        }

        // Base Class Implementations

        private void DisposeCore()
        {
            Release();
        }

        private void FinalizeCore()
        {
            Release();
        }

        /// <summary>
        /// Both branches call Release. base.Dispose always runs through finally.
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
