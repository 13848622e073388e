/*
 * Builds and cleans assembly projects with the NyAsm tool for bodies that the factory does not
 * route to the NXP or linker flows. CheckBuildFiles checks the entry .asm file named in the build
 * job, and BuildProcess turns job properties and the chip family into an NyasmInvokeParameter:
 * NY8A chips other than NY8A056A get a trim setting written to an .info chunk file, and NY9TA
 * chips get pin sink types and a custom-palette flag as extra definitions. Assembler diagnostics
 * and progress arrive through event handlers that report them with absolute file names.
 * ErrorMessageParser parses a bracketed text format, taking candidate file names from the listing
 * that ParsingFileList reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Miviria.Core;
using Quaneno.Util;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.QFile;
using TrimOffset = Quaneno.Bin.Core.Options.TrimOffset;

namespace Miviria.ValneBex.BuildWorker.DaldeLin
{
    /// <summary>
    /// Project建置流程器
    /// </summary>
    internal class Ny4578BuildFlow : AbstractBuildFlow
    {
        #region Properties

        /// <summary>
        /// Entry檔路徑
        /// </summary>
        public string EntryPath
        {
            // Null until CheckBuildFiles reads the EntryPath property.
            get
            {
                return _entryPath;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Entry檔路徑
        /// </summary>
        private string _entryPath;

        /// <summary>
        /// 最大錯誤數量
        /// </summary>
        private const int MaxErrorCount = 100;

        /// <summary>
        /// 副檔名名稱列表
        /// </summary>
        private readonly string[] _extensionNameList = new[]
                                                            {
                                                                ".bin", ".dbg", ".fpga", ".hex", ".htm", ".ind", ".lst",
                                                                ".mdg", ".rom"
                                                            };
        #endregion
        
        #region Constructors and destructor

        /// <summary>
        /// 初始化 Ny4578BuildFlow 類別的新執行個體。
        /// </summary>
        /// <param name="buildJob"></param>
        /// <param name="messageLogger"></param>
        public Ny4578BuildFlow(BuildJob buildJob, ILogger messageLogger)
            : base(buildJob, messageLogger)
        {
        }

        #endregion

        #region Implements AbstractBuildFlow

        /// <summary>
        /// Clean 所有相關編譯的檔案
        /// </summary>
        /// <returns></returns>
        public override bool Clean()
        {
            // Project info must load first; then each output named {ProjectName}{extension} in
            // ProjectPath is deleted, e.g. Demo.bin and Demo.lst, and missing files are skipped
            // without error.
            if(!GetProjectInfo())
            {
                return false;
            }
            foreach (var extension in _extensionNameList)
            {
                File.Delete(ProjectPath + @"\" + ProjectName + extension);
            }
            return true;
        }

        /// <summary>
        /// 必要的檢查
        /// </summary>
        /// <returns></returns> 
        protected override bool CheckBuildFiles()
        {
            // The entry path must be present and point to an existing file; both failures show
            // E0090.
            if (!CurrentBuildJob.Properties.TryGetValue("EntryPath", out _entryPath))
            {
                ShowEntryPathNotFoundMsg();
                return false;
            }

            if(!File.Exists(_entryPath))
            {
                ShowEntryPathNotFoundMsg();
                return false;
            }

            try
            {
                // Opened only to check the length; an empty entry file fails with E0084.
                FileStream file = new FileStream(_entryPath, FileMode.Open);
                if(file.Length == 0)
                {                    
                    ShowErrorMessage(_entryPath, null, null, MessageService.GetMessageString("E0084"));
                    file.Close();
                    return false;
                }
                file.Close();
            }
            catch
            {
                // FileMode.Open uses read/write access, so a read-only entry file throws here; the
                // catch lets a read-only file pass and fails any other open error with E0083.
                if((File.GetAttributes(_entryPath) & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                {
                    ShowErrorMessage(null, null, null,
                                     string.Format(MessageService.GetMessageString("E0083"), _entryPath));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 編譯程序
        /// </summary>
        /// <returns></returns> 
        protected override bool BuildProcess()
        {
            string infoFileName = string.Empty;

            // Only NY8A chips other than NY8A056A take a trim setting; it goes into an .info file
            // beside the entry file, e.g. main.asm gives main.info.
            if(IcBody.Family == ChipFamily.NY8A && IcBody.Id != MaskRomId.NY8A056A)
            {
                infoFileName = Path.ChangeExtension(_entryPath, ".info");
                string trimSetting;
                // TrimSetting must exist for these chips, even if empty.
                if(!CurrentBuildJob.Properties.TryGetValue("TrimSetting", out trimSetting))
                {
                    ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0085"));
                    return false;
                }
                // An empty TrimSetting means NoChange; otherwise the enum value is found from its
                // Description text.
                var trimOffset =  string.IsNullOrEmpty(trimSetting) ? TrimOffset.NoChange : (TrimOffset)(trimSetting.GetValueFromDescription(typeof(TrimOffset)));
                var info = new QuanenoRiffQWriterInfo { TrimOffset = trimOffset };
                // Written before the assembler runs because it is handed to NyAsm as
                // ExternChunkFile further down.
                BinFileManager.Write(infoFileName, new List<IExternalRiffSerializable> { info });
            }
            string temp;
            // Both checksum properties must exist; a missing one fails with E0100 or E0101.
            if (!CurrentBuildJob.Properties.TryGetValue("ProgramChecksum", out temp))
            {
                ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0100"));
                return false;
            }
            string temp2;
            if (!CurrentBuildJob.Properties.TryGetValue("CodeChecksum", out temp2))
            {
                ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0101"));
                return false;
            }

            // An empty ProgramChecksum means off and an empty CodeChecksum means on; otherwise
            // only the exact text "On" turns either on, so "on" counts as off.
            bool programChecksum = string.IsNullOrEmpty(temp) ? false : temp == "On";
            bool codeChecksum = string.IsNullOrEmpty(temp2) ? true : temp2 == "On";
            // The entry file, client name, body id and config block path drive the assembler; HTML
            // output is off and RIFF output is on.
            var parameter = new NyasmInvokeParameter(_entryPath, ClientName, null)
                                    {
                                        IcBody = IcBody.Id,
                                        ConfigBlockFileName = ConfigPath,
                                        GenerateHtml = false,
                                        OutputRiff = true,
                                        ProgramChecksum = programChecksum,
                                        CodeChecksum = codeChecksum
                                    };

            // Attached before Invoke so progress and diagnostics from the run are reported.
            parameter.ProgressChange += OnNyAsmProgressChange;
            parameter.ErrorOrWarning += OnNyAsmErrorOrWarning;
            // Same condition as the .info write, so the chunk file is passed only when it was
            // written.
            if ((IcBody.Family == ChipFamily.NY8A) && (IcBody.Id != MaskRomId.NY8A056A) && !string.IsNullOrEmpty(infoFileName))
            {
                parameter.ExternChunkFile = infoFileName;
            }

            if(IcBody.Family == ChipFamily.NY9TA)
            {
                string filePath;
                // NY9TA builds need a TouchKeyFile property, which may be empty; a missing one
                // shows E0085, the same code as a missing trim setting.
                if (!CurrentBuildJob.Properties.TryGetValue("TouchKeyFile", out filePath))
                {
                    ShowErrorMessage(null, null, null, MessageService.GetMessageString("E0085"));
                    return false;
                }
                parameter.T9XFileName = filePath;

                #region Sink type 判斷

                // The body is loaded with the NY9T config block so each pin's sink setting can be
                // read; if the file is not an NY9T config file or loading fails, no sink
                // definitions are added.
                IMicronMaskRom body = MaskRomManager.GetBody(BodyName) as IMicronMaskRom;
                var generalReader = ConfigureFileManager.Read(ConfigPath);
                var reader = generalReader.ConfigureFile as NY9TConfigureFile;
                if (reader != null)
                {
                    if (ConfigBlockConverter.LoadFrom(reader.Data, ref body, 0))
                    {
                        foreach (var micronPin in body.Pins)
                        {
                            var pin = micronPin as NY9TMicronPin;
                            if (pin != null)
                            {
                                // One definition per NY9T pin, built from its Port and Feet
                                // values, e.g. Port A and Feet 3 give NY9T_A3_SINK_TYPE, set to
                                // "1" for a normal sink and "0" otherwise.
                                string definition = string.Format("NY9T_{0}{1}_SINK_TYPE", pin.Port, pin.Feet);
                                parameter.ExtraDefinition.Add(definition, pin.IsNormalSink ? "1" : "0");
                            }
                        }
                    }
                }

                #endregion

                
                #region 自定義背景
                // The palette flag is "1" when the background or any diff count was edited by
                // hand, else "0"; if the touch key file cannot be read, the exception is swallowed
                // and NY9T_CUSTOM_PAL stays undefined.
                if(!string.IsNullOrEmpty(filePath))
                {
                    try
                    {
                        T9xFileReader t9xFileReader = new T9xFileReader(filePath);
                        bool val = t9xFileReader.GuiInfo.IsManualEditBackground;
                        if(!val)
                        {
                            foreach (bool info in t9xFileReader.GuiInfo.IsManualEditDiffCount)
                            {
                                if(info)
                                {
                                    val = true;
                                    break;
                                }
                            }
                        }
                        string definition = val ? @"1": @"0";
                        parameter.ExtraDefinition.Add("NY9T_CUSTOM_PAL", definition);
                    }
                    catch
                    {
                    }
                }
                #endregion
            }
            try
            {
                // Runs NyAsm and waits for it to exit; an exception here fails the build, but
                // diagnostics reported through OnNyAsmErrorOrWarning do not change the return
                // value.
                IToolInfo info = ToolInfoManager.GetInfo(ToolId.NyAsm);
                info.Invoke(parameter);
                info.WaitForExit();
            }
            catch
            {
                return false;
            }
            // Progress is forced to 100 once the tool has exited.
            OnNyAsmProgressChange(null, new NyasmConsoleProgress(100));
            // Lower-casing first lets ".ASM" match, e.g. C:\Proj\Main.ASM gives c:\proj\main.bin.
            BinPath = _entryPath.ToLower().Replace(".asm", ".bin");
            return true;
        }

        /// <summary>
        /// Each location of a diagnostic is reported separately, and names without ":\" are joined
        /// to ProjectPath; the code is shown as E plus four hex digits, e.g. 26 gives E001A, for
        /// warnings too.
        /// </summary>
        private void OnNyAsmErrorOrWarning(object sender, NyasmConsoleError nyasmConsoleError)
        {
            if (nyasmConsoleError.IsError)
            {
                foreach (var location in nyasmConsoleError.Locations)
                {
                    var temp = location.FileName;
                    if(!(temp.Contains(":\\")))
                    {
                        temp = string.Format(@"{0}\{1}", ProjectPath, temp);
                    }
                    ShowErrorMessage(temp, location.Line.ToString("D"), "E" + nyasmConsoleError.MsgCode.ToString("X4"), nyasmConsoleError.MsgText);
                }
            }
            else
            {
                foreach (var location in nyasmConsoleError.Locations)
                {
                    var temp = location.FileName;
                    if (!(temp.Contains(":\\")))
                    {
                        temp = string.Format(@"{0}\{1}", ProjectPath, temp);
                    }
                    ShowWarningMessage(temp, location.Line.ToString("D"), "E" + nyasmConsoleError.MsgCode.ToString("X4"), nyasmConsoleError.MsgText);
                }
            }
        }

        /// <summary>
        /// Forwards the assembler's progress value unchanged.
        /// </summary>
        private void OnNyAsmProgressChange(object sender, NyasmConsoleProgress progressEvent)
        {
            ShowProgressMessage(progressEvent.Progress);
        }

        /// <summary>
        /// 將錯誤訊息顯示在Pad上
        /// </summary>
        /// <returns></returns> 
        protected override bool ShowErrorMessageToPad()
        {
            // Returns true with no work; diagnostics are shown as they arrive from NyAsm.
            return true;
        }
        #endregion

        #region HelperMethods

        /// <summary>
        /// 解析.lst檔，把所有的檔名塞到檔名列表裡面
        /// </summary>
        /// <param name="fileList">檔名列表</param>
        /// <returns>是否成功</returns>
        private bool ParsingFileList(out List<string> fileList)
        {
            // The listing sits beside the entry file, e.g. c:\proj\main.lst for Main.asm; without
            // it the method fails with an empty list.
            string lstFilePath = _entryPath.ToLower().Replace(".asm", ".lst");

            fileList = new List<string>();

            if (!File.Exists(lstFilePath))
            {
                return false;
            }

            using (StreamReader reader = new StreamReader(new FileStream(lstFilePath, FileMode.Open, FileAccess.Read), System.Text.Encoding.UTF8))
            {
                string line = reader.ReadLine();

                while (line !=null)
                {
                    if (line.Length > 0)
                    {
                        // Reading stops at the first line starting with PROCESSOR, so only lines
                        // before it are taken as file entries.
                        if (line.StartsWith("PROCESSOR"))
                        {
                            break;
                        }

                        // Text after the first space is taken as a file name, e.g. "1 main.asm"
                        // gives "main.asm"; lines with no space are skipped.
                        int index = line.IndexOf(" ", StringComparison.OrdinalIgnoreCase);

                        if (index >= 0)
                        {
                            string fileName = line.Substring(index + 1, line.Length - index -1);
                            fileList.Add(fileName);
                        }
                    }

                    line = reader.ReadLine();
                }
            }

            return true;
        }

        /// <summary>
        /// 自定義的錯誤訊息解析
        /// </summary>
        /// <param name="errorMsg">錯誤訊息</param>
        /// <returns>是否成功</returns>
        protected override bool ErrorMessageParser(string errorMsg)
        {
            //----------------------分析錯誤訊息----------------------
            string keyword, file, line, errorID, errorMsg1;
            int firstIndex, lastIndex, openBracketsIndexOf, closedBracketsIndexOf, secondIndex, strLength;

            #region 過濾錯誤訊息的關鍵字 "Error"or "Warning"

            // The keyword lies between the first '[' and the next ']', e.g. "[Error] MAIN.ASM(12)
            // E001 : Bad label" gives "Error"; adding 1 turns a missing '[' into 0 rather than -1.
            firstIndex = errorMsg.IndexOf("[", 0, StringComparison.OrdinalIgnoreCase) + 1;
            lastIndex = errorMsg.IndexOf("]", firstIndex, StringComparison.OrdinalIgnoreCase);
            if (firstIndex != -1 && lastIndex > firstIndex)
            {
                keyword = errorMsg.Substring(firstIndex, lastIndex - firstIndex);
                keyword = keyword.Trim();
            }
            else
            {
                return false;
            }
            #endregion

            #region  找出錯誤訊息的檔案名稱
            string errorFileName = string.Empty;
            List<string> fileList;
            // Candidate names come from the listing, and the first one found upper-cased in the
            // message wins, so the message must hold the name in capitals, as MAIN.ASM for
            // main.asm.
            if (!ParsingFileList(out fileList))
            {
                return false;
            }

            foreach (var fileName in fileList)
            {
                if (errorMsg.Contains(fileName.ToUpper()))
                {
                    errorFileName = fileName.ToUpper();
                    break;
                }
            }

            if (string.IsNullOrEmpty(errorFileName))
            {
                return false;
            }
            // The name's span is found ignoring case; in the example, file becomes "MAIN.ASM".
            firstIndex = errorMsg.IndexOf(errorFileName, StringComparison.OrdinalIgnoreCase);
            lastIndex = firstIndex + errorFileName.Length;

            if (lastIndex > firstIndex)
            {
                file = errorMsg.Substring(firstIndex, lastIndex - firstIndex);
                file = file.Trim();
            }
            else
            {
                return false;
            }

            #endregion

            #region 找出 Line
            //由 lastIndex-1是'(' 開始, 找到")" 之間的所有字元, 得到錯誤行號(txtMain.asm(Line#) : All unit variable names must be unique)
            openBracketsIndexOf = errorMsg.IndexOf("(", lastIndex, StringComparison.OrdinalIgnoreCase) + 1;
            // In the example this yields "12"; a missing ')' fails the parse.
            closedBracketsIndexOf = errorMsg.IndexOf(")", openBracketsIndexOf, StringComparison.OrdinalIgnoreCase);
            if (closedBracketsIndexOf > openBracketsIndexOf)
            {
                line = errorMsg.Substring(openBracketsIndexOf, closedBracketsIndexOf - openBracketsIndexOf);
                line = line.Trim();
            }
            else
            {
                return false;
            }
            #endregion

            #region 找出 ErrorID

            // The id is the trimmed text between ')' and the next ':', giving "E001" in the
            // example; at least one character must lie before the colon.
            secondIndex = closedBracketsIndexOf + 1;
            strLength = errorMsg.IndexOf(":", secondIndex, StringComparison.OrdinalIgnoreCase);
            int secondStringLength = strLength;
            if (strLength > secondIndex)
            {
                errorID = errorMsg.Substring(secondIndex, strLength - secondIndex);
                errorID = errorID.Trim();
            }
            else
            {
                return false;
            }

            #endregion

            #region 找出 Errormsg

            // Everything after that ':' is the message text, "Bad label" in the example; nothing
            // after it fails the parse.
            strLength = secondStringLength + 1;
            if (errorMsg.Length > strLength)
            {
                errorMsg1 = errorMsg.Substring(strLength, errorMsg.Length - strLength);
                errorMsg1 = errorMsg1.Trim();
            }
            else
            {
                return false;
            }

            #endregion


            // Relative names are joined to ProjectPath, giving ProjectPath\MAIN.ASM in the
            // example.
            if (!file.Contains(":\\"))
            {
                file = string.Format(@"{0}\{1}", ProjectPath, file);
            }
            //如果是Error
            if (string.Compare(keyword, "Error", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ShowErrorMessage(file, line, errorID, errorMsg1);
            }
            //如果是Warning
            else if (string.Compare(keyword, "Warning", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ShowWarningMessage(file, line, errorID, errorMsg1);
            }
            else
            {
                // Keywords other than Error or Warning, compared ignoring case, fail the parse and
                // show nothing.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取Entry path 失敗
        /// </summary>
        private void ShowEntryPathNotFoundMsg()
        {
            // Shows E0090 with no file, line or id.
            ShowErrorMessage(null,null,null,MessageService.GetMessageString("E0090"));
        }
        #endregion
    }
}
