/*
 * The zoom directions handed to CameraPtz.Zoom.
 */
namespace PelcoPlugin
{
    public static class PTZFunctionResponse
    {
        public const int ZoomIn = 1;
        public const int ZoomOut = -1;
        public const int ZoomStop = 0;
    }
}
