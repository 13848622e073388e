/*
 * Runs the nyasm assembler on the generated assembly file as a cancellable background task, then
 * reads the files it leaves behind to fill the building result. The ROM report gives program and
 * data sizes, which are checked against the body's limits. The listing file supplies ROM label
 * addresses, per-resource usage and user RAM page bounds. The error file is passed through a chain
 * of message filters. An unreadable report, a ROM overflow or any message left after filtering
 * ends the step with an error before user RAM is recorded, and InvokeNyasmPass2 repeats the same
 * step with the caller's progress handler wrapped.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.Action;
using Quaneno.Audio;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Processors;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Task = System.Threading.Tasks.Task;
using System.IO;
using System.Reflection;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    internal class InvokeNyasm : IProcessor
    {
        /// <summary>
        /// Relative weight of this step in the build, against 1 for the nyasm check and kernel
        /// unzip and 3 for validation.
        /// </summary>
        public int ProgressFactor
        {
            get { return 30; }
        }

        /// <summary>
        /// Order matters here: the tool is started and awaited first, a cancelled token ends the
        /// step with Canceled, and only then are the ROM report, listing and error files read in
        /// that order.
        /// </summary>
        public virtual void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress)
        {
            IToolInfo nyasmInfo = null;
            var config = provider.GetService<ICompileConfig>();
            var options = provider.GetService<IOptionService>();
            var io = provider.GetService<IFileIoService>();
            var log = provider.GetService<IMessageProvider>();
            // Code size optimisation is on only when the option value equals OptionSwitch 1; any
            // other value, including null, leaves it off.
            bool code_size_optimize = ((OptionSwitch)1).Equals(options.GetValue(OptionId.OP_CODE_SIZE_OPTIMIZE));
            progress.ProgressChange(0, log.GetMessage(QCodeLogId.NYASM_STARTED));
            // Asks the installed assembler whether it supports config block predefinition, so the
            // parameter requests it only when the tool can do it.
            bool cb_predefine = checkConfigPredefine();

            // A client name set on the compile config wins; a null or empty one falls back to the
            // IC_CLIENT_NAME option.
            string clientName = string.IsNullOrEmpty(config.ClientName) ? (string)options.GetValue(OptionId.IC_CLIENT_NAME) : config.ClientName;
            NyasmInvokeParameter nyasmConfig = new NyasmInvokeParameter(io.AsmFileName, clientName, getToolName(config))
            {
                ConfigBlockFileName = io.CbFileName,
                GenerateHtml = false,
                ShowDialog = config.ShowNYASMDialog,                
                OutputRiff = true,
                NY5D_CodeSizeOptimization = code_size_optimize,
                ConfigBlockPredefine = cb_predefine,
                DebugInfoFormat=2,
            };
            // The CPU clock from the options is passed to the assembler as a predefined symbol
            // whose name is lower-cased first.
            nyasmConfig.PreDefineSymbol.Add(new KeyValuePair<string, int>("__CPU_Clock__".ToLower(), options.Clock));
            // Assembler progress reaches the caller's handler through increment and range wrappers
            // built with 10 and with 28 to 53, rather than being passed straight through.
            IncrementProgressHandler asmProgress = new IncrementProgressHandler(new RangeProgressHandler(new RelayProgressHandler((p, o) =>
            {
                if (progress != null)
                {
                    progress.ProgressChange(p, o);
                }
            }), 28, 53), 10);
            nyasmConfig.ProgressChange += (sender, args) =>
                {
                    // A reported progress of zero is sent as 1, so every event from the assembler
                    // still advances the increment handler.
                    asmProgress.ProgressChange((args.Progress != 0 ? args.Progress : 1));
                };
            ToolInfoManager.TryGetInfo(ToolId.NYASM, out nyasmInfo);
            // The tool is invoked and awaited inside a task bound to the token, so Wait(cancel)
            // below can return on cancellation without waiting for the process to exit.
            Task asmTask = new Task(() =>
            {
                nyasmInfo.Invoke(nyasmConfig);
                nyasmInfo.WaitForExit();
            },
            cancel);
            try
            {
                asmTask.Start();
                asmTask.Wait(cancel);
            }
            catch (Exception ex)
            {
                // Any exception from Start or Wait, whether a cancellation or a failure inside the
                // task, kills the assembler process and is not rethrown. Only a cancellation stops
                // the step below; any other failure goes on to read whatever output files exist.
                nyasmInfo.Kill();
            }

            if (cancel.IsCancellationRequested)
            {
                // Canceled is reported without looking at any of the output files.
                result.Result = CompileResultCode.Canceled;
                return;
            }
            //Start to Collect Result
            string romFileName = io.RomFileName;
            // Sizes are only read and checked when the ROM report exists; without it the step goes
            // straight to the error file.
            if (File.Exists(romFileName))
            {
                int prog_rom_size = 0;
                int data_rom_size = 0;
                int prog_rom_max_size = options.Body.RomSizeInWord;
                int data_rom_max_size = options.Body.RomSizeInWord;
                // The second limit is capped at 65536 words: a body of 131072 words allows 131072
                // for program plus data, but this cap stays at 65536.
                if (data_rom_max_size > 65536)
                {
                    data_rom_max_size = 65536;
                }
                // readRomFileContent returns false only when the file is missing, so this branch
                // is hit only if the report disappears after the check above.
                if (!readRomFileContent(romFileName, out prog_rom_size, out data_rom_size))
                {
                    result.Result = CompileResultCode.CompileError;
                    result.ExtraMessages.Add(log.GetMessage(QCodeLogId.CANNOT_READ_TPV));
                    return;
                }
                result.ProgramRomSizeInWord = prog_rom_size;
                result.MaxProgramRomSizeInWord = data_rom_max_size;
                result.DataRomSizeInWord = data_rom_size;
                result.MaxRomSizeInWord = prog_rom_max_size;
                result.MaxRomSizeInWord = options.Body.RomSizeInWord;

                String lstFileName = io.LstFileName;
                // Must follow the size assignments above, because the ROM usage result copies
                // them. It also runs before the overflow checks, so usage is recorded even when
                // the step then fails with OverRom.
                collectRomUsageInfo(result, provider, lstFileName);

                //overrom check
                if (prog_rom_size + data_rom_size > prog_rom_max_size)
                {
                    // Example: body of 4096 words, program 3000 and data 1200 give 4200 in use, so
                    // 104 is formatted into the over-ROM message.
                    int overSize = prog_rom_size + data_rom_size - prog_rom_max_size;
                    string message = string.Format(log.GetMessage(QCodeLogId.NYASM_ROMOVER), overSize);
                    result.Result = CompileResultCode.OverRom;
                    result.ExtraMessages.Add(message);
                    return;
                }

                // The program size alone is also compared with the capped limit from above;
                // exceeding it gives OverRom with the data ROM message and no size.
                if (prog_rom_size > data_rom_max_size)
                {
                    string message = log.GetMessage(QCodeLogId.NYASM_DATAROM_OVER);
                    result.Result = CompileResultCode.OverRom;
                    result.ExtraMessages.Add(message);
                    return;
                }
            }
            string errFileName = io.ErrFileName;
            if (File.Exists(errFileName))
            {
                string[] errLines = File.ReadAllLines(errFileName);
                ILineNumberMapping mapper = provider.GetService<ICodegenLineNumberMapping>().AsMapping();
                IAsmMessageFilter filter = null;
                // Filters wrap one another from the inside out: the no-warning filter, the
                // client-asm filter with the codegen line mapping, the SRAM-exhaust filter, the
                // hide-all filter only when assembler errors are not to be shown, and the recovery
                // filter outermost, which is the one called.
                filter = new AsmMessageFilterKeepClientAsm(new AsmMessageFilterNoWarning(), mapper);
                filter = new IxbeZoSRAMExhaustAsmMessageFilter(filter);
                if (!config.ShowAssemblerError)
                {
                    filter = new AsmMessageFilterHideAll(filter);
                }
                filter = new AsmMessageFilterRecovery(filter);
                var msgs = filter.Filter(errLines, provider);
                foreach (var msg in msgs)
                {
                    result.AddMessage(msg);
                }
                // Any message left after filtering, of whatever kind, fails the build after all of
                // them have been added to the result.
                if (msgs.Any())
                {
                    result.Result = CompileResultCode.CompileError;
                    result.ExtraMessages.Add(log.GetMessage(QCodeLogId.NYASM_FAILED));
                    return;
                }
            }
            // Completion is reported only after the ROM and error checks have passed.
            progress.ProgressChange(100, log.GetMessage(QCodeLogId.NYASM_COMPLETED));

            //User Ram Calculating
            if (File.Exists(io.LstFileName))
            {
                var userRamInfo = retrieveUserRamRange(io.LstFileName);
                var userRam = provider.GetService<IUserRamService>();
                userRam.Page0StartAddress = userRamInfo.Item1;
                userRam.Page0EndAddress = userRamInfo.Item2;
                userRam.Page1StartAddress = userRamInfo.Item3;
                userRam.Page1EndAddress = userRamInfo.Item4;
                userRam.Page2StartAddress = userRamInfo.Item5;
                userRam.Page2EndAddress = userRamInfo.Item6;
            }
        }

        /// <summary>
        /// Picks the tool name in this order: the compile config's ApplicationName, then the
        /// product name attribute on the entry assembly, then a fixed fallback. GetEntryAssembly
        /// returns null when there is no managed entry point, hence the check.
        /// </summary>
        private string getToolName(ICompileConfig config)
        {
            if (!string.IsNullOrEmpty(config.ApplicationName))
            {
                return config.ApplicationName;
            }
            System.Reflection.Assembly entryasm = System.Reflection.Assembly.GetEntryAssembly();
            if (entryasm != null)
            {
                var pa = entryasm.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
                if (pa != null && pa.Length > 0)
                {
                    var a = pa[0] as QuanenoProductNameAttribute;
                    if (a != null)
                    {
                        return a.ProductName;
                    }
                }
            }
            return "Q-Code 1.00";
        }

        /// <summary>
        /// Creates a new NyasmTool on each call and is true only when its supported functions
        /// include config block predefinition.
        /// </summary>
        private bool checkConfigPredefine()
        {
            var asm_tool = new NyasmTool();
            var funcs = asm_tool.GetSuportFunction();
            return funcs.Contains(ToolFunction.NYASM_CONFIGBLOCK_PREDEFINE);
        }

        /// <summary>
        /// Reads the ROM report as an INI file, where a missing key reads as "0". PROM Total is the
        /// program size; DROM Total includes the program, so data is the difference: PROM 1000 and
        /// DROM 1500 give a data size of 500.
        /// </summary>
        private bool readRomFileContent(string romFileName, out int ProgramRomSizeInWord, out int DataRomSizeInWord)
        {
            if (!File.Exists(romFileName))
            {
                ProgramRomSizeInWord = 0;
                DataRomSizeInWord = 0;
                return false;
            }
            string strdef = "0";
            StringBuilder sb_prom = new StringBuilder(255);
            StringBuilder sb_drom = new StringBuilder(255);
            StringBuilder sb_other = new StringBuilder(255);
            int read_prom = IniFile.GetPrivateProfileString("PROM", "Total", strdef, sb_prom, 255, romFileName);
            ProgramRomSizeInWord = StringUtils.ParseInteger(sb_prom.ToString());
            int read_drom = IniFile.GetPrivateProfileString("DROM", "Total", strdef, sb_drom, 255, romFileName);
            int total_drom = StringUtils.ParseInteger(sb_drom.ToString());
            DataRomSizeInWord = total_drom - ProgramRomSizeInWord;
            IniFile.GetPrivateProfileString("OTHER", "OVERDROM", strdef, sb_other, 255, romFileName);
            // When OTHER/OVERDROM holds this text, compared case-insensitively, 8 words are added
            // to the data size.
            if (string.Compare(sb_other.ToString(), "No ROM space for checksum data", true) == 0)
            {
                DataRomSizeInWord += 8;
            }
            return true;
        }

        #region Collect rom usage information

        /// <summary>
        /// Builds a RomUsageResult from the sizes already stored on the result and injects it as
        /// IRomUsageResult. It then records label addresses from the listing and adds one usage
        /// entry per main resource type, with its sub-types as children.
        /// </summary>
        void collectRomUsageInfo(BuildingResultImpl result, IServiceProvider provider, string lstFileName)
        {
            if (!File.Exists(lstFileName)) return;

            RomUsageResult romresult = new RomUsageResult();
            romresult.SetRomSizeInWord(result.DataRomSizeInWord, result.ProgramRomSizeInWord, result.MaxProgramRomSizeInWord, result.MaxRomSizeInWord);
            result.Inject(typeof(IRomUsageResult), romresult);
            INyasmRomMarkService nyRomMark = provider.GetService<INyasmRomMarkService>();
            // Matches listing lines such as "Foo_@@END   Label   01F0": group 1 is the label
            // "Foo_@@END" and group 3 is read as hex, giving 0x1F0 = 496 for SetLabelAddress.
            Regex labelmatch = new Regex(@"^([\w@]+_(@@START|@@END))\s+Label\s+(\w+)$", RegexOptions.IgnoreCase);
            var lines = File.ReadAllLines(lstFileName);
            foreach (var line in lines)
            {
                Match m = labelmatch.Match(line);
                if (m.Success)
                {
                    string lablename = m.Groups[1].Value;
                    string addressString = m.Groups[3].Value;
                    int addressInt = StringUtils.ParseInteger("0x" + addressString);
                    nyRomMark.SetLabelAddress(lablename, addressInt);
                }
            }

            // Each of the four main resource types has a fixed set of sub-types. Sub-types are
            // looked up only when an item of their main type exists, so they never appear on their
            // own.
            var resourceTypes = new ResourceType[] { ResourceType.C_SEQUENCE, 
                                                    ResourceType.WAVE_ADEC, 
                                                    ResourceType.WAVE_SAMPLED, 
                                                    ResourceType.BASIC_TABLE };
            foreach (var type in resourceTypes)
            {
                var sub_types = new ResourceType[0];
                switch (type)
                {
                    case ResourceType.C_SEQUENCE:
                        sub_types = new[] { ResourceType.AD_NOTE_BLOCK };
                        break;
                    case ResourceType.WAVE_ADEC:
                        sub_types = new[] { ResourceType.CHORD_BLOCK, ResourceType.DRUM_BLOCK, ResourceType.WAVE_CHANNEL };
                        break;
                    case ResourceType.BASIC_TABLE:
                        sub_types = new[] { ResourceType.TREMOLO_TABLE, ResourceType.DRUM_PITCH_TABLE };
                        break;
                    case ResourceType.WAVE_SAMPLED:
                        sub_types = new[] { ResourceType.MULTI_WAVE_ID };
                        break;
                }
                // Only the first mark item of each main type is used, while every item whose type
                // is one of its sub-types becomes a child.
                NyasmRomMarkItem item = nyRomMark.AllItems.FirstOrDefault(markItem => markItem.Type == type);
                if (item != null)
                {
                    RomUsage mainunit = new RomUsage()
                    {
                        DisplayName = item.DisplayName,
                    };
                    mainunit.SetRomSizeInWord(item.SizeInWord);
                    romresult.AddUsage(mainunit);
                    var subitem = nyRomMark.AllItems.Where(markItem => sub_types.Contains(markItem.Type));

                    foreach (var subMarkItem in subitem)
                    {
                        RomUsage sub = new RomUsage()
                        {
                            DisplayName = subMarkItem.DisplayName
                        };
                        sub.SetRomSizeInWord(subMarkItem.SizeInWord);
                        mainunit.Add(sub);
                    }                    
                }
            }
        }


        #endregion

        /// <summary>
        /// Defaults are used for any bound not found in the listing: page 0 is 0x08 to 0x2F, page 1
        /// is 0x40 to 0xBF, page 2 is 0xC0 to 0xEF.
        /// </summary>
        private Tuple<int, int, int, int, int, int> retrieveUserRamRange(string lstFileName)
        {
            int range1Start = 0x8;
            int range1End = 0x2f;
            int range2Start = 0x40;
            int range2End = 0xbf;
            int range3Start = 0xc0;
            int range3End = 0xef;

            // A line such as "L_PG1_VarEnd constant 9f" sets page 1's end to 0x9F = 159; a later
            // match for the same bound replaces an earlier one.
            Regex regex = new Regex(@"L_PG(?<PG>[012])_Var(?<NAME>(Start)|(End))[ \t]+constant[ \t]+(?<value>[0-9a-f]+)", RegexOptions.IgnoreCase);
            using (StreamReader reader = new StreamReader(new FileStream(lstFileName, FileMode.Open, FileAccess.Read)))
            {
                string line = string.Empty;
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine();
                    var matches = regex.Matches(line);
                    foreach (Match m in matches)
                    {
                        if (m.Success)
                        {
                            string boundary = m.Groups["NAME"].Value.ToLower();
                            int value = StringUtils.ParseInteger("0x" + m.Groups["value"].Value);
                            switch (m.Groups["PG"].Value)
                            {
                                case "0":
                                    if (boundary == "start") range1Start = value;
                                    else if (boundary == "end") range1End = value;
                                    break;
                                case "1":
                                    if (boundary == "start") range2Start = value;
                                    else if (boundary == "end") range2End = value;
                                    break;
                                case "2":
                                    if (boundary == "start") range3Start = value;
                                    else if (boundary == "end") range3End = value;
                                    break;
                                default:
                                    break;

                            }
                        }
                    }
                }
            }
            // Items 1 to 6 are start and end for pages 0, 1 and 2 in turn, matching how Execute
            // copies them into the user RAM service.
            return new Tuple<int, int, int, int, int, int>(range1Start, range1End, range2Start, range2End, range3Start, range3End);
        }
    }

    internal class InvokeNyasmPass2 : InvokeNyasm
    {
        public override void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress)
        {
            // Same assembly and result collection, with only the progress handler wrapped in
            // MessageFilterProgressHandler.
            base.Execute(result, provider, cancel, new MessageFilterProgressHandler(progress));
        }
    }
}
