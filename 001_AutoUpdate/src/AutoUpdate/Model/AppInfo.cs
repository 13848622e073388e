using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace AutoUpdate.Model
{
    /// <summary>
    /// Name and version of an application: the caller's full name given with -t, or the name of an
    /// installer file on the update server (ExeName).
    /// </summary>
    public class AppInfo
    {
        public string Name { get; set; } = string.Empty;
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public bool Beta { get; set; }
        public DateTime BuildDate { get; set; } = DateTime.MinValue;
        public int Revision { get; set; }

        /// <summary>
        /// File name on the update server.
        /// </summary>
        public string ExeName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Reads an AppInfo from strings such as "Q-Light 1.76 [Build 230823.00]",
    /// "NY8 Code Converter 3.20 Beta [Build: 250904.00]", "Voice Encoder 1.54.240328" or a server
    /// file name of that form with an extension.
    /// </summary>
    public static class AppInfoParser
    {
        private static readonly Regex APP_REGEX = new Regex(
            @"^\s*(?<name>.+?)\s+v?(?<major>\d+)\.(?<minor>\d+)(?:\.(?<build>\d{6})(?:\.(?<rev>\d+))?)?" +
            @"(?:\s*(?<beta>beta))?\s*(?:\[\s*build\s*:?\s*(?<build2>\d{6})(?:\.(?<rev2>\d+))?\s*\])?\s*(?:\.[A-Za-z]\w*)?\s*$",
            RegexOptions.IgnoreCase);

        private static readonly Regex VERSION_REGEX = new Regex(@"^\s*(?<major>\d+)\.(?<minor>\d+)");

        public static bool TryParseFromString(string text, out AppInfo appInfo)
        {
            appInfo = null;
            if (string.IsNullOrEmpty(text)) return false;

            var match = APP_REGEX.Match(text);
            if (!match.Success) return false;

            var build = match.Groups["build2"].Success ? match.Groups["build2"].Value : match.Groups["build"].Value;
            var revision = match.Groups["rev2"].Success ? match.Groups["rev2"].Value : match.Groups["rev"].Value;

            appInfo = new AppInfo
            {
                Name = match.Groups["name"].Value.Trim(),
                MajorVersion = int.Parse(match.Groups["major"].Value),
                MinorVersion = int.Parse(match.Groups["minor"].Value),
                Beta = match.Groups["beta"].Success,
                Revision = string.IsNullOrEmpty(revision) ? 0 : int.Parse(revision)
            };
            // The build number is the build date, yyMMdd.
            if (DateTime.TryParseExact(build, "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var buildDate))
            {
                appInfo.BuildDate = buildDate;
            }
            return true;
        }

        /// <summary>
        /// Reads "major.minor" (as written for SkipVersion); null when the text is no version.
        /// </summary>
        public static Tuple<int, int> ParseVersionFromString(string text)
        {
            var match = VERSION_REGEX.Match(text ?? string.Empty);
            if (!match.Success) return null;
            return Tuple.Create(int.Parse(match.Groups["major"].Value), int.Parse(match.Groups["minor"].Value));
        }
    }

    /// <summary>
    /// Orders versions: major, minor, then a beta before the release of the same version, and betas
    /// of one version by build date and revision.
    /// </summary>
    public class AppInfoComparer : IComparer<AppInfo>
    {
        public int Compare(AppInfo x, AppInfo y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            var result = x.MajorVersion.CompareTo(y.MajorVersion);
            if (result != 0) return result;
            result = x.MinorVersion.CompareTo(y.MinorVersion);
            if (result != 0) return result;
            if (x.Beta != y.Beta) return x.Beta ? -1 : 1;
            if (!x.Beta) return 0;
            result = x.BuildDate.CompareTo(y.BuildDate);
            if (result != 0) return result;
            return x.Revision.CompareTo(y.Revision);
        }
    }

    /// <summary>
    /// The reverse order of another comparer (newest first).
    /// </summary>
    public class AppInfoInvertComparer : IComparer<AppInfo>
    {
        private readonly IComparer<AppInfo> comparer;

        public AppInfoInvertComparer(IComparer<AppInfo> comparer)
        {
            this.comparer = comparer;
        }

        public int Compare(AppInfo x, AppInfo y)
        {
            return comparer.Compare(y, x);
        }
    }
}
