/*
 * The factory picks a video strategy from the camera model's display mode. Live and configuration
 * modes get the live strategy, the three recorded modes get the replay strategy, and any other
 * mode returns null. The base class runs a subclass's StartInitialize on a background worker when
 * Play is called. On completion it marks the view model initialized and ends the progress state.
 * It then shows the video if the model has a session ID, or sets a failure message if not.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PelcoPlugin.Helpers;
using PelcoPlugin.Models;
using PluginSupport;

namespace PelcoPlugin.UI.ViewModels.VideoStrategies
{
    public static class Factory
    {
        public static VideoStrategyBase Create(CameraModel model, VideoControlViewModel viewModel)
        {
            VideoStrategyBase strategy = null;

            switch (model.Mode)
            {
                case PelcoPlugin.Enums.DisplayMode.LiveVideo:
                case PelcoPlugin.Enums.DisplayMode.Configuration:
                    strategy = new LiveVideoStrategy(model, viewModel);
                    break;
                case PelcoPlugin.Enums.DisplayMode.ReplayRecordedVideo:
                    strategy = new ReplayVideoStrategy(model, viewModel);
                    break;
                case PelcoPlugin.Enums.DisplayMode.RecordedVideoClip:
                    strategy = new ReplayVideoStrategy(model, viewModel);
                    break;
                case PelcoPlugin.Enums.DisplayMode.RecordedVideo:
                    strategy = new ReplayVideoStrategy(model, viewModel);
                    break;
                // An unlisted mode leaves the strategy null, so callers receive null.
                default:
                    break;
            }

            return strategy;
        }
    }


    public abstract class VideoStrategyBase
    {
        /// <summary>
        /// Each strategy creates its own API wrapper in the base constructor.
        /// </summary>
        protected IPrineRoWrapper APIWrapper;
        protected BackgroundWorker PlayVideoBackgroundWorker = new BackgroundWorker();


        protected abstract void StartInitialize();
        

        protected VideoStrategyBase(CameraModel model, VideoControlViewModel viewModel)
        {
            Model = model;
            ViewModel = viewModel;
            APIWrapper = new PrineRoWrapper();

            PlayVideoBackgroundWorker.DoWork += this.PlayVideoBackgroundWorker_DoWork;
            PlayVideoBackgroundWorker.RunWorkerCompleted += this.PlayVideoBackgroundWorker_RunWorkerCompleted;
        }

        protected CameraModel Model { get; set; }

        protected VideoControlViewModel ViewModel { get; set; }

        public virtual void Play()
        {
            PelcoVideo.Log.Info("Start VideoStrategyBase.Play()");
            // Play must not be called again before initialization completes, because
            // RunWorkerAsync throws InvalidOperationException while the worker is busy.
            PlayVideoBackgroundWorker.RunWorkerAsync();
            PelcoVideo.Log.Info("Finish VideoStrategyBase.Play()");
        }

        protected void SetPictureBoxSize(int width, int height)
        {
            PelcoVideo.Log.Info("Start VideoStrategyBase.SetPictureBoxSize(int width, int height). width={0}, height={1}, Model.SessionID={2}", width.ToString(), height.ToString(), Model.SessionID);

            // This uses IsNullOrEmpty while InitializeCompleted uses IsNullOrWhiteSpace. A session
            // ID of " " therefore updates the size but still ends with "Failed To Connect".
            if (!string.IsNullOrEmpty(Model.SessionID))
            {
                this.ViewModel.VideoWidth = width;
                this.ViewModel.VideoHeight = height;
            }
            PelcoVideo.Log.Info("Finish VideoStrategyBase.SetPictureBoxSize(int width, int height).");
        }

        private void PlayVideoBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown from StartInitialize is captured by the worker rather than
            // rethrown, and this handler still runs. If no session ID was set, the result is
            // "Failed To Connect".
            InitializeCompleted();
        }

        /// <summary>
        /// Overrides replace these steps, so an override needs to set the initialized and progress
        /// flags itself or call the base.
        /// </summary>
        protected virtual void InitializeCompleted()
        {
            this.ViewModel.Initialized = true;
            this.ViewModel.IsConnectionProgress = false;
            if (!string.IsNullOrWhiteSpace(Model.SessionID))
            {
                this.ViewModel.IsVisible = true;
            }
            else
            {
                this.ViewModel.ProgressMessage = "Failed To Connect";
            }
            PelcoVideo.Log.Info("VideoStrategyBase.PlayVideoBackgroundWorker_RunWorkerCompleted. Model.SessionID=" + Model.SessionID);
        }

        private void PlayVideoBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            StartInitialize();
        }
    }
}
