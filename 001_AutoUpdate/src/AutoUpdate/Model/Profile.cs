/*
 * Keeps the updater's per-application settings as an ini file. The constructor loads the file once
 * into memory, and Read and Write work only on that copy. Write marks the profile as changed, and
 * Dispose writes the whole file back only when a change was made. Dispose must run for any Write
 * to be saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AutoUpdate.Enum;

namespace AutoUpdate.Model
{
    /// <summary>
    /// The updater's settings per application (SetDate, CheckFrequency, SkipVersion, LastUpdate):
    /// an ini file in the user's application data, one [section] per application name. Changes are
    /// written when the profile is disposed.
    /// </summary>
    public class Profile : IDisposable
    {
        /// <summary>
        /// Section name to its key/value pairs. Section names and keys both ignore case, so "[App]"
        /// and "[app]" are the same section.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Write sets this and Dispose checks it, so a profile that was only read never touches the
        /// file.
        /// </summary>
        private bool isChanged;

        public string FilePath { get; }

        public Profile()
        {
            FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Quaneno", "AutoUpdate", "AutoUpdate.ini");
            if (!File.Exists(FilePath)) return;

            Dictionary<string, string> current = null;
            // Lines before the first header are dropped because current is still null. A line such
            // as "=x", whose '=' is at index 0, is also dropped. A key that appears twice keeps
            // its last value.
            foreach (var raw in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // GetSection reuses an existing entry, so a header that repeats merges into
                    // the earlier section instead of replacing it.
                    current = GetSection(line.Substring(1, line.Length - 2));
                }
                else if (current != null && line.IndexOf('=') > 0)
                {
                    var index = line.IndexOf('=');
                    // Only the first '=' splits the line, so "Key = a=b" stores key "Key" with
                    // value "a=b".
                    current[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }
        }

        /// <summary>
        /// The value, or an empty string when the key is not there.
        /// </summary>
        public string Read(string section, string key)
        {
            // A null section is looked up as the empty name, the same name Write uses for null. A
            // missing section and a missing key both give "".
            return sections.TryGetValue(section ?? string.Empty, out var values) && values.TryGetValue(key, out var value)
                ? value
                : string.Empty;
        }

        public void Write(string section, string key, string value)
        {
            // A null value is stored as "", so Read never returns null for a key that was written.
            GetSection(section ?? string.Empty)[key] = value ?? string.Empty;
            isChanged = true;
        }

        /// <summary>
        /// The check frequency in days as saved under CheckFrequency.
        /// </summary>
        public static string ConvertUpdateTimeToString(UpdateType type)
        {
            // Members not listed here map to "0".
            switch (type)
            {
                case UpdateType.Weekly: return "7";
                case UpdateType.Monthly: return "30";
                case UpdateType.Never: return "36500";
                default: return "0";
            }
        }

        private Dictionary<string, string> GetSection(string name)
        {
            if (!sections.TryGetValue(name, out var values))
            {
                values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                sections[name] = values;
            }
            return values;
        }

        public void Dispose()
        {
            // The flag is cleared before writing, so a second Dispose with no new Write does
            // nothing.
            if (!isChanged) return;
            isChanged = false;

            var builder = new StringBuilder();
            // The file is rebuilt from the parsed pairs only. Comments and lines the loader
            // dropped are not written back.
            foreach (var section in sections)
            {
                builder.AppendLine("[" + section.Key + "]");
                foreach (var value in section.Value)
                {
                    builder.AppendLine(value.Key + "=" + value.Value);
                }
            }
            // Creates the folder on the first save when it does not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, builder.ToString(), Encoding.UTF8);
        }
    }
}
