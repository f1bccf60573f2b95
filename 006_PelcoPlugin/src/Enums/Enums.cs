/*
 * Plain enums for the plug-in's display modes, log kinds, play speeds, pan-tilt-zoom hover
 * regions, result codes, video actions and zoom mode. They have no behaviour of their own. Their
 * numbers matter wherever a value is cast or stored, so members whose values are implicit must not
 * be reordered.
 */
namespace PelcoPlugin.Enums {
    /// <summary>
    /// The values are implicit, 0 to 4 in declaration order.
    /// </summary>
    public enum DisplayMode {
        LiveVideo,
        ReplayRecordedVideo,
        RecordedVideoClip,
        Configuration,
        RecordedVideo,
    }

    /// <summary>
    /// WriteToLog maps Error and Info to the matching NLog levels and every other value, Debug
    /// included, to the Debug level.
    /// </summary>
    public enum LogTypes {
        Error,
        Info,
        Debug,
    }

    /// <summary>
    /// Each value is the signed speed multiplier in its name: the sign gives direction and 0 stops
    /// play, so Reverse4X is -4.
    /// </summary>
    public enum PlaySpeed {
        Reverse16X = -16,
        Reverse8X = -8,
        Reverse4X = -4,
        Reverse2X = -2,
        Reverse1X = -1,
        Stop = 0,
        Forward1X = 1,
        Forward2X = 2,
        Forward4X = 4,
        Forward8X = 8,
        Forward16X = 16,
    }

    /// <summary>
    /// None is last (value 9), so the default value of this enum is TiltUp, not None.
    /// </summary>
    public enum PtzHoverRegion {
        TiltUp,
        TiltDown,
        PanRight,
        PanLeft,
        PanRightTiltUp,
        PanLeftTiltUp,
        PanRightTiltDown,
        PanLeftTiltDown,
        Zoom,
        None,
    }

    /// <summary>
    /// The codes are spaced in numbered bands with gaps between them. Casting an integer that falls
    /// in a gap gives an unnamed value.
    /// </summary>
    public enum ResultCode {
        ResultCode_Success = 0,
        ResultCode_GeneralError = 1,
        ResultCode_XmlParseError = 2,
        ResultCode_ScriptNotFound = 3,
        ResultCode_ScriptReadFail = 4,
        ResultCode_ScriptInvalidArgument = 5,
        ResultCode_ScriptExecuteFail = 6,
        ResultCode_ThreadError = 7,
        ResultCode_SocketCreateFail = 8,
        ResultCode_SocketConnectFail = 9,
        ResultCode_SocketSendFail = 10,
        ResultCode_SocketRecvFail = 11,
        ResultCode_SocketCloseFail = 12,
        ResultCode_EncoderIndexInvalid = 13,
        ResultCode_ResourceExhausted = 14,
        ResultCode_InvalidArgument = 101,
        ResultCode_InvalidData = 102,
        ResultCode_CommandUnknown = 103,
        ResultCode_NotImplemented = 104,
        ResultCode_PropertyReadonly = 105,
        ResultCode_AccessDenied = 106,
        ResultCode_CommandParseFail = 107,
        ResultCode_PropertyNotWritable = 108,
        ResultCode_ResourceNotFound = 109,
        ResultCode_ResourceNotConfigured = 110,
        ResultCode_Failure = 111,
        ResultCode_ExecuteConflict = 112,
        ResultCode_ConnectionLost = 113,
        ResultCode_ParameterExist = 114,
        ResultCode_SessionTimeout = 190,
        ResultCode_DeviceGeneralError = 200,
        ResultCode_InputNotConfigrued = 201,
        ResultCode_DeviceDown = 202,
        ResultCode_DeviceHandlerGeneralError = 203,
        ResultCode_DeviceTimeout = 204,
        ResultCode_DeviceConnectionLost = 205,
        ResultCode_DeviceBadAuth = 206,
        ResultCode_DeviceAccessDenied = 207,
        ResultCode_DeviceException = 208,
        ResultCode_DeviceInputUnsupported = 209,
        ResultCode_DeviceResourceExhausted = 210,
        ResultCode_SysErrInvalidParameter = 301,
        ResultCode_IPAddrRetrievalFail = 302,
        ResultCode_PostgreSQLAccessFail = 303,
        ResultCode_Unknown = 10001,
        ResultCode_NotSupported = 10002,
        ResultCode_SdkNotInit = 10003,
        ResultCode_AlertsAlreadyInit = 10004,
        ResultCode_AlertsNotInit = 10005,
        ResultCode_SdkClosing = 10006,
        ResultCode_NoValue = 10007,
    }

    /// <summary>
    /// Stored as a short. No member has the value 0, so a default VideoAction is an unnamed 0
    /// rather than Unknown.
    /// </summary>
    public enum VideoAction : short {
        Unknown = -1,
        DisplayLiveVideo = 1,
        DisplayVideoClip = 2,
        CreateVideoClip = 3,
        GotoPreset = 4,
        DisplayLiveVideoAndCreateVideoClip = 5,
    }

    /// <summary>
    /// Enabled is 0, so a default ZoomMode is Enabled.
    /// </summary>
    public enum ZoomMode {
        Enabled,
        Disabled,
    }
}
