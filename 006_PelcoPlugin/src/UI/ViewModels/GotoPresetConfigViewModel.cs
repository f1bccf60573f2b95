/*
 * Backs the editor for a goto-preset rule action. It holds the preset number, builds the action
 * XML from it, and checks on a background thread whether the configured camera has PTZ enabled.
 * The constructor marks the connection as in progress, starts that check, and then takes the
 * preset from the existing action or defaults to 1. While the check runs, both IsPtzCamera and
 * IsNotPtzCamera read false. The worker writes the fields directly, and the completion handler
 * raises change notices for all three properties.
 */
using System.ComponentModel;
using System.Xml.Linq;
using PrineRo;
using PelcoPlugin.Actions;
using PelcoPlugin.Models;
using PluginSupport.ViewModels;

namespace PelcoPlugin.UI.ViewModels
{
    public class GotoPresetConfigViewModel : NotifyPropertyChangedBase
    {
	    private int _presetId;
	    private bool _isConnectionProgress;
		private XDocument _xmlDeviceConfig;
		private BackgroundWorker isPtzCameraBackgroundWorker;
		private bool _isPtzCamera;

	    public GotoPresetConfigViewModel(GotoPresetAction action,XDocument XmlDeviceConfig)
	    {
			IsConnectionProgress = true;				
			_xmlDeviceConfig = XmlDeviceConfig;

			//initializing the background worker
			isPtzCameraBackgroundWorker = new BackgroundWorker();
			isPtzCameraBackgroundWorker.DoWork += IsPtzCameraBackgroundWorker_DoWork;
			isPtzCameraBackgroundWorker.RunWorkerCompleted += IsPtzCameraBackgroundWorker_RunWorkerCompleted;
			isPtzCameraBackgroundWorker.RunWorkerAsync();			

            if (action != null)
            {
                PresetId = action.PresetId;
            }
            else
            {
                PresetId = 1;
            }
	    }

        /// <summary>
        /// The preset is exposed as a decimal but stored as an int, so the cast drops any fraction:
        /// setting 2.7 stores 2.
        /// </summary>
        public decimal PresetId
        {
			get { return _presetId; }
			set
			{
				if (_presetId != value)
				{
					_presetId = (int)value;
					OnPropertyChanged("PresetId");
				}
			}
        }

        public XDocument ToXml
        {
            get 
			{
                // The stored value is already whole, so converting it back to int does not change
                // it.
                return GotoPresetAction.GeneratePresetActionXml(System.Convert.ToInt32(PresetId));
			}
        }

		public bool IsConnectionProgress
		{
			get
			{
				return _isConnectionProgress;
			}
			set
			{
				if (_isConnectionProgress != value)
				{
					_isConnectionProgress = value;
					OnPropertyChanged("IsConnectionProgress");
				}
			}
		}

		public bool IsPtzCamera
		{
			get
			{
				if (this._isConnectionProgress)
				{
					return false;
				}
				else
				{
					return _isPtzCamera;
				}
			}
			set
			{
				if (_isPtzCamera != value)
				{
					_isPtzCamera = value;
					OnPropertyChanged("IsPtzCamera");
					OnPropertyChanged("IsNotPtzCamera");
				}
			}
		}

		public bool IsNotPtzCamera
		{
			get
			{
				if(this._isConnectionProgress)
				{
					return false;
				}
				else
				{
					return !_isPtzCamera;
				}
			}
			// The setter acts only when the value passed in equals the current PTZ flag. For
			// example, setting true while the flag is true clears the flag and raises both
			// notices; setting false while it is true does nothing.
			set
			{
				if(_isPtzCamera == value)
				{
					_isPtzCamera = !value;
					OnPropertyChanged("IsPtzCamera");
					OnPropertyChanged("IsNotPtzCamera");
				}
			}
		}


		private void IsPtzCameraBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			_isPtzCamera = ResolveIsPtzCamera();
			_isConnectionProgress = false;
		}

		/// <summary>
		/// BackgroundWorker runs this handler on the thread that called RunWorkerAsync when that
		/// thread has a synchronization context, so the notices are raised there.
		/// </summary>
		private void IsPtzCameraBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			OnPropertyChanged("IsConnectionProgress");
			OnPropertyChanged("IsPtzCamera");
			OnPropertyChanged("IsNotPtzCamera");
		}


		/// <summary>
		/// Returns false when the configuration does not parse into a camera model. If creating the
		/// PTZ object throws, the error is logged and the model's IsPTZEnabled value from parsing
		/// is used.
		/// </summary>
		private bool ResolveIsPtzCamera()
		{
			bool isPtzCamera = false;
			CameraModel cameraModel = CameraModel.Parse(_xmlDeviceConfig);

			if (cameraModel != null)
			{
				CameraPtz cameraPtz = null;
				try
				{
					cameraPtz = new CameraPtz(cameraModel);
					cameraModel.IsPTZEnabled = cameraPtz.IsPtzEnabled;
				}
				catch (System.Exception ex)
				{
					PelcoVideo.Log.Error(ex);
				}
				finally
				{
					// The PTZ object is disposed whether or not reading its PTZ state succeeded.
					if (cameraPtz != null)
							cameraPtz.Dispose();
				}

				if (cameraModel.IsPTZEnabled)
				{
					isPtzCamera = true;
				}
				else
				{
					isPtzCamera = false;
				}
			}
			return isPtzCamera;
		}

	}
}
