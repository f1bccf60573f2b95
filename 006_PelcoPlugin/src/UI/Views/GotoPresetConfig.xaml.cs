/*
 * Keeps a typed reference to the data context as a GotoPresetConfigViewModel. The reference is
 * refreshed on every data context change and becomes null when the new context is of a different
 * type.
 */
using System.Windows;
using System.Windows.Controls;
using PelcoPlugin.UI.ViewModels;

namespace PelcoPlugin.UI.Views
{
    /// <summary>
    /// Interaction logic for GotoPresetConfig.xaml
    /// </summary>
    public partial class GotoPresetConfig: UserControl
    {
        private GotoPresetConfigViewModel _viewModel;

        public GotoPresetConfig()
        {
            InitializeComponent();
            DataContextChanged += GotoPresetConfig_DataContextChanged;
        }

        void GotoPresetConfig_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _viewModel = DataContext as GotoPresetConfigViewModel;
        }

    }
}
