/*
 * Edits a clip retrieval time with two Windows Forms date pickers. The user changes the local
 * picker, and each change is copied, converted to UTC, into the GMT picker. The GMT picker's value
 * is what goes into the action XML.
 */
using System;
using System.Windows.Controls;
using System.Xml.Linq;
using PelcoPlugin.Actions;
using PelcoPlugin.Helpers;

namespace PelcoPlugin.UI
{
    /// <summary>
    /// Interaction logic for DisplayVideoClipConfig.xaml
    /// </summary>
    public partial class DisplayVideoClipConfig : UserControl
    {
        public XDocument ToXml
        {
            get
            {
                DisplayVideoClipAction action = new DisplayVideoClipAction(this._dateTimePickerGMT.Value);
                return action.ToXml();
            }
        }

        public DisplayVideoClipConfig(DisplayVideoClipAction actionSpec)
        {
            InitializeComponent();
            if (actionSpec != null)
            {
                // An existing action's retrieval time is converted to local time for display.
                this._dateTimePickerLocal.Value = actionSpec.RetrievalTime.ToLocalTime();
            }

            // The handler is attached after the initial value is set, so the constructor's own
            // assignment does not fire it.
            this._dateTimePickerLocal.ValueChanged += this._dateTimePickerLocal_ValueChanged;

            // This one-time copy syncs the GMT picker for both the existing-action case and the
            // default case.
            this._dateTimePickerGMT.Value = this._dateTimePickerLocal.Value.ToUniversalTime();
        }

        void _dateTimePickerLocal_ValueChanged(object sender, EventArgs e)
        {
            this._dateTimePickerGMT.Value = this._dateTimePickerLocal.Value.ToUniversalTime();
        }

    }
}
