/*
 * STAND-IN for the licence-file engine, which is not here. It never reads a key: the plug-in stays
 * in its trial, whose days are counted from the day the licence file was written (30 days at most;
 * a missing file starts a new trial). No file, setting or date activates it or lengthens it.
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
