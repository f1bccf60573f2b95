/*
 * Plays recorded video for the camera between the model's ReplayBeginTime and ReplayEndTime, with
 * the same two steps as the live strategy but no PTZ. StartInitialize claims a replay port, starts
 * playback and sizes the picture box. InitializeCompleted marks the view model initialized and
 * shows either the video or a no-video message.
 */
using System;
using System.Diagnostics;
using PelcoPlugin.Models;

namespace PelcoPlugin.UI.ViewModels.VideoStrategies
{
    public class ReplayVideoStrategy : VideoStrategyBase
    {
        public ReplayVideoStrategy(CameraModel model, VideoControlViewModel viewModel) : 
            base(model, viewModel)
        {
            
        }
        protected override void StartInitialize()
        {
            ViewModel.IsVisible = false;
            ViewModel.IsConnectionProgress = true;
            int iReceivedVideoWidth = 0;
            int iReceivedVideoHeight = 0;

            try
            {
                PelcoVideo.Log.Info("ReplayVideoStrategy.StartInitialize - port manager get port.");
                // The port is stored on the model before ReplayVideo, which receives the whole
                // model along with the time range.
                Model.ReplayVideoPort = ViewModel.PortManagerInstance.GetPort();
                PelcoVideo.Log.Info("ReplayVideoStrategy.StartInitialize - PrineRo wrapper run ReplayVideo.");
                ViewModel.SessionID = APIWrapper.ReplayVideo(ViewModel.PViewer, ViewModel.VideoPictureBoxHandle, Model,
                                                             Model.ReplayBeginTime, Model.ReplayEndTime,
                                                             ref iReceivedVideoWidth, ref iReceivedVideoHeight);

                PelcoVideo.Log.Info("ReplayVideoStrategy.StartInitialize - set picture box size.");
                SetPictureBoxSize(iReceivedVideoWidth, iReceivedVideoHeight);




            }
            catch (Exception ex)
            {
                // Any exception skips the sizing step and is reported through Trace only, with
                // "Failed To Connect" as the user message.
                ViewModel.ProgressMessage = "Failed To Connect";
                Trace.Write("VideoControlViewModel.PlayLiveVideoBackgroundWorkerDoWork execption catched. Error: " + ex.Message);

            }
        }

        protected override void InitializeCompleted()
        {
            ViewModel.Initialized = true;
            ViewModel.IsConnectionProgress = false;
            if (!string.IsNullOrWhiteSpace(Model.SessionID))
            {
                ViewModel.IsVisible = true;
            }
            else
            {
                // A blank or whitespace session ID is reported as missing replay footage rather
                // than as a connection failure.
                ViewModel.ProgressMessage = "No replay video found to play";
            }

            PelcoVideo.Log.Info("VideoStrategyBase.PlayVideoBackgroundWorker_RunWorkerCompleted. Model.SessionID=" + Model.SessionID);
        }
    }
}
