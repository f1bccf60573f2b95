/*
 * Drives one camera's video panel: it wraps a camera model, a viewer object created in the
 * constructor and a video strategy chosen by a factory from the camera and this view model, and
 * exposes playback calls, state flags and command objects to the view. PlayVideo stores the target
 * window handle and then hands off to the strategy. Every playback call addresses the viewer by
 * the current SessionID held on the camera model. Initialized and PtzInitialized raise their
 * events only when they change to true. Dispose runs once, returning ports to the PortManager,
 * stopping the stream and disposing the viewer, PTZ wrapper and worker.
 */
using System;
using System.ComponentModel;
using System.IO;
using SWF = System.Windows.Forms;
using PelcoPlugin.Enums;
using PelcoPlugin.Helpers;
using PelcoPlugin.UI.Commands;
using PelcoPlugin.UI.ViewModels.VideoStrategies;
using PluginSupport.ViewModels;

namespace PelcoPlugin.UI.ViewModels
{
    public class VideoControlViewModel : NotifyPropertyChangedBase, IDisposable
    {
        private  PelcoPlugin.Models.CameraModel _cameraModel;
        private IPrineRoWrapper _pAPIWrapper;
        private IntPtr _videoPictureBoxHandle;
        private int _videoWidth;
        private int _videoHeight;
        private bool _ptzInitialized = false;
        private bool _initialized = false;
        private bool _isVisible = false;
        private bool _isConnectionProgress = false;
        /// <summary>
        /// Built from the machine-wide common application data folder plus a fixed relative path;
        /// the constructor hands it to the viewer's SetPluginDir.
        /// </summary>
        private string PLUGIN_PATH = Path.Combine(new string[] { Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TelmeVan\ClientCache\Plugin\Binaries\Pelco\Plugin\") });
        private VideoStrategyBase _videoStrategy;
        private BackgroundWorker _replayVideoBackgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Initial progress text shown until something assigns ProgressMessage.
        /// </summary>
        private String _progressMessage = "Connecting...";
        public event EventHandler PtzInitializedEvent;
        public event EventHandler InitializedEvent;



        public VideoControlViewModel(PelcoPlugin.Models.CameraModel camera, PortManager portManager)
        {
            // camera.Mode is read for the log line, so a null camera throws a
            // NullReferenceException here before anything else is set up.
            PelcoVideo.Log.Info("Start VideoControlViewModel.Constructor. CameraMode is {0}.", camera.Mode.ToString());
            this._pAPIWrapper = new PrineRoWrapper();
            this._cameraModel = camera;
            // The viewer, port manager and command objects are all assigned before the strategy
            // factory runs, so the strategy receives a view model with those already in place.
            this.PViewer = new PrineRo.PrineRoViewerNet();
            this.PViewer.SetPluginDir(PLUGIN_PATH);
            this.PortManagerInstance = portManager;
            this.LiveVideoCommands = new PelcoPlugin.UI.Commands.LiveVideoCameraCommands(this);
            this.LiveVideoContextCommands = new LiveVideoContextMenuCommands(this);
            this.ReplayVideoContextCommands = new ReplayVideoContextMenuComands(this);
            this._videoStrategy = PelcoPlugin.UI.ViewModels.VideoStrategies.Factory.Create(camera, this);
            PelcoVideo.Log.Info("Finish VideoControlViewModel.Constructor.");
        }

        #region Properties

        /// <summary>
        /// A plain field with no change notification; PlayVideo sets it just before the strategy's
        /// Play is called.
        /// </summary>
        public IntPtr VideoPictureBoxHandle
        {
            get { return _videoPictureBoxHandle; }
            set { _videoPictureBoxHandle = value; }
        }

        public bool IsPTZEnabled
        {
            get { return _cameraModel.IsPTZEnabled; }
            set
            {
                // Writes through to the camera model, so other holders of the same model see the
                // new PTZ state.
                if (this._cameraModel.IsPTZEnabled == value) { return; }
                this._cameraModel.IsPTZEnabled = value;
                OnPropertyChanged("IsPTZEnabled");
            }
        }

        #endregion

        #region Commands objects

        public PelcoPlugin.UI.Commands.LiveVideoCameraCommands LiveVideoCommands { get; set; }
        public PelcoPlugin.UI.Commands.LiveVideoContextMenuCommands LiveVideoContextCommands { get; set; }
        public PelcoPlugin.UI.Commands.ReplayVideoContextMenuComands ReplayVideoContextCommands { get; set; }

        #endregion

        #region Properties
        public PelcoPlugin.Models.CameraModel CameraModel { get { return this._cameraModel; } }

        public PrineRo.PrineRoViewerNet PViewer { get; set; }

        public bool IsDisposed { get; set; }

        public CameraPtz PtzWrapper { get; set; }

        public DisplayMode DisplayMode { get { return this._cameraModel.Mode; } }

        public string SessionID
        {
            get { return this._cameraModel.SessionID; }
            set
            {
                // No equality check, so assigning the same session id still raises SessionID.
                this._cameraModel.SessionID = value;
                OnPropertyChanged("SessionID");
            }
        }

        public int VideoWidth
        {
            get { return _videoWidth; }
            set
            {
                if (_videoWidth == value) { return; }

                _videoWidth = value;
                OnPropertyChanged("VideoWidth");
            }
        }

        public int VideoHeight
        {
            get { return _videoHeight; }
            set
            {
                if (_videoHeight == value) { return; }

                _videoHeight = value;
                OnPropertyChanged("VideoHeight");
            }
        }

        /// <summary>
        /// Only a false-to-true change raises PtzInitializedEvent; setting false raises nothing,
        /// and no PropertyChanged is raised for this property.
        /// </summary>
        public bool PtzInitialized
        {
            get { return _ptzInitialized; }
            set
            {
                if (_ptzInitialized != value)
                {
                    _ptzInitialized = value;

                    if (_ptzInitialized)
                    {
                        this.OnPtzInitializedEvent(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as PtzInitialized: InitializedEvent fires only when the value becomes true.
        /// </summary>
        public bool Initialized
        {
            get { return _initialized; }
            set
            {
                if (_initialized != value)
                {
                    _initialized = value;

                    if (_initialized)
                    {
                        this.OnInitializedEvent(this, new EventArgs());
                    }
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value) { return; }

                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public string ProgressMessage
        {
            get { return _progressMessage; }
            set
            {
                if (_progressMessage == value) { return; }
                _progressMessage = value;
                OnPropertyChanged("ProgressMessage");
            }
        }

        public PortManager PortManagerInstance { get; private set; }

        public bool IsConnectionProgress
        {
            get { return _isConnectionProgress; }
            set
            {
                if (_isConnectionProgress == value) { return; }

                _isConnectionProgress = value;
                OnPropertyChanged("IsConnectionProgress");
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Takes the speed as given and returns the viewer's result unchanged; Reverse1X and
        /// Forward1X pass a fixed speed of 1.
        /// </summary>
        public int Reverse2X(float speed)
        {
            return PViewer.PlayReverse(SessionID, speed);
        }

        public int Reverse1X()
        {
            return PViewer.PlayReverse(SessionID, 1);
        }

        public int Pause()
        {
            return PViewer.Pause(SessionID);
        }

        public int Resume()
        {
            return PViewer.Resume(SessionID);
        }

        public int Forward1X()
        {
            return PViewer.PlayForward(SessionID, 1);
        }

        public int Forward2X(float speed)
        {
            return PViewer.PlayForward(SessionID, speed);
        }

        /// <summary>
        /// Seeking is followed by Pause, leaving replay paused at the new position.
        /// </summary>
        public void Seek(int seekAt)
        {
            PViewer.Seek(SessionID, seekAt);
            PViewer.Pause(SessionID);
        }

        /// <summary>
        /// The handle is stored first so it is available through VideoPictureBoxHandle when the
        /// strategy's Play runs.
        /// </summary>
        public void PlayVideo(IntPtr handle)
        {
            PelcoVideo.Log.Info("Start VideoControlViewModel.PlayVideo(IntPtr handle). handle=" + handle.ToString());
            this.VideoPictureBoxHandle = handle;

            this._videoStrategy.Play();
            PelcoVideo.Log.Info("Finish VideoControlViewModel.PlayVideo(IntPtr handle).");
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            PelcoVideo.Log.Info("Start VideoControlViewModel.Dispose() execution.");
            if (!IsDisposed)
            {
                // Setting the flag before cleanup makes any later Dispose call skip all of it.
                IsDisposed = true;

                if (this.PViewer != null)
                { 
                    // A port value of 0 means no port is held, so only nonzero live and replay
                    // ports are returned to the PortManager.
                    if (this._cameraModel.LiveVideoPort != 0)
                    {
                        this.PortManagerInstance.ReleasePort(this._cameraModel.LiveVideoPort);
                    }
                    if (this._cameraModel.ReplayVideoPort != 0)
                    {
                        this.PortManagerInstance.ReleasePort(this._cameraModel.ReplayVideoPort);
                    }

                    // The stream is stopped only when a session id exists; the viewer is then
                    // disposed and the property cleared.
                    if (!string.IsNullOrWhiteSpace(this.SessionID))
                    {
                        this.PViewer.StopStream(this.SessionID);
                    }

                    this.PViewer.Dispose();
                    this.PViewer = null;
                }

                // The PTZ wrapper is disposed only when present and not already disposed
                // elsewhere.
                if ((PtzWrapper != null) && (!PtzWrapper.IsDisposed))
                {
                    PtzWrapper.Dispose();
                    PtzWrapper = null;
                }

                if (this._replayVideoBackgroundWorker != null)
                {
                    this._replayVideoBackgroundWorker.Dispose();
                }
            }
        }

        #endregion

        #region Event Processing

        /// <summary>
        /// The sender argument is ignored; handlers always receive this view model as sender.
        /// </summary>
        private void OnInitializedEvent(object sender, EventArgs e)
        {
            if (InitializedEvent != null)
            {
                InitializedEvent(this, e);
            }
        }

        private void OnPtzInitializedEvent(object sender, EventArgs e)
        {
            if (PtzInitializedEvent != null)
            {
                PtzInitializedEvent(this, e);
            }
        }

        #endregion
    }
}
