/*
 * STAND-IN for the video-management host's plug-in support library: only the members that the
 * plug-in calls, a property-change base for view models and relay commands.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace PluginSupport.ViewModels
{
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The base of view models that the host shows in a window it can lock.
    /// </summary>
    public class LockUnlockViewModel : NotifyPropertyChangedBase
    {
    }
}

namespace PluginSupport.Commands
{
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A parameter that is not a T can't be executed.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return parameter is T;
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}
