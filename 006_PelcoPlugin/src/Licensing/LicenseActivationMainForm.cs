/*
 * Shows the plugin's licence state and starts the matching activation dialog. A caller creates the
 * form, calls Initialize with the licence file path and password, and then shows it. Initialize
 * loads the licence file, reads the trial state, days left and seat count, and shows either the
 * trial set of labels and buttons or the activated set. Each action button opens a manual or
 * online activation dialog, chosen by the radio buttons, with a trigger code for activating,
 * extending a trial or adding licences. When that dialog returns OK, this form closes with OK so
 * the caller can tell that the licence changed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelcoPlugin.Properties;

namespace PelcoPlugin.Licensing
{
    public class LicenseActivationMainForm : Form
    {
        #region Private Memebers

        private IContainer components;
        private Label labelTrialMode;
        private Label labelActivatedMode;
        private Label labelEvaluationDays;
        private Label labelTrialPeriod;
        private Label labelDaysLeft;
        private GroupBox groupOnlineManual;
        private RadioButton radioButtonOnline;
        private RadioButton radioButtonManual;
        private Button btnActivateTrialVersion;
        private Button btnExtendTrialPeriod;
        private Button btnUpgradeNumberOfAvailableLicenses;
        private Label labelTotalNumberOfLicensesText;
        private Label labelTotalNumberOfLicensesValue;

        #endregion

        #region Constructor

        public LicenseActivationMainForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Mirrors the licence file's IsDemo value as read by Initialize.
        /// </summary>
        public bool IsInTrialMode { get; private set; }

        /// <summary>
        /// Days left while in trial mode, or -1 when the licence is activated.
        /// </summary>
        public int TrialPeriod { get; private set; }

        public int TotalLicenses { get; private set; }

        /// <summary>
        /// Null until Initialize runs; every click handler passes it to the activation dialogs, so
        /// Initialize must come before the form is shown.
        /// </summary>
        public VideoLicenseFile PelcoLicenseFile { get; private set; }

        #endregion

        #region Methods

        public void Initialize(string licenseFilePath, string licenseFilePwd)
        {
            PelcoLicenseFile = new VideoLicenseFile();
            PelcoLicenseFile.Initialize(licenseFilePath, licenseFilePwd);

            IsInTrialMode = PelcoLicenseFile.IsDemo;
            // Example: a demo licence with 12 days left gives 12 here and the label text "12". An
            // activated licence gives -1, which is never displayed because the trial labels are
            // hidden in that branch.
            TrialPeriod = IsInTrialMode ? PelcoLicenseFile.DaysLeft : -1;
            TotalLicenses = PelcoLicenseFile.FloatingUsersAllowed;

            // The two branches toggle complementary sets of controls that share screen positions,
            // so only one mode's text and buttons appear.
            if (IsInTrialMode)
            {
                labelActivatedMode.Visible = false;

                labelTotalNumberOfLicensesText.Visible = false;
                labelTotalNumberOfLicensesValue.Visible = false;

                labelTrialMode.Visible = true;
                labelTrialPeriod.Visible = true;
                labelDaysLeft.Visible = true;
                labelEvaluationDays.Visible = true;

                labelTrialPeriod.Text = TrialPeriod.ToString();

                btnUpgradeNumberOfAvailableLicenses.Visible = false;

                btnActivateTrialVersion.Visible = true;
                btnExtendTrialPeriod.Visible = true;
            }
            else
            {
                labelDaysLeft.Visible = false;

                labelTotalNumberOfLicensesText.Visible = true;

                labelActivatedMode.Visible = true;

                labelTrialMode.Visible = false;
                labelEvaluationDays.Visible = false;

                labelActivatedMode.Visible = true;

                btnUpgradeNumberOfAvailableLicenses.Visible = true;

                btnActivateTrialVersion.Visible = false;
                btnExtendTrialPeriod.Visible = false;

                labelTrialPeriod.Visible = false;

                // The seat count replaces the placeholder text; in trial mode the count is read
                // but not shown.
                labelTotalNumberOfLicensesValue.Text = TotalLicenses.ToString();
            }
        }

        private void btnUpgradeNumberOfAvailableLicenses_Click(object sender, EventArgs e)
        {
            // If neither radio button is checked, neither branch runs and the click does nothing.
            if (radioButtonManual.Checked)
            {
                ManualActivation ManualActivation = new ManualActivation(
                    PelcoLicenseFile, VideoTriggerCodes.IncreaseNumberOfLicenses);

                ManualActivation.ShowDialog();

                // Any result other than OK, such as closing the dialog, leaves this form open so
                // the user can try again.
                if (ManualActivation.DialogResult == DialogResult.OK)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else if(radioButtonOnline.Checked)
            {
                // The online route uses the same IncreaseNumberOfLicenses trigger code as the
                // manual route, so both ask for the same change.
                OnlineActivation OnlineActivation = new OnlineActivation(
                    PelcoLicenseFile, VideoTriggerCodes.IncreaseNumberOfLicenses, 6016);

                OnlineActivation.ShowDialog();
                
                if (OnlineActivation.DialogResult == DialogResult.OK)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        private void btnExtendTrialPeriod_Click(object sender, EventArgs e)
        {
            if (radioButtonManual.Checked)
            {
                ManualActivation ManualActivation = new ManualActivation(
                    PelcoLicenseFile, VideoTriggerCodes.ExtendTrialPeriod);

                ManualActivation.ShowDialog();

                if (ManualActivation.DialogResult == DialogResult.OK)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else if (radioButtonOnline.Checked)
            {
                // Extending a trial has no online route: choosing Online only shows a warning from
                // the resources and leaves the form open.
                MessageBox.Show(Resources.OnlineUpgradeIsNotAvailableForExtendingTrialPeriod,
                    Resources.OnlineUpgradeIsNotAvailableForExtendingTrialPeriodTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnActivateTrialVersion_Click(object sender, EventArgs e)
        {
            if (radioButtonManual.Checked)
            {
                // Moving from the demo to a full licence uses the ActivateFromDemo trigger code on
                // both the manual and the online route.
                ManualActivation ManualActivation = new ManualActivation(
                    PelcoLicenseFile, VideoTriggerCodes.ActivateFromDemo);
                ManualActivation.ShowDialog();

                if (ManualActivation.DialogResult == DialogResult.OK)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else if (radioButtonOnline.Checked)
            {
                OnlineActivation OnlineActivation = new OnlineActivation(
                    PelcoLicenseFile, VideoTriggerCodes.ActivateFromDemo, 6016);
                OnlineActivation.ShowDialog();

                if (OnlineActivation.DialogResult == DialogResult.OK)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Disposes the component container, when there is one, before the base form releases its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Builds the fixed layout. Placeholder texts such as the day count and the licence count
        /// are overwritten by Initialize, and neither radio button starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelTrialMode = new System.Windows.Forms.Label();
            this.labelActivatedMode = new System.Windows.Forms.Label();
            this.labelEvaluationDays = new System.Windows.Forms.Label();
            this.labelTrialPeriod = new System.Windows.Forms.Label();
            this.labelDaysLeft = new System.Windows.Forms.Label();
            this.groupOnlineManual = new System.Windows.Forms.GroupBox();
            this.radioButtonManual = new System.Windows.Forms.RadioButton();
            this.radioButtonOnline = new System.Windows.Forms.RadioButton();
            this.btnActivateTrialVersion = new System.Windows.Forms.Button();
            this.btnExtendTrialPeriod = new System.Windows.Forms.Button();
            this.btnUpgradeNumberOfAvailableLicenses = new System.Windows.Forms.Button();
            this.labelTotalNumberOfLicensesText = new System.Windows.Forms.Label();
            this.labelTotalNumberOfLicensesValue = new System.Windows.Forms.Label();
            this.groupOnlineManual.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTrialMode
            // 
            this.labelTrialMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTrialMode.Location = new System.Drawing.Point(3, 9);
            this.labelTrialMode.Name = "labelTrialMode";
            this.labelTrialMode.Size = new System.Drawing.Size(475, 23);
            this.labelTrialMode.TabIndex = 0;
            this.labelTrialMode.Text = "The plugin is running in trial mode.";
            // 
            // labelActivatedMode
            // 
            this.labelActivatedMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelActivatedMode.Location = new System.Drawing.Point(3, 9);
            this.labelActivatedMode.Name = "labelActivatedMode";
            this.labelActivatedMode.Size = new System.Drawing.Size(347, 23);
            this.labelActivatedMode.TabIndex = 1;
            this.labelActivatedMode.Text = "The plugin is running in activated mode.";
            // 
            // labelEvaluationDays
            // 
            this.labelEvaluationDays.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEvaluationDays.Location = new System.Drawing.Point(3, 47);
            this.labelEvaluationDays.Name = "labelEvaluationDays";
            this.labelEvaluationDays.Size = new System.Drawing.Size(140, 23);
            this.labelEvaluationDays.TabIndex = 2;
            this.labelEvaluationDays.Text = "Evaluation days left:";
            // 
            // labelTrialPeriod
            // 
            this.labelTrialPeriod.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTrialPeriod.Location = new System.Drawing.Point(132, 47);
            this.labelTrialPeriod.Name = "labelTrialPeriod";
            this.labelTrialPeriod.Size = new System.Drawing.Size(25, 23);
            this.labelTrialPeriod.TabIndex = 3;
            this.labelTrialPeriod.Text = "30";
            // 
            // labelDaysLeft
            // 
            this.labelDaysLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDaysLeft.Location = new System.Drawing.Point(157, 47);
            this.labelDaysLeft.Name = "labelDaysLeft";
            this.labelDaysLeft.Size = new System.Drawing.Size(51, 23);
            this.labelDaysLeft.TabIndex = 4;
            this.labelDaysLeft.Text = "day(s).";
            // 
            // groupOnlineManual
            // 
            this.groupOnlineManual.Controls.Add(this.radioButtonManual);
            this.groupOnlineManual.Controls.Add(this.radioButtonOnline);
            this.groupOnlineManual.Location = new System.Drawing.Point(6, 68);
            this.groupOnlineManual.Name = "groupOnlineManual";
            this.groupOnlineManual.Size = new System.Drawing.Size(210, 63);
            this.groupOnlineManual.TabIndex = 5;
            this.groupOnlineManual.TabStop = false;
            // 
            // radioButtonManual
            // 
            this.radioButtonManual.Location = new System.Drawing.Point(7, 31);
            this.radioButtonManual.Name = "radioButtonManual";
            this.radioButtonManual.Size = new System.Drawing.Size(104, 24);
            this.radioButtonManual.TabIndex = 1;
            this.radioButtonManual.TabStop = true;
            this.radioButtonManual.Text = "Manual";
            this.radioButtonManual.UseVisualStyleBackColor = true;
            // 
            // radioButtonOnline
            // 
            this.radioButtonOnline.Location = new System.Drawing.Point(7, 10);
            this.radioButtonOnline.Name = "radioButtonOnline";
            this.radioButtonOnline.Size = new System.Drawing.Size(104, 24);
            this.radioButtonOnline.TabIndex = 0;
            this.radioButtonOnline.TabStop = true;
            this.radioButtonOnline.Text = "Online";
            this.radioButtonOnline.UseVisualStyleBackColor = true;
            // 
            // btnActivateTrialVersion
            // 
            this.btnActivateTrialVersion.Location = new System.Drawing.Point(6, 136);
            this.btnActivateTrialVersion.Name = "btnActivateTrialVersion";
            this.btnActivateTrialVersion.Size = new System.Drawing.Size(105, 38);
            this.btnActivateTrialVersion.TabIndex = 6;
            this.btnActivateTrialVersion.Text = "Activate Trial Version";
            this.btnActivateTrialVersion.UseVisualStyleBackColor = true;
            this.btnActivateTrialVersion.Click += new System.EventHandler(this.btnActivateTrialVersion_Click);
            // 
            // btnExtendTrialPeriod
            // 
            this.btnExtendTrialPeriod.Location = new System.Drawing.Point(117, 136);
            this.btnExtendTrialPeriod.Name = "btnExtendTrialPeriod";
            this.btnExtendTrialPeriod.Size = new System.Drawing.Size(105, 38);
            this.btnExtendTrialPeriod.TabIndex = 7;
            this.btnExtendTrialPeriod.Text = "Extend Trial Period";
            this.btnExtendTrialPeriod.UseVisualStyleBackColor = true;
            this.btnExtendTrialPeriod.Click += new System.EventHandler(this.btnExtendTrialPeriod_Click);
            // 
            // btnUpgradeNumberOfAvailableLicenses
            // 
            this.btnUpgradeNumberOfAvailableLicenses.Location = new System.Drawing.Point(76, 136);
            this.btnUpgradeNumberOfAvailableLicenses.Name = "btnUpgradeNumberOfAvailableLicenses";
            this.btnUpgradeNumberOfAvailableLicenses.Size = new System.Drawing.Size(105, 38);
            this.btnUpgradeNumberOfAvailableLicenses.TabIndex = 8;
            this.btnUpgradeNumberOfAvailableLicenses.Text = "Upgrade Number of Licenses";
            this.btnUpgradeNumberOfAvailableLicenses.UseVisualStyleBackColor = true;
            this.btnUpgradeNumberOfAvailableLicenses.Click += new System.EventHandler(this.btnUpgradeNumberOfAvailableLicenses_Click);
            // 
            // labelTotalNumberOfLicensesText
            // 
            this.labelTotalNumberOfLicensesText.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTotalNumberOfLicensesText.Location = new System.Drawing.Point(3, 28);
            this.labelTotalNumberOfLicensesText.Name = "labelTotalNumberOfLicensesText";
            this.labelTotalNumberOfLicensesText.Size = new System.Drawing.Size(178, 23);
            this.labelTotalNumberOfLicensesText.TabIndex = 9;
            this.labelTotalNumberOfLicensesText.Text = "Total number of licenses:";
            // 
            // labelTotalNumberOfLicensesValue
            // 
            this.labelTotalNumberOfLicensesValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTotalNumberOfLicensesValue.Location = new System.Drawing.Point(164, 28);
            this.labelTotalNumberOfLicensesValue.Name = "labelTotalNumberOfLicensesValue";
            this.labelTotalNumberOfLicensesValue.Size = new System.Drawing.Size(44, 23);
            this.labelTotalNumberOfLicensesValue.TabIndex = 10;
            this.labelTotalNumberOfLicensesValue.Text = "1";
            // 
            // LicenseActivationMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(261, 190);
            this.Controls.Add(this.labelTotalNumberOfLicensesValue);
            this.Controls.Add(this.labelTotalNumberOfLicensesText);
            this.Controls.Add(this.labelTrialPeriod);
            this.Controls.Add(this.btnUpgradeNumberOfAvailableLicenses);
            this.Controls.Add(this.labelEvaluationDays);
            this.Controls.Add(this.labelDaysLeft);
            this.Controls.Add(this.btnExtendTrialPeriod);
            this.Controls.Add(this.btnActivateTrialVersion);
            this.Controls.Add(this.groupOnlineManual);
            this.Controls.Add(this.labelActivatedMode);
            this.Controls.Add(this.labelTrialMode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "LicenseActivationMainForm";
            this.Text = "Pelco Plugin License Upgrade";
            this.groupOnlineManual.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
