/*
 * A picture box that, for live video with PTZ enabled, turns mouse and keyboard input into camera
 * commands sent through an ILiveVideoCameraCommands object. InitializeCommands stores the commands
 * and loads the direction cursors. InitializeDisplayMode then sets the mode and hooks the input
 * handlers. UpdateCursor indexes the cursor table, so InitializeCommands must run first. The
 * control is split into a 50-pixel border of eight pan/tilt bands around a central area, and the
 * region under the pointer picks the cursor and, on mouse down, the move speed. Whether Ctrl or
 * Alt is held, as read by IsZoomKeyPressed, sets _controlZoomMode, which gates dragging, wheel
 * zoom and the I/O zoom keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NLog;
using PelcoPlugin.Enums;
using PelcoPlugin.Interfaces;
using PelcoPlugin.Objects;
using PelcoPlugin.Properties;
using Key = System.Windows.Input.Key;
using Keyboard = System.Windows.Input.Keyboard;

namespace PelcoPlugin.UI.WinFormControls
{
    public class VideoPictureBox : PictureBox
    {
        #region Variables
        /// <summary>
        /// Cursor per hover region, filled once by LoadCursors; the None entry holds null, and
        /// MouseDown identifies a direction by comparing the current Cursor against these
        /// instances.
        /// </summary>
        private Dictionary<PtzHoverRegion, Cursor> _cursors;
        private ILiveVideoCameraCommands _commands;
        /// <summary>
        /// Width in pixels of the border bands built by Regions; e.g. on a 640x480 control the top
        /// band spans X 50 to 590 and Y 0 to 50.
        /// </summary>
        private readonly int HOVER_MARGIN = 50;
        /// <summary>
        /// Magnitude used as the X component of a MoveCommand speed; MouseDown negates it for
        /// leftward pans, giving -10000.
        /// </summary>
        private readonly uint _panSpeed = 10000u;
        private readonly uint _tiltSpeed = 10000u;
        /// <summary>
        /// Mirrors whether Ctrl or Alt was held at the last IsZoomKeyPressed call, which sets it as
        /// a side effect; DoZooming only zooms while it is Disabled, and drag panning only starts
        /// while it is not.
        /// </summary>
        private ZoomMode _controlZoomMode = ZoomMode.Disabled;
        #endregion

        #region Properties

        public DisplayMode Mode { get; set; }
        /// <summary>
        /// Region that UpdateCursor last found under the pointer; it stays None outside live PTZ
        /// mode, and MouseMove compares old and new values to stop a drag that crosses regions.
        /// </summary>
        public PtzHoverRegion hoverRegion { get; set; }
        /// <summary>
        /// Set when MouseDown issues a move and cleared each time a handler here runs
        /// StopMovingCommand.
        /// </summary>
        public bool IsInMotion { get; set; }
        /// <summary>
        /// Null until InitializeDisplayMode sets it, and while null UpdateCursor shows the wait
        /// cursor; recorded modes force it to false.
        /// </summary>
        public bool? IsPtzEnabled { get; set; }

        #endregion

        #region Initialization

        public VideoPictureBox()
        {
        }

        /// 
        /// Determines whether a point is contained within the boundary of a Rect
        /// 
        /// The point in question
        /// The boundary definitions
        public static bool PointIsInRegion(System.Windows.Point position, System.Windows.Rect regionBoudary)
        {
            // Edges count as inside, so a point such as (50, 25), on the border between the top
            // band and the top-left corner, matches both, and the caller takes whichever region it
            // checks first.
            if (position.X < regionBoudary.Left || position.X > regionBoudary.Right
                || position.Y < regionBoudary.Top || position.Y > regionBoudary.Bottom)
            {
                return false;
            }
            return true;
        }

        public void InitializeCommands(ILiveVideoCameraCommands commands)
        {
            PelcoVideo.Log.Info("VideoPictureBox InitializeCommands Start");

            // Painting goes through WM_PAINT into a double buffer, which limits flicker when the
            // image is redrawn.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            _commands = commands;
            // The cursors must exist before UpdateCursor runs, because it indexes _cursors once
            // PTZ is live.
            LoadCursors();
            // Cursor.Position is in screen coordinates; converting it to client coordinates lets
            // the region math work against the control's own bounds.
            Point pt = PointToClient(Cursor.Position);
            UpdateCursor(new System.Windows.Point { X = pt.X, Y = pt.Y });

            PelcoVideo.Log.Info("VideoPictureBox InitializeCommands Complete");
        }

        /// 
        /// Set the operational mode of the video picture box
        /// 
        /// DisplayMode of Live or Recorded
        /// True if enabling PTZ, false otherwise
        public void InitializeDisplayMode(DisplayMode mode, bool isPtzEnabled)
        {
            PelcoVideo.Log.Info("VideoPictureBox InitializeDisplayMode Mode=" + Mode + " isPtzEnabled=" + isPtzEnabled + " Start");
            Mode = mode;
            IsPtzEnabled = isPtzEnabled;

            // Recorded playback never allows PTZ, whatever the caller passed, and no input
            // handlers are hooked for it.
            if (Mode == DisplayMode.RecordedVideo ||
                Mode == DisplayMode.RecordedVideoClip ||
                Mode == DisplayMode.ReplayRecordedVideo)
            {
                IsPtzEnabled = false;
            }
            else if (IsPtzEnabled.Value)
            {
                // The handlers are attached only in live PTZ mode, so other modes ignore mouse and
                // keys; each call that reaches this branch subscribes them again.
                KeyDown += VideoPictureBox_KeyDown;
                KeyUp += VideoPictureBox_KeyUp;
                MouseDown += VideoPictureBox_MouseDown;
                MouseUp += VideoPictureBox_MouseUp;
                MouseWheel += VideoPictureBox_MouseWheel;
                MouseMove += VideoPictureBox_MouseMove;
                LostFocus += VideoPictureBox_LostFocus;
            }

            // Refresh the cursor at once so it reflects the new mode without waiting for the mouse
            // to move.
            Point pt = PointToClient(Cursor.Position);
            UpdateCursor(new System.Windows.Point { X = pt.X, Y = pt.Y });

            PelcoVideo.Log.Info("VideoPictureBox InitializeDisplayMode Mode=" + Mode + " isPtzEnabled=" + isPtzEnabled + " Complete");
        }
        #endregion

        #region Event Handlers
        protected override void Dispose(bool disposing)
        {
            PelcoVideo.Log.Info("VideoPictureBox Dispose Start");
            // The cursor instances are released after the base control; the None entry is null,
            // hence the check, and an exception is logged rather than thrown out of Dispose.
            base.Dispose(disposing);

            try
            {
                if (_cursors != null)
                {
                    foreach (Cursor c in _cursors.Values)
                    {
                        if (c != null) c.Dispose();
                    }
                }
                PelcoVideo.Log.Info("VideoPictureBox Dispose Complete");
            }
            catch (Exception ex)
            {
                PelcoVideo.WriteToLog(ex);
            }
        }
        private void VideoPictureBox_LostFocus(object sender, EventArgs e)
        {
            
            // Stop any motion when focus leaves, since the matching MouseUp may then go to another
            // control.
            if ( _commands != null && _commands.StopMovingCommand.CanExecute(null) )
            {
                _commands.StopMovingCommand.Execute(null);
                IsInMotion = false;
            }
        }

        private void VideoPictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Taking focus on every move lets this control receive the KeyDown and KeyUp events
            // that drive the zoom mode.
            SetVideoControlFocus();

            if (_controlZoomMode != ZoomMode.Disabled)
            {
                // Remember the old region so that a drag moving into another band stops the camera
                // instead of carrying the first direction on.
                var previousHoverRegion = hoverRegion;
                UpdateCursor(new System.Windows.Point(e.X, e.Y));
                if ( IsInMotion && previousHoverRegion != hoverRegion)
                {
                    if( _commands.StopMovingCommand.CanExecute(null) )
                    {
                        _commands.StopMovingCommand.Execute(null);
                        IsInMotion = false;
                    }
                }
            }
            else
            {
                // IsZoomKeyPressed also updates _controlZoomMode, so if Ctrl or Alt is now held,
                // the next move takes the branch above.
                if (!IsZoomKeyPressed())
                {
                    Cursor = Cursors.Arrow;
                    _controlZoomMode = ZoomMode.Disabled;
                    Point pt = PointToClient(Cursor.Position);
                    UpdateCursor(new System.Windows.Point { X = pt.X, Y = pt.Y });
                }
            }
        }

        private void VideoPictureBox_MouseWheel(object sender, MouseEventArgs e)
        {
            // The raw wheel delta, usually plus or minus 120 per notch, is passed on unchanged as
            // the zoom amount.
            DoZooming(e.Delta);
        }

        private void VideoPictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing any button ends the motion started in MouseDown.
            if (_commands != null && _commands.StopMovingCommand.CanExecute(null))
            {
                _commands.StopMovingCommand.Execute(null);
                IsInMotion = false;
            }
        }

        private void VideoPictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Dragging only acts while _controlZoomMode is not Disabled, that is while Ctrl or Alt
            // was last seen held.
            if (_controlZoomMode != ZoomMode.Disabled)
            {
                IsInMotion = true;
                // Recompute the cursor at the click point, then read the direction back from which
                // cursor instance was chosen.
                UpdateCursor(new System.Windows.Point(e.X, e.Y));

                // X is pan and Y is tilt; e.g. the top-left corner gives (-10000, 10000) and the
                // right band gives (10000, 0).
                var speed = new System.Windows.Point(0, 0);
                if (Cursor == _cursors[PtzHoverRegion.PanRight])
                {
                    speed.X = _panSpeed;
                }
                else if (Cursor == _cursors[PtzHoverRegion.PanLeft])
                {
                    speed.X = -_panSpeed;
                }
                else if (Cursor == _cursors[PtzHoverRegion.TiltUp])
                {
                    speed.Y = _tiltSpeed;
                }
                else if (Cursor == _cursors[PtzHoverRegion.TiltDown])
                {
                    speed.Y = -_tiltSpeed;
                }
                else if (Cursor == _cursors[PtzHoverRegion.PanRightTiltUp])
                {
                    speed.X = _panSpeed;
                    speed.Y = _tiltSpeed;
                }
                else if (Cursor == _cursors[PtzHoverRegion.PanLeftTiltUp])
                {
                    speed.X = -_panSpeed;
                    speed.Y = _tiltSpeed;
                }
                else if (Cursor == _cursors[PtzHoverRegion.PanRightTiltDown])
                {
                    speed.X = _panSpeed;
                    speed.Y = -_tiltSpeed;
                }
                else if (Cursor == _cursors[PtzHoverRegion.PanLeftTiltDown])
                {
                    speed.X = -_panSpeed;
                    speed.Y = -_tiltSpeed;
                }
                else
                {
                    // The central area shows the arrow cursor, which matches no entry, so no move
                    // is sent.
                    IsInMotion = false;
                }

                if (IsInMotion && _commands != null && _commands.MoveCommand.CanExecute(speed))
                {
                    _commands.MoveCommand.Execute(speed);
                }
            }
        }

        private void VideoPictureBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Once no Ctrl or Alt key remains down, show the position-based cursor again and leave
            // the zoom mode.
            if (!IsZoomKeyPressed())
            {
                Point pt = PointToClient(Cursor.Position);
                UpdateCursor(new System.Windows.Point { X = pt.X, Y = pt.Y });
                _controlZoomMode = ZoomMode.Disabled;
            }
        }

        private void VideoPictureBox_KeyDown(object sender, KeyEventArgs e)
        {
            // While the mode is not Disabled, a key press only switches between the zoom cursor
            // and the null None entry.
            if (IsPtzEnabled.HasValue && IsPtzEnabled.Value && _controlZoomMode != ZoomMode.Disabled)
            {
                if (IsZoomKeyPressed())
                {
                    Cursor = _cursors[PtzHoverRegion.Zoom];
                    _controlZoomMode = ZoomMode.Enabled;
                }
                else
                {
                    Cursor = _cursors[PtzHoverRegion.None];
                }
            }
            else if (IsPtzEnabled.HasValue && IsPtzEnabled.Value && _controlZoomMode == ZoomMode.Disabled)
            {
                if (IsZoomKeyPressed())
                {
                    // IsZoomKeyPressed has just enabled the zoom mode, which DoZooming refuses.
                    _controlZoomMode = ZoomMode.Disabled;
                    if (e.KeyCode == Keys.I)
                    {
                        DoZooming(1);
                    }
                    else if (e.KeyCode == Keys.O)
                    {
                        DoZooming(-1);
                    }
                }
            }
        }

        /// 
        /// Determines whether zoom keys are pressed on the keyboard
        /// 
        private bool IsZoomKeyPressed()
        {
            // State comes from WPF's Keyboard class, so it reflects the keys held at the time of
            // the call, for either the left or the right key.
            bool isZoomKeyPressed = Keyboard.IsKeyDown(Key.RightAlt);
            isZoomKeyPressed |= Keyboard.IsKeyDown(Key.RightCtrl);
            isZoomKeyPressed |= Keyboard.IsKeyDown(Key.LeftAlt);
            isZoomKeyPressed |= Keyboard.IsKeyDown(Key.LeftCtrl);

            // Side effect: each caller also sets _controlZoomMode to match the keys.
            if (!isZoomKeyPressed)
            {
                _controlZoomMode = ZoomMode.Disabled;
            }
            else
            {
                _controlZoomMode = ZoomMode.Enabled;
            }

            return isZoomKeyPressed;
        }
        #endregion

        #region Helpers
        /// 
        /// Update the cursor
        /// 
        /// The mouse position
        private void UpdateCursor(System.Windows.Point position)
        {
            // Reset first so that every branch that does not test regions leaves hoverRegion at
            // None.
            hoverRegion = PtzHoverRegion.None;
            if (!IsPtzEnabled.HasValue)
            {
                Cursor = Cursors.WaitCursor;
            }
            else if (Mode == DisplayMode.LiveVideo && IsPtzEnabled.Value)
            {
                // check for PTZ options and select zone
                hoverRegion = HoverRegion(position, this);
                switch (hoverRegion)
                {
                    case PtzHoverRegion.TiltUp:
                    case PtzHoverRegion.TiltDown:
                    case PtzHoverRegion.PanRight:
                    case PtzHoverRegion.PanLeft:
                    case PtzHoverRegion.PanRightTiltUp:
                    case PtzHoverRegion.PanLeftTiltUp:
                    case PtzHoverRegion.PanRightTiltDown:
                    case PtzHoverRegion.PanLeftTiltDown:
                        Cursor = _cursors[hoverRegion];
                        break;
                    // The central area gets the arrow rather than the zoom cursor, and MouseDown
                    // treats the arrow as no direction.
                    case PtzHoverRegion.Zoom:
                    case PtzHoverRegion.None:
                    default:
                        Cursor = Cursors.Arrow;
                        break;
                }
            }
            else
            {
                Cursor = Cursors.Arrow;
            }
        }

        /// 
        /// Hover region
        /// 
        private PtzHoverRegion HoverRegion(System.Windows.Point position, Control control)
        {
            // Regions are rebuilt on each call from the current size, so resizing is followed; a
            // point outside all of them returns None.
            PtzHoverRegion hoverRegion = PtzHoverRegion.None;
            Dictionary<PtzHoverRegion, System.Windows.Rect> regions = Regions(control);

            // The first region in enumeration order that contains the point wins, which settles
            // points on shared edges.
            foreach (KeyValuePair<PtzHoverRegion, System.Windows.Rect> region in regions)
            {
                if (PointIsInRegion(position, region.Value))
                {
                    hoverRegion = region.Key;
                    break;
                }
            }

            return hoverRegion;
        }

        /// 
        /// Create a dictionary of regions with the appropriate PtzHoverRegion enum as the key
        /// 
        private Dictionary<PtzHoverRegion, System.Windows.Rect> Regions(Control control)
        {
            Dictionary<PtzHoverRegion, System.Windows.Rect> regions = new Dictionary<PtzHoverRegion, System.Windows.Rect>();
            double panMinX = 0;
            double tiltMinX = HOVER_MARGIN;
            // If the control is under 100 pixels wide or high, these bounds cross and Rect's
            // two-point constructor reorders them, so the bands overlap.
            double tiltMaxX = control.Width - HOVER_MARGIN;
            double panMaxX = control.Width;
            double panMinY = 0;
            double tiltMinY = HOVER_MARGIN;
            double tiltMaxY = control.Height - HOVER_MARGIN;
            double panMaxY = control.Height;

            // E.g. on 640x480, TiltUp is (50,0)-(590,50), PanRight is (590,50)-(640,430), the
            // corners are 50x50 and Zoom is the centre (50,50)-(590,430).
            regions.Add(PtzHoverRegion.TiltUp, new System.Windows.Rect(new System.Windows.Point(tiltMinX, panMinY), new System.Windows.Point(tiltMaxX, tiltMinY)));
            regions.Add(PtzHoverRegion.TiltDown, new System.Windows.Rect(new System.Windows.Point(tiltMinX, tiltMaxY), new System.Windows.Point(tiltMaxX, panMaxY)));
            regions.Add(PtzHoverRegion.PanRight, new System.Windows.Rect(new System.Windows.Point(tiltMaxX, tiltMinY), new System.Windows.Point(panMaxX, tiltMaxY)));
            regions.Add(PtzHoverRegion.PanLeft, new System.Windows.Rect(new System.Windows.Point(panMinX, tiltMinY), new System.Windows.Point(tiltMinX, tiltMaxY)));
            regions.Add(PtzHoverRegion.PanLeftTiltUp, new System.Windows.Rect(new System.Windows.Point(panMinX, panMinY), new System.Windows.Point(tiltMinX, tiltMinY)));
            regions.Add(PtzHoverRegion.PanRightTiltUp, new System.Windows.Rect(new System.Windows.Point(tiltMaxX, panMinY), new System.Windows.Point(panMaxX, tiltMinY)));
            regions.Add(PtzHoverRegion.PanLeftTiltDown, new System.Windows.Rect(new System.Windows.Point(panMinX, tiltMaxY), new System.Windows.Point(tiltMinX, panMaxY)));
            regions.Add(PtzHoverRegion.PanRightTiltDown, new System.Windows.Rect(new System.Windows.Point(tiltMaxX, tiltMaxY), new System.Windows.Point(panMaxX, panMaxY)));
            regions.Add(PtzHoverRegion.Zoom, new System.Windows.Rect(new System.Windows.Point(tiltMinX, tiltMinY), new System.Windows.Point(tiltMaxX, tiltMaxY)));

            return regions;
        }

        private void SetVideoControlFocus()
        {
            // Focus routes keyboard input here; the zoom cursor set while Disabled is replaced by
            // UpdateCursor in MouseMove unless Ctrl or Alt is held.
            Focus();
            if (_controlZoomMode == ZoomMode.Disabled)
            {
                Cursor = _cursors[PtzHoverRegion.Zoom];
            }
        }

        private void LoadCursors()
        {
            // The cursors are loaded only once and kept until Dispose releases them.
            if (_cursors == null)
            {
                _cursors = new Dictionary<PtzHoverRegion, Cursor>();
                // None maps to null so that lookups by any region succeed without a
                // KeyNotFoundException.
                _cursors.Add(PtzHoverRegion.None, null);
                _cursors.Add(PtzHoverRegion.PanLeft, CursorHelper.Load(Resources.arrowLeft));
                _cursors.Add(PtzHoverRegion.PanRight, CursorHelper.Load(Resources.arrowRight));
                _cursors.Add(PtzHoverRegion.TiltDown, CursorHelper.Load(Resources.arrowDown));
                _cursors.Add(PtzHoverRegion.TiltUp, CursorHelper.Load(Resources.arrowUp));
                _cursors.Add(PtzHoverRegion.PanLeftTiltDown, CursorHelper.Load(Resources.arrowLeftDown));
                _cursors.Add(PtzHoverRegion.PanLeftTiltUp, CursorHelper.Load(Resources.arrowLeftUp));
                _cursors.Add(PtzHoverRegion.PanRightTiltDown, CursorHelper.Load(Resources.arrowRightDown));
                _cursors.Add(PtzHoverRegion.PanRightTiltUp, CursorHelper.Load(Resources.arrowRightUp));
                _cursors.Add(PtzHoverRegion.Zoom, CursorHelper.Load(Resources.zoom));
            }
        }

        private void DoZooming(Int32 delta)
        {
            if (IsPtzEnabled.HasValue && IsPtzEnabled.Value && _controlZoomMode == ZoomMode.Disabled && _commands != null && _commands.ZoomCommand.CanExecute(delta))
            {
                _commands.ZoomCommand.Execute(delta);
            }
        }
        #endregion
    }
}
