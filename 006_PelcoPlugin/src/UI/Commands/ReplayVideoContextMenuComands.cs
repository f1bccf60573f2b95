/*
 * Supplies the command objects for the replay video context menu: copy to clipboard, print, save
 * image, export video, and marking a start and an end point. Each command is created on first
 * access of its property, cached in a field and bound to a private method of the same name. A
 * binding that reads a property twice therefore gets the same instance. The view model passed to
 * the constructor is kept for those methods; it is the same VideoControlViewModel type that the
 * live video command classes use.
 */
using System.Windows.Input;
using PelcoPlugin.Enums;
using PelcoPlugin.Interfaces;
using PelcoPlugin.UI.ViewModels;
using PluginSupport.Commands;

namespace PelcoPlugin.UI.Commands
{
    public class ReplayVideoContextMenuComands : IReplayVideoContextMenuCommands
    {
        #region Private Members

        /// <summary>
        /// Kept from construction for the command methods and not replaced afterwards.
        /// </summary>
        private VideoControlViewModel _viewModel;
        private RelayCommand _copyClipBoardCommand;
        private RelayCommand _printImageCommand;
        private RelayCommand _saveImageCommand;
        private RelayCommand _exportVideoCommand;
        private RelayCommand _markStopCommand;
        private RelayCommand _markStartCommand;

        #endregion

        #region Constructor

        public ReplayVideoContextMenuComands(VideoControlViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        #endregion

        #region IReplayVideoContextMenuCommands Members

        /// <summary>
        /// None of the six commands takes a parameter; each is created with only an execute action
        /// that calls its private method.
        /// </summary>
        public ICommand CopyClipBoardCommand
        {
            get
            {
                if (_copyClipBoardCommand == null)
                {
                    _copyClipBoardCommand = new RelayCommand(() =>
                    { CopyClipBoard(); });
                }

                return _copyClipBoardCommand;
            }
        }

        public ICommand ExportVideoCommand
        {
            get
            {
                if (_exportVideoCommand == null)
                {
                    _exportVideoCommand = new RelayCommand(() =>
                        { ExportVideo(); });
                }

                return _exportVideoCommand;
            }
        }

        /// <summary>
        /// Marking the start and marking the end are separate commands, so the menu can offer them
        /// as two entries.
        /// </summary>
        public ICommand MarkStartCommand
        {
            get
            {
                if (_markStartCommand == null)
                {
                    _markStartCommand = new RelayCommand(() =>
                    { MarkStart(); });
                }

                return _markStartCommand;
            }
        }

        public ICommand MarkStopCommand
        {
            get
            {
                if (_markStopCommand == null)
                {
                    _markStopCommand = new RelayCommand(() =>
                    { MarkStop(); });
                }

                return _markStopCommand;
            }
        }

        public ICommand PrintImageCommand
        {
            get
            {
                if (_printImageCommand == null)
                {
                    _printImageCommand = new RelayCommand(() =>
                    { PrintImage(); });
                }

                return _printImageCommand;
            }
        }

        public ICommand SaveImageCommand
        {
            get
            {
                if (_saveImageCommand == null)
                {
                    _saveImageCommand = new RelayCommand(() =>
                    { SaveImage(); });
                }

                return _saveImageCommand;
            }
        }

        #endregion

        private void CopyClipBoard()
        {
            
        }

        private void PrintImage()
        {
            
        }

        private void SaveImage()
        {
            
        }

        private void ExportVideo()
        {
            
        }

        private void MarkStop()
        {
            
        }

        private void MarkStart()
        {
            
        }
    }
}
