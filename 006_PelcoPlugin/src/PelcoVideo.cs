/*
 * The plug-in's start: the class that the video-management host creates. Each request of the host
 * creates the plug-in's own classes and sets them going; requests for a view give the view model,
 * and CreateView gives the WPF view that shows it. Everything logs through Log (NLog, configured by
 * PelcoPlugin.nlog beside the plug-in).
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using NLog;
using NLog.Config;
using PelcoPlugin.Actions;
using PelcoPlugin.Enums;
using PelcoPlugin.Helpers;
using PelcoPlugin.Licensing;
using PelcoPlugin.Models;
using PelcoPlugin.StateMonitoring;
using PelcoPlugin.UI;
using PelcoPlugin.UI.ViewModels;
using PelcoPlugin.UI.Views;

namespace PelcoPlugin
{
    /// <summary>
    /// Each Create method builds a new object on each call. Only the state-monitoring thread is
    /// kept between calls.
    /// </summary>
    public class PelcoVideo
    {
        /// <summary>
        /// The port of the camera system's event source.
        /// </summary>
        public const string EventSourcePort = "9716";

        /// <summary>
        /// Created once when the type is first used. CreateLog may replace NLog's configuration as
        /// part of creating it.
        /// </summary>
        public static readonly Logger Log = CreateLog();

        private readonly string _licenseFilePath;
        private readonly string _licenseFilePassword;
        private Thread _stateMonitoring;

        public PelcoVideo(string licenseFilePath, string licenseFilePassword)
        {
            _licenseFilePath = licenseFilePath;
            _licenseFilePassword = licenseFilePassword;
        }

        private static Logger CreateLog()
        {
            // The configuration file is looked for in the assembly's own directory. If it is
            // absent, NLog keeps whatever configuration it already has.
            string config = Path.Combine(Path.GetDirectoryName(typeof(PelcoVideo).Assembly.Location), "PelcoPlugin.nlog");
            if (File.Exists(config))
            {
                // LogManager.Configuration is process-wide, so this also applies to every other
                // NLog logger in the process.
                LogManager.Configuration = new XmlLoggingConfiguration(config);
            }
            return LogManager.GetLogger("PelcoPlugin");
        }

        public static void WriteToLog(Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        public static void WriteToLog(string message, LogTypes logType)
        {
            // Error maps to Error, Info maps to Info, and any other value maps to Debug.
            Log.Log(logType == LogTypes.Error ? LogLevel.Error : logType == LogTypes.Info ? LogLevel.Info : LogLevel.Debug, message);
        }

        public ServerConfigViewModel CreateServerConfigViewModel(XDocument serverConfig)
        {
            return new ServerConfigViewModel(serverConfig);
        }

        public XDocument DiscoverDescendents(XDocument serverConfig)
        {
            // Parses the server configuration's root element into a ServerModel and passes it to
            // PrineRoWrapper.
            return new PrineRoWrapper().DiscoverDescendents(ServerModel.Parse(serverConfig.Root));
        }

        public CameraConfigViewModel CreateCameraConfigViewModel(XDocument cameraConfig)
        {
            // The license file is read again on each call, using the path and password given to
            // the constructor, so the demo flag reflects the file's current state.
            VideoLicenseFile licenseFile = new VideoLicenseFile();
            licenseFile.Initialize(_licenseFilePath, _licenseFilePassword);
            return new CameraConfigViewModel(cameraConfig, licenseFile.IsDemo, PortManager.Instance);
        }

        public LiveVideoViewModel CreateLiveVideoViewModel(XDocument cameraConfig)
        {
            // Live and replay view models share the single PortManager instance.
            return new LiveVideoViewModel(CameraModel.Parse(cameraConfig), PortManager.Instance);
        }

        public ReplayVideoViewModel CreateReplayVideoViewModel(XDocument cameraConfig, DateTime beginTime, DateTime endTime)
        {
            CameraModel camera = CameraModel.Parse(cameraConfig);
            // The replay window is set on the parsed camera before the view model that uses it is
            // created.
            camera.ReplayBeginTime = beginTime;
            camera.ReplayEndTime = endTime;
            return new ReplayVideoViewModel(camera, PortManager.Instance);
        }

        public GotoPresetConfigViewModel CreateGotoPresetConfigViewModel(string actionConfig, XDocument cameraConfig)
        {
            return new GotoPresetConfigViewModel(GotoPresetAction.CreateFromXML(actionConfig), cameraConfig);
        }

        public DisplayVideoClipConfig CreateDisplayVideoClipConfig(string actionConfig)
        {
            return new DisplayVideoClipConfig(DisplayVideoClipAction.CreateFromXML(actionConfig));
        }

        /// <summary>
        /// The WPF view for a view model that this class gave.
        /// </summary>
        public object CreateView(object viewModel)
        {
            // The checks run in this order. Any other object, null included, becomes the
            // DataContext of a new GotoPresetConfig.
            if (viewModel is ServerConfigViewModel) { return new ServerConfigView((ServerConfigViewModel)viewModel); }
            if (viewModel is CameraConfigViewModel) { return new CameraConfigView((CameraConfigViewModel)viewModel); }
            if (viewModel is LiveVideoViewModel) { return new LiveVideoView((LiveVideoViewModel)viewModel); }
            if (viewModel is ReplayVideoViewModel) { return new ReplayVideoView((ReplayVideoViewModel)viewModel); }
            return new GotoPresetConfig { DataContext = viewModel };
        }

        /// <summary>
        /// Runs a rule action on the camera: a goto-preset action moves it to the preset; a
        /// display-clip action gives the replay of the recorded clip around its retrieval time.
        /// </summary>
        public ReplayVideoViewModel RunAction(string actionConfig, XDocument cameraConfig)
        {
            // The clip case is tested before the goto-preset case. An action of neither kind does
            // nothing and gets null.
            VideoActionBase action = VideoActionBase.CreateFromXML(actionConfig);
            DisplayVideoClipAction clip = action as DisplayVideoClipAction;
            if (clip != null)
            {
                // The window runs from RetrievalTime minus PreEvent seconds to RetrievalTime plus
                // PostEvent seconds. For example, 12:00:00 with PreEvent 30 and PostEvent 60 gives
                // 11:59:30 to 12:01:00.
                return CreateReplayVideoViewModel(cameraConfig, clip.RetrievalTime.AddSeconds(-clip.PreEvent), clip.RetrievalTime.AddSeconds(clip.PostEvent));
            }
            GotoPresetAction gotoPreset = action as GotoPresetAction;
            if (gotoPreset != null)
            {
                // The PTZ object is disposed right after the single GotoPreset call, and its
                // result is only written to the log.
                using (CameraPtz ptz = new CameraPtz(CameraModel.Parse(cameraConfig)))
                {
                    Log.Info("PelcoVideo.RunAction - goto preset {0}: {1}", gotoPreset.PresetId, ptz.GotoPreset((uint)gotoPreset.PresetId));
                }
            }
            // Only a display-clip action returns a view model; every other path returns null.
            return null;
        }

        public void CreateVideoClip(XDocument cameraConfig)
        {
            new PrineRoWrapper().CreateVideoClip(CameraModel.Parse(cameraConfig));
        }

        /// <summary>
        /// Polls the server's camera events on a thread of its own until StopStateMonitoring.
        /// </summary>
        public void StartStateMonitoring(XDocument serverConfig)
        {
            ServerModel server = ServerModel.Parse(serverConfig.Root);
            // The thread polls through the shared CameraStateManager, using the server's host with
            // EventSourcePort for events and the server's own port and credentials. IsBackground
            // keeps it from holding the process open.
            _stateMonitoring = new Thread(() => CameraStateManager.Instance.StartPolling(server.HostOrIP, EventSourcePort, server.HostOrIP, server.Port, server.UserName, server.Password)) { IsBackground = true };
            _stateMonitoring.Start();
        }

        public void StopStateMonitoring()
        {
            // Polling is told to stop before Join waits, so Join returns once StartPolling has
            // returned. The null check lets this run even when monitoring was never started.
            CameraStateManager.Instance.StopPolling();
            if (_stateMonitoring != null)
            {
                _stateMonitoring.Join();
                _stateMonitoring = null;
            }
        }

        public LicenseActivationMainForm CreateLicenseDialog()
        {
            LicenseActivationMainForm form = new LicenseActivationMainForm();
            // The dialog is initialized with the same license path and password that the camera
            // configuration uses.
            form.Initialize(_licenseFilePath, _licenseFilePassword);
            return form;
        }
    }
}
