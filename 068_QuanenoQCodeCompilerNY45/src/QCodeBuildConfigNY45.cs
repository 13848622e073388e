/*
 * Holds the compiler settings for one build and manages its working directory. The parameterless
 * constructor starts from defaults in a fresh random folder under the system temp path. The
 * copying constructor takes its values from another config and builds under that config's
 * BuildingDirectory. Every path change goes through SetBuildingPath, which may delete the previous
 * temp folder, so setting BuildingDirectory has file-system side effects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.Processors;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45
{
    class QCodeBuildConfigNY45 : ICompileConfig
    {
        private string appName = string.Empty;
        private string buildingPath = string.Empty;
        private bool checklist = true;
        private bool showNyasm = true;
        private Tuple<int, int> ramStart = new Tuple<int, int>(0, 0);
        private bool over16k = false;

        public QCodeBuildConfigNY45()
        {
            SetBuildingPath(Path.GetTempPath());

            UseBuiltinKernel = true;
            KeepIntermediateFiles = false;
            ShowAssemblerError = false;
            checklist = true;
            showNyasm = true;
            ReleaseBuild = false;

            Lang = "en-US";
        }

        public QCodeBuildConfigNY45(ICompileConfig config)
        {
            // An empty source directory falls back to temp; otherwise work goes into a "build"
            // subfolder, e.g. C:\proj becomes C:\proj\build.
            SetBuildingPath(string.IsNullOrEmpty(config.BuildingDirectory) ? Path.GetTempPath() : Path.Combine(config.BuildingDirectory, "build"));

            appName = config.ApplicationName;
            checklist = config.GenerateChecklist;
            ClientName = config.ClientName;
            KeepIntermediateFiles = config.KeepIntermediateFiles;
            MandatoryOptionCheck = config.MandatoryOptionCheck;
            ShowAssemblerError = config.ShowAssemblerError;
            showNyasm = config.ShowNYASMDialog;
            UseBuiltinKernel = config.UseBuiltinKernel;
            ResourceSession = config.ResourceSession;
            // ServiceInstance is get-only, so this constructor is the only place it is set; the
            // parameterless constructor leaves it null.
            ServiceInstance = config.ServiceInstance;

            ReleaseBuild = config.ReleaseBuild;
            Lang = config.Lang;
            ResourcePoolPath = config.ResourcePoolPath;
        }

        public bool MandatoryOptionCheck { get; set; } = true;

        public string ApplicationName
        {
            get { return appName; }
            set { appName = value; }
        }

        public string BuildingDirectory
        {
            get { return buildingPath; }
            set { SetBuildingPath(value); }
        }

        public string ClientName { get; set; }

        public bool GenerateBinFile { get; set; }

        public bool GenerateChecklist
        {
            get { return checklist; }
            set { checklist = value; }
        }

        public bool KeepIntermediateFiles { get; set; }

        public bool PackSpiFlashData
        {
            // Always false, whatever the source config holds.
            get { return false; }
        }

        public string QCodeVersion { get; set; }

        public ResourceSession ResourceSession { get; set; }

        public List<Tuple<Type, object>> ServiceInstance { get; }

        public bool ShowAssemblerError { get; set; }

        public bool ShowNYASMDialog
        {
            get { return showNyasm; }
            set { showNyasm = value; }
        }

        public bool UseBuiltinKernel { get; set; }

        /// <summary>
        /// 取得或設定RAM起始位址
        /// </summary>
        internal Tuple<int, int> NY7UserRamStartAddresses
        {
            get { return ramStart; }
            set { ramStart = value; }
        }

        internal bool ProgramRomOver16k
        {
            get { return over16k; }
            set { over16k = value; }
        }

        public bool ReleaseBuild { get; set; }

        public string Lang { get; set; }
        
        public string ResourcePoolPath { get; set; }

        private void SetBuildingPath(string path)
        {
            // A previous folder is deleted only if its path starts with the temp path, compared
            // case-insensitively, so folders outside temp are left alone; on first use
            // buildingPath is empty and nothing is deleted.
            if (!string.IsNullOrEmpty(buildingPath)
                && buildingPath.StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
            {
                IOUtils.SafeDeleteDirectory(buildingPath);
            }

            buildingPath = path;

            // A path equal to the temp root itself, ignoring case, is replaced by a new random
            // subfolder, so each such config works in its own folder; setting the temp root again
            // later deletes the old subfolder and makes another.
            if (string.Compare(Path.GetTempPath(), buildingPath, true) == 0)
            {
                buildingPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(buildingPath);
            }
            else
            {
                // Any other path is used as given and created if it does not exist yet.
                if (Directory.Exists(path) == false)
                {
                    Directory.CreateDirectory(path);
                }
            }
        }
    }
}
