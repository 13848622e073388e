/*
 * Finds where the Andes tools are installed and derives the folders used under that root. Query
 * reads the install directory recorded for ToolId.AndesRoot; only when that lookup succeeds and
 * the directory exists are the path properties set and HasInstall made true. Otherwise Query
 * returns false and sets HasInstall false, and the paths keep whatever an earlier call set, null
 * at first.
 */
using System.IO;
using Quaneno.Tools;

namespace Quaneno.USBClassLibrary
{
    internal class AndesInstallLocation
    {
        public string RootPath
        {
            get;
            private set;
        }

        public string CygwinPath
        {
            get;
            private set;
        }

        public string UtilsPath
        {
            get;
            private set;
        }

        public string ToolChainPath
        {
            get;
            private set;
        }

        public string IcePath
        {
            get;
            private set;
        }

        public bool HasInstall
        {
            get;
            private set;
        }

        public bool Query()
        {

            if (ToolInfoManager.TryGetInfo(ToolId.AndesRoot, out var _toolInfo))
            {
                RootPath = _toolInfo.InstallDir;
                if (Directory.Exists(RootPath))
                {
                    // CygwinPath and IcePath end in a backslash while UtilsPath and ToolChainPath
                    // do not, so plain string concatenation onto them gives different results.
                    CygwinPath = Path.Combine(RootPath, @"cygwin\bin\");
                    UtilsPath = Path.Combine(RootPath, @"utils");
                    ToolChainPath = Path.Combine(RootPath, @"toolchains\nds32le-elf-mculib-v3m\bin");
                    IcePath = Path.Combine(RootPath, @"ice\");

                    HasInstall = true;
                    return true;
                }
                else
                {
                    HasInstall = false;
                    return false;
                }
            }
            else
            {
                HasInstall = false;
                return false;
            }
        }
    }
}
