/*
 * Wraps one PrineRo.ManagedPTZControlWrapperNet for a camera address and port, and exposes preset,
 * pan, tilt and zoom calls that return the wrapper's success flags. Whether the camera supports
 * PTZ is asked only once, in the constructor. The preset calls check that answer and return false
 * without using the wrapper when it is false. Movement and zoom calls go to the wrapper directly.
 * Dispose releases the wrapper once.
 */
using System;
using System.Drawing;
using PelcoPlugin.Models;

namespace PelcoPlugin
{
    public class CameraPtz: IDisposable
    {
        protected PrineRo.ManagedPTZControlWrapperNet _ptzWrapper;
        /// <summary>
        /// Presets are named with this prefix followed by the number, so id 5 becomes "PRESET5".
        /// </summary>
        private readonly string _presetPrefix = "PRESET";

        public CameraPtz(CameraModel camera)
        {
            // int.Parse throws a FormatException when CameraPort is empty or not numeric, as it is
            // in a default CameraModel.
            _ptzWrapper = new PrineRo.ManagedPTZControlWrapperNet(camera.CameraIpAddress,
                                                                    int.Parse(camera.CameraPort),
                                                                    1);                        
            IsPtzEnabled = _ptzWrapper.IsPTZCamera();
        }

        public CameraPtz(string cameraIpAddress, int cameraPort)
        {
            _ptzWrapper = new PrineRo.ManagedPTZControlWrapperNet(cameraIpAddress,
                                                                    cameraPort,
                                                                    1);
            IsPtzEnabled = _ptzWrapper.IsPTZCamera();
        }

        public bool IsPtzEnabled { get; private set; }
        public bool IsDisposed { get; private set; }

        public bool GotoPreset(uint presetId)
        {
            bool success = false;
            if (IsPtzEnabled)
            {
                // Returns false without contacting the camera when PTZ support was not detected at
                // construction.
                success = _ptzWrapper.GotoPreset(_presetPrefix + presetId.ToString());
            }

            return success;
        }

        public bool SetPreset(uint presetId)
        {
            bool success = false;
            if (IsPtzEnabled)
            {
                success = _ptzWrapper.SetPreset(_presetPrefix + presetId.ToString());
            }

            return success;
        }

        public bool StartMoving(Point direction)
        {
            bool success = false;

            // Chooses the call by which axes are nonzero: (0, 3) tilts, (4, 0) pans and (4, 3)
            // moves on both; (0, 0) takes this first branch and calls ContinuousTilt(0).
            if (direction.X == 0)
            {
                success = _ptzWrapper.ContinuousTilt(direction.Y);
            }
            else if (direction.Y == 0)
            {
                success = _ptzWrapper.ContinuousPan(direction.X);
            }
            else
            {
                success = _ptzWrapper.ContinuousMove(direction.X, direction.Y);
            }

            return success;
        }

        public bool StopMoving()
        {
            return _ptzWrapper.StopContinuous();
        }

        public bool Zoom(int inOut)
        {
            return _ptzWrapper.Zoom(inOut);
        }


        public void Dispose()
        {
            // Only the first call does anything; the reference is cleared so the wrapper is
            // disposed once.
            if (!IsDisposed)
            {
                if (_ptzWrapper != null)
                {
                    _ptzWrapper.Dispose();
                    _ptzWrapper = null;
                    IsDisposed = true;
                }
            }
        }
    }


}
