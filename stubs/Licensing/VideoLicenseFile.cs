/*
 * STAND-IN for the licence-file engine, which is not here. It never reads a key, so the plug-in
 * stays in its trial: 30 days counted from the licence file's last write (a file dated later than
 * today still gives no more than 30), and a missing file starts the trial today.
 */
using System;
using System.IO;

namespace PelcoPlugin.Licensing
{
    public class VideoLicenseFile
    {
        private const int TrialDays = 30;

        public bool IsDemo { get; private set; }

        public int DaysLeft { get; private set; }

        public int FloatingUsersAllowed { get; private set; }

        public void Initialize(string licenseFilePath, string licenseFilePassword)
        {
            IsDemo = true;
            FloatingUsersAllowed = 0;
            DateTime started = File.Exists(licenseFilePath) ? File.GetLastWriteTime(licenseFilePath).Date : DateTime.Today;
            // A file dated in the future gives no more than the trial's days.
            DaysLeft = Math.Min(TrialDays, Math.Max(0, TrialDays - (int)(DateTime.Today - started).TotalDays));
        }
    }
}
