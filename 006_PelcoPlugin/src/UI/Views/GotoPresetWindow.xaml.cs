/*
 * Dialog code-behind with a preset number control. The private parameterless constructor leaves
 * the view-model constructor as the only way to open it, and that constructor binds a new
 * GotoPresetViewModel. OK closes with DialogResult true.
 */
using System.Windows;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.UI.Views
{
    public partial class GotoPresetWindow : Window
    {
        private GotoPresetViewModel _viewModel;

        private GotoPresetWindow()
        {
            InitializeComponent();
        }

        public GotoPresetWindow(VideoControlViewModel videoControlViewModel):this()
        {
            _viewModel = new GotoPresetViewModel(videoControlViewModel);
            DataContext = _viewModel;
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
