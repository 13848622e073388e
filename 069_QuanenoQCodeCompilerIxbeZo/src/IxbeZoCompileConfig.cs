/*
 * Holds the compile options for this target and owns the build directory on disk. Setting
 * BuildingDirectory runs setBuildingPath, which removes a previous directory under the system temp
 * path. When setBuildingPath is handed the temp path itself, it makes a random subfolder there so
 * builds do not share a directory. The copy constructor turns another ICompileConfig into this
 * type and nests the build directory in a "build" subfolder.
 */
using Quaneno.Core;
using Quaneno.Resources;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    class IxbeZoCompileConfig : ICompileConfig
    {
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

        public string ApplicationName { get; set; }
        public bool GenerateBinFile { get; set; }
        public bool KeepIntermediateFiles { get; set; }

        public string ClientName { get; set; }

        public bool ShowNYASMDialog { get; set; }

        public bool GenerateChecklist { get; set; }

        public string QCodeVersion { get; set; }

        public bool ShowAssemblerError { get; set; }

        /// <summary>
        /// Defaults to true, and neither constructor changes it.
        /// </summary>
        public bool MandatoryOptionCheck { get; set; } = true;

        public ResourceSession ResourceSession { get; set; }

        public List<Tuple<Type, object>> ServiceInstance {get;}

        public bool UseBuiltinKernel { get; set; }

        /// <summary>
        /// Fixed at false for this target, with no setter.
        /// </summary>
        public bool PackSpiFlashData { get { return false; } }

        public IxbeZoCompileConfig()
        {
            // Passing the temp path itself makes setBuildingPath create a fresh random subfolder
            // instead of building in the temp root.
            setBuildingPath(Path.GetTempPath());

            UseBuiltinKernel = true;
            KeepIntermediateFiles = false;
            ShowAssemblerError = false;
            GenerateChecklist = true;

            ServiceInstance = new List<Tuple<Type, object>>();
            ReleaseBuild = false;
            Lang = "en-US";
        }

        public IxbeZoCompileConfig(ICompileConfig config)
        {
            // Only the properties assigned below come from config; others such as GenerateBinFile,
            // ClientName and MandatoryOptionCheck keep their own defaults.
            if (string.IsNullOrEmpty(config.BuildingDirectory))
            {
                setBuildingPath(Path.GetTempPath());
            }
            else
            {
                // For example "C:\proj" becomes "C:\proj\build", which is created if it does not
                // exist.
                setBuildingPath(Path.Combine(config.BuildingDirectory, "build"));
            }
            UseBuiltinKernel = config.UseBuiltinKernel;
            KeepIntermediateFiles = config.KeepIntermediateFiles;
            ShowAssemblerError = config.ShowAssemblerError;
            GenerateChecklist = config.GenerateChecklist;
            ResourceSession = config.ResourceSession;
            ApplicationName = config.ApplicationName;
            ServiceInstance = config.ServiceInstance;
            ReleaseBuild = config.ReleaseBuild;
            Lang = config.Lang;
            ResourcePoolPath = config.ResourcePoolPath;
        }

        public bool ReleaseBuild
        {
            get;
            set;
        }

        internal Tuple<int, int, int, int, int, int> NY6UserRamStartAddresses
        {
            get{ return ramStart; }
            set{ ramStart = value; }
        }
        /// <summary>
        /// Holds six zeros until it is set.
        /// </summary>
        Tuple<int, int, int, int, int, int> ramStart = new Tuple<int, int, int, int, int, int>(0, 0, 0, 0, 0, 0);

        private void setBuildingPath(string path)
        {
            // Only a previous path inside the temp directory is removed, so this method does not
            // delete a directory the caller named elsewhere.
            if (!string.IsNullOrEmpty(buildingPath) && buildingPath.StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
            {
                IOUtils.SafeDeleteDirectory(buildingPath);
            }

            buildingPath = path;

            // This is a case-insensitive exact match, so a subfolder of temp is not matched and is
            // used as given.
            if (string.Compare(Path.GetTempPath(), buildingPath, true) == 0)
            {
                buildingPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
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
        public string Lang { get; set; }
        public string ResourcePoolPath { get; set; }
    }
}
