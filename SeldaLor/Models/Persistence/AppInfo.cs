using System;

namespace SeldaLor.Models.Persistence
{
    /// <summary>
    /// The app's record kept between runs: its key, where it caches, its token and counters.
    /// </summary>
    public sealed class AppInfo
    {
        public string AppKey { get; set; }

        public string DefaultLocalStorageFilePath { get; set; }

        public string Version { get; set; }

        public string InstallDate { get; set; }

        public int Counter { get; set; }

        public string Cid { get; set; }

        public string AppToken { get; set; }

        public DateTimeOffset LastAppTokenUpdateTime { get; set; }

        public bool SetupCompleted { get; set; }
    }
}
