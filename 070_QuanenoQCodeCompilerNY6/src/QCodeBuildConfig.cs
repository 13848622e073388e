/*
 * Holds the NY6 compile settings, either as defaults or copied from another ICompileConfig, along
 * with NY6-only values for user RAM start addresses and a program ROM size flag. Every change of
 * building directory goes through setBuildingPath. That method removes the previous directory when
 * it lay under the system temp path, swaps the bare temp path for a fresh random subdirectory, and
 * creates the directory if needed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Quaneno.Resources;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.NY6;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6
{
    internal class QCodeBuildConfig : ICompileConfig
    {
        private bool over16k;
        string appName = string.Empty;
        string buildingPath = string.Empty;
        private bool checklist = true;

        public bool MandatoryOptionCheck { get; set; } = true;
        /// <summary>
        /// Getter-only and initialized to true, so this check cannot be turned off through this
        /// type.
        /// </summary>
        public bool NX1LvrClockCheck { get; } =  true;

        /// <summary>
        /// Six zero start addresses until NY6UserRamStartAddresses is set.
        /// </summary>
        Tuple<int, int, int, int, int, int> ramStart = new Tuple<int, int, int, int, int, int>(0, 0, 0, 0, 0, 0);

        bool showNyasm = true;

        public QCodeBuildConfig()
            : base()
        {
            // Passing the bare temp path makes setBuildingPath create a new random subdirectory
            // under it.
            setBuildingPath(Path.GetTempPath());
            this.UseBuiltinKernel = true;
            this.KeepIntermediateFiles = false;
            this.ShowAssemblerError = false;
            this.checklist = true;
            this.showNyasm = true;

            this.ServiceInstance = new List<Tuple<Type, object>>();
            this.ReleaseBuild = false;
            this.Lang = "en-US";
        }

        public QCodeBuildConfig(ICompileConfig config)
            : base()
        {
            if (string.IsNullOrEmpty(config.BuildingDirectory))
            {
                setBuildingPath(Path.GetTempPath());
            }
            else
            {
                // A non-empty directory such as D:\proj becomes D:\proj\build, which is created if
                // missing.
                setBuildingPath(Path.Combine(config.BuildingDirectory,"build"));
            }
            
            UseBuiltinKernel = config.UseBuiltinKernel;
            KeepIntermediateFiles = config.KeepIntermediateFiles;
            ShowAssemblerError = config.ShowAssemblerError;
            MandatoryOptionCheck = config.MandatoryOptionCheck;
            checklist = config.GenerateChecklist;
            showNyasm = config.ShowNYASMDialog;
            this.ResourceSession = config.ResourceSession;
            this.ApplicationName = config.ApplicationName;
            // The source config's list object itself is kept, so services added through either
            // config appear in both.
            this.ServiceInstance = config.ServiceInstance;
            this.ReleaseBuild = config.ReleaseBuild;
            this.Lang = config.Lang;
            this.ResourcePoolPath = config.ResourcePoolPath;
        }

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

        public string BuildingDirectory
        {
            get
            {
                return buildingPath;
            }
            set
            {
                // Assigning here may delete the previous directory if it was under the temp path.
                setBuildingPath(value);
            }
        }

        public string ClientName
        {
            get; set;
        }

        public bool GenerateBinFile
        {
            get; set;
        }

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
            get; set;
        }

        /// <summary>
        /// Always false, so this config never asks for SPI flash data packing.
        /// </summary>
        public bool PackSpiFlashData
        {
            get { return false; }
        }

        public string QCodeVersion
        {
            get; set;
        }

        public ResourceSession ResourceSession
        {
            get; set;
        }

        public List<Tuple<Type, object>> ServiceInstance
        {
            get; private set;
        }

        public bool ShowAssemblerError
        {
            get; set;
        }

        public bool ShowNYASMDialog
        {
            get
            {
                return showNyasm;
            }

            set
            {
                showNyasm = value;
            }
        }

        public bool UseBuiltinKernel
        {
            get; set;
        }

        internal Tuple<int, int, int, int, int, int> NY6UserRamStartAddresses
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

        internal bool ProgramRomOver16k
        {
            get
            {
                return this.over16k;
            }
            set
            {
                this.over16k = value;
            }
        }

        void setBuildingPath(string path)
        {
            // Only a previous directory under the temp path (compared ignoring case) is deleted,
            // so a user-chosen directory elsewhere is left in place. On first use buildingPath is
            // empty and nothing is deleted.
            if (!string.IsNullOrEmpty(this.buildingPath)
                && this.buildingPath.StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
            {
                IOUtils.SafeDeleteDirectory(this.buildingPath);
            }

            this.buildingPath = path;
            // The new path is compared ignoring case against the exact temp path string, so each
            // config pointed at temp gets its own folder named by GetRandomFileName.
            if (string.Compare(Path.GetTempPath(), this.buildingPath, true) == 0)
            {
                this.buildingPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(this.buildingPath);
            }
            else if (!Directory.Exists(path))
            {
                // CreateDirectory also makes any missing parent directories.
                Directory.CreateDirectory(path);
            }            
        }

        public bool ReleaseBuild
        {
            get; set;
        }

        public string Lang
        {
            get; set;
        }

        public string ResourcePoolPath
        {
            get; set;
        }
    }
}
