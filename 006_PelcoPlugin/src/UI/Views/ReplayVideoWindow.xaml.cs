/*
 * Window for replay: wraps the given view model in a ReplayVideoWindowViewModel used as
 * DataContext, and disposes that context when the window closes.
 */
using System;
using System.Windows;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.UI.Views
{
    /// <summary>
    /// Interaction logic for ReplayVideoWindow.xaml
    /// </summary>
    public partial class ReplayVideoWindow : Window
    {
        public ReplayVideoWindow(ReplayVideoViewModel viewModel)
        {
            PelcoVideo.Log.Info("ReplayVideoWindow constructor execution.");
            var viewModelWindow = new ReplayVideoWindowViewModel(viewModel);
            this.DataContext = viewModelWindow;
            this.InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Disposal happens only when the DataContext implements IDisposable; any other context
            // is left alone.
            if (this.DataContext is IDisposable)
            {
                (this.DataContext as IDisposable).Dispose();
            }
        }
    }
}
