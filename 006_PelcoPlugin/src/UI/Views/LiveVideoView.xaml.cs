/*
 * A view that sets the given view model as its data context before InitializeComponent. On Dispose
 * it disposes the current data context, if that context implements IDisposable.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.UI.Views
{
    /// <summary>
    /// Interaction logic for LiveVideoView.xaml
    /// </summary>
    public partial class LiveVideoView : UserControl, IDisposable
    {

        public LiveVideoView(LiveVideoViewModel viewModel)
        {
            this.DataContext = viewModel;
            InitializeComponent();
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (this.DataContext is IDisposable)
            {
                (this.DataContext as IDisposable).Dispose();
            }
        }

        #endregion
    }
}
