/*
 * Holds a project's data model and view model and is the object both builders talk to; status, the
 * executing flag, per-file rows and errors are passed on to the view model. AddFile and SetCbFile
 * grow the source list. Build checks the first source, settles the chip body and checks that it is
 * supported. It then prints any matching revision warnings, picks an in-process or
 * external-process builder by chip family, and starts it. Wait joins the build thread that a
 * builder stored in the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using Quaneno.Bin.Html;
using Quaneno.Assembly.UI.Model;
using Quaneno.Security;
using Quaneno.Assembly.UI.ViewModel;
using Quaneno.Core.Getopt;
using Quaneno.Core;

namespace Quaneno.Assembly.UI.Core {
    class Project {
        private readonly IMessageWriter _mw;
        public ProjectModel Data { get; set; }
        public IProjectViewModel ViewModel { get; set; }
        public Project(IMessageWriter mw, ProjectModel data) {
            Data = data;
            _mw = mw;
        }

        /// <summary>
        /// Paths that do not exist, or that are already listed under the exact same string, are
        /// ignored. The first file added also sets the output folder to that file's folder.
        /// </summary>
        public void AddFile(string filePath) {
            if (!File.Exists(filePath)) {
                return;
            }
            if (Data.SourceList.Any(f => f == filePath)) {
                return;
            }
            Data.SourceList.Add(filePath);
            if (
                Data.SourceList.Count == 1 &&
                //強制ファイル名時は出力場所を変更しない
                !Data.ForceFileName) {
                string dir = Path.GetDirectoryName(filePath);
                if (dir != null) {
                    Data.OutputDir = dir;
                }
            }
            if (ViewModel != null) {
                ViewModel.UpdateViewModelList();
            }
        }

        public void AllFileError() {
            ViewModel.AllFileError();
        }
        /// <summary>
        /// Needs an existing first source. Without one, it returns silently in bypass mode and
        /// shows a message box otherwise.
        /// </summary>
        public void Build() {
            if (Data.SourceList.Count == 0 ||
                !File.Exists(Data.SourceList[0])) {
                if (Data.Bypass) {
                    return;
                } else {
                    MessageBox.Show("Not found file", "ZENNONIX", MessageBoxButton.OK);
                    return;
                }
            }
            var body = Data.IcBody;
            // When the body in the data is unknown, the body is taken from what AsmOptionParser
            // yields after parsing the first source path.
            if (body == MaskRomId.UNKNOWN) {
                AsmOptionParser argParser = new AsmOptionParser();
                argParser.Parse(Data.SourceList[0]);
                body = argParser.IcBody;
            }
            if (!CheckIcbodySupport(body)) {
                return;
            }

            // エンジニア専用警告の表示
            CheckAndShowEngineerWarning();

            // The builder starts its own thread and returns at once, so this method does not wait
            // for the build.
            var builder = CreateBuilder(body);
            builder.Build(body);

        }
        public InputFile GetInputFileViewModel(int index) {
            return this.ViewModel.GetInputFileViewModel(index);
        }

        public IList<string> GetSourceList() {
            return this.Data.SourceList;
        }


        public void InitFileStatus() {
            ViewModel.InitFileStatus();
        }
        /// <summary>
        /// Also clears the executing flag, since an aborted file ends the run.
        /// </summary>
        public void SetAbortFile(int index) {
            ViewModel.SetAbortFile(index);
            ViewModel.SetExecuting(false);
        }
        public void SetBody(MaskRomId body) {
            ViewModel.SetIcBody(body);
        }
        /// <summary>
        /// Parses case-insensitively; a string that does not parse as a MaskRomId leaves the body
        /// unchanged.
        /// </summary>
        public void SetBody(string value) {
            MaskRomId maskrom;
            if (Enum.TryParse<MaskRomId>(value, true, out maskrom)) {
                SetBody(maskrom);
            }
        }
        /// <summary>
        /// A .t9x path is added as a source instead of becoming the config-block file.
        /// </summary>
        public void SetCbFile(string value) {
            // GetExtension includes the dot, so this compares against ".t9x".
            if (Path.GetExtension(value).Equals(".t9x", StringComparison.OrdinalIgnoreCase)) {
                AddFile(value);
                return;
            }
            Data.CbFileName = value;
        }
        public void SetExecuting(bool value) {
            ViewModel.SetExecuting(value);
        }
        public void SetStatus(string text) {
            ViewModel.SetStatus(text);
        }

        /// <summary>
        /// Blocks the caller until the build thread ends; does nothing when no thread is stored.
        /// </summary>
        public void Wait() {
            if (Data.BuildThread != null) {
                Data.BuildThread.Join();
            }
        }

        /// <summary>
        /// Prints an error and returns false when the chip body list does not mark the body as
        /// buildable.
        /// </summary>
        bool CheckIcbodySupport(MaskRomId body) {
            if (!Miviria.Asm.Common.IcBodyListXmlSource.Instance.SupportBuild(body)) {
                var errorMsg = new Quaneno.Tools.Nyasm.NyasmConsoleError(
                    true,
                    0,
                    "not support ic body",
                    Enumerable.Empty<Quaneno.Tools.Nyasm.NyasmLocation>() );
                _mw.WriteLine(errorMsg.GetConsoleText());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only when CheckX509Unlock passes and a config with revision warnings loads; each
        /// warning whose Revision equals the fixed revision string is printed.
        /// </summary>
        void CheckAndShowEngineerWarning() {
            var blockLocker = new BlockLocker();
            var logWriter = new Miviria.Asm.Common.NullLogWriter();

            if (!blockLocker.CheckX509Unlock(logWriter, false)) return;

            var configModel = ConfigModel.LoadFromAppData();
            if (null == configModel || null == configModel.RevWarning) return;

            foreach (var revWarning in configModel.RevWarning) {
                if (revWarning.Revision != "ZENNONIX 2.71 [Build 250909.00]") continue;

                var errorMsg = new Quaneno.Tools.Nyasm.NyasmConsoleError(
                    false,
                    0,
                    revWarning.Message,
                    Enumerable.Empty<Quaneno.Tools.Nyasm.NyasmLocation>());
                _mw.WriteLine(errorMsg.GetConsoleText());
            }
        }

        /// <summary>
        /// Chips that are not IMicronMaskRom use the external builder. MN101E, MN101C and MN103
        /// build in-process without linking, and M32R builds in-process with linking. NX100 uses
        /// the external builder for two series values, MN102HL and MN102L use it for a 14-bit ROM
        /// bus, and every other family falls to it.
        /// </summary>
        private IBuilder CreateBuilder(MaskRomId body) {
            var mrom = MaskRomManager.GetBody(body) as IMicronMaskRom;
            if(null == mrom) {
                return new OldZennonixBuilder(_mw, this);
            }
            switch (mrom.Family) {
            case ChipFamily.MN101E:
            case ChipFamily.MN101C:
            case ChipFamily.MN103:
                return new Builder(_mw, this, false);
            case ChipFamily.M32R:
                return new Builder(_mw, this, true);
            case ChipFamily.NX100: {
                if ((int)mrom.Series == 0x9002 || (int)mrom.Series == 0x9007) {
                    return new OldZennonixBuilder(_mw, this);
                } else {
                    return new Builder(_mw, this, false);
                }
            }
            case ChipFamily.MN102HL:
            case ChipFamily.MN102L:
                if (mrom.RomBusWidth == 14) {
                    return new OldZennonixBuilder(_mw, this);
                } else {
                    return new Builder(_mw, this, false);
                }
            case ChipFamily.MN10200:
            case ChipFamily.MN10300:
            case ChipFamily.MN103S:
            case ChipFamily.MN103S2:
            case ChipFamily.MN103SCore:
            default:
                return new OldZennonixBuilder(_mw, this);
            }
        }
    }
}
