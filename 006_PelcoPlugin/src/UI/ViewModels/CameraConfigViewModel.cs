/*
 * Wraps one camera's XML configuration for an editing view. The constructor parses the document
 * into a CameraModel, or uses a default model when validation fails, and passes that model to a
 * VideoControlViewModel. Properties read and write the shared model directly. GetDeviceConfig
 * serializes the model back to XML along with its change flag, and Dispose releases the video
 * control.
 */
namespace PelcoPlugin.UI.ViewModels
{
    using PelcoPlugin.Helpers;
    using PelcoPlugin.Models;
    using NLog;
    using System;
    using System.ComponentModel;
    using System.Xml.Linq;

    public class CameraConfigViewModel : PluginSupport.ViewModels.NotifyPropertyChangedBase, IDisposable
    {
        private CameraModel _cameraModel;
        private VideoControlViewModel _videoControlViewModel;

        /// <summary>
        /// A null document leaves both fields null. Dispose copes with that, but every model-backed
        /// property and GetDeviceConfig need a model.
        /// </summary>
        public CameraConfigViewModel(XDocument cameraXml, bool isInTrialMode, PortManager portManager)
        {
            if (cameraXml != null)
            {
                string buff;

                // The validation message in buff is discarded. An invalid document yields a
                // default CameraModel that keeps only the trial-mode flag.
                if (CameraModel.Validate(cameraXml.Root, out buff))
                {
                    _cameraModel = CameraModel.Parse(cameraXml);
                    _cameraModel.IsInTrialMode = isInTrialMode;
                }
                else
                {
                    _cameraModel = new CameraModel() { IsInTrialMode = isInTrialMode };
                }

                // The video control is given this same model reference rather than a separately
                // parsed model.
                _videoControlViewModel = new VideoControlViewModel(_cameraModel, portManager);
                _videoControlViewModel.PropertyChanged += this.VideoControlViewModelPropertyChanged;
            }
        }

        public string CameraName
        {
            get
            {
                return _cameraModel.Name;
            }
        }

        public string CameraUniqueId
        {
            get
            {
                return _cameraModel.CameraUID;
            }
        }

        public int CameraIndex
        {
            get
            {
                return _cameraModel.Index;
            }
        }

        public bool IsPTZEnabled
        {
            get
            {
                return _cameraModel.IsPTZEnabled;
            }
        }

        public decimal PreRecordTime
        {
            get
            {
                return (decimal)_cameraModel.PreRecordTime.Value;
            }
            set
            {
                if ((decimal)_cameraModel.PreRecordTime.Value != value)
                {
                    // The decimal is truncated toward zero when stored: entering 2.7 stores 2, and
                    // the getter then reports 2.
                    _cameraModel.PreRecordTime.Value = (int)value;
                    OnPropertyChanged("PreRecordTime");
                }
            }
        }

        public decimal PostRecordTime
        {
            get
            {
                return (decimal)_cameraModel.PostRecordTime.Value;
            }
            set
            {
                if ((decimal)_cameraModel.PostRecordTime.Value != value)
                {
                    // Same truncation as PreRecordTime; the change event fires only when the
                    // decimal differs from the stored whole number.
                    _cameraModel.PostRecordTime.Value = (int)value;
                    OnPropertyChanged("PostRecordTime");
                }
            }
        }

        public VideoControlViewModel VideoControlViewModel
        {
            get
            {
                return _videoControlViewModel;
            }
            set
            {
                if (_videoControlViewModel != value)
                {
                    _videoControlViewModel = value;
                    OnPropertyChanged("VideoControlViewModel");
                }
            }
        }
        
        public XDocument GetDeviceConfig(out bool refreshNeed)
        {
            // The model's change flag is read before serialization and returned to the caller
            // alongside the XML.
            refreshNeed = _cameraModel.IsChanged;
            return _cameraModel.ToXmlDocument();
        }

        /// <summary>
        /// Accepts every configuration: the result is always true and the message always empty.
        /// </summary>
        public bool Validate(out string errormessage)
        {
            bool isValid = true;

            errormessage = string.Empty;

            return isValid;
        }

        public void Dispose()
        {
            //Dispose the external managed resources
            if (_videoControlViewModel != null)
            {
                _videoControlViewModel.Dispose();
            }
        }

        private void VideoControlViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsPTZEnabled on this class reads from the model, so the video control's change is
            // re-raised for bindings on this object.
            if (e.PropertyName == "IsPTZEnabled")
            {
                OnPropertyChanged("IsPTZEnabled");
            }
        }
    }
}
