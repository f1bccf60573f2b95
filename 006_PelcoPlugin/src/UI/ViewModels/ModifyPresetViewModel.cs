/*
 * Saves the camera's preset positions off the UI thread. The command casts the bound decimal
 * preset number to uint, and SetPreset hands it to a background worker. The worker calls SetPreset
 * on the PTZ wrapper that was taken from the video control view model at construction.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using PelcoPlugin.Models;
using PluginSupport.Commands;
using PrineRo;


namespace PelcoPlugin.UI.ViewModels
{
    public class ModifyPresetViewModel
    {
        private CameraPtz _cameraPtz;
        private BackgroundWorker _modifyPresetWorker;
        private RelayCommand<Decimal> _setPresetCommand;

        public ModifyPresetViewModel(VideoControlViewModel videoControlViewModel)
        {
            _cameraPtz = videoControlViewModel.PtzWrapper;
            _modifyPresetWorker = new BackgroundWorker();
            _modifyPresetWorker.DoWork += ModifyPresetWorker_DoWork;
            _modifyPresetWorker.RunWorkerCompleted += ModifyPresetWorker_RunWorkerCompleted;
        }

        public ICommand SetPresetCommand
        {
            get
            {
                return _setPresetCommand ?? (_setPresetCommand = new RelayCommand<Decimal>(presetId => { SetPreset((uint)presetId); }));
            }
        }

        public void SetPreset(uint presetId)
        {
            // A call while the previous save is still running is dropped.
            if (!_modifyPresetWorker.IsBusy)
            {
                _modifyPresetWorker.RunWorkerAsync(presetId);
            }
        }

        void ModifyPresetWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            uint presetId = (uint)e.Argument;
            _cameraPtz.SetPreset(presetId);
        }

        void ModifyPresetWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                PelcoVideo.WriteToLog(e.Error);
            }
        }
    }
}
