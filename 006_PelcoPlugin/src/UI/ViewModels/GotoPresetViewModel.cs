/*
 * Moves the camera to a stored preset without blocking the UI. The command casts the bound decimal
 * preset to uint, and GotoPreset passes that value to a background worker. The worker calls
 * GotoPreset on the PTZ wrapper that was taken from the video control view model at construction.
 */
using System;
using System.ComponentModel;
using System.Windows;
using PrineRo;
using PelcoPlugin.Models;
using PluginSupport.Commands;
using System.Windows.Input;
using PluginSupport.ViewModels;
using PelcoPlugin.Helpers;

namespace PelcoPlugin.UI.ViewModels
{
    public class GotoPresetViewModel : NotifyPropertyChangedBase
    {
        private CameraPtz _cameraPtz;
        private BackgroundWorker _selectPresetWorker;
        private RelayCommand<Decimal> _gotoPresetCommand;

        public GotoPresetViewModel(VideoControlViewModel videoControlViewModel)
        {
            _cameraPtz = videoControlViewModel.PtzWrapper;
            _selectPresetWorker = new BackgroundWorker();
            _selectPresetWorker.DoWork += SelectPresetWorker_DoWork;
            _selectPresetWorker.RunWorkerCompleted += SelectPresetWorker_RunWorkerCompleted;
        }

        #region Commands

        /// <summary>
        /// Goto the card preset command
        /// </summary>
        public ICommand GotoPresetCommand
        {
            get
            {
                // Casting the decimal to uint drops any fraction, so 3.9 becomes 3. A negative
                // value throws OverflowException.
                return _gotoPresetCommand ?? (_gotoPresetCommand = new RelayCommand<decimal>(presetId => { GotoPreset((uint)presetId); }));
            }
        }

        #endregion

        #region Implementation

        public void GotoPreset(uint presetId)
        {
            // The worker allows only one run at a time, so a call while a move is still running
            // is dropped.
            if (!_selectPresetWorker.IsBusy)
            {
                _selectPresetWorker.RunWorkerAsync(presetId);
            }
        }

        void SelectPresetWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            uint presetID = (uint)e.Argument;
            _cameraPtz.GotoPreset(presetID); 
        }

        void SelectPresetWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                PelcoVideo.WriteToLog(e.Error);
            }
        }

        #endregion
    }
}
