/*
 * Resolves the root directory of the NDS32 build tools and derives the Cygwin, toolchain and ICE
 * directories beneath it. Callers construct it, call Query once, and only then read the path
 * properties, which stay null until Query succeeds. CygwinProcess copies those paths on each
 * Start.
 */
using System;
using System.IO;
using System.Reflection;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    class AndesInstallLocation
    {
        public AndesInstallLocation() { }

        public AndesInstallLocation(string rootPath) { RootPath = rootPath; }

        public string CygwinPath
        {
            get; private set;
        }

        public bool HasInstall
        {
            get; private set;
        }

        public string IcePath
        {
            get; private set;
        }

        public string RootPath
        {
            get; private set;
        }

        public string ToolChainPath
        {
            get; private set;
        }

        /// <summary>
        /// Returns false, leaving HasInstall false, when no root can be found or the root directory
        /// does not exist. A RootPath that is already non-empty is never replaced by a lookup.
        /// </summary>
        public bool Query()
        {
            // An empty root is looked up first from the registered Quaneno toolchain and then
            // from "tool\DALSAFEN_NX1" next to this assembly.
            if (string.IsNullOrEmpty(this.RootPath))
            {
                string path;
                if (TryGetQuanenoToolChain(out path) || TryLocalDirectory(out path))
                {
                    this.RootPath = path;
                }
                else { return false; }
            }
            if (!System.IO.Directory.Exists(this.RootPath)) { return false; }

            this.HasInstall = true;

            // Each path appends a fixed relative part to the root; for example, root C:\A gives
            // C:\A\toolchains\nds32le-elf-mculib-v3m\bin for ToolChainPath.
            this.CygwinPath = Path.Combine(RootPath, "cygwin\\bin\\");
            this.ToolChainPath = Path.Combine(RootPath, "toolchains\\nds32le-elf-mculib-v3m\\bin");
            this.IcePath = Path.Combine(RootPath, "ice\\");

            return true;
        }

        /// <summary>
        /// Tries each listed registry name in order and stops at the first that yields a non-empty
        /// directory. UninstalQuery returns an empty string when a name has no usable entry.
        /// </summary>
        static bool TryGetAndesToolChain(out string root)
        {
            string[] andes_tool_names = new[] { "AndeSight210MCU", "AndeSight210RDS", "ASv201MCU" };

            foreach (var name in andes_tool_names)
            {
                root = UninstalQuery.Query(name);

                if (!string.IsNullOrEmpty(root))
                {
                    return true;
                }
            }

            root = null;
            return false;
        }

        static bool TryGetQuanenoToolChain(out string root)
        {
            if (ToolInfoManager.TryGetInfo(ToolId.QuanenoToolChain, out var toolInfo))
            {
                root = toolInfo.InstallDir;
                return true;
            }

            root = null;
            return false;
        }

        static bool TryLocalDirectory(out string root)
        {
            // CodeBase is a URI, so it is converted through Uri.LocalPath before its directory is
            // taken.
            string path = Path.Combine(
                Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath),
                "tool",
                "DALSAFEN_NX1");

            if (System.IO.Directory.Exists(path))
            {
                root = path;
                return true;
            }

            root = null;
            return false;
        }
    }
}
