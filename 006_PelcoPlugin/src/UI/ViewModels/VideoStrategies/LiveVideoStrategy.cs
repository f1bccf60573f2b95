/*
 * Opens a camera's live stream in the video panel through two overridden steps of
 * VideoStrategyBase. StartInitialize claims a port, starts playback into the picture box handle
 * and, when the camera has an address and port, builds PTZ control. InitializeCompleted then marks
 * the view model initialized and either reveals the video or shows a failure message. Errors in
 * the first step are caught and logged, never thrown.
 */
using System;
using System.Diagnostics;
using PelcoPlugin.Models;

namespace PelcoPlugin.UI.ViewModels.VideoStrategies
{
    public class LiveVideoStrategy : VideoStrategyBase
    {
        public LiveVideoStrategy(CameraModel model, VideoControlViewModel viewModel) : 
            base(model, viewModel)
        {
            
        }
        protected override void StartInitialize()
        {
            PelcoVideo.Log.Info("Start LiveVideoStrategy.StartInitialize()");
            // The video stays hidden and the progress state shows until InitializeCompleted clears
            // progress and finds a session.
            ViewModel.IsVisible = false;
            ViewModel.IsConnectionProgress = true;

            int iReceivedVideoWidth = 0;
            int iReceivedVideoHeight = 0;

            try
            {
                Model.LiveVideoPort = ViewModel.PortManagerInstance.GetPort();
                PelcoVideo.Log.Info("VideoControlViewModel.StartInitialize(). Model.LiveVideoPort = " + Model.LiveVideoPort);
                // Width and height start at zero and are filled by the call through ref, so
                // SetPictureBoxSize sizes the picture box to the received video.
                ViewModel.SessionID = APIWrapper.PlayLiveVideo(ViewModel.PViewer, ViewModel.VideoPictureBoxHandle, Model, ref iReceivedVideoWidth, ref iReceivedVideoHeight);
                PelcoVideo.Log.Info("VideoControlViewModel.StartInitialize(). ViewModel.SessionID = " + ViewModel.SessionID);

                SetPictureBoxSize(iReceivedVideoWidth, iReceivedVideoHeight);

                //now enable PTZ control for the camera
                if (!string.IsNullOrEmpty(Model.CameraIpAddress) &&
                    !string.IsNullOrEmpty(Model.CameraPort))
                {
                    PelcoVideo.Log.Info(
                        "VideoControlViewModel.StartInitialize(). Before ViewModel.PTZwrapper is created. Model.CameraIpAddress={0},Model.CameraPort={1}",
                        Model.CameraIpAddress, Model.CameraPort);
                    // PTZ is built only when both address and port are non-empty; otherwise
                    // PtzWrapper and IsPTZEnabled keep their previous values.
                    ViewModel.PtzWrapper = new CameraPtz(Model);
                    ViewModel.IsPTZEnabled = ViewModel.PtzWrapper.IsPtzEnabled;
                    PelcoVideo.Log.Info("VideoControlViewModel.StartInitialize(). After ViewModel.PTZwrapper is created. ViewModel.IsPTZEnabled={0}", ViewModel.IsPTZEnabled);

                    

                }

                PelcoVideo.Log.Info("Finish LiveVideoStrategy.StartInitialize()");

            }
            catch (Exception ex)
            {
                ViewModel.ProgressMessage = "Failed To Connect";
                Trace.Write("VideoControlViewModel.StartInitialize() execption catched. Error: " + ex.Message);
                PelcoVideo.WriteToLog(ex);

            }
        }

        protected override void InitializeCompleted()
        {
            // PtzInitialized is set even when PTZ was never built or the connection failed.
            ViewModel.PtzInitialized = true;
            ViewModel.Initialized = true;
            ViewModel.IsConnectionProgress = false;
            if (!string.IsNullOrWhiteSpace(Model.SessionID))
            {
                ViewModel.IsVisible = true;

            }
            else
            {
                ViewModel.ProgressMessage = "Failed To Connect";
            }

            PelcoVideo.Log.Info("LiveVideoStrategy.InitializeCompleted(). Model.SessionID=" + Model.SessionID);
        }
    }
}
