/*
 * Drives one build job through a fixed sequence of checks and a build step, reporting problems as
 * build events. Build calls GetIcInfo, GetProjectInfo, CheckBuildParameter, CheckBuildFiles and
 * BuildProcess in that order and stops at the first one that returns false. The later steps rely
 * on fields that the earlier ones fill from the job's Properties dictionary. Subclasses supply the
 * file checks, the build itself, cleaning and error parsing. Every message goes through one
 * EventSource, which the constructor hands to the logger.
 */
namespace Miviria.ValneBex.BuildWorker.DaldeLin {
    using System;
    using System.IO;
    using System.Diagnostics;
    using Miviria.Core;
    using Quaneno.Core;
    using Quaneno.Core.New;
    using Quaneno.Tools;

    public abstract class AbstractBuildFlow : IDaldeLin {
        /// <summary>
        /// The event source field is set by its initializer before this body runs, so the logger is
        /// attached to a ready source and sees every event raised later.
        /// </summary>
        protected AbstractBuildFlow(BuildJob buildJob, ILogger messageLogger) {
            this.CurrentBuildJob = buildJob;
            messageLogger.Initialize(this._eventSource);
    
            MessageService.ChangeToCurrentCulture();
        }

        public EventSource EventSource {
            get { return this._eventSource; }
        }

        public BuildJob CurrentBuildJob { get; set; }

        public bool NyAsmVersion137 { get; set; }
        
        public string ClientName { get { return this._clientName; } protected set { this._clientName = value; } }

        public string ConfigPath { get { return this._configPath; } }

        public string BodyName { get; set; }

        public string ProjectName { get { return this._projectName; } }

        public string ProjectPath { get { return this._projectPath; } }

        public string BinPath { get; set; }

        public IMicronMaskRom IcBody { get; set; }
        
        /// <summary>
        /// Project info and parameters are read only after the chip body is resolved, and the
        /// subclass steps run last, once ClientName, ConfigPath and ProjectPath are already set.
        /// </summary>
        public bool Build() {

            if (!GetIcInfo()) { return false; }
            if (!GetProjectInfo()) { return false; }
            if (!CheckBuildParameter()) { return false; }
            if (!CheckBuildFiles()) { return false; }
            if (!BuildProcess()) { return false; }

            return true;
        }

        public abstract bool Clean();

        /// <summary>
        /// When ShowErrorMessageToPad returns false, this reports success without checking the
        /// binary; otherwise the result is whether a file exists at BinPath.
        /// </summary>
        public bool PostProcess() {
            if (!ShowErrorMessageToPad())
                return true;
            if (!File.Exists(BinPath))
                return false;
            return true;
        }

        protected virtual bool GetIcInfo() {
            string bodyName;
            if (!this.CurrentBuildJob.Properties.TryGetValue("BodyName", out bodyName)) {
                ShowGetBodyInfoFailMsg();
                return false;
            }

            // Example: a body name of 1234 is upper-cased and, lacking an NY or NXP prefix, is
            // looked up as NY1234, while NXP10 is looked up unchanged.
            this.BodyName = bodyName.ToUpper();
            if (!String.IsNullOrEmpty(this.BodyName)
                && (this.BodyName.StartsWith("NY", StringComparison.OrdinalIgnoreCase)
                    || this.BodyName.StartsWith("NXP", StringComparison.OrdinalIgnoreCase))) {
                this.IcBody = MaskRomManager.GetBody(this.BodyName) as IMicronMaskRom;
            }
            else {
                this.IcBody = MaskRomManager.GetBody("NY" + this.BodyName) as IMicronMaskRom;
            }

            if (IcBody != null) {
                // A body that resolves but has an unknown family or series, or an Id of -1, is
                // treated the same as one that was not found.
                if (IcBody.Family == ChipFamily.Unknown || IcBody.NewSeries == ChipSeries.Unknown || (int)IcBody.Id == -1) {
                    ShowGetBodyInfoFailMsg();
                    return false;
                }
            }
            else {
                ShowGetBodyInfoFailMsg();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails without raising any error event when ProjectName or ProjectDir is missing from the
        /// job properties.
        /// </summary>
        protected bool GetProjectInfo() {
            if (!this.CurrentBuildJob.Properties.TryGetValue("ProjectName", out this._projectName)) {
                return false;
            }

            /* remove extension name */
            string extension = Path.GetExtension(this._projectName);
            if (!string.IsNullOrEmpty(extension)) {
                // Example: demo.prj becomes demo; Replace removes every occurrence of the
                // extension text in the name.
                this._projectName = this._projectName.Replace(extension, "");
            }

            if (!this.CurrentBuildJob.Properties.TryGetValue("ProjectDir", out this._projectPath)) {
                return false;
            }

            return true;
        }

        protected virtual bool CheckBuildParameter() {
            // Check if ClientName exists
            if (!this.CurrentBuildJob.Properties.TryGetValue("ClientName", out this._clientName)) {
                ShowSetClientNameFailMsg();
                return false;
            }

            // Check if the config file exists
            if (!this.CurrentBuildJob.Properties.TryGetValue("ConfigFilePath", out this._configPath)) {
                ShowSetConfigBlockFailMsg();
                return false;
            }
            // The path must be present in the properties and must also name an existing file, and
            // both failures show the same message.
            if (!File.Exists(this._configPath)) {
                ShowSetConfigBlockFailMsg();
                return false;
            }


            // Check NyAsm version
            if (!CheckNyasmVersion()) {
                return false;
            }

            return true;
        }
        
        protected abstract bool CheckBuildFiles();
        
        protected abstract bool BuildProcess();
        
        protected abstract bool ShowErrorMessageToPad();

        protected abstract bool ErrorMessageParser(string errorMessage);

        protected void ShowErrorMessage(string fileName, string lineNumber, string code, string errorDescription) {
            _eventSource.RaiseEvent(new BuildErrorEventArgs(null, code, fileName, Convert.ToInt32(lineNumber), -1, -1, -1, errorDescription, null, "Build Worker"));
        }

        protected void ShowWarningMessage(string fileName, string lineNumber, string code, string errorDescription) {
            _eventSource.RaiseEvent(new BuildWarningEventArgs(null, code, fileName, Convert.ToInt32(lineNumber), -1, -1, -1, errorDescription, null, "Build Worker"));
        }

        protected void ShowProgressMessage(int progress) {
            _eventSource.RaiseEvent(new BuildProgressEventArgs(progress));
        }

        protected void ShowNormalMessage(string message) {
            _eventSource.RaiseEvent(new BuildMessageEventArgs(message, string.Empty, string.Empty, MessageImportance.Normal));
        }
        
        protected void ShowGetBodyInfoFailMsg() {
            ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0087"));
        }

        protected void ShowSetConfigBlockFailMsg() {
            ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0088"));
        }

        protected void ShowSetClientNameFailMsg() {
            ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0089"));
        }

        private bool CheckNyasmVersion() {
            // A running NYASM process fails the check at once with E0082, before the tool version
            // is read.
            if (Process.GetProcessesByName("NYASM").Length == 0) {
                IToolInfo nyasmInfo = ToolInfoManager.GetInfo(ToolId.NyAsm);
                if (nyasmInfo == null) {
                    ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0080"));
                    return false;
                }
                // Only major version 1 is examined: a minor above 37 clears NyAsmVersion137 and
                // exactly 37 sets it, while other majors leave it unchanged.
                if ((nyasmInfo.Version.MajorNumber == 1) && (nyasmInfo.Version.MinorNumber > 37))
                    this.NyAsmVersion137 = false;
                else if ((nyasmInfo.Version.MajorNumber == 1) && (nyasmInfo.Version.MinorNumber == 37))
                    this.NyAsmVersion137 = true;
                // Version 1.x passes only with a minor of 94 or more, so 1.37 sets the flag and
                // then fails here, and 1.94 passes with the flag cleared.
                if ((nyasmInfo.Version.MajorNumber == 1) && (nyasmInfo.Version.MinorNumber < 94)) {
                    ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0081"));
                    return false;
                }
            }
            else {
                ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0082"));
                return false;
            }

            return true;
        }

        private readonly EventSource _eventSource = new EventSource();
        private string _clientName;
        private string _configPath;
        private string _projectName;
        private string _projectPath;
    }
}
