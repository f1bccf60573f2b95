/*
 * Holds the editable connection settings (host, port, user name, password) for a server
 * configuration screen, stored in a ServerModel read from an XML document, and validates them
 * through IDataErrorInfo. The indexer checks one field per call and records any failure in Errors.
 * While suppression is on it hands the binding no message, so fields show nothing until Validate
 * or a blocked test click turns suppression off and re-raises the field notifications. The test
 * command starts a login attempt on a BackgroundWorker only when Errors is empty, and the outcome
 * is written to TestResult. GetDeviceConfig validates, then serializes the model and reports
 * whether an existing configuration was edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using SWF = System.Windows.Forms;
using Pelco = PluginSupport;
using PluginSupport.Commands;
using PluginSupport.ViewModels;
using PelcoPlugin.Enums;
using PelcoPlugin.Models;


namespace PelcoPlugin.UI.ViewModels
{
    public class ServerConfigViewModel : NotifyPropertyChangedBase, IDataErrorInfo, IDisposable
    {
        private RelayCommand _testConnectionCommand;
        private BackgroundWorker _testConnectionBackgroundWorker = new BackgroundWorker();
        private bool _isTestConnectionProgress = false;
        /// <summary>
        /// Maps a property name to its latest validation message; the indexer removes and re-adds
        /// the entry on every query, so each checked field has at most one entry.
        /// </summary>
        private Dictionary<string, string> Errors = new Dictionary<string, string>();
        /// <summary>
        /// Starts true so a freshly opened form shows no error text; DisableSuppressValidators
        /// turns it off and nothing in this class sets it back to true.
        /// </summary>
        private bool _suppressValidators = true;

        private readonly ServerModel _model;

        public ServerConfigViewModel(XDocument serverConfig)
        {
            //Init model
            if (serverConfig != null)
            {
                // A document that fails to parse falls back to the parameterless ServerModel, and
                // the parse error message is discarded.
                string errorMessage;
                if (!ServerModel.TryParse(serverConfig.Root, out _model, out errorMessage))
                {
                    _model = new ServerModel();
                }
            }
            else
            {
                // A null document takes the ServerModel(true) constructor instead.
                _model = new ServerModel(true);
            }

            //Event Register
            _testConnectionBackgroundWorker.DoWork += TestConnectionBackgroundWorkerDoWork;
            _testConnectionBackgroundWorker.RunWorkerCompleted += TestConnectionBackgroundWorkerRunWorkerCompleted;
        }

        public string HostOrIP
        {
            get { return this._model.HostOrIP; }
            set
            {
                // Returning on an equal value keeps IsChanged untouched when a binding writes back
                // unchanged text, which matters because GetDeviceConfig derives refreshNeed from
                // IsChanged.
                if (_model.HostOrIP == value) { return; }

                this._model.HostOrIP = value;

                // This class only ever sets IsChanged to true; the same applies in the Port,
                // UserName and Password setters.
                _model.IsChanged = true;

                OnPropertyChanged("HostOrIP");
            }
        }

        public string Port
        {
            get { return _model.Port; }
            set
            {
                if (_model.Port == value) { return; }

                _model.Port = value;

                _model.IsChanged = true;

                OnPropertyChanged("Port");
            }
        }

        public string UserName
        {
            get { return _model.UserName; }
            set
            {
                if (_model.UserName == value) { return; }

                _model.UserName = value;

                _model.IsChanged = true;

                OnPropertyChanged("UserName");
            }
        }

        public string Password
        {
            get { return _model.Password; }
            set
            {
                if (_model.Password == value) { return; }

                _model.Password = value;

                _model.IsChanged = true;

                OnPropertyChanged("Password");
            }
        }

        public string TestResult
        {
            get { return _model.TestResult; }
            set
            {
                // Unlike the settings, TestResult does not set IsChanged, so a test outcome alone
                // never makes GetDeviceConfig report a refresh.
                if (value == _model.TestResult) { return; }

                _model.TestResult = value;

                OnPropertyChanged("TestResult");
            }
        }

        public bool IsTestConnectionEnabled
        {
            // Derived from the worker state, so it raises no notification itself; the DoWork and
            // RunWorkerCompleted handlers raise IsTestConnectionEnabled explicitly.
            get { return !_testConnectionBackgroundWorker.IsBusy; }
        }

        public bool IsTestConnectionProgress
        {
            get { return _isTestConnectionProgress; }
            set
            {
                if (_isTestConnectionProgress == value) { return; }

                _isTestConnectionProgress = value;
                OnPropertyChanged("IsTestConnectionProgress");
            }
        }

        public ICommand TestConnectionCommand
        {
            // Created on first read and cached. A click while a test runs is ignored; with
            // recorded errors it only turns suppression off so the messages become visible,
            // otherwise it starts the worker.
            get { return _testConnectionCommand ?? (_testConnectionCommand = new RelayCommand(() =>
            {
                if (!_testConnectionBackgroundWorker.IsBusy)
                {
                    if (Errors.Count == 0)
                    {
                        _testConnectionBackgroundWorker.RunWorkerAsync();
                    }
                    else
                    {
                        DisableSuppressValidators();
                    }
                }
            }
            )); }
        }

        #region IDataErrorInfo Members

        public string Error
        {
            get
            {
                string result = null;

                if ((Errors != null) && (Errors.Count > 0))
                {
                    // Returns the message of the first entry in the dictionary's enumeration, or
                    // null when nothing is recorded.
                    result = Errors.ToList()[0].Value;
                }

                return result;
            }
        }

        public string this[string columnName]
        {
            get
            {
                string result = null;

                // Removing the old entry first lets a field that became valid drop out of Errors;
                // a name other than the four checked below is removed and never re-added.
                Errors.Remove(columnName);

                if (columnName == "HostOrIP")
                {
                    // Only null or empty counts as missing here, so a host of spaces passes, while
                    // Port below uses IsNullOrWhiteSpace.
                    if (string.IsNullOrEmpty(HostOrIP))
                    {
                        result = "A host is required";
                    }
                }
                else if (columnName == "Port")
                {
                    // Traced cases: "" or " " gives the range message, "80a" gives the numeric
                    // message, "70000" parses but exceeds 65535 and "-1" is below 0, both giving
                    // the range message; "554" yields no error.
                    if (string.IsNullOrWhiteSpace(Port))
                    {
                        result = "Port value must be between 0 and 65535";
                    }
                    else
                    {
                        int port;
                        if (int.TryParse(Port, out port))
                        {
                            if ((port < 0) || (port > 65535))
                            {
                                result = "Port value must be between 0 and 65535";
                            }
                        }
                        else
                        {
                            result = "Port value must be numeric";
                        }
                    }
                }
                else if (columnName == "UserName")
                {
                    if (string.IsNullOrEmpty(UserName))
                    {
                        result = "Username cannot be null or empty string";
                    }
                }
                else if (columnName == "Password")
                {
                    if (string.IsNullOrEmpty(Password))
                    {
                        result = "Password cannot be null or empty string";
                    }
                }

                if (!string.IsNullOrEmpty(result))
                {
                    Errors.Add(columnName, result);
                }

                // Raising Error after each field check keeps the aggregate message current for
                // anything bound to it.
                OnPropertyChanged("Error");

                // The failure is still recorded in Errors while suppressed, so the test command
                // and Validate see it; only the text returned to the binding is blanked.
                if (_suppressValidators)
                {
                    result = null;
                }

                return result;
            }
        }

        #endregion

        public bool Validate(out string errormessage)
        {
            bool result = true;

            errormessage = string.Empty;

            // Validate reads Errors as last filled by the indexer and does not rerun the checks,
            // so a field the binding has never queried contributes nothing.
            if (Errors.Count > 0)
            {
                errormessage = Errors.ToList()[0].Value;
                result = false;
            }

            // Suppression is turned off whether or not validation passed.
            DisableSuppressValidators();

            return result;
        }

        /// <summary>
        /// Raising the four field notifications makes bindings query the indexer again, now with
        /// suppression off, so every failing field shows its message.
        /// </summary>
        private void DisableSuppressValidators()
        {
            _suppressValidators = false;
            OnPropertyChanged("HostOrIP");
            OnPropertyChanged("Port");
            OnPropertyChanged("UserName");
            OnPropertyChanged("Password");
        }

        /// <summary>
        /// Returns null and leaves refreshNeed false when validation fails.
        /// </summary>
        public XDocument GetDeviceConfig(out bool refreshNeed)
        {
            XDocument deviceConfig = null;
            refreshNeed = false;

            string errormessage;
            if (Validate(out errormessage))
            {
                deviceConfig = this._model.ToXmlDocument();

                // Example: editing the port of a loaded configuration that is not new gives
                // refreshNeed true; an unedited configuration, or one the model marks as new,
                // gives false.
                if (_model.IsChanged && !_model.IsNew)
                {
                    refreshNeed = true;
                }
            }

            return deviceConfig;
        }

        public void Dispose()
        { 
            if (_testConnectionBackgroundWorker != null)
            {
                _testConnectionBackgroundWorker.Dispose();
            }
        }

        #region Event Processing

        private void TestConnectionBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Any exception thrown in DoWork, including from UInt16.Parse or TestLogin, arrives
            // here as e.Error; it is logged and shown as a failed connection.
            if (e.Error != null)
            {
                TestResult = "Failed To Connect";
                PelcoVideo.WriteToLog(e.Error);
            }
            // Clearing progress and re-raising IsTestConnectionEnabled lets bindings re-read the
            // enabled state after the worker finishes.
            IsTestConnectionProgress = false;
            OnPropertyChanged("IsTestConnectionEnabled");
        }

        private void TestConnectionBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            PrineRoWrapper _pAPIWrapper = new PrineRoWrapper();

            IsTestConnectionProgress = true;
            OnPropertyChanged("IsTestConnectionEnabled");

            // Errors is checked again because the fields may have been edited between the click
            // and the worker starting.
            if (Errors.Count == 0)
            {
                TestResult = "Testing ...";

                //Call Api to test
                ResultCode result =  _pAPIWrapper.TestLogin(_model.HostOrIP, UInt16.Parse(_model.Port), _model.UserName, _model.Password);

                // Any result other than success is shown as a failed connection.
                if (result == ResultCode.ResultCode_Success)
                {
                    TestResult = "Connected Successfully";
                }
                else
                {
                    TestResult = "Failed To Connect";
                }
            }
        }

        #endregion Event Processing

    }
}
