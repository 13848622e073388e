/*
 * Builds a NYASM binary from a QFanModel. ConvertToAsm writes one .asm file through a chip-family
 * kernel factory. Convert then checks the installed NYASM version, invokes it, reads the ROM size
 * from the generated .rom file and turns any .err lines into BuildMessage. KernelFactory and
 * kernelFiles are shared state filled during ConvertToAsm and read later by Convert and CleanUp,
 * so ConvertToAsm must run first. EngineerMode decides whether intermediate files stay beside the
 * target or go to the temp directory to be deleted. Progress runs from 0 to 100, and each failure
 * path reports 100 before returning false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;
using Quaneno.QFan.Converter.Kernel;
using Quaneno.QFan.Converter.Util;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;

namespace Quaneno.QFan.Converter
{
    internal class NyasmConverter
    {
        public NyasmConverter()
        {
        }
        /// <summary>
        /// Collects error text for one Convert call; it is emptied at the start of each call.
        /// </summary>
        private System.Text.StringBuilder buildMessage = new System.Text.StringBuilder();
        ActionModeCollection modes = new ActionModeCollection();
        /// <summary>
        /// CleanUp deletes each value here when not in engineer mode; ConvertToAsm clears it before
        /// each build.
        /// </summary>
        Dictionary<string, string> kernelFiles = new Dictionary<string, string>();
        /// <summary>
        /// specifies what type of the kernel to use
        /// </summary>
        IKernelFactory KernelFactory { get; set; }
        public string BuildMessage
        {
            get { return buildMessage.ToString(); }
        }
        /// <summary>
        /// engineer模式下, 会生成额外的debug相关文件
        /// </summary>
        public bool EngineerMode
        {
            get;
            set;
        }
        public bool GenerateResource
        {
            get;
            set;
        }
        /// <summary>
        /// 取得转码后的大小，不包含空白填充部份
        /// </summary>
        public int TotalRomSize
        {
            get;
            private set;
        }
        /// <summary>
        /// Returns true only when the binary was produced; on false, BuildMessage explains why.
        /// binFileName fixes the names of the .bin and .htm outputs, which are deleted up front so
        /// stale outputs never outlive a failed build.
        /// </summary>
        public bool Convert(QFanModel model, string binFileName, string ToolName, IProgressHandler progress)
        {
            buildMessage.Length = 0;
            progress.ProgressChange(0);
            // do clean
            if (File.Exists(binFileName))
            {
                File.Delete(binFileName);
            }

            // do clean
            if (File.Exists(Path.ChangeExtension(binFileName, ".htm")))
            {
                File.Delete(Path.ChangeExtension(binFileName, ".htm"));
            }
            // check
            if (!model.Validate())
            {
                buildMessage.Append("Project error!");
                progress.ProgressChange(100);
                return false;
            }
            // convert to ASM
            string asmFileName = Path.ChangeExtension(binFileName, ".asm");
            string externalSource = model.External_Path;

            // Outside engineer mode the .asm goes to the temp directory, and the external program
            // is copied to a temp file re-encoded as UTF-8. The original path saved in
            // externalSource is put back after the output copy below.
            if (!EngineerMode)
            {
                asmFileName = Path.GetTempPath() + Path.GetFileName(asmFileName);
                if (File.Exists(model.External_Path))
                {
                    string source = model.External_Path;
                    model.External_Path = System.IO.Path.GetTempFileName();
                    File.WriteAllText(model.External_Path, File.ReadAllText(source), System.Text.Encoding.UTF8);
                }
                progress.ProgressChange(5);
            }
            // Must come before the NYASM checks, because it sets KernelFactory, whose CBFile is
            // read when the parameters are built.
            ConvertToAsm(model, asmFileName);
            progress.ProgressChange(45);
            // invoke tools
            IToolInfo tool = ToolInfoManager.GetInfo(ToolId.Nyasm);
            if (tool == null)
            {
                buildMessage.Append("Can't find NYASM. NYASM must be installed to compile the code!");
                progress.ProgressChange(100);
                return false;
            }
            // Requires at least version 2.11: 2.10 and any 1.x are rejected, while 2.11 and 3.0
            // pass.
            if (tool.Version.MajorNumber < 2 || (tool.Version.MajorNumber == 2 && tool.Version.MinorNumber < 11))
            {
                buildMessage.Append("Please update the latest NYASM.");
                progress.ProgressChange(100);
                return false;
            }
            NyasmInvokeParameter parameter = new NyasmInvokeParameter(asmFileName, model.ClientName, ToolName);
            parameter.ProgramChecksum = false;
            parameter.CodeChecksum = true;
            // Warning number handed to NYASM to be suppressed.
            parameter.DisableWarning.Add(32799);
            if (!string.IsNullOrWhiteSpace(KernelFactory.CBFile))
            {
                parameter.ConfigBlockFileName = KernelFactory.CBFile;
            }
            
            if (!tool.Invoke(parameter))
            {
                buildMessage.Append("Can't find NYASM. NYASM must be installed to compile the code!");
                progress.ProgressChange(100);
                return false;
            }
            // Waiting is needed before reading the .rom and .err files that NYASM writes.
            tool.WaitForExit();
            progress.ProgressChange(90);

            // read the total rom size
            INIFile ini = new INIFile(Path.ChangeExtension(asmFileName, ".rom"));
            try
            {
                // Hex value of the Total key in section DROM. Each x or X becomes 0, so "0x1A00"
                // turns into "001A00", which AllowHexSpecifier parses as 6656. A missing key gives
                // an empty string, int.Parse throws and the build is reported as failed.
                string romSize = ini.IniReadValue("DROM", "Total").Replace("x", "0").Replace("X", "0");
                TotalRomSize = int.Parse(romSize, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch
            {
                buildMessage.Append("Build fail");
                progress.ProgressChange(100);
                return false;
            }
            progress.ProgressChange(93);
            // check build error
            string errFile = Path.ChangeExtension(asmFileName, ".err");
            // Any .err file at all means failure; its lines are appended to BuildMessage one per
            // line.
            if (File.Exists(errFile))
            {
                foreach (string err in File.ReadAllLines(errFile))
                {
                    buildMessage.Append(err + "\n");
                }
                CleanUp(asmFileName);
                progress.ProgressChange(100);
                return false;
            }
            progress.ProgressChange(95);
            // if converting is ok, the .bin should be existed.
            string VendorSourceFileName = Path.ChangeExtension(asmFileName, ".bin");
            string VendorHtmlSourceFileName = Path.ChangeExtension(asmFileName, ".htm");
            // copy to target if not engineer mode
            if (!EngineerMode)
            {
                // File.Copy without overwrite; the target .bin and .htm were deleted at the start,
                // so earlier outputs do not collide here.
                File.Copy(VendorSourceFileName, binFileName);
                File.Copy(VendorHtmlSourceFileName, Path.ChangeExtension(binFileName, ".htm"));
                //delete temp file
                if (File.Exists(model.External_Path))
                {
                    File.Delete(model.External_Path);
                }
                model.External_Path = externalSource;
                
            }
            // remove the temp files if not in engineer mode ex : bin,log...
            CleanUp(asmFileName);
            progress.ProgressChange(100);
            return true;
        }
        /// <summary>
        /// Deletes each NYASM by-product named after the .asm, plus the kernel files; File.Delete
        /// does not fail on a missing file, so absent outputs are fine. Does nothing in engineer
        /// mode.
        /// </summary>
        private void CleanUp(string mainAsmName)
        {
            Console.WriteLine(mainAsmName);
            if (!EngineerMode)
            {
                File.Delete(Path.ChangeExtension(mainAsmName, ".bin"));
                File.Delete(Path.ChangeExtension(mainAsmName, ".htm"));
                File.Delete(Path.ChangeExtension(mainAsmName, ".err"));
                File.Delete(Path.ChangeExtension(mainAsmName, ".hex"));
                File.Delete(Path.ChangeExtension(mainAsmName, ".lst"));
                File.Delete(Path.ChangeExtension(mainAsmName, ".mdg"));
                File.Delete(Path.ChangeExtension(mainAsmName, ".rom"));
                File.Delete(Path.ChangeExtension(mainAsmName, ".tmp"));
                foreach (var item in kernelFiles)
                {
                    File.Delete(item.Value);
                }
            }
        }
        /// <summary>
        /// Writes the .asm in a fixed order: main kernel code, then action and pattern data, then
        /// variable definitions, then "end". targetDir falls back to "." when the path has no
        /// directory part.
        /// </summary>
        private void ConvertToAsm(QFanModel model, string mainAsmName)
        {
            
            string targetDir = Path.GetDirectoryName(mainAsmName);
            if ("".Equals(targetDir))
            {
                targetDir = ".";
            }
            kernelFiles.Clear();

            modes = ActionModeFactory.GetMode(model.ActionTable);

            KernelFactory = GetFactory(model.ChipFamily);
            KernelFactory.Engineer = EngineerMode;
            KernelFactory.GenerateResource = GenerateResource;
            // 產生 ASM 程式
            string code = KernelFactory.GenerateASM(model, modes, targetDir);
            File.WriteAllText(mainAsmName, code, System.Text.Encoding.Default);
            // Renumbers pictures from 1 before the action data is generated, so that data sees the
            // final IDs.
            model.Normalize();
            // 產生 RT & Pattern data 程式
            string actionAsm;
            bool bit16;
            // The action data generator decides bit16, which is then handed to GeneratePIC so the
            // variable section matches it.
            actionAsm = KernelFactory.GenerateASM_ActionData(model, modes, out bit16);
            File.AppendAllText(mainAsmName, actionAsm + "\n");
            // This should be always the last part of code... because it defines variables of ASM
            string variableAsm = KernelFactory.GeneratePIC(model, bit16);
            File.AppendAllText(mainAsmName, variableAsm + "\n");
            File.AppendAllText(mainAsmName, "end\n");
            
        }
        /// <summary>
        /// Maps NY4, IxbeZo and NY8 to their own factories; any other family, NY5 included, gets
        /// the NY5 factory.
        /// </summary>
        private IKernelFactory GetFactory(ChipFamily family)
        {
            IKernelFactory factory;
            switch (family)
            {
                case ChipFamily.NY4:
                    factory = new NY4KernelFileFactory();
                    break;
                case ChipFamily.IxbeZo:
                    factory = new IxbeZoKernelFileFactory();
                    break;
                case ChipFamily.NY8:
                    factory = new NY8KernelFileFactory();
                    break;
                default:
                    factory = new NY5KernelFileFactory();
                    break;
            }
            return factory;
        }
    }
}
