/*
 * Shows live or recorded video for a VideoControlViewModel in a hosted WinForms picture box and
 * keeps that video at the source aspect ratio. When the DataContext becomes a
 * VideoControlViewModel, the control subscribes to the view model's events, passes the picture box
 * its commands and starts playback into the picture box's window handle. The Loaded event and
 * changes to VideoHeight both resize the control. The view model's initialization events install a
 * live or a replay context menu, chosen by display mode. A one-shot timer appends the camera name
 * to the top-level window title.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System;
using System.Runtime.InteropServices;
using System.Text;
using PelcoPlugin.Enums;
using PelcoPlugin.UI.WinFormControls;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.UI.Views
{
    /// <summary>
    /// Interaction logic for VideoControlView.xaml
    /// </summary>
    public partial class VideoControlView : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// VIDEO_DEFAULT_WIDTH is the video width used when the control is narrower than
        /// MINIMUM_CONTROL_WIDTH. STRING_SIZE is the title buffer capacity, and WINDOW_TITLE_TIMER
        /// is the title delay in milliseconds.
        /// </summary>
        private const int VIDEO_DEFAULT_WIDTH = 500;
        private const int MINIMUM_CONTROL_WIDTH = 100;
        private const int STRING_SIZE = 256;
        private const int WINDOW_TITLE_TIMER = 1000;

        private VideoControlViewModel _viewModel;

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool SetWindowText(IntPtr hWnd, string lpString);

        [DllImport("user32.dll")]
        private static extern int GetWindowText(int hWnd, StringBuilder text, int count);

        public VideoControlView()
        {
            PelcoVideo.Log.Info($"Start VideoControlView.Constructor()");
            this.InitializeComponent();
            this.DataContextChanged += VideoControlView_DataContextChanged;
            FormatDemoLabels();

            // The tick handler stops this timer, so the title changes once, about a second after
            // construction.
            System.Windows.Forms.Timer setParentWindoTitleTimer = new System.Windows.Forms.Timer();
            setParentWindoTitleTimer.Interval = WINDOW_TITLE_TIMER;
            setParentWindoTitleTimer.Tick += SetWindowTitleTimerTick;
            setParentWindoTitleTimer.Start();

            PelcoVideo.Log.Info($"Finish VideoControlView.Constructor()");
        }

        private void _viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(VideoControlViewModel.VideoHeight))
            {
                VideoPictureboxResize();
            }
        }

        private void VideoControlView_Loaded(object sender, RoutedEventArgs e)
        {
            // Resizing needs a view model with nonzero video dimensions, because both are divisors
            // in VideoPictureboxResize.
            if(IsViewModelLoaded())
            {
                VideoPictureboxResize();
            }
        }

        private void VideoPictureboxResize()
        {
            // Invoke runs the resize synchronously on the control's dispatcher thread, whichever
            // thread raised the change.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                // Width and Height are NaN while the control is auto-sized. Adopting the rendered
                // size gives the comparisons below real numbers and pins the control to that size.
                if (double.IsNaN(this.Width) || double.IsNaN(this.Height))
                {
                    this.Width = this.ActualWidth;
                    this.Height = this.ActualHeight;
                }

                int width = 0, height = 0;

                // Example with 1920x1080 video: a control 60 wide falls back to 500 wide and
                // 1080*500/1920 = 281 high.
                if (this.Width < MINIMUM_CONTROL_WIDTH)
                {
                    width = VIDEO_DEFAULT_WIDTH;
                    height = (int)((double)_viewModel.VideoHeight * ((double)VIDEO_DEFAULT_WIDTH / (double)_viewModel.VideoWidth));
                }
                else
                {
                    width = (int)this.Width;
                    // The code fits to width first. An 800x400 control gives a height of
                    // 1080*800/1920 = 450, which exceeds 400, so the code fits to height instead:
                    // width 1920*400/1080 = 711 after truncation.
                    height = (int)((double)_viewModel.VideoHeight * ((double)this.Width / (double)_viewModel.VideoWidth));

                    if (height > this.Height)
                    {
                        height = (int)this.Height;
                        width = (int)((double)_viewModel.VideoWidth * ((double)this.Height / (double)_viewModel.VideoHeight));
                    }
                }

                SetVideoPictureboxSize(width, height);
            }));
        }

        private void SetVideoPictureboxSize(int width, int height)
        {
            this.Width = width;
            this.Height = height;
            // The wfh host is shrunk by twice the left and top thickness of StateBoder. If either
            // dimension is not larger than that, the host keeps its previous size.
            if (width > StateBoder.BorderThickness.Left * 2)
            {
                if (height > StateBoder.BorderThickness.Top * 2)
                {
                    this.wfh.Width = width - StateBoder.BorderThickness.Left * 2;
                    this.wfh.Height = height - StateBoder.BorderThickness.Top * 2;
                }
            }
        }

        private bool IsViewModelLoaded()
        {
            return (_viewModel != null && _viewModel.VideoWidth != 0 && _viewModel.VideoHeight != 0);
        }

        /// <summary>
        /// Both hosted labels get 34pt Arial and keep a fixed size instead of growing with their
        /// text.
        /// </summary>
        private void FormatDemoLabels()
        {
            (TrialLabelTop.Child as System.Windows.Forms.Label).Font = new System.Drawing.Font("Arial", 34.0f);
            (TrialLabelTop.Child as System.Windows.Forms.Label).AutoSize = false;
            (TrialLabelBottom.Child as System.Windows.Forms.Label).Font = new System.Drawing.Font("Arial", 34.0f);
            (TrialLabelBottom.Child as System.Windows.Forms.Label).AutoSize = false;
        }

        private void VideoControlView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext is VideoControlViewModel)
            {
                PelcoVideo.Log.Info($"Start VideoControlView.VideoControlView_DataContextChanged. DataContext is VideoControlViewModel.");

                // Each VideoControlViewModel assigned here gets these handlers added. Commands
                // reach the picture box before PlayVideo, which receives the picture box's native
                // handle; reading Handle creates that window if it does not exist yet.
                _viewModel = this.DataContext as VideoControlViewModel;
                _viewModel.PropertyChanged += _viewModel_PropertyChanged;
                _viewModel.InitializedEvent += ViewModel_InitializedEvent;
                _viewModel.PtzInitializedEvent += ViewModel_PtzInitializedEvent;
                this.videoPictureBox.InitializeCommands(_viewModel.LiveVideoCommands);
                _viewModel.PlayVideo(videoPictureBox.Handle);
                PelcoVideo.Log.Info($"Finish VideoControlView.VideoControlView_DataContextChanged. DataContext is VideoControlViewModel.");
            }
        }

        private void ViewModel_PtzInitializedEvent(object sender, EventArgs e)
        {
            // Live and configuration modes get the live menu, which is built from the camera
            // model.
            if (_viewModel.DisplayMode == DisplayMode.LiveVideo ||
                _viewModel.DisplayMode == DisplayMode.Configuration)
            {
                this.videoPictureBox.ContextMenuStrip =
                        new LiveVideoContextMenuStrip(_viewModel.LiveVideoContextCommands, (this.DataContext as VideoControlViewModel).CameraModel);
                this.videoPictureBox.InitializeDisplayMode(_viewModel.DisplayMode, _viewModel.IsPTZEnabled);
            }
        }

        private void ViewModel_InitializedEvent(object sender, EventArgs e)
        {
            // Recorded modes get the replay menu only after the view model reports Initialized.
            // InitializeDisplayMode is marshalled onto the picture box's thread.
            if (IsActiveMenuDisplayMode())
            {
                this.videoPictureBox.ContextMenuStrip = new ReplayVideoContextMenuStrip(_viewModel.ReplayVideoContextCommands);
                this.videoPictureBox.Invoke(new MethodInvoker(() =>
                {
                    this.videoPictureBox.InitializeDisplayMode(_viewModel.DisplayMode, _viewModel.IsPTZEnabled);
                }));
            }
        }

        private bool IsActiveMenuDisplayMode()
        {
            return _viewModel.Initialized &&
                (_viewModel.DisplayMode == DisplayMode.RecordedVideo ||
                    _viewModel.DisplayMode == DisplayMode.RecordedVideoClip ||
                    _viewModel.DisplayMode == DisplayMode.ReplayRecordedVideo);
        }

        public void Dispose()
        {
            if (_viewModel != null && !_viewModel.IsDisposed)
            {
                _viewModel.Dispose();
            }
        }

        private void SetParentWindowText()
        {
            IntPtr parentHandle = IntPtr.Zero;

            if (parentHandle == IntPtr.Zero)
            {
                // Climbs GetParent from the picture box until it returns zero, which leaves the
                // topmost window of the chain.
                parentHandle = this.videoPictureBox.Handle;

                while (GetParent(parentHandle) != IntPtr.Zero)
                {
                    parentHandle = GetParent(parentHandle);
                }
            }

            // Example: a title "Viewer" with camera "Lobby" becomes "Viewer - [ Lobby ]". A title
            // longer than the buffer is cut off first.
            StringBuilder currentTitle = new StringBuilder(STRING_SIZE);
            GetWindowText(parentHandle.ToInt32(), currentTitle, STRING_SIZE);
            string strCurrent = currentTitle.ToString();
            SetWindowText(parentHandle, $"{strCurrent} - [ {(this.DataContext as VideoControlViewModel).CameraModel.Name} ]");
        }

        private void SetWindowTitleTimerTick(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Timer).Stop();
            // BeginInvoke queues the title change on the dispatcher without waiting for it.
            this.Dispatcher.BeginInvoke(new System.Action(this.SetParentWindowText));
        }
    }
}
