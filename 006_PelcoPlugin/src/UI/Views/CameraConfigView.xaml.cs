/*
 * Camera details view that takes its view model as data context and disposes that model when the
 * view itself is disposed.
 */
using System;
using System.Windows.Controls;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.UI.Views
{
    public partial class CameraConfigView : UserControl, IDisposable
    {
        public CameraConfigView() {
            InitializeComponent();
        }

        public CameraConfigView(CameraConfigViewModel viewModel) {
            DataContext = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Disposes only a CameraConfigViewModel data context; any other data context is left as it
        /// is.
        /// </summary>
        public void Dispose() {
            if (DataContext is CameraConfigViewModel) {
                (DataContext as CameraConfigViewModel).Dispose();
            }
        }
    }
}
