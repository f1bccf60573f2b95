/*
 * Dialog code-behind with a preset number control. The view-model constructor chains to the public
 * parameterless one to load the XAML, then binds a new ModifyPresetViewModel built from the video
 * control's view model. OK closes with DialogResult true.
 */
using System.Windows;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.UI.Views
{
    public partial class ModifyPresetWindow : Window
    {
        private ModifyPresetViewModel _viewModel;

        public ModifyPresetWindow()
        {
            InitializeComponent();
        }

        public ModifyPresetWindow(VideoControlViewModel videoControlViewModel) : this()
        {
            _viewModel = new ModifyPresetViewModel(videoControlViewModel);
            DataContext = _viewModel;
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
