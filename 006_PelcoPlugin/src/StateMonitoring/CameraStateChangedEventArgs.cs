/*
 * Holds a camera's previous and new state as a pair, both set through the constructor and both
 * changeable afterwards.
 */
namespace PelcoPlugin.StateMonitoring
{
    public class CameraStateChangedEventArgs
    {
        public CameraStateChangedEventArgs(CameraStates oldState, CameraStates newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public CameraStates OldState { get; set; }

        public CameraStates NewState { get; set; }
    }
}
