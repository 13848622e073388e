using System;
using System.IO;
using System.Linq;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// The export that the project writers share: read the project, copy its section files beside
    /// the output when asked, and write it there.
    /// </summary>
    internal static class ProjectExport
    {
        /// <summary>
        /// A directory as target keeps the project's file name. False when the project cannot be
        /// read or a file cannot be copied or written.
        /// </summary>
        internal static bool Export(IProjectWriter writer, string projectPath, string outProjectDirectoryOrOutProjectPath, bool copyFile)
        {
            try
            {
                var project = QToneProjectManager.Read(projectPath);
                var outPath = Directory.Exists(outProjectDirectoryOrOutProjectPath)
                    ? Path.Combine(outProjectDirectoryOrOutProjectPath, Path.GetFileName(projectPath))
                    : outProjectDirectoryOrOutProjectPath;
                var outDirectory = Path.GetDirectoryName(Path.GetFullPath(outPath));
                if (!Directory.Exists(outDirectory))
                {
                    Directory.CreateDirectory(outDirectory);
                }
                if (copyFile)
                {
                    foreach (var section in project.VoiceSection.Items.Concat(project.MidiSection.Items).OfType<AbstractFileSection>())
                    {
                        if (string.IsNullOrEmpty(section.Path.Value) || !File.Exists(section.Path.Value))
                        {
                            continue;
                        }
                        var target = Path.Combine(outDirectory, Path.GetFileName(section.Path.Value));
                        if (string.Compare(Path.GetFullPath(section.Path.Value), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            File.Copy(section.Path.Value, target, true);
                        }
                    }
                }
                writer.Write(outPath, project);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
