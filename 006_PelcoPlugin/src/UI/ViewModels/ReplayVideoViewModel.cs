/*
 * Drives replay of recorded video for one camera through a VideoControlViewModel created in replay
 * mode. The camera is either the one given or a clone whose replay window ends at the current UTC
 * time. Playback commands step a PlaySpeed state through doubling reverse and forward rates and
 * pass each choice to the video control. The stream position is never read back, so a 300 ms timer
 * estimates it from the current speed and a 1 s timer copies that estimate into the slider. Both
 * timers start once the video control becomes visible, and the speed, stream time and slider share
 * one lock.
 */
namespace PelcoPlugin.UI.ViewModels
{
    using PelcoPlugin.Enums;
    using PelcoPlugin.Helpers;
    using PelcoPlugin.Models;
    using NLog;
    using PluginSupport.Commands;
    using PelcoPlugin.Properties;
    using System;
    using System.Windows.Input;

    using WinForm = System.Windows.Forms;

    public class ReplayVideoViewModel : PluginSupport.ViewModels.NotifyPropertyChangedBase, IDisposable
    {
        private VideoControlViewModel _videoControlViewModel;
        private string _f1XToolTip;
        private string _f2XToolTip;
        private string _r1XToolTip;
        private string _r2XToolTip;
        private string _pauseToolTip;
        private WinForm.Timer _timerReplay;
        private WinForm.Timer _timerSync;
        /// <summary>
        /// The integer value is used as a signed rate multiplier: speeds above Stop play forward
        /// and speeds below Stop play backward.
        /// </summary>
        private PlaySpeed _currentSpeed;
        /// <summary>
        /// Speed saved when a slider drag begins and restored when it completes.
        /// </summary>
        private PlaySpeed _beforeDragSpeed;
        private RelayCommand _reverse2XCommand;
        private RelayCommand _reverse1XCommand;
        private RelayCommand _pauseCommand;
        private RelayCommand _forward1XCommand;
        private RelayCommand _forward2XCommand;
        private RelayCommand _timerDragStartedCommand;
        private RelayCommand _timerDragCompletedCommand;
        private double _sliderTimeMinimum;
        private double _sliderTimeMaximum;
        private double _sliderTimeValue;
        /// <summary>
        /// Estimated playback position in seconds from ReplayBeginTime. It is advanced by
        /// TimerReplay_Tick and reset by slider seeks, and the slider value follows it.
        /// </summary>
        private double _videostreamTime;
        /// <summary>
        /// Serializes the speed and stream-time updates made by the commands and both timer
        /// handlers.
        /// </summary>
        private object _lock = new object();

        public ReplayVideoViewModel(CameraModel camera, PortManager portManager)
        {
            this.Initialize(camera, portManager);
        }

        public ReplayVideoViewModel(ReplayOffset replayOffset, PortManager portManager)
        {
            this.Initialize(replayOffset, portManager);
        }

        /// <summary>
        /// Each command is created on first read and reused afterwards, so bindings always receive
        /// the same instance.
        /// </summary>
        public ICommand Reverse2XCommand
        {
            get
            {
                if (_reverse2XCommand == null)
                {
                    _reverse2XCommand = new RelayCommand(() =>
                    {
                        this.Reverse2X();
                    });
                }

                return _reverse2XCommand;
            }
        }

        public ICommand Reverse1XCommand
        {
            get
            {
                if (_reverse1XCommand == null)
                {
                    _reverse1XCommand = new RelayCommand(() =>
                    {
                        this.Reverse1X();
                    });
                }

                return _reverse1XCommand;
            }
        }

        public ICommand PauseCommand
        {
            get
            {
                if (_pauseCommand == null)
                {
                    _pauseCommand = new RelayCommand(() =>
                    {
                        this.Pause();
                    });
                }

                return _pauseCommand;
            }
        }

        public ICommand Forward1XCommand
        {
            get
            {
                if (_forward1XCommand == null)
                {
                    _forward1XCommand = new RelayCommand(() =>
                    {
                        this.Forward1X();
                    });
                }

                return _forward1XCommand;
            }
        }

        public ICommand Forward2XCommand
        {
            get
            {
                if (_forward2XCommand == null)
                {
                    _forward2XCommand = new RelayCommand(() =>
                    {
                        this.Forward2X();
                    });
                }

                return _forward2XCommand;
            }
        }

        public ICommand TimerDragStartedCommand
        {
            get
            {
                if (_timerDragStartedCommand == null)
                {
                    _timerDragStartedCommand = new RelayCommand(() =>
                    {
                        this.TimerDragStarted();
                    });
                }

                return _timerDragStartedCommand;
            }
        }

        public ICommand TimerDragCompletedCommand
        {
            get
            {
                if (_timerDragCompletedCommand == null)
                {
                    _timerDragCompletedCommand = new RelayCommand(() =>
                    {
                        this.TimerDragCompleted();
                    });
                }

                return _timerDragCompletedCommand;
            }
        }

        public VideoControlViewModel VideoControlViewModel
        {
            get
            {
                return _videoControlViewModel;
            }
            set
            {
                if (_videoControlViewModel != value)
                {
                    _videoControlViewModel = value;
                    OnPropertyChanged("VideoControlViewModel");
                }
            }
        }

        public double SliderTimeMinimum
        {
            get
            {
                return _sliderTimeMinimum;
            }
            set
            {
                if (_sliderTimeMinimum != value)
                {
                    _sliderTimeMinimum = value;
                    OnPropertyChanged("SliderTimeMinimum");
                }
            }
        }

        public double SliderTimeMaximum
        {
            get
            {
                return _sliderTimeMaximum;
            }
            set
            {
                if (_sliderTimeMaximum != value)
                {
                    _sliderTimeMaximum = value;
                    OnPropertyChanged("SliderTimeMaximum");
                }
            }
        }

        public double SliderTimeValue
        {
            get
            {
                return _sliderTimeValue;
            }
            set
            {
                if (_sliderTimeValue != value)
                {
                    _sliderTimeValue = value;
                    OnPropertyChanged("SliderTimeValue");
                }
            }
        }

        public string F1XToolTip
        {
            get
            {
                return _f1XToolTip;
            }
            set
            {
                if (_f1XToolTip != value)
                {
                    _f1XToolTip = value;
                    OnPropertyChanged("F1XToolTip");
                }
            }
        }

        public string F2XToolTip
        {
            get
            {
                return _f2XToolTip;
            }
            set
            {
                if (_f2XToolTip != value)
                {
                    _f2XToolTip = value;
                    OnPropertyChanged("F2XToolTip");
                }
            }
        }

        public string R1XToolTip
        {
            get
            {
                return _r1XToolTip;
            }
            set
            {
                if (_r1XToolTip != value)
                {
                    _r1XToolTip = value;
                    OnPropertyChanged("R1XToolTip");
                }
            }
        }

        public string R2XToolTip
        {
            get
            {
                return _r2XToolTip;
            }
            set
            {
                if (_r2XToolTip != value)
                {
                    _r2XToolTip = value;
                    OnPropertyChanged("R2XToolTip");
                }
            }
        }

        public string PauseToolTip
        {
            get
            {
                return _pauseToolTip;
            }
            set
            {
                if (_pauseToolTip != value)
                {
                    _pauseToolTip = value;
                    OnPropertyChanged("PauseToolTip");
                }
            }
        }

        /// <summary>
        /// Relies on Initialize having run, which both constructors ensure. Handlers are detached
        /// before each timer is stopped and disposed, so no later tick reaches this object. The
        /// IsDisposed check avoids disposing the video control twice.
        /// </summary>
        public void Dispose()
        {
            _timerReplay.Tick -= TimerReplay_Tick;
            _timerReplay.Stop();
            _timerReplay.Dispose();

            _timerSync.Tick -= SyncVideoStreamWithSlider;
            _timerSync.Stop();
            _timerSync.Dispose();

            if (!this.VideoControlViewModel.IsDisposed)
            {
                this.VideoControlViewModel.Dispose();
            }
        }

        private void Initialize(ReplayOffset replayOffset, PortManager portManager)
        {
            // Times and mode are set on the Clone() result, not on replayOffset.Camera itself.
            CameraModel camera = replayOffset.Camera.Clone();
            // Offset is taken as seconds and its sign is ignored. For Offset 3725 the hours are 1,
            // the minutes 62 - 60 = 2 and the seconds 5, so the window starts 1:02:05 before now.
            int offsetHour = Math.Abs(replayOffset.Offset) / 3600;
            int offsetMinute = Math.Abs(replayOffset.Offset) / 60 - offsetHour * 60;
            int offsetSecond = Math.Abs(replayOffset.Offset) % 60;
            DateTime beginTime = DateTime.UtcNow - new TimeSpan(offsetHour, offsetMinute, offsetSecond);
            // End is now, so the window length in seconds is about the absolute offset; that
            // length later becomes SliderTimeMaximum.
            DateTime endTime = DateTime.UtcNow;

            camera.ReplayBeginTime = beginTime;
            camera.ReplayEndTime = endTime;

            this.Initialize(camera, portManager);
        }

        private void Initialize(CameraModel camera, PortManager portManager)
        {
            PelcoVideo.Log.Info($"{nameof(ReplayVideoViewModel)}.{nameof(Initialize)} - initialize {nameof(ReplayVideoViewModel)} properties.");

            // The mode is set before the video control is built, so the control starts in replay
            // mode. On the CameraModel constructor path this changes the caller's instance.
            camera.Mode = DisplayMode.ReplayRecordedVideo;
            this.VideoControlViewModel = new VideoControlViewModel(camera, portManager);
            // Subscribed right after creation so later SessionID and IsVisible changes reach this
            // class.
            this.VideoControlViewModel.PropertyChanged += VideoControlViewModelPropertyChanged;
            // Playback counts as stopped until a session ID arrives.
            _currentSpeed = PlaySpeed.Stop;
            _videostreamTime = 0;
            this.SetToolTips();
            // The timers are created here but started only when the video control reports
            // IsVisible.
            this.InitializeTimers();
        }

        private void InitializeTimers()
        {
            PelcoVideo.Log.Info($"{nameof(ReplayVideoViewModel)}.{nameof(InitializeTimers)} - initialize replay video timers.");

            _timerReplay = new WinForm.Timer();
            _timerReplay.Tick += TimerReplay_Tick;
            // 300 ms matches the 0.3 s step that TimerReplay_Tick adds per tick for each unit of
            // speed.
            _timerReplay.Interval = 300;

            _timerSync = new WinForm.Timer();
            _timerSync.Tick += SyncVideoStreamWithSlider;
            // The slider is refreshed once a second, less often than the position estimate.
            _timerSync.Interval = 1000;
        }

        private void VideoControlViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A non-blank session ID marks playback as running at Forward1X, so the replay tick
            // starts advancing stream time. Tooltips are not refreshed here.
            if (e.PropertyName == "SessionID" && !string.IsNullOrWhiteSpace(this.VideoControlViewModel.SessionID))
            {
                PelcoVideo.Log.Info($"{nameof(ReplayVideoViewModel)}.{nameof(VideoControlViewModelPropertyChanged)} - SessionID property changed, SessionID={this.VideoControlViewModel.SessionID}");

                _currentSpeed = PlaySpeed.Forward1X;
            }
            else if (e.PropertyName == "IsVisible" && this.VideoControlViewModel.IsVisible)
            {
                // The session has started: the slider spans the replayed range and follows playback.
                SliderTimeMinimum = 0;
                // The maximum is the window length in seconds, for example 3725 for an offset of
                // 3725. Slider values are therefore seconds from ReplayBeginTime.
                SliderTimeMaximum = (this.VideoControlViewModel.CameraModel.ReplayEndTime - this.VideoControlViewModel.CameraModel.ReplayBeginTime).TotalSeconds;
                _timerReplay.Start();
                _timerSync.Start();
            }
        }

        private void TimerReplay_Tick(object sender, EventArgs e)
        {
            lock (_lock)
            {
                if (_currentSpeed != PlaySpeed.Stop)
                {
                    // Each tick moves the estimate by 0.3 s times the speed's integer value. For
                    // example, a speed whose value is 2 takes 10.0 to 10.6, and negative values
                    // move the estimate back.
                    double tmp = _videostreamTime + 0.3 * (int)_currentSpeed;

                    // The bounds are strict, so landing exactly on the minimum or maximum also
                    // stops playback. With maximum 3725, 3724.8 plus 0.3 gives 3725.1, which
                    // pauses and clamps to 3725.
                    if (tmp > SliderTimeMinimum && tmp < SliderTimeMaximum)
                    {
                        _videostreamTime = tmp;
                    }
                    else
                    {
                        // Pauses the stream and marks it stopped so later ticks leave the estimate
                        // alone until a command sets a speed again.
                        this.VideoControlViewModel.Pause();
                        _currentSpeed = PlaySpeed.Stop;

                        //if the end/start of the slider is reached, then adjust the value of time
                        //otherwise video might keep trying to seek the data past out of record bracket
                        if (tmp < SliderTimeMinimum)
                        {
                            _videostreamTime = SliderTimeMinimum;
                            SliderTimeValue = SliderTimeMinimum;
                        }
                        else if(tmp > SliderTimeMaximum)
                        {
                            _videostreamTime = SliderTimeMaximum;
                            SliderTimeValue = SliderTimeMaximum;
                        }
                    }
                }
            }
        }

        private void Reverse2X()
        {
            lock (_lock)
            {
                // SetNextReverse picks the next rate before its integer value is sent, and
                // _currentSpeed keeps that rate whatever the video control returns.
                this.SetNextReverse();
                this.VideoControlViewModel.Reverse2X((int)_currentSpeed);
                this.SetToolTips();
            }
        }

        private void Reverse1X()
        {
            lock (_lock)
            {
                // Always goes straight to Reverse1X, unlike the 2X button, which cycles through
                // rates.
                _currentSpeed = PlaySpeed.Reverse1X;
                this.VideoControlViewModel.Reverse1X();
                this.SetToolTips();
            }
        }

        private void Pause()
        {
            lock (_lock)
            {
                // Only a zero result from the video control counts as success. Otherwise the speed
                // and tooltips stay as they were, and the tick keeps advancing the estimate.
                if (this.VideoControlViewModel.Pause() == 0)
                {
                    _currentSpeed = PlaySpeed.Stop;
                    this.SetToolTips();
                }
            }
        }

        private void Forward1X()
        {
            lock (_lock)
            {
                _currentSpeed = PlaySpeed.Forward1X;
                this.VideoControlViewModel.Forward1X();
                this.SetToolTips();
            }
        }

        private void Forward2X()
        {
            lock (_lock)
            {
                // From any reverse rate, Stop or Forward1X this starts at Forward2X; repeated
                // presses double the rate up to Forward16X.
                this.SetNextForward();
                this.VideoControlViewModel.Forward2X((int)_currentSpeed);
                this.SetToolTips();
            }
        }

        private void TimerDragStarted()
        {
            // The speed is saved before pausing. If the pause fails, _currentSpeed stays
            // non-stopped, which TimerDragCompleted checks before resuming.
            _beforeDragSpeed = _currentSpeed;
            this.Pause();
        }

        private void TimerDragCompleted()
        {
            /* Steps for dragging
             * 1. Pause video, save current speed
             * 2. Drag slider and get the value.
             * 3. Seek the video to dragged value, switch back the saved play speed 
             */

            _videostreamTime = (int)SliderTimeValue;
            // The slider value is truncated to whole seconds before seeking, so 125.8 seeks to 125
            // and the estimate restarts from there. This method runs outside _lock.
            this.VideoControlViewModel.Seek((int)_videostreamTime);

            // When playback was stopped before the drag, neither branch runs and replay stays
            // paused at the new position.
            if (_beforeDragSpeed > PlaySpeed.Stop)
            {
                if (_currentSpeed == PlaySpeed.Stop)
                {
                    // Resume is needed only when the drag-start pause succeeded and left the speed
                    // at Stop.
                    this.VideoControlViewModel.Resume();
                }

                // The saved speed's integer value is sent through Forward2X. Only a zero result
                // restores _currentSpeed and the tooltips; otherwise the speed remains as the
                // pause left it.
                if (this.VideoControlViewModel.Forward2X((int)_beforeDragSpeed) == 0)
                {
                    _currentSpeed = _beforeDragSpeed;
                    this.SetToolTips();
                }
            }
            else if (_beforeDragSpeed < PlaySpeed.Stop)
            {
                if (_currentSpeed == PlaySpeed.Stop)
                {
                    this.VideoControlViewModel.Resume();
                }

                // Reverse speeds are also restored through Forward2X with their integer value,
                // under the same zero-result rule.
                if (this.VideoControlViewModel.Forward2X((int)_beforeDragSpeed) == 0)
                {
                    _currentSpeed = _beforeDragSpeed;
                    this.SetToolTips();
                }
            }
        }

        private void SyncVideoStreamWithSlider(object sender, EventArgs e)
        {
            lock (_lock)
            {
                // The estimate is copied to the slider only while playing, so a stopped slider is
                // left to the user. The comparison uses the truncated slider value, so 12.6
                // against 12.6 still assigns, but the setter's equality check suppresses a
                // redundant change event.
                if (_videostreamTime != (int)SliderTimeValue && _currentSpeed != PlaySpeed.Stop)
                {
                    SliderTimeValue = _videostreamTime;
                }
            }
        }

        private void SetNextReverse()
        {
            // Reverse1X, Stop and every forward speed jump to Reverse2X. Each further press
            // doubles the rate up to Reverse16X, which stays put, as do unlisted values.
            switch (_currentSpeed)
            {
                case PlaySpeed.Reverse2X:
                    _currentSpeed = PlaySpeed.Reverse4X;
                    break;
                case PlaySpeed.Reverse4X:
                    _currentSpeed = PlaySpeed.Reverse8X;
                    break;
                case PlaySpeed.Reverse8X:
                    _currentSpeed = PlaySpeed.Reverse16X;
                    break;
                case PlaySpeed.Reverse1X:
                case PlaySpeed.Stop:
                case PlaySpeed.Forward1X:
                case PlaySpeed.Forward2X:
                case PlaySpeed.Forward4X:
                case PlaySpeed.Forward8X:
                case PlaySpeed.Forward16X:
                    _currentSpeed = PlaySpeed.Reverse2X;
                    break;
                default:
                case PlaySpeed.Reverse16X:
                    _currentSpeed = PlaySpeed.Reverse16X;
                    break;
            }
        }

        private void SetNextForward()
        {
            switch (_currentSpeed)
            {
                case PlaySpeed.Reverse16X:
                case PlaySpeed.Reverse8X:
                case PlaySpeed.Reverse4X:
                case PlaySpeed.Reverse2X:
                case PlaySpeed.Reverse1X:
                case PlaySpeed.Stop:
                case PlaySpeed.Forward1X:
                    _currentSpeed = PlaySpeed.Forward2X;
                    break;
                case PlaySpeed.Forward2X:
                    _currentSpeed = PlaySpeed.Forward4X;
                    break;
                case PlaySpeed.Forward4X:
                    _currentSpeed = PlaySpeed.Forward8X;
                    break;
                case PlaySpeed.Forward8X:
                    _currentSpeed = PlaySpeed.Forward16X;
                    break;
                // Forward16X and any unlisted value stay at Forward16X.
                default:
                case PlaySpeed.Forward16X:
                    _currentSpeed = PlaySpeed.Forward16X;
                    break;
            }
        }

        private void SetToolTips()
        {
            // The pause tooltip never changes; the four speed tooltips are set by the switch.
            this.PauseToolTip = Resources.PAUSE_VIDEO;

            // A reverse rate sets the reverse pair to the current rate and the next doubled rate,
            // while the forward pair shows its one and two resources. A forward rate does the same
            // the other way round. At 16X both tooltips of that direction show sixteen, and values
            // missing from the switch leave the tooltips unchanged.
            switch (_currentSpeed)
            {
                case PlaySpeed.Reverse16X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_SIXTEEN;
                    this.R2XToolTip = Resources.MINUS_SIXTEEN;
                    break;
                case PlaySpeed.Reverse8X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_EIGHT;
                    this.R2XToolTip = Resources.MINUS_SIXTEEN;
                    break;
                case PlaySpeed.Reverse4X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_FOUR;
                    this.R2XToolTip = Resources.MINUS_EIGHT;
                    break;
                case PlaySpeed.Reverse2X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_TWO;
                    this.R2XToolTip = Resources.MINUS_FOUR;
                    break;
                case PlaySpeed.Reverse1X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                // Stop, Reverse1X and Forward1X share the same base set of tooltips.
                case PlaySpeed.Stop:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Forward1X:
                    this.F1XToolTip = Resources.PLUS_ONE;
                    this.F2XToolTip = Resources.PLUS_TWO;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Forward2X:
                    this.F1XToolTip = Resources.PLUS_TWO;
                    this.F2XToolTip = Resources.PLUS_FOUR;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Forward4X:
                    this.F1XToolTip = Resources.PLUS_FOUR;
                    this.F2XToolTip = Resources.PLUS_EIGHT;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Forward8X:
                    this.F1XToolTip = Resources.PLUS_EIGHT;
                    this.F2XToolTip = Resources.PLUS_SIXTEEN;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
                case PlaySpeed.Forward16X:
                    this.F1XToolTip = Resources.PLUS_SIXTEEN;
                    this.F2XToolTip = Resources.PLUS_SIXTEEN;
                    this.R1XToolTip = Resources.MINUS_ONE;
                    this.R2XToolTip = Resources.MINUS_TWO;
                    break;
            }
        }
    }
}
