/*
 * Wraps a video control view model built from the camera model and the port manager, and exposes
 * it for binding. A change notice is raised only when a different instance is assigned. Dispose
 * passes through to whichever inner view model is current at that moment.
 */
using System;
using System.Windows;
using PelcoPlugin.Helpers;
using PelcoPlugin.Models;
using PluginSupport.ViewModels;
using ThreadingSynchronizationContext = System.Threading.SynchronizationContext;

namespace PelcoPlugin.UI.ViewModels
{
		public class LiveVideoViewModel : NotifyPropertyChangedBase, IDisposable
		{
				private VideoControlViewModel _videoControlViewModel;

				public LiveVideoViewModel(CameraModel cameraModel, PortManager portManager)
				{
						_videoControlViewModel = new VideoControlViewModel(cameraModel, portManager);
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

				public void Dispose()
				{
						this._videoControlViewModel.Dispose();
				}
		}
}
