/*
 * Holds the replay video view model shown in a window, on top of the LockUnlockViewModel base. It
 * logs its construction and disposes the held view model, if one is set, when it is itself
 * disposed.
 */
using System;
using PelcoPlugin.Helpers;
using PelcoPlugin.Models;
using PluginSupport.Commands;
using PluginSupport.ViewModels;

namespace PelcoPlugin.UI.ViewModels
{
	 public class ReplayVideoWindowViewModel : LockUnlockViewModel, IDisposable
    {

        public ReplayVideoWindowViewModel(ReplayVideoViewModel viewModel)
            : base()
        {
		     PelcoVideo.Log.Info("ReplayVideoWindowViewModel.ReplayVideoWindowViewModel - constructor execution");
           this.ReplayVideoViewModel = viewModel;
        }

        public ReplayVideoViewModel ReplayVideoViewModel { get; set; }


        public void Dispose()
        {
            if (this.ReplayVideoViewModel != null)
            {
                if (this.ReplayVideoViewModel != null)
                    this.ReplayVideoViewModel.Dispose();
            }
        }
    }
}
