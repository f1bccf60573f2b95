/*
 * Turns pan, tilt and zoom gestures from the live video view into camera calls without blocking
 * the UI thread. The three commands are created on first access and route to Move, StopMoving and
 * Zoom. Those methods log, check the view model state and queue the real work on the thread pool.
 * The _isCameraMoving flag pairs the calls: a move starts only when no move is active, and a stop
 * is sent only after a move was started. Zoom is time based: a start call, a sleep, then a stop
 * call, with each call queued as its own work item.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using PelcoPlugin.Enums;
using PelcoPlugin.Interfaces;
using PelcoPlugin.UI.ViewModels;
using PluginSupport.Commands;

namespace PelcoPlugin.UI.Commands
{
    public class LiveVideoCameraCommands : ILiveVideoCameraCommands
    {
        #region Private Members

        /// <summary>
        /// Shared with the context menu command classes; its IsDisposed, IsPTZEnabled and
        /// PtzWrapper decide whether any camera call is made.
        /// </summary>
        private VideoControlViewModel _viewModel;
        private RelayCommand<Point> _moveCommand;
        private RelayCommand _stopMovingCommand;
        private RelayCommand<int> _zoomCommand;
        /// <summary>
        /// Set on the calling thread before the move is queued and cleared before the stop is
        /// queued, so repeated Move commands while a move is active send only one start.
        /// </summary>
        private bool _isCameraMoving;
        /// <summary>
        /// The last move or stop queued; each one runs after the one before it, so a quick press
        /// and release never stops the camera before it starts moving.
        /// </summary>
        private Task _moveCalls = Task.FromResult(0);

        #endregion

        #region Constructor

        public LiveVideoCameraCommands(VideoControlViewModel viewModel)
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

        #region ILiveVideoCameraCommands Members

        /// <summary>
        /// Created once and cached, so bindings always get the same instance; the parameter is the
        /// direction as a WPF point.
        /// </summary>
        public ICommand MoveCommand
        {
            get
            {
                if (_moveCommand == null)
                {
                    _moveCommand = new RelayCommand<Point>((direction) =>
                        { Move(direction); });
                }

                return _moveCommand;
            }
        }

        public ICommand StopMovingCommand
        {
            get
            {
                if (_stopMovingCommand == null)
                {
                    _stopMovingCommand = new RelayCommand(() =>
                        { StopMoving(); });
                }

                return _stopMovingCommand;
            }
        }

        /// <summary>
        /// The parameter is a signed duration in milliseconds, passed straight to Zoom.
        /// </summary>
        public ICommand ZoomCommand
        {
            get
            {
                if (_zoomCommand == null)
                {
                    _zoomCommand = new RelayCommand<int>((delta) =>
                        { Zoom(delta); });
                }

                return _zoomCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Zooms the camera by the specified value.  Positive numbers zoom in,
        /// negative numbers zoom out.  A value of zero causes no change.
        /// </summary>
        /// <param name="value">The zoom time.  The value controls the number of milliseconds
        /// the camera zooms for.  Signed values control zoom direction.</param>
        public void Zoom(int value)
        {
            // An exception while queuing is written to the plugin log and does not reach the
            // command's caller.
            try
            {
                PelcoVideo.WriteToLog("LiveVideoCameraCommands Zoom", LogTypes.Debug);
                ThreadPool.QueueUserWorkItem(new WaitCallback(ZoomThread), value);
            }
            catch (Exception ex)
            {
                PelcoVideo.WriteToLog(ex);
            }
        }

        private void Move(Point direction)
        {
            try
            {
                PelcoVideo.WriteToLog("LiveVideoCameraCommands Move " +
                    "_viewModel.IsDisposed=" + _viewModel.IsDisposed + " " +
                    "IsPtzEnabled=" + IsPtzEnabled + " " +
                    "_isCameraMoving=" + _isCameraMoving, LogTypes.Debug);

                // All three conditions must hold; a Move while a move is already active is dropped
                // rather than redirected, so the direction only changes after a StopMoving.
                if (!_viewModel.IsDisposed && IsPtzEnabled && !_isCameraMoving)
                {
                    _isCameraMoving = true;
                    // Math.Round uses banker's rounding, so a direction of (0.5, -1.5) becomes (0,
                    // -2), and (0.6, -1.4) becomes (1, -1).
                    int x = (int)Math.Round(direction.X);
                    int y = (int)Math.Round(direction.Y);

                    _moveCalls = _moveCalls.ContinueWith(t => MoveThread(new System.Drawing.Point(x, y)), TaskScheduler.Default);
                }
            }
            catch (Exception ex)
            {
                PelcoVideo.WriteToLog(ex);
            }
        }

        private void StopMoving()
        {
            try
            {
                PelcoVideo.WriteToLog("LiveVideoCameraCommands StopMoving " +
                    "_viewModel.IsDisposed=" + _viewModel.IsDisposed + " " +
                    "IsPtzEnabled=" + IsPtzEnabled + " " +
                    "_isCameraMoving=" + _isCameraMoving, LogTypes.Debug);

                // A stop is sent only when this instance started a move, so a release without a
                // matching press makes no camera call.
                if (!_viewModel.IsDisposed && IsPtzEnabled && _isCameraMoving)
                {
                    _isCameraMoving = false;

                    _moveCalls = _moveCalls.ContinueWith(t => StopMoveThread(null), TaskScheduler.Default);
                }
            }
            catch (Exception ex)
            {
                PelcoVideo.WriteToLog(ex);
            }
        }

        /// <summary>
        /// Runs on a pool thread and blocks that thread, not the UI thread, for the whole zoom
        /// duration.
        /// </summary>
        private void ZoomThread(object parameter)
        {
            if (!_viewModel.IsDisposed)
            {
                int value = (int)parameter;

                //Put a reasonable minimum on zoom duration.
                if (Math.Abs(value) < 20)
                {
                    // Math.Sign keeps the direction: 5 becomes 20 and -7 becomes -20, while 0
                    // stays 0 and falls through both branches below with no camera call.
                    value = Math.Sign(value) * 20;
                }

                // Example: 300 starts zooming in, sleeps 300 ms, then queues the stop; -300 does
                // the same with zoom out, and both directions end with the same ZoomStop call.
                if (value > 0)
                {
                    //queue call to start zooming
                    ThreadPool.QueueUserWorkItem(new WaitCallback(StartZoom));
                    Thread.Sleep(Math.Abs(value));
                    ThreadPool.QueueUserWorkItem(new WaitCallback(StopZoom));
                }
                else if (value < 0)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(StartUnzoom));
                    Thread.Sleep(Math.Abs(value));
                    ThreadPool.QueueUserWorkItem(new WaitCallback(StopZoom));
                }
            }
        }

        /// <summary>
        /// Each of the three zoom helpers checks disposal and the wrapper first; a
        /// NullReferenceException from the call goes only to the trace output, not to the plugin
        /// log.
        /// </summary>
        private void StartZoom(object o)
        {
            if (!_viewModel.IsDisposed && _viewModel.PtzWrapper != null)
            {
                try
                {
                    _viewModel.PtzWrapper.Zoom(PTZFunctionResponse.ZoomIn);
                }
                catch (NullReferenceException ex)
                {
                    Trace.Write(ex.Message);
                }
            }
        }

        private void StopZoom(object o)
        {
            if (!_viewModel.IsDisposed && _viewModel.PtzWrapper != null)
            {
                try
                {
                    _viewModel.PtzWrapper.Zoom(PTZFunctionResponse.ZoomStop);
                }
                catch (NullReferenceException ex)
                {
                    Trace.Write(ex.Message);
                }
            }
        }

        private void StartUnzoom(object o)
        {
            if (!_viewModel.IsDisposed && _viewModel.PtzWrapper != null)
            {
                try
                {
                    _viewModel.PtzWrapper.Zoom(PTZFunctionResponse.ZoomOut);
                }
                catch (NullReferenceException ex)
                {
                    Trace.Write(ex.Message);
                }
            }
        }

        /// <summary>
        /// Receives the rounded System.Drawing.Point built by Move and passes it to the wrapper
        /// unchanged.
        /// </summary>
        private void MoveThread(object parameter)
        {
            if (!_viewModel.IsDisposed)
            {
                System.Drawing.Point direction =
                    (System.Drawing.Point)parameter;

                _viewModel.PtzWrapper.StartMoving(direction);
            }
        }

        /// <summary>
        /// Checks the wrapper as well as disposal, so a stop after the view model lost its wrapper
        /// is skipped without an error.
        /// </summary>
        private void StopMoveThread(object o)
        {
            if (!_viewModel.IsDisposed && _viewModel.PtzWrapper != null)
            {
                _viewModel.PtzWrapper.StopMoving();
            }
        }
        #endregion
    }
}
