using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Quaneno.QFan.Wpf.Properties;

namespace Quaneno.QFan.Wpf.Service
{
    /// <summary>
    /// The projects opened or saved last, newest first, kept in the settings.
    /// </summary>
    public class RecentFileService
    {
        private const int MaxCount = 10;

        public event Action<IEnumerable<string>> RecentFileChange;

        public IEnumerable<string> Files => (Settings.Default.RecentFiles ?? new StringCollection()).Cast<string>().ToList();

        /// <summary>
        /// Puts the file first; an older entry of the same file is dropped, and so is the oldest
        /// beyond ten.
        /// </summary>
        public void InsertRecentFile(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return;
            var files = Settings.Default.RecentFiles ?? (Settings.Default.RecentFiles = new StringCollection());
            foreach (var old in files.Cast<string>().Where(f => string.Equals(f, path, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                files.Remove(old);
            }
            files.Insert(0, path);
            while (files.Count > MaxCount)
            {
                files.RemoveAt(files.Count - 1);
            }
            RecentFileChange?.Invoke(Files);
        }
    }
}
