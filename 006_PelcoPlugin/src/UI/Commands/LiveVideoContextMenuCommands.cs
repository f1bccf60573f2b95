/*
 * Backs the live video context menu: lazily created commands open the go-to-preset and set-preset
 * dialogs or a replay window. The preset dialogs receive the shared view model and are shown
 * modally, so each menu command returns only when its dialog closes. Replay builds a separate
 * replay view model from the requested offset and the live view's port manager. It shows that
 * window modelessly, so several replay windows can stay open beside the live video. Preset calls
 * through the view model's PTZ wrapper are made only while PTZ is enabled, and failures there are
 * written to the plugin log.
 */
using System;
using System.Windows.Input;
using PelcoPlugin.Enums;
using PelcoPlugin.Interfaces;
using PelcoPlugin.Models;
using PelcoPlugin.UI.ViewModels;
using PelcoPlugin.UI.Views;
using PluginSupport.Commands;

namespace PelcoPlugin.UI.Commands
{
    public class LiveVideoContextMenuCommands : ILiveVideoContexMenuCommands
    {
        #region Private Members

        /// <summary>
        /// Shared with the other command classes; it supplies the PTZ state, the PTZ wrapper and
        /// the port manager used here.
        /// </summary>
        private VideoControlViewModel _viewModel;
        private RelayCommand _gotoPresetCommand;
        private RelayCommand _setPresetCommand;
        private RelayCommand<ReplayOffset> _replayCommand;

        #endregion

        #region Constructor

        public LiveVideoContextMenuCommands(VideoControlViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        #endregion

        #region Properties

        public bool IsPtzEnabled
        {
            get { return _viewModel.IsPTZEnabled; }
        }

        #endregion

        #region ILiveVideoContexMenuCommands

        /// <summary>
        /// Both preset commands take no parameter; the preset number is chosen inside the dialog.
        /// </summary>
        public ICommand GotoPresetCommand
        {
            get
            {
                if (_gotoPresetCommand == null)
                {
                    _gotoPresetCommand = new RelayCommand(() =>
                        { GotoPreset(); });
                }

                return _gotoPresetCommand;
            }
        }

        public ICommand SetPresetCommand
        {
            get
            {
                if (_setPresetCommand == null)
                {
                    _setPresetCommand = new RelayCommand(() =>
                        {
                            SetPreset(); });
                }

                return _setPresetCommand;
            }
        }

        /// <summary>
        /// The command parameter is the ReplayOffset that the new replay view model starts from.
        /// </summary>
        public ICommand ReplayCommand
        {
            get
            {
                if (_replayCommand == null)
                {
                    _replayCommand = new RelayCommand<ReplayOffset>((replayOffset) =>
                        { Replay(replayOffset); });
                }

                return _replayCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a dialog to select the preset and move the camera to it.
        /// </summary>
        public void GotoPreset()
        {
            // ShowDialog blocks until the user closes the window; its result is not read here.
            GotoPresetWindow gotoPresetWin = new GotoPresetWindow(_viewModel);
            gotoPresetWin.ShowDialog();
        }

        /// <summary>
        /// Shows a dialog to select the preset, and then sets it.
        /// </summary>
        public void SetPreset()
        {
            ModifyPresetWindow setPresetWin = new ModifyPresetWindow(_viewModel);
            setPresetWin.ShowDialog();
        }

        /// <summary>
        /// Instructs the camera video to goto the specified preset id.
        /// </summary>
        /// <param name="presetID">The number of the preset.</param>
        private void GotoPreset(uint presetID)
        {
            try
            {
                PelcoVideo.WriteToLog("LiveVideoContextMenuCommands GotoPreset " +
                    "IsPtzEnabled=" + IsPtzEnabled + " Start", LogTypes.Debug);

                if (IsPtzEnabled)
                {
                    _viewModel.PtzWrapper.GotoPreset(presetID);
                }

                PelcoVideo.WriteToLog("LiveVideoContextMenuCommands GotoPreset " +
                    "IsPtzEnabled=" + IsPtzEnabled + " Complete", LogTypes.Debug);
            }
            catch (Exception ex)
            {
                PelcoVideo.WriteToLog(ex);
            }
        }

        private void SetPreset(uint presetID)
        {
            try
            {
                PelcoVideo.WriteToLog("LiveVideoContextMenuCommands SetPreset " +
                    "IsPtzEnabled=" + IsPtzEnabled + " Start", LogTypes.Debug);

                if (IsPtzEnabled)
                {
                    _viewModel.PtzWrapper.SetPreset(presetID);
                }

                PelcoVideo.WriteToLog("LiveVideoContextMenuCommands SetPreset " +
                    "IsPtzEnabled=" + IsPtzEnabled + " Complete", LogTypes.Debug);
            }
            catch (Exception ex)
            {
                PelcoVideo.WriteToLog(ex);
            }
        }

        /// <summary>
        /// Opens a replay video window.
        /// </summary>
        /// <param name="replayOffset"></param>
        private void Replay(ReplayOffset replayOffset)
        {
            try
            {
                PelcoVideo.WriteToLog("LiveVideoContextMenuCommands Replay Start", LogTypes.Debug);

                // The replay view model reuses the live view model's port manager rather than
                // creating its own.
                ReplayVideoViewModel replayViewModel =
                    new ReplayVideoViewModel(replayOffset,
                        _viewModel.PortManagerInstance);
                ReplayVideoWindow replayWin = new ReplayVideoWindow(replayViewModel);
                // Show rather than ShowDialog, so the menu command returns at once and the replay
                // window stays open on its own.
                replayWin.Show();

                PelcoVideo.WriteToLog("LiveVideoContextMenuCommands Replay Complete", LogTypes.Debug);
            }
            catch (Exception ex)
            {
                // An exception while creating or opening the replay window is logged, and the live
                // view carries on.
                PelcoVideo.WriteToLog(ex);
            }
        }
        #endregion
    }
}
