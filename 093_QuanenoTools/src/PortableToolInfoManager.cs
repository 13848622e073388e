/*
 * Finds tools kept beside this assembly, each in a folder named by its id's description. GetInfo
 * builds a ToolInfo with that folder as InstallDir and, when version.txt exists, fills in the
 * version, executable path and release type from its lines.
 */
using System;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using Quaneno.Util;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.Tools
{
    class PortableToolInfoManager
    {
        public static bool CheckToolInstalled(ToolId id)
        {
            var toolDir = GetToolDir(id);
            if(toolDir == null)
            {
                return false;
            }
            return Directory.Exists(toolDir);
        }

        public static IToolInfo GetInfo(ToolId id)
        {
            var toolDir = GetToolDir(id);
            if (toolDir == null)
            {
                return null;
            }
            if(Directory.Exists(toolDir) == false)
            {
                return null;
            }
            var info = new ToolInfo(id);
            info.InstallDir = toolDir;
            var path = Path.Combine(toolDir, "version.txt");
            // A folder without version.txt still counts as installed, with no fields read from a
            // version file.
            if (File.Exists(path) == false)
            {
                return info;
            }
            using (var reader = new StreamReader(path))
            {
                while (reader.EndOfStream == false)
                {
                    var text = reader.ReadLine();
                    ParseVersionFileLine(info, text);
                }
            }
            return info;
        }

        static string GetToolDir(ToolId id)
        {
            var toolName = EnumEx.GetDescription(id);
            var assembly = System.Reflection.Assembly.GetAssembly(typeof(PortableToolInfoManager));
            // With no CodeBase there is no folder to look in, so the tool counts as not installed.
            if(string.IsNullOrEmpty(assembly.CodeBase))
            {
                return null;
            }
            // CodeBase is a file URI; LocalPath turns it into a path whose directory holds the
            // tool folders.
            return Path.Combine(Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath), toolName);
        }

        static void ParseVersionFileLine(ToolInfo info, string text)
        {
            Match m;
            // Patterns are tried in this order and the first match wins; lines starting with # are
            // skipped.
            if((m = Regex.Match(text, @"^\s*#")).Success)
            {
                return;
            }
            else if ((m = Regex.Match(text, @"BuildDate\s*=\s*(\d+)\.(\d+)")).Success)
            {
                info.Version.Build = m.Groups[1].Value;
                info.Version.Revision = m.Groups[2].Value;
                return;
            }
            else if ((m = Regex.Match(text, @"ExecutableName\s*=\s*(.+)")).Success)
            {
                // Relies on InstallDir being set before parsing, since the executable is stored as
                // a path under it.
                info.ExecutableName = Path.Combine(info.InstallDir, m.Groups[1].Value);
                return;
            }
            else if ((m = Regex.Match(text, @"ReleaseType\s*=\s*(.+)")).Success)
            {
                // Only Beta changes the release type; any other value leaves it as ToolInfo set
                // it.
                if(m.Groups[1].Value.Equals("Beta", StringComparison.OrdinalIgnoreCase))
                {
                    info.Version.ReleaseType = ProductReleaseType.Beta;
                    return;
                }
            }
            else if ((m = Regex.Match(text, @"Version\s*=\s*(\d+)\.(\d+)")).Success)
            {
                // Only major and minor are read: Version = 1.33.0 sets Major to 1 and Minor to 33.
                info.Version.Major = m.Groups[1].Value;
                info.Version.Minor = m.Groups[2].Value;
                return;
            }
        }
    }
}
