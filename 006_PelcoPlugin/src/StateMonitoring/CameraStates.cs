namespace PelcoPlugin.StateMonitoring
{
    /// <summary>
    /// States a camera can be in
    /// </summary>
    public enum CameraStates
    {
        Online,
        Offline,
        MotionDetection,
    }

    /// <summary>
    /// Event kinds a camera can be registered for
    /// </summary>
    public enum REGISTER_EVENTS
    {
        ALARM_ARRAY = 1,
        RELAY_ARRAY = 2,
        MOTION_DETECTION = 4,
        VIDEO_ANALYTICS = 8,
        DIAGNOSTIC_REPORTING = 16,
    }
}
