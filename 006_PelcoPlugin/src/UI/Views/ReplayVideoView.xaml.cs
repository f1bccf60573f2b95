/*
 * Code-behind for the replay view: it sets the given view model as DataContext, forwards the time
 * slider's drag start and end to the view model's timer commands, and passes disposal on to that
 * view model.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.UI.Views
{
    /// <summary>
    /// Interaction logic for ReplayVideoView.xaml
    /// </summary>
    public partial class ReplayVideoView : UserControl, IDisposable
    {
        public ReplayVideoView()
        {
            PelcoVideo.Log.Info("ReplayVideoView.ReplayVideoView - constructor execution no ViewModel.");
            InitializeComponent();
        }

        public ReplayVideoView(ReplayVideoViewModel viewModel)
        {
            PelcoVideo.Log.Info("ReplayVideoView.ReplayVideoView - constructor execution with ViewModel.");
            // DataContext is set before InitializeComponent so bindings created while loading the
            // markup resolve against the view model at once.
            this.DataContext = viewModel;
            InitializeComponent();
        }

        public void Dispose()
        {
            PelcoVideo.Log.Info("ReplayVideoView.Dispose - dispose execution.");
            (this.DataContext as ReplayVideoViewModel).Dispose();
        }

        /// <summary>
        /// Drag start and drag completion each execute their command with a null parameter.
        /// </summary>
        private void _sliderTime_DragStarted(object sender, DragStartedEventArgs e)
        {
            PelcoVideo.Log.Info("ReplayVideoView._sliderTime_DragStarted - drag slider started.");
            (this.DataContext as ReplayVideoViewModel).TimerDragStartedCommand.Execute(null);
        }

        private void _sliderTime_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            PelcoVideo.Log.Info("ReplayVideoView._sliderTime_DragStarted - drag slider completed.");
            (this.DataContext as ReplayVideoViewModel).TimerDragCompletedCommand.Execute(null);
        }
    }
}
