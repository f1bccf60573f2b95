namespace Dranetia.Mpf
{
    public enum ObjectState
    {
        Stopped = 0, //! Object is inactive and will not acknowledge any data
        Paused = 1,  //! Object is inactive and will buffer all data sent to it
        Running = 2, //! Object is active
        Max = 3
    };

    public enum FlowModel
    {
        Push = 0, //! Stream data and indicate when stream is ready
        Pull = 1, //! Request data from source
        Max = 2
    };

    public enum LinkType
    {
        Input = 0,  //! This link acts as an input link
        Output = 1, //! This link acts as an output link
        Max = 2
    };

    public enum MediaClass
    {
        Undefined = 0, //! Undefined Type
        Video = 1,     //! Video Type
        Audio = 2,     //! Audio Type
        Max = 3
    };

    public enum MediaSubclass
    {
        Undefined = 0,   //! Undefined Type
        VideoMPEG4 = 1,  //! MPEG-4 video Type
        VideoRGB24 = 2,  //! RGB video format Type; usually the decoded MPEG4 data
        VideoYV12 = 3,   //! YUV format Type; usually used by WPFRenderer to draw decoded data from MPEG4 formatted input
        Max = 4
    };
}
