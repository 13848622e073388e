/*
 * Holds the VALRATRA compiler's build settings and owns its build directory. Either constructor
 * picks a directory through setBuildingPath: the default one starts in the temp folder, the
 * copying one uses a "build" subfolder of the given config's directory, or the temp folder if none
 * is set. Setting the temp folder itself yields a fresh random subfolder, and replacing a
 * directory that lies under the temp folder deletes it.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.Plugins;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal class QCodeBuildConfig :ICompileConfig
    {
        /// <summary>
        /// ResourceSession and ResourcePoolPath stay null and ApplicationName stays empty.
        /// </summary>
        public QCodeBuildConfig()
        {
            // The temp folder itself triggers a random subfolder, so each default config gets its
            // own directory.
            setBuildingPath(Path.GetTempPath());
            UseBuiltinKernel = true;
            KeepIntermediateFiles = false;
            ShowAssemblerError = false;
            this.checklist = true;
            this.showNyasm = true;
            this.ReleaseBuild = false;
            Lang = "en-US";
        }
        /// <summary>
        /// Copies the given config's settings; ClientName, GenerateBinFile, QCodeVersion,
        /// ProgramRomOver16k and NY7UserRamStartAddresses are not copied and keep their defaults.
        /// </summary>
        public QCodeBuildConfig(ICompileConfig config)
        {
            if (string.IsNullOrEmpty(config.BuildingDirectory))
            {
                setBuildingPath(Path.GetTempPath());
            }
            else
            {
                // E.g. a directory "proj" becomes "proj\build", created if it does not exist.
                setBuildingPath(Path.Combine(config.BuildingDirectory,"build"));
            }
            UseBuiltinKernel = config.UseBuiltinKernel;
            KeepIntermediateFiles = config.KeepIntermediateFiles;
            ShowAssemblerError = config.ShowAssemblerError;
            this.checklist = config.GenerateChecklist;
            this.showNyasm = config.ShowNYASMDialog;
            this.ResourceSession = config.ResourceSession;
            this.ApplicationName = config.ApplicationName;
            this.ServiceInstance = config.ServiceInstance;
            this.MandatoryOptionCheck = config.MandatoryOptionCheck;
            this.ReleaseBuild = config.ReleaseBuild;
            this.Lang = config.Lang;
            this.ResourcePoolPath = config.ResourcePoolPath;
        }

        private string appName = string.Empty;
        public string ApplicationName
        {
            get
            {
                return appName;
            }
            set
            {
                appName = value;
            }
        }

        private string buildingPath = string.Empty;
        public string BuildingDirectory
        {
            get
            {
                return buildingPath;
            }
            set
            {
                setBuildingPath(value);
            }
        }

        /// <summary>
        /// Runs on every BuildingDirectory assignment, so the old directory is cleaned up before
        /// the new one is chosen.
        /// </summary>
        private void setBuildingPath(string path)
        {
            if (!string.IsNullOrEmpty(buildingPath))
            {
                // Only a previous directory under the temp folder is deleted, including one the
                // caller chose there; others are left on disk.
                if (buildingPath.StartsWith(Path.GetTempPath(),StringComparison.OrdinalIgnoreCase))
                {
                    IOUtils.SafeDeleteDirectory(buildingPath);
                }
            }
            buildingPath = path;
            // The match is on the whole string, ignoring case: the temp path with its trailing
            // separator gets a random subfolder, while one without it is used as given.
            if (string.Compare(Path.GetTempPath(), this.buildingPath, true) == 0)
            {
                buildingPath = Path.Combine(Path.GetTempPath(),Path.GetRandomFileName());
                Directory.CreateDirectory(buildingPath);
            }
            else
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
        }
        public string ClientName
        {
            get;
            set;
        }
       

        public bool GenerateBinFile
        {
            get;
            set;
        }
        private bool checklist = true;
        public bool GenerateChecklist
        {
            get
            {
                return this.checklist;
            }
            set
            {
                this.checklist = value;
            }
        }
        public bool KeepIntermediateFiles
        {
            get;
            set;
        }

        /// <summary>
        /// Always false for this compiler.
        /// </summary>
        public bool PackSpiFlashData => false;

        public string QCodeVersion
        {
            get;
            set;
        }

        public ResourceSession ResourceSession
        {
            get;
            set;
        }
        /// <summary>
        /// Settable only in a constructor; the default constructor leaves it null.
        /// </summary>
        public List<Tuple<Type,object>> ServiceInstance { get;  } 
        /// <summary>
        /// show nyasm assembler error when compilation fails
        /// </summary>
        public bool ShowAssemblerError
        {
            get;
            set;
        }

        bool showNyasm = true;
        public bool ShowNYASMDialog
        {
            get
            {
                return this.showNyasm;
            }
            set
            {
                this.showNyasm = value;
            }
        }

        public bool UseBuiltinKernel
        {
            get;
            set;
        }
        bool over16k = false;
        /// <summary>
        /// Neither constructor sets it, so it starts false.
        /// </summary>
        internal bool ProgramRomOver16k
        {
            get { return over16k; }
            set { over16k = value; }
        }
        /// <summary>
        /// True unless a copied config says otherwise.
        /// </summary>
        public bool MandatoryOptionCheck { get; set; } = true;
        //NX1 Low Voltage Reset clock check
        public bool NX1LvrClockCheck { get; } = true;

        Tuple<int, int> ramStart = new Tuple<int, int>(0, 0);
        /// <summary>
        /// First item denotes address in ram 8bit,
        /// second item denotes pgre fg address(the address needed to config pgrex)
        /// you should make them the same for most cases.
        /// </summary>
        internal Tuple<int, int> NY7UserRamStartAddresses
        {
            get
            {
                return ramStart;
            }
            set
            {
                ramStart = value;
            }
        }

        public bool ReleaseBuild { get; set; }

        public string Lang { get; set; }

        public string ResourcePoolPath { get; set; }
    }
}
