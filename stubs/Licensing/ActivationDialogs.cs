/*
 * STAND-IN for the licence activation dialogs. The licence engine and the licence server are not
 * here, so both dialogs only say that activation is refused and close with Cancel; they never
 * change the licence file.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PelcoPlugin.Licensing
{
    public class ManualActivation : Form
    {
        public ManualActivation(VideoLicenseFile licenseFile, VideoTriggerCodes triggerCode)
        {
            TriggerCode = triggerCode;
            Text = "Activation";
            ClientSize = new Size(360, 110);
            StartPosition = FormStartPosition.CenterParent;
            Label message = new Label { Text = "Activation refused: no licence engine or server is available.", Location = new Point(12, 12), Size = new Size(336, 40) };
            Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(273, 72) };
            Controls.Add(message);
            Controls.Add(close);
            CancelButton = close;
        }

        public VideoTriggerCodes TriggerCode { get; private set; }
    }

    public class OnlineActivation : ManualActivation
    {
        public OnlineActivation(VideoLicenseFile licenseFile, VideoTriggerCodes triggerCode, int licenseServerPort)
            : base(licenseFile, triggerCode)
        {
        }
    }
}
