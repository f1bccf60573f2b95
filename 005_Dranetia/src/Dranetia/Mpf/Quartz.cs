namespace Dranetia.Mpf
{
    public class Quartz : MediaObject
    {
        public static readonly string Name = "Mpf_Quartz";

        public static readonly string FrameRateParam = "FrameRate";
        public static readonly string MinQueuedFramesParam = "MinQueuedFrames";
        public static readonly string EnabledSmoothingParam = "EnableSmoothing";
        public static readonly string LatencyAlarmThresholdParam = "LatencyAlarmThreshold";
        public static readonly string ModeParam = "Mode";
        public static readonly string ModeAuto = "Auto"; /*! Normal 'catch-up' behavior; advance at playback rate if renderer not falling behind */
        public static readonly string ModePassthrough = "Passthrough"; /*! Advance without participation of Graph (advances right away) */
        public static readonly string ModeFixed = "Fixed"; /*! Same as Auto, although FrameRate of Configurator is not involved. The framerate is the one received in the UserData, and you can change the rate at any time. Use to allow for custom-defined playback rate */

        private void DisposeCore()
        {
            Release();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    DisposeCore();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
