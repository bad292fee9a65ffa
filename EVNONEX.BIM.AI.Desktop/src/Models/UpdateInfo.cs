using System;

namespace EVNONEX.BIM.AI.Desktop.Models
{
    /// <summary>
    /// Result of an update check; LastStandardsSync is null until the standards have been synced.
    /// </summary>
    public class UpdateInfo
    {
        public bool UpdateAvailable { get; set; }
        public string CurrentVersion { get; set; } = "";
        public string LatestVersion { get; set; } = "";
        public string ReleaseNotes { get; set; } = "";
        public bool StandardsUpdateAvailable { get; set; }
        public DateTime? LastStandardsSync { get; set; }
    }
}
