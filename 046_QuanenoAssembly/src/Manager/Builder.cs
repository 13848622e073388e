/*
 * Runs the whole build: assembles each source into an object file, links the objects with SelsaNo
 * into the final outputs, and optionally disassembles the linked ELF into a listing. Build fixes
 * the order: create the output directory, delete old outputs, assemble, link, then disassemble.
 * _objList carries state between the steps, filled by BuildAssembly with prebuilt inputs and new
 * objects and read by Link in that order. IcBody also flows through the setting, set by the first
 * successful assembly when still unset and then used by Link to pick the script.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Disa;
using Quaneno.Assembly.Linker;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Manager
{
    //一貫処理を実行するクラス
    class Builder : IBuilder
    {
        private readonly BuilderSetting _setting;
        /// <summary>
        /// Checked against the lower-cased extension, so names such as X.O or Y.CB also go straight
        /// to the linker without assembling.
        /// </summary>
        private readonly string[] _noAssemble = {".t9x", ".cb", ".o"};
        private readonly List<string> _objList = new List<string>();
        
        public Builder(BuilderSetting setting)
        {
            _setting = setting;
        }
        
        public IResult Build()
        {
            if (!string.IsNullOrEmpty(_setting.OutputDir))
            {
                Directory.CreateDirectory(_setting.OutputDir);
            }

            // Deleting earlier .bin, .elf, .fpga, .link.lst, .htm and .map outputs first keeps
            // Result and Disassemble, which test whether those files exist, from picking up ones
            // left by a previous run.
            PreCleanup();
            
            var assmResult = BuildAssembly();
            // BuildAssembly only ever returns a failed result or null, so a real assembly failure
            // ends the build here without linking.
            if (assmResult != null && !assmResult.Success)
            {
                Cleanup();
                return new Result(assmResult);
            }
            
            var linkResult = Link();
            // Nothing to link (no source, or cancelled before any was assembled) gives an empty
            // result with no messages.
            if (linkResult == null)
            {
                return new Result(new AssemblyResult());
            }

            // Partial outputs are deleted on a link failure, but the Result below is still built
            // from linkResult so its messages reach the caller.
            if (!linkResult.Success)
            {
                Cleanup();
            }
            
            // ファイルフォーマットがdisassambleオプションからサポートチップの場合
            if (linkResult.Success && _setting.OutputFileType.HasFlag(OutputFileType.Disassemble))
            {
                Disassemble();
            }
            
            return new Result(linkResult, _setting);
        }

        /// <summary>
        /// Returns the last failed AssemblyResult, or null when none failed. A failure does not
        /// stop the loop, so every source is still tried; cancellation returns what is held so far,
        /// which is null if nothing has failed yet, and Build then links whatever _objList holds.
        /// </summary>
        private AssemblyResult BuildAssembly()
        {
            AssemblyResult lastResult = null;
            foreach (var source in _setting.AsmSource)
            {
                if(_setting.CancellationToken.IsCancellationRequested) return lastResult;
                
                var ext = Path.GetExtension(source);
                if (ext != null) ext = ext.ToLower();
                
                if (_noAssemble.Contains(ext))
                {
                    //コマンドラインで指定されたものはアセンブルせず結果に含める
                    _objList.Add(source);
                    _setting.OnAssembleFileEnd(this, source);
                }
                else
                {
                    var result = BuildAsmSource(source);
                    _setting.OnAssembleFileEnd(this, source);
                    if (!result.Success)
                    {
                        lastResult = result;
                    }
                }
            }

            return lastResult;
        }

        /// <summary>
        /// Copies the build settings into a fresh AsmConfig for one source, runs the assembler, and
        /// on success records the object path and any T9X file in _objList for Link.
        /// </summary>
        private AssemblyResult BuildAsmSource(string source)
        {
            var objout = GetObjPath(source);

            var conf = new AsmConfig(source);
            
            var assembler = new Assembler();
            
            // The NYASM_* values override AsmConfig's own only when set; null keeps whatever
            // AsmConfig already holds.
            if (_setting.NYASM_Company != null) conf.NYASM_Company = _setting.NYASM_Company;
            if (_setting.NYASM_Name != null) conf.NYASM_Name = _setting.NYASM_Name;
            if (_setting.NYASM_Version != null) conf.NYASM_Version = _setting.NYASM_Version;
            conf.ErrorMessageService = _setting.ErrorMessageService;
            conf.ClientName = _setting.Client;
            conf.HostTool = _setting.HostTool;
            conf.GenerateDebugInfo = _setting.DebugInfo;
            conf.DebugInfoFormat = _setting.DebugInfoFormat;
            conf.NoLinker = _setting.NoLinker;
            conf.NoCfgBlk = _setting.NoCfgBlk;
            conf.PreScanMacro = _setting.PreScanMacro;
            conf.UnlockRsvMem = _setting.UnlockRsvMem;
            conf.PackageTestMode = _setting.PackageTestMode;
            conf.ProgramChecksum = _setting.ProgramChecksum;
            conf.IxbeZo_OptimizeMPG = _setting.IxbeZo_OptimizeMPG;
            conf.IncludeSearchDir.AddRange(_setting.IncludePath);
            conf.DisableWarning.AddRange(_setting.DisableWarning);
            foreach (var de in _setting.ExternDefinition)
            {
                conf.ExternDefinition.Add(de.Key, de.Value);
            }
            if (_setting.NoLinker)
            {
                conf.CbFileName = _setting.CbFileName;
            }
            conf.CbPredefine = _setting.CbPredefine;

            conf.ObjectFileName = objout;
            conf.GenerateListing = _setting.OutputFileType.HasFlag(OutputFileType.List);
            conf.ListingFileName = GetListPath(source);
            conf.IcBody = _setting.IcBody;
            conf.AsmMessage += (sender, arg) => _setting.OnWarningOrError(assembler, arg);
            conf.ProgressChanged += (sender, arg) => _setting.OnProgressChange(assembler, arg);
            conf.CancelToken = _setting.CancellationToken;

            var result = assembler.Execute(conf);
            if (result.Success)
            {
                _objList.Add(objout);
                // (MaskRomId)(-1) means unset: the first source that assembles fixes IcBody, and
                // every later source then receives it through conf.IcBody.
                if (_setting.IcBody == (MaskRomId)(-1))
                {
                    _setting.IcBody = result.IcBody;
                }

                if (!string.IsNullOrEmpty(result.T9xFile))
                {
                    _objList.Add(result.T9xFile);
                }
            }

            return result;
        }

        /// <summary>
        /// Without OutputDir the object sits beside the source, otherwise in OutputDir under the
        /// source's file name; e.g. src/a.asm gives src/a.o, or out/a.o with OutputDir "out".
        /// </summary>
        private string GetObjPath(string source)
        {
            if (string.IsNullOrEmpty(_setting.OutputDir))
            {
                return Path.ChangeExtension(source, "o");
            }
            
            var onlyFileName = Path.GetFileName(source);
            onlyFileName = Path.ChangeExtension(onlyFileName, ("o"));
            return Path.Combine(_setting.OutputDir, onlyFileName);
        }

        private string GetListPath(string source)
        {
            if (string.IsNullOrEmpty(_setting.OutputDir))
            {
                return Path.ChangeExtension(source, "lst");
            }

            var onlyFileName = Path.GetFileName(source);
            onlyFileName = Path.ChangeExtension(onlyFileName, ("lst"));
            return Path.Combine(_setting.OutputDir, onlyFileName);
        }

        /// <summary>
        /// Sets up SelsaNo, opens a link script, adds each object in _objList in order and runs
        /// Execute. The script and config are applied before any AddFile call; the return is null
        /// only when _objList is empty.
        /// </summary>
        private ILinkerResult Link()
        {
            var linker = new SelsaNo();
            var linkerConfig = new LinkerConfig();

            linkerConfig.ErrorMessageService = _setting.ErrorMessageService;
            linkerConfig.OutFileType = _setting.OutputFileType;
            linkerConfig.Client = _setting.Client;
            linkerConfig.Icbody = _setting.IcBody;
            linkerConfig.GenerateDebugInfo = _setting.DebugInfo;
            linkerConfig.NoLinker = _setting.NoLinker;
            linkerConfig.DisableWarning.AddRange(_setting.DisableWarning);
            linkerConfig.LicenseFile.AddRange(_setting.LicenseFile);
            linkerConfig.ProgramChecksum = _setting.ProgramChecksum;
            linkerConfig.CodeChecksum = _setting.CodeChecksum;
            linkerConfig.GenerateCinit = _setting.GenerateCinit;
            linkerConfig.ToolId = GetToolId(_setting.HostTool);
            linkerConfig.ToolName = _setting.HostTool;
            if (_setting.NYASM_Company != null) linkerConfig.NYASM_Company = _setting.NYASM_Company;
            if (_setting.NYASM_Name != null) linkerConfig.NYASM_Name = _setting.NYASM_Name;
            if (_setting.NYASM_Version != null) linkerConfig.NYASM_Version = _setting.NYASM_Version;
            //spc, スクリプトを読む
            if (!string.IsNullOrEmpty(_setting.LinkScriptFile))
            {
                linker.OpenScript(_setting.LinkScriptFile);
            }
            else
            {
                // Without an explicit script file the script is chosen from IcBody.
                linker.OpenScript(_setting.IcBody, !_setting.NoLinker);
            }

            //出力ファイルをセットする
            if (!string.IsNullOrEmpty(_setting.FinalOutputName))
            {
                linkerConfig.OutFilePath = _setting.FinalOutputName;
            }

            // A relative output path, whether from FinalOutputName or the LinkerConfig default, is
            // placed under OutputDir; a rooted path is kept as given.
            if (!string.IsNullOrEmpty(_setting.OutputDir)
                && !Path.IsPathRooted(linkerConfig.OutFilePath))
            {
                linkerConfig.OutFilePath = Path.Combine(_setting.OutputDir, linkerConfig.OutFilePath);
            }

            // コンフィグレーションによって処理を変更する
            linker.SetConfig(linkerConfig);

            // リンキング対象のファイル名を指定する
            ILinkerResult ret = null;
            foreach (var objpath in _objList)
            {
                // Stops at the first file the linker rejects and reports it under that file's
                // name; ret then holds that failure.
                ret = linker.AddFile(objpath);
                if (!ret.Success)
                {
                    _setting.OnLinkerMessage(linker, new LinkerMessageArgs(objpath, ret.Messages));
                    break;
                }
            }
            
            // The configuration-block file is added after all objects, whether or not they were
            // accepted.
            if (!_setting.NoCfgBlk && !string.IsNullOrEmpty(_setting.CbFileName))
            {
                linker.AddFile(_setting.CbFileName);
            }

            // No objects means no link and a null result.
            if (ret == null) return null;

            if (!ret.Success)
            {
                _setting.OnLinkerMessage(linker, new LinkerMessageArgs("", ret.Messages));
                return ret;
            }

            ret = linker.Execute();

            if (!ret.Success)
            {
                _setting.OnLinkerMessage(linker, new LinkerMessageArgs("", ret.Messages));
            }
            
            return ret;
        }
        
        /// <summary>
        /// Matches a host tool string made of a name, an optional " beta" and a version like 1.23,
        /// then returns the first ToolId, in Enum.GetValues order, whose description starts the
        /// captured name. The greedy capture keeps any " beta" in the name, which the prefix test
        /// tolerates; no match gives (ToolId)(-1).
        /// </summary>
        private ToolId GetToolId(string toolName)
        {
            Regex r = new Regex(@"[ \t]*(.+)( beta)?[ \t]+[0-9]+\.[0-9][0-9]", RegexOptions.IgnoreCase);
            var match = r.Match(toolName);
            if (match.Success)
            {
                var idStr = match.Groups[1].Value;
                foreach (ToolId id in Enum.GetValues(typeof(ToolId)))
                {
                    var desc = id.GetDescription();
                    if (idStr.StartsWith(desc))
                    {
                        return id;
                    }
                }
            }
            return (ToolId) (-1);
        }

        /// <summary>
        /// Reads the ELF written by the link from OutputDir and writes its disassembly beside it,
        /// e.g. out/app.elf gives out/app.link.lst, as UTF-8 without a byte order mark; an absent
        /// ELF means nothing is written.
        /// </summary>
        private void Disassemble()
        {
            var elfFile = Path.Combine(_setting.OutputDir, (_setting.FinalOutputName + ".elf"));

            if (!File.Exists(elfFile)) return;

            var disasm = new StringBuilder();
            DisAsm.DisAssemble(elfFile, new StringWriter(disasm), null);

            File.WriteAllText(Path.ChangeExtension(elfFile, "link.lst"), disasm.ToString(), new UTF8Encoding(false));
        }

        /// <summary>
        /// Each path swaps FinalOutputName's extension, so "app" gives app.bin, app.elf and so on;
        /// File.Delete ignores a file that does not exist.
        /// </summary>
        private void Cleanup()
        {
            var cleanupName = Path.Combine(_setting.OutputDir, _setting.FinalOutputName);
            File.Delete(Path.ChangeExtension(cleanupName, ".bin"));
            File.Delete(Path.ChangeExtension(cleanupName, ".elf"));
            File.Delete(Path.ChangeExtension(cleanupName, ".fpga"));
            File.Delete(Path.ChangeExtension(cleanupName, ".link.lst"));
            File.Delete(Path.ChangeExtension(cleanupName, ".htm"));
        }

        private void PreCleanup()
        {
            Cleanup();
            // .map is deleted only here, before a build, so Cleanup after a failed link leaves any
            // map in place.
            File.Delete(Path.ChangeExtension(Path.Combine(_setting.OutputDir, _setting.FinalOutputName), ".map"));
        }

        public void Dispose()
        {
        }
    }
}
