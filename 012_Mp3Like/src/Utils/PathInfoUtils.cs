using System;
using System.IO;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Tools;

namespace Mp3Like.Utils
{
    /// <summary>
    /// Where the tool finds the tools it drives and keeps each chip family's project template.
    /// </summary>
    public static class PathInfoUtils
    {
        private const string ProjectFolderName = "Project";

        /// <summary>
        /// Folder of an installed tool; a tool that is not installed is looked for in the
        /// application folder, which holds the library with the tool chains.
        /// </summary>
        public static string GetToolPath(ToolId toolId)
        {
            if (ToolInfoManager.TryGetInfo(toolId, out IToolInfo toolInfo) && !string.IsNullOrEmpty(toolInfo.InstallDir))
            {
                return toolInfo.InstallDir;
            }

            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// The stored (encrypted) project template of a chip family, e.g. Project\Ny4A.config.
        /// </summary>
        public static string GetConfigPath(NyChipFamily chip)
        {
            return Path.Combine(GetProjectRoot(), chip + ".config");
        }

        /// <summary>
        /// The folder that keeps the files an imported project of the chip family refers to; it is
        /// created when missing.
        /// </summary>
        public static string GetProjectDirectory(NyChipFamily chip)
        {
            var directory = Path.Combine(GetProjectRoot(), chip.ToString());
            Directory.CreateDirectory(directory);
            return directory;
        }

        private static string GetProjectRoot()
        {
            var directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ProjectFolderName);
            Directory.CreateDirectory(directory);
            return directory;
        }
    }
}
