/*
 * Server settings view that keeps its view model as data context and disposes it with itself.
 */
using System;
using System.Windows.Controls;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.UI.Views
{
    public partial class ServerConfigView : UserControl, IDisposable
    {
        public ServerConfigView() {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the layout is built before the view model is
        /// attached.
        /// </summary>
        public ServerConfigView(ServerConfigViewModel viewModel) : this() {
            DataContext = viewModel;
        }

        public void Dispose() {
            // Any disposable data context is disposed, not just a ServerConfigViewModel.
            if (DataContext is IDisposable) { (DataContext as IDisposable).Dispose(); }
        }
    }
}
