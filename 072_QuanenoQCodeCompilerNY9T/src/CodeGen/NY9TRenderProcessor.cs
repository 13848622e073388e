/*
 * Turns a compiled QCodeProgram into NY9T assembly source, written line by line through an
 * IRenderBridge that the constructor wraps in a LineRecordingRenderBridge. Each IRenderProcessor
 * method emits one section. RenderHeader writes the list directive, register, option and pin
 * aliases, and the #define switches. RenderBody writes the vectors, touch key data and includes,
 * and also writes ny9t.cb. RenderRoutine writes key-scan and background-path dispatch code,
 * RenderData writes tables and files, and RenderEnd writes the end directive. Almost every choice
 * reads prog: its Config flags, Option values, pin mapping, input states and path dictionaries.
 * Collectors are filled once in the constructor and shared by all sections through one formatter.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    /// <summary>
    /// Implements IRenderProcessor for the NY9T mask ROM family. Several members are protected and
    /// renderReservedRegisters is virtual, so a subclass can override the register section while
    /// the header keeps its order of calls.
    /// </summary>
    class NY9TRenderProcessor : IRenderProcessor
    {
        /// <summary>
        /// Program being rendered; within this class it is assigned only in the constructor and
        /// read by every render step.
        /// </summary>
        protected QCodeProgram prog;
        /// <summary>
        /// Holds the wrapping LineRecordingRenderBridge, not the bridge passed in, so every emitted
        /// line goes through the line number mapping wrapper first.
        /// </summary>
        protected IRenderBridge brg;
        private StreamWriter output;
        private Boolean over16k;
        /// <summary>
        /// Build environment whose ServiceProvider supplies the line number mapping, the compile
        /// config and the cb file writer.
        /// </summary>
        protected BuildEnvironment context;

        /// <summary>
        /// Counts of DIRECT_INPUT and TOUCH pins, taken once in the constructor; the direct count
        /// feeds the DIRECT alias, and the touch count decides whether calibration times are
        /// written.
        /// </summary>
        private Int32 directPinCount;
        private Int32 touchPinCount;

        /// <summary>
        /// Same service provider as context.ServiceProvider, kept for IVdxService, IActionService,
        /// ICompileConfig and the codegen of background path steps.
        /// </summary>
        private IServiceProvider provider;

        /// <summary>
        /// Turns Nyasm code objects into output lines; shared by collector content and background
        /// path code so both use one line format.
        /// </summary>
        private INyasmFormatterProvider formatterProvider;
        /// <summary>
        /// Content collectors filled by Collect in the constructor; each render method filters them
        /// with OfType, so a collector implementing several provider interfaces feeds several
        /// sections.
        /// </summary>
        private IEnumerable<INyasmContentProvider> collectors;

        /// <summary>
        /// Requires context.ServiceProvider to supply ICodegenLineNumberMapping. All collectors
        /// gather their content here, before any render method reads them.
        /// </summary>
        public NY9TRenderProcessor(QCodeProgram prog, StreamWriter output, IRenderBridge brg, BuildEnvironment context)
        {
            this.prog = prog;
            this.brg = new LineRecordingRenderBridge(brg, context.ServiceProvider.GetService<ICodegenLineNumberMapping>());
            this.output = output;
            this.context = context;
            this.provider = context.ServiceProvider;
            // The pin counts are fixed at construction; later changes to the pin mapping are not
            // seen by the DIRECT alias or the calibration checks.
            this.touchPinCount = prog.IOPinMapping.Pins.Count(o => o.Usage == NY9TSpecialUsage.TOUCH);
            this.directPinCount = prog.IOPinMapping.Pins.Count(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT);

            // A new AsmCodeCollectorProvider is created for this processor, and each of its
            // collectors is handed the service provider to gather content from.
            this.collectors = new AsmCodeCollectorProvider().Collectors;
            foreach (var collector in this.collectors)
            {
                collector.Collect(context.ServiceProvider);
            }

            this.formatterProvider = new NyasmFormatterProvider();
        }

        public bool ProgramRomOver16k {
            get { return over16k; }
            set { over16k = value;}
        }

        #region IRenderProcessor Members

        /// <summary>
        /// Emits the routine section in a fixed order: direct key handlers, touch key handlers, the
        /// _NY9T_CALL.ASM include, background path bodies with their dispatchers, then each routine
        /// from the INyasmRoutineProvider collectors.
        /// </summary>
        public void RenderRoutine()
        {
            // Both scankey renderers end with fallback aliases, so each scan number they cover
            // gets a handler label or an alias to @@MAIN.
            renderDirectScankey();
            renderTouchScankey();

            brg.IncludeFile("_NY9T_CALL.ASM");
            renderBgPaths();

            // Routines from all routine providers are flattened in collector order; each command's
            // code entries are formatted separately and output line by line.
            foreach (var command in collectors.OfType<INyasmRoutineProvider>().SelectMany(o => o.Routines))
            {
                foreach (var line in command.Codes.SelectMany(o => formatterProvider.Format(o)))
                {
                    brg.Output(line);
                }
            }

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Emits the header. It writes the processor list directive, the register include, the
        /// reserved register aliases, the option definitions and the IO pin masks, in that order.
        /// Then it writes a #define named after the mask ROM id and finally the collector macros.
        /// </summary>
        public void RenderHeader()
        {
            // The processor name is the description text EnumEx.GetDescription returns for the
            // body id; unlockrsvmem and c=off are fixed list options.
            brg.OutputDirective("list p=" + Quaneno.Util.EnumEx.GetDescription(prog.Option.Body.Id) + ",unlockrsvmem,c=off");
            brg.IncludeFile("_NY9T_REG.h");

            renderReservedRegisters();
            renderDefinition();
            renderIOPinDefinition();

            // Uses the enum member name of the body id, unlike the list directive above, which
            // uses its description.
            brg.OutputDirective("#define " + prog.Option.Body.Id.ToString());

            foreach (var command in collectors.OfType<INyasmMacroProvider>().SelectMany(o => o.Macros))
            {
                foreach (var line in command.Codes.SelectMany(o => formatterProvider.Format(o)))
                {
                    brg.Output(line);
                }
            }

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Emits data from collectors only: every INyasmTableProvider table first, then every
        /// INyasmFileProvider file, each code entry formatted into lines. With no such collectors
        /// nothing is written.
        /// </summary>
        public void RenderData()
        {
            foreach (var table in collectors.OfType<INyasmTableProvider>().SelectMany(o => o.Tables))
            {
                foreach (var line in table.Codes.SelectMany(o => formatterProvider.Format(o)))
                {
                    brg.Output(line);
                }
            }

            foreach (var file in collectors.OfType<INyasmFileProvider>().SelectMany(o => o.Files))
            {
                foreach (var line in file.Codes.SelectMany(o => formatterProvider.Format(o)))
                {
                    brg.Output(line);
                }
            }
        }

        public void RenderBody()
        {
            brg.OutputDirective("org 0x00");
            brg.OutputCommand(AsmCommand.JMP, "@@START");
            brg.OutputBlankLine();
            brg.OutputDirective("org 0x10");
            brg.OutputCommand(AsmCommand.JMP, "@@INTERRUPT_SERVICE");
            brg.OutputBlankLine();
            // renderConfigBlock also writes ny9t.cb to the build directory, so each RenderBody
            // call writes that file.
            renderConfigBlock();
            brg.OutputDirective("org 0x5F");

            // Without a user touch key file, a preset data file is chosen by mask ROM id; for an
            // id not listed in this switch, no touch data is included at 0x5F.
            if (prog.TouchkeyFile == null)
            {
                switch (prog.Option.Body.Id)
                {
                    case MaskRomId.NY9T001A:
                        brg.IncludeData("QTouch_Preset_NY9T001A.t9x");
                        break;
                    case MaskRomId.NY9T004A:
                        brg.IncludeData("QTouch_Preset_NY9T004A.t9x");
                        break;
                    case MaskRomId.NY9T004B:
                        brg.IncludeData("QTouch_Preset_NY9T004B.t9x");
                        break;
                    case MaskRomId.NY9T008A:
                        brg.IncludeData("QTouch_Preset_NY9T008A.t9x");
                        break;
                    case MaskRomId.NY9T016A:
                        brg.IncludeData("QTouch_Preset_NY9T016A.t9x");
                        break;
                }
            }
            else
            {
                var config = provider.GetService<ICompileConfig>();
                var file = prog.TouchkeyFile.InternalFileName;
                // A rooted path under the build directory is made relative by dropping the
                // directory and one separator character; for example, BuildingDirectory C:\build
                // with file C:\build\keys.t9x gives keys.t9x. The prefix test ignores case, and
                // relative paths or paths elsewhere are included as given.
                if (Path.IsPathRooted(file) && file.StartsWith(config.BuildingDirectory, StringComparison.OrdinalIgnoreCase))
                {
                    file = file.Substring(config.BuildingDirectory.Length + 1);
                }
                brg.IncludeData(file);
            }

            // This second vector at 0x200 comes after the touch data block placed from 0x5F and
            // again jumps to @@START.
            brg.OutputDirective("org 0x200");
            brg.OutputCommand(AsmCommand.JMP, "@@START");
            brg.OutputBlankLine();
            brg.IncludeFile("_NY9T_RAM.H");
            brg.IncludeFile("_NY9T_COMMAND.m");
            brg.IncludeFile("_NY9T_FUNCTION.m");
            brg.IncludeFile("_NY9T.ASM");

            // The serial control routines file is included when any of the foreground, BG1 or BG2
            // serial trigger flags is set.
            if (prog.Config.IsSet(ConfigId.FG_SERIAL_TRIGGER) ||
                prog.Config.IsSet(ConfigId.BG1_SERIAL_TRIGGER) ||
                prog.Config.IsSet(ConfigId.BG2_SERIAL_TRIGGER))
            {
                brg.IncludeFile("_NY9T_SC.asm");
            }

            brg.OutputBlankLine();
        }

        public void RenderEnd()
        {
            brg.OutputDirective("end");
            brg.OutputBlankLine();
        }

        #endregion

        /// <summary>
        /// With rolling code enabled, reserves one zero word each at 0x0E and 0x0F, just below the
        /// interrupt vector at 0x10. Whether or not that flag is set, it then asks the program
        /// profile to build the option converter and writes it with ICbFileWriter to ny9t.cb in the
        /// build directory. That file is recorded in prog.Context.GarbageFiles.
        /// </summary>
        private void renderConfigBlock()
        {
            if (prog.Config.IsSet(ConfigId.ROLLING_CODE))
            {
                brg.OutputDirective("org 0x0E"); brg.OutputCommand("dw", 0);
                brg.OutputDirective("org 0x0F"); brg.OutputCommand("dw", 0);
            }

            var converter = prog.Profile.GenerateOption(prog);
            var writer = context.ServiceProvider.GetService<ICbFileWriter>();
            var filename = Path.Combine(context.ServiceProvider.GetService<ICompileConfig>().BuildingDirectory, "ny9t.cb");

            writer.WriteTo(filename, prog.Body.Id, converter);

            prog.Context.GarbageFiles.Add(filename);
        }

        public void renderDirectScankey()
        {
            brg.OutputBlockComment("Direct Scankey");
            // Upper bound of the trailing alias loop; scan numbers above 24 get no fallback
            // aliases.
            var pinCount = 24;
            Func<Pin, Int32> calculatePinNumber = o => 4 * ((Int32)o.Port - (Int32)MicronPort.A) + (o.Feet + 1);

            var scanNumbersWithPaths = new List<Int32>();
            // Each pin is paired with its position among DIRECT_INPUT pins, in mapping order.
            var pins = prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT).Select((o, i) => new KeyValuePair<Int32, Pin>(i, o));

            foreach (var pin in pins)
            {
                // Each input state's path list holds the touch pins first, so a direct pin's slot
                // is its own position plus the number of touch pins; with three touch pins, the
                // first direct pin reads Paths[3].
                var index = pin.Key + prog.IOPinMapping.TouchPins.Count();
                var unit = pin.Value;
                var no = calculatePinNumber(unit);
                var press = new List<Int32>();
                var release = new List<Int32>();
                var hasPaths = false;

                // First pass collects the distinct groups that have a press or a release path at
                // this slot. A state's group is bits 4 to 7 of its Id and its value is bits 0 to
                // 3: Id 0x23 is group 2, value 3. The lists keep first-seen order, which becomes
                // the order of the group XCAJE entries.
                foreach (var kv in prog.InputStates)
                {
                    var state = kv.Value;
                    if (state.Paths.Count > index)
                    {
                        // The explicit cast requires each entry read here to be a
                        // QCodeInputStatePath; any other type throws InvalidCastException.
                        var key = (QCodeInputStatePath)state.Paths[index];
                        if (key.HasPressPath)
                        {
                            var group = (state.Id >> 4) & 0xF;
                            if (!press.Contains(group))
                            {
                                press.Add(group);
                            }
                            hasPaths = true;
                        }
                        if (key.HasReleasePath)
                        {
                            var group = (state.Id >> 4) & 0xF;
                            if (!release.Contains(group))
                            {
                                release.Add(group);
                            }
                            hasPaths = true;
                        }
                    }
                }

                // A pin with no press or release path in any state gets no handler here and is
                // covered by the alias loop at the end.
                if (hasPaths)
                {
                    scanNumbersWithPaths.Add(no);
                    if (press.Count > 0)
                    {
                        // The comment text is the pin's ToString output.
                        brg.OutputComment(unit + " push down");
                        brg.OutputLabel("@@_TR" + no + "R");
                        // With more than 15 input states the handler has two levels. This first
                        // block reads INPUT_STATE2 and pairs each group number with a sub-label
                        // @@_TR<no>R_<group>. With 15 or fewer states the block is not written, so
                        // the first group block below follows the @@_TR<no>R label directly.
                        if (prog.InputStates.Count > 15)
                        {
                            brg.OutputCommand(AsmCommand.MPG, RegisterPage.INPUT_STATE2_PAGE); //bank4 = INPUT_STATE2/RSV
                            brg.OutputCommand(AsmCommand.MVMA, RegisterName.INPUT_STATE2);  //INPUT_STATE2 = gpr
                            for (var i = 0; i < press.Count; i++)
                            {
                                brg.OutputCommand(AsmCommand.XCAJE, press[i], "@@_TR" + no + "R_" + press[i]);
                            }
                            // When none of the group entries applies, the block ends with a jump
                            // back to @@MAIN.
                            brg.OutputCommand(AsmCommand.XJMPMAIN, "@@MAIN");
                            brg.OutputBlankLine();
                        }
                    }
                    else
                    {
                        // A pin with only release paths still gets its press label, as an alias to
                        // @@MAIN.
                        brg.OutputAlias("@@_TR" + no + "R", "@@MAIN");
                        brg.OutputBlankLine();
                    }

                    //input state(press)
                    for (var i = 0; i < press.Count; i++)
                    {
                        // Second level: for each group, it reads INPUT_STATE1 and writes one XCAJE
                        // per state of that group. Each entry pairs the state's low four bits with
                        // the label of its path at this pin's slot. Example: state 0x23 with path
                        // Intro at this slot gives XCAJE 3 to the label RenderFormat builds for
                        // intro.
                        var id = press[i];
                        // The group sub-label is written only in the two-level case, matching the
                        // entries written by the group block above.
                        if (prog.InputStates.Count > 15)
                        {
                            brg.OutputLabel("@@_TR" + no + "R_" + id);
                        }

                        brg.OutputCommand(AsmCommand.MPG, RegisterPage.INPUT_STATE1_PAGE);  //bank5 = INPUT_STATE1
                        brg.OutputCommand(AsmCommand.MVMA, RegisterName.INPUT_STATE1);  //INPUT_STATE1 = gpr

                        foreach (var kv in prog.InputStates)
                        {
                            var state = kv.Value;
                            if (((state.Id >> 4) & 0xF) == id)
                            {
                                var bit = state.Id & 0xF;
                                if (index < state.Paths.Count)
                                {
                                    // The press side reads UpPath. Names are lowercased before the
                                    // dictionary lookups below, so lookups use the lowercased
                                    // name.
                                    var path = state.Paths[index].UpPath.ToLower();
                                    // An empty name or x means the state does nothing on this pin,
                                    // and no entry is written for it.
                                    if (state.Paths.Count > index && !"x".Equals(path) && !string.IsNullOrEmpty(path))
                                    {
                                        // A name found in prog.Paths gets a foreground path label.
                                        // Otherwise a name found in either background dictionary
                                        // gets a background path label. A name found in none of
                                        // them is skipped without output.
                                        if (prog.Paths.ContainsKey(path))
                                        {
                                            brg.OutputCommandWithComment("Input State: " + kv.Key, AsmCommand.XCAJE, bit, RenderFormat.FormatPathLabel(path));
                                        }
                                        else if (prog.Bg1Paths.ContainsKey(path) || prog.Bg2Paths.ContainsKey(path))
                                        {
                                            brg.OutputCommandWithComment("Input State: " + kv.Key, AsmCommand.XCAJE, bit, RenderFormat.FormatBgPathLabel(path));
                                        }
                                    }
                                }
                            }
                        }

                        // States without an entry fall through to the jump back to @@MAIN.
                        brg.OutputCommand(AsmCommand.XJMPMAIN, "@@MAIN");
                        brg.OutputBlankLine();
                    }

                    // The release side mirrors the press side with F labels; a pin with only press
                    // paths gets its F label aliased to @@MAIN.
                    if (release.Count > 0)
                    {
                        brg.OutputComment(unit + " release");
                        brg.OutputLabel("@@_TR" + no + "F");
                        if (prog.InputStates.Count > 15)
                        {
                            brg.OutputCommand(AsmCommand.MPG, RegisterPage.INPUT_STATE2_PAGE); //bank4 = INPUT_STATE2/RSV
                            brg.OutputCommand(AsmCommand.MVMA, RegisterName.INPUT_STATE2);  //INPUT_STATE2 = gpr
                            for (var i = 0; i < release.Count; i++)
                            {
                                brg.OutputCommand(AsmCommand.XCAJE, release[i], "@@_TR" + no + "F_" + release[i]);
                            }
                            brg.OutputCommand(AsmCommand.XJMPMAIN, "@@MAIN");
                            brg.OutputBlankLine();
                        }
                    }
                    else
                    {
                        brg.OutputAlias("@@_TR" + no + "F", "@@MAIN");
                        brg.OutputBlankLine();
                    }

                    //input state(release)
                    for (var i = 0; i < release.Count; i++)
                    {
                        var id = release[i];
                        if (prog.InputStates.Count > 15)
                        {
                            brg.OutputLabel("@@_TR" + no + "F_" + id);
                        }

                        brg.OutputCommand(AsmCommand.MPG, RegisterPage.INPUT_STATE1_PAGE);  //bank5 = INPUT_STATE1
                        brg.OutputCommand(AsmCommand.MVMA, RegisterName.INPUT_STATE1);  //INPUT_STATE1 = gpr

                        foreach (var kv in prog.InputStates)
                        {
                            var state = kv.Value;
                            if (((state.Id >> 4) & 0xF) == id)
                            {
                                var bit = state.Id & 0xF;
                                if (index < state.Paths.Count)
                                {
                                    // The release side reads DownPath at the same slot, lowercased
                                    // like UpPath above.
                                    var path = state.Paths[index].DownPath.ToLower();
                                    if (state.Paths.Count > index && !"x".Equals(path) && !string.IsNullOrEmpty(path))
                                    {
                                        if (prog.Paths.ContainsKey(path))
                                        {
                                            brg.OutputCommandWithComment("Input State: " + kv.Key, AsmCommand.XCAJE, bit, RenderFormat.FormatPathLabel(path));
                                        }
                                        else if (prog.Bg1Paths.ContainsKey(path) || prog.Bg2Paths.ContainsKey(path))
                                        {
                                            brg.OutputCommandWithComment("Input State: " + kv.Key, AsmCommand.XCAJE, bit, RenderFormat.FormatBgPathLabel(path));
                                        }
                                    }
                                }
                            }
                        }

                        brg.OutputCommand(AsmCommand.XJMPMAIN, "@@MAIN");
                        brg.OutputBlankLine();
                    }
                }
            }

            // Every scan number from 1 to 24 without handlers gets both its R and F labels aliased
            // to @@MAIN. A pin that has any handler is skipped here, since its missing side was
            // already aliased above.
            for (var i = 1; i <= pinCount; i++)
            {
                if (!scanNumbersWithPaths.Contains(i))
                {
                    brg.OutputAlias("@@_TR" + i + "R", "@@MAIN");
                    brg.OutputAlias("@@_TR" + i + "F", "@@MAIN");
                }
            }
        }

        private void renderTouchScankey()
        {
            brg.OutputBlockComment("Touch Scankey");

            // Same 1-based scan number formula as for direct pins; Feet 0 on port A is scan number
            // 1.
            Func<Pin, Int32> calculatePinNumber = o => 4 * ((Int32)o.Port - (Int32)MicronPort.A) + (o.Feet + 1);

            var scanNumbersWithPaths = new List<Int32>();
            var pins = prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.TOUCH).Select((o, i) => new KeyValuePair<Int32, Pin>(i, o));

            foreach (var pin in pins)
            {
                // No offset is added, because touch pins occupy the first slots of every state's
                // Paths.
                var index = pin.Key;
                var unit = pin.Value;
                var no = calculatePinNumber(unit);
                var press = new List<Int32>();
                var release = new List<Int32>();
                var hasPaths = false;

                foreach (var kv in prog.InputStates)
                {
                    var state = kv.Value;
                    if (state.Paths.Count > index)
                    {
                        var key = (QCodeInputStatePath)state.Paths[index];
                        if (key.HasPressPath)
                        {
                            var group = (state.Id >> 4) & 0xF;
                            if (!press.Contains(group))
                            {
                                press.Add(group);
                            }
                            hasPaths = true;
                        }
                        if (key.HasReleasePath)
                        {
                            var group = (state.Id >> 4) & 0xF;
                            if (!release.Contains(group))
                            {
                                release.Add(group);
                            }
                            hasPaths = true;
                        }
                    }
                }

                if (hasPaths)
                {
                    scanNumbersWithPaths.Add(no);
                    if (press.Count > 0)
                    {
                        brg.OutputComment(unit + " push down");
                        brg.OutputLabel("@@TOUCH_KEY_TR" + no + "R");
                        // The two-level group dispatch again applies only above 15 input states;
                        // the sub-labels carry the touch prefix.
                        if (prog.InputStates.Count > 15)
                        {
                            brg.OutputCommand(AsmCommand.MPG, RegisterPage.INPUT_STATE2_PAGE); //bank4 = INPUT_STATE2/RSV
                            brg.OutputCommand(AsmCommand.MVMA, RegisterName.INPUT_STATE2);  //INPUT_STATE2 = gpr
                            for (var i = 0; i < press.Count; i++)
                            {
                                brg.OutputCommand(AsmCommand.XCAJE, press[i], "@@TOUCH_KEY_TR" + no + "R_" + press[i]);
                            }
                            brg.OutputCommand(AsmCommand.XJMPMAIN, "@@MAIN");
                            brg.OutputBlankLine();
                        }
                    }
                    else
                    {
                        // A touch pin with only release paths still gets its press label, aliased
                        // to @@MAIN.
                        brg.OutputAlias("@@TOUCH_KEY_TR" + no + "R", "@@MAIN");
                        brg.OutputBlankLine();
                    }

                    //input state(press)
                    for (var i = 0; i < press.Count; i++)
                    {
                        var id = press[i];
                        if (prog.InputStates.Count > 15)
                        {
                            brg.OutputLabel("@@TOUCH_KEY_TR" + no + "R_" + id);
                        }

                        brg.OutputCommand(AsmCommand.MPG, RegisterPage.INPUT_STATE1_PAGE);  //bank5 = INPUT_STATE1
                        brg.OutputCommand(AsmCommand.MVMA, RegisterName.INPUT_STATE1);  //INPUT_STATE1 = gpr

                        foreach (var kv in prog.InputStates)
                        {
                            var state = kv.Value;
                            if (((state.Id >> 4) & 0xF) == id)
                            {
                                var bit = state.Id & 0xF;
                                if (index < state.Paths.Count)
                                {
                                    // As for direct keys, the touch press side reads UpPath and
                                    // the release side DownPath at the pin's slot.
                                    var path = state.Paths[index].UpPath.ToLower();
                                    if (state.Paths.Count > index && !"x".Equals(path) && !string.IsNullOrEmpty(path))
                                    {
                                        if (prog.Paths.ContainsKey(path))
                                        {
                                            brg.OutputCommandWithComment("Input State: " + kv.Key, AsmCommand.XCAJE, bit, RenderFormat.FormatPathLabel(path));
                                        }
                                        else if (prog.Bg1Paths.ContainsKey(path) || prog.Bg2Paths.ContainsKey(path))
                                        {
                                            brg.OutputCommandWithComment("Input State: " + kv.Key, AsmCommand.XCAJE, bit, RenderFormat.FormatBgPathLabel(path));
                                        }
                                    }
                                }
                            }
                        }

                        brg.OutputCommand(AsmCommand.XJMPMAIN, "@@MAIN");
                        brg.OutputBlankLine();
                    }

                    if (release.Count > 0)
                    {
                        brg.OutputComment(unit + " release");
                        brg.OutputLabel("@@TOUCH_KEY_TR" + no + "F");
                        if (prog.InputStates.Count > 15)
                        {
                            brg.OutputCommand(AsmCommand.MPG, RegisterPage.INPUT_STATE2_PAGE); //bank4 = INPUT_STATE2/RSV
                            brg.OutputCommand(AsmCommand.MVMA, RegisterName.INPUT_STATE2);  //INPUT_STATE2 = gpr
                            for (var i = 0; i < release.Count; i++)
                            {
                                brg.OutputCommand(AsmCommand.XCAJE, release[i], "@@TOUCH_KEY_TR" + no + "F_" + release[i]);
                            }
                            brg.OutputCommand(AsmCommand.XJMPMAIN, "@@MAIN");
                            brg.OutputBlankLine();
                        }
                    }
                    else
                    {
                        brg.OutputAlias("@@TOUCH_KEY_TR" + no + "F", "@@MAIN");
                        brg.OutputBlankLine();
                    }

                    //input state(release)
                    for (var i = 0; i < release.Count; i++)
                    {
                        var id = release[i];
                        if (prog.InputStates.Count > 15)
                        {
                            brg.OutputLabel("@@TOUCH_KEY_TR" + no + "F_" + id);
                        }

                        brg.OutputCommand(AsmCommand.MPG, RegisterPage.INPUT_STATE1_PAGE);  //bank5 = INPUT_STATE1
                        brg.OutputCommand(AsmCommand.MVMA, RegisterName.INPUT_STATE1);  //INPUT_STATE1 = gpr

                        foreach (var kv in prog.InputStates)
                        {
                            var state = kv.Value;
                            if (((state.Id >> 4) & 0xF) == id)
                            {
                                var bit = state.Id & 0xF;
                                if (index < state.Paths.Count)
                                {
                                    var path = state.Paths[index].DownPath.ToLower();
                                    if (state.Paths.Count > index && !"x".Equals(path) && !string.IsNullOrEmpty(path))
                                    {
                                        if (prog.Paths.ContainsKey(path))
                                        {
                                            brg.OutputCommandWithComment("Input State: " + kv.Key, AsmCommand.XCAJE, bit, RenderFormat.FormatPathLabel(path));
                                        }
                                        else if (prog.Bg1Paths.ContainsKey(path) || prog.Bg2Paths.ContainsKey(path))
                                        {
                                            brg.OutputCommandWithComment("Input State: " + kv.Key, AsmCommand.XCAJE, bit, RenderFormat.FormatBgPathLabel(path));
                                        }
                                    }
                                }
                            }
                        }

                        brg.OutputCommand(AsmCommand.XJMPMAIN, "@@MAIN");
                        brg.OutputBlankLine();
                    }
                }
            }

            // The ids are compared as integers; only NY9T001A uses the fixed list of four scan
            // numbers.
            if ((Int32)prog.Option.Body.Id == (Int32)MaskRomId.NY9T001A)
            {
                if (!scanNumbersWithPaths.Contains(1))
                {
                    // Each of scan numbers 1 to 4 without handlers gets both its R and F aliases
                    // pointing at @@MAIN.
                    brg.OutputAlias("@@Touch_Key_TR1R", "@@MAIN"); brg.OutputAlias("@@Touch_Key_TR1F", "@@MAIN");
                }

                if (!scanNumbersWithPaths.Contains(2))
                {
                    brg.OutputAlias("@@Touch_Key_TR2R", "@@MAIN"); brg.OutputAlias("@@Touch_Key_TR2F", "@@MAIN");
                }

                if (!scanNumbersWithPaths.Contains(3))
                {
                    brg.OutputAlias("@@Touch_Key_TR3R", "@@MAIN"); brg.OutputAlias("@@Touch_Key_TR3F", "@@MAIN");
                }

                if (!scanNumbersWithPaths.Contains(4))
                {
                    brg.OutputAlias("@@Touch_Key_TR4R", "@@MAIN"); brg.OutputAlias("@@Touch_Key_TR4F", "@@MAIN");
                }
            }
            else
            {
                // Other bodies are cast to IMicronMaskRom. Only their pins that support PA get
                // fallback aliases, each wrapped in an NY9TPin so the same scan number formula
                // applies.
                foreach (var unit in ((IMicronMaskRom)prog.Option.Body).Pins)
                {
                    if (unit.Supports(MicronPinFunction.PA))
                    {
                        var no = calculatePinNumber(new NY9TPin(unit.Port, unit.Feet));

                        if (!scanNumbersWithPaths.Contains(no))
                        {
                            brg.OutputAlias("@@Touch_Key_TR" + no + "R", "@@MAIN");
                            brg.OutputAlias("@@Touch_Key_TR" + no + "F", "@@MAIN");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Emits aliases for reserved registers grouped under page headings, plus the random
        /// registers, the non-user register pages and at most one bypass_autojudge pair. Nothing is
        /// written when the program has no registers, not even the random aliases.
        /// </summary>
        protected virtual void renderReservedRegisters()
        {
            if (prog.Registers.Count == 0)
            {
                return;
            }

            brg.OutputBlockComment("Reserved Registers");

            // With the Random option set, RANDOM_PAGE is page 0 and RANDOML is at 0x17. RANDOMH at
            // 0x18 is added only for a Random range of 16 or more.
            if (prog.Option.IsOptionSet(OptionId.Random))
            {
                brg.OutputAlias(RegisterPage.RANDOM_PAGE.ToString(), 0);
                brg.OutputAlias(RegisterName.RANDOML.ToString(), 0x17);
                if (prog.Option.Random >= 16)
                {
                    brg.OutputAlias(RegisterName.RANDOMH.ToString(), 0x18);
                }
            }

            brg.OutputBlankLine();

            //主要定義用來判斷Program是否有出現相關的RAM名稱決定是否輸出相關FM Code
            var delay = false;
            var touchf2 = false;
            var set = false;

            // A page heading is written whenever a register's page differs from the previous
            // register's, so registers not sorted by page produce repeated headings for the same
            // page.
            int lastRegisterPage = -1;

            foreach (var unit in prog.Registers)
            {
                if (unit.Page != lastRegisterPage)
                {
                    brg.OutputBlockComment(String.Format("Page {0}", unit.Page));
                    lastRegisterPage = unit.Page;
                }
                // Addresses are written in upper-case hex with a 0x prefix; address 26 becomes
                // 0x1A.
                brg.OutputAlias(unit.Name, "0x" + unit.Address.ToString("X"));

                // Name checks ignore case; delay and delay_flag both set the delay flag.
                if (String.Compare("delay", unit.Name, true) == 0 || String.Compare("delay_flag", unit.Name, true) == 0)
                {
                    delay = true;
                }
                else if (String.Compare("timer2c", unit.Name, true) == 0)
                {
                    set = true;
                }
                else if (String.Compare("touchf2", unit.Name, true) == 0)
                {
                    touchf2 = true;
                }

                // A user register also gets a byte alias. Every r is removed from its name and the
                // rest is parsed; the number is halved, and its parity chooses the l or h suffix.
                // Example: r5 gives x2h and r4 gives x2l, both at the register's own address.
                if (unit.IsUserRegister)
                {
                    var no = StringUtils.ParseInteger(unit.Name.Replace("r", ""), 1024);
                    var name = "x" + (no / 2);
                    name += (no % 2 == 0) ? "l" : "h";
                    brg.OutputAlias(name, "0x" + unit.Address.ToString("X"));
                }
            }

            brg.OutputBlankLine();
            //register pages
            brg.OutputBlockComment("Reserved Register Pages");

            // Only pages whose key is not a user page get an alias, written from the key's and
            // value's ToString text.
            foreach (var reservePage in prog.RegisterPages)
            {
                if (!reservePage.Key.IsUser)
                {
                    brg.OutputAlias(reservePage.Key.ToString(), reservePage.Value.ToString());
                }
            }
            brg.OutputBlankLine();

            // Only one bypass_autojudge pair is written, by priority: delay first, then timer2c,
            // then touchf2. The timer2c case uses the names ending in 2, and the other two cases
            // use the names ending in 1.
            if (delay || set || touchf2)
            {
                if (delay)
                {
                    brg.OutputAlias("bypass_autojudge1", "delay");
                    brg.OutputAlias("bypass_autojudge1_page", "delay_page");
                }
                else if (set)
                {
                    brg.OutputAlias("bypass_autojudge2", "timer2c");
                    brg.OutputAlias("bypass_autojudge2_page", "timer2c_page");
                }
                else if (touchf2)
                {
                    brg.OutputAlias("bypass_autojudge1", "touchf2");
                    brg.OutputAlias("bypass_autojudge1_page", "touch_page");
                }

                brg.OutputBlankLine();
            }
        }

        /// <summary>
        /// Builds per-port bit masks from the pin mapping, where bit n stands for the pin with Feet
        /// n, and emits them as aliases. They cover initial levels, key and touch key masks, IO
        /// values, scan groups, short debounce pins, the touch scan mask and busy-low outputs. Most
        /// are written only for ports with a matching pin, but BusyLow aliases are written for all
        /// of ports A to F.
        /// </summary>
        public void renderIOPinDefinition()
        {
            // DIRECT is the number of direct input pins and is omitted when there are none.
            if (directPinCount > 0)
            {
                brg.OutputAlias("DIRECT", directPinCount);
            }

            //initial
            var initialList = new Dictionary<MicronPort, Int32>();
            // Initial values per port. Reset pins always set their bit. Direct inputs with a
            // pull-up set it only when their initial state is High; direct inputs without a
            // pull-up set it when their output mode is ACMOS. Example: a reset pin at Feet 0 and a
            // pulled-up High input at Feet 2 on one port give 0b0101 = 5.
            foreach (var unit in prog.IOPinMapping.Pins)
            {
                if (unit.Usage == NY9TSpecialUsage.RESET)
                {
                    var value = 0;
                    if (initialList.ContainsKey(unit.Port))
                    {
                        value = initialList[unit.Port];
                    }
                    value |= (1 << unit.Feet);
                    initialList[unit.Port] = value;
                }
                else if (unit.Usage == NY9TSpecialUsage.DIRECT_INPUT)
                {
                    if (unit.InputMode == PinInputMode.WeakPullUp || unit.InputMode == PinInputMode.StrongPullUp)
                    {
                        var value = 0;
                        if (initialList.ContainsKey(unit.Port))
                        {
                            value = initialList[unit.Port];
                        }
                        if ((unit.OutputInitState == OutputInitial.High))//init為low不用設
                        {
                            value |= (1 << unit.Feet);
                        }
                        initialList[unit.Port] = value;
                    }
                    else if (unit.Usage == NY9TSpecialUsage.DIRECT_INPUT && unit.OutputMode == PinOutputMode.ACMOS)
                    {
                        var value = 0;
                        if (initialList.ContainsKey(unit.Port))
                        {
                            value = initialList[unit.Port];
                        }
                        value |= (1 << unit.Feet);
                        initialList[unit.Port] = value;
                    }
                }
            }

            // Direct outputs are handled after all other pins, so they can change bits already set
            // for their port: High sets the bit, and ACMOS without High clears it. The ACMOS mask
            // 0xF ^ (1 << Feet) also clears every bit above 3; Feet 1 keeps only bits 0, 2 and 3.
            // Other outputs leave the value unchanged but still create the port's entry.
            foreach (var unit in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT))
            {
                var port = unit.Port;
                var value = 0;
                if (initialList.ContainsKey(port))
                {
                    value = initialList[port];
                }
                if (unit.OutputInitState == OutputInitial.High)
                {
                    value |= (1 << unit.Feet);
                }
                else if (unit.OutputMode == PinOutputMode.ACMOS)
                {
                    value &= (0xF ^ (1 << unit.Feet));
                }
                initialList[port] = value;
            }

            // Only nonzero values are written; the comment replaces P with Port in the port's
            // ToString text.
            foreach (var io in initialList)
            {
                if (io.Value != 0)
                {
                    brg.OutputAlias(io.Key + "_Initial", io.Value, io.Key.ToString().Replace("P", "Port") + " initial value");
                }
            }

            //keypa=>portA
            var portHash1 = new Dictionary<MicronPort, Int32>();
            var portHash2 = new Dictionary<MicronPort, Int32>();
            // Touch pin masks per port are written as TOUCH_KEY<port> and direct input masks as
            // Key<port>. Two touch pins at Feet 0 and 3 of one port give 0x9.
            foreach (var unit in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.TOUCH))
            {
                var value = 0;
                if (portHash2.ContainsKey(unit.Port))
                {
                    value = portHash2[unit.Port];
                }
                value |= 1 << unit.Feet;
                portHash2[unit.Port] = value;
            }

            foreach (var unit in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT))
            {
                var value = 0;
                if (portHash1.ContainsKey(unit.Port))
                {
                    value = portHash1[unit.Port];
                }
                value |= 1 << unit.Feet;
                portHash1[unit.Port] = value;
            }

            foreach (var kv in portHash1)
            {
                brg.OutputAlias("Key" + kv.Key, kv.Value);
            }

            foreach (var kv in portHash2)
            {
                brg.OutputAlias("TOUCH_KEY" + kv.Key, kv.Value);
            }

            brg.OutputBlankLine();

            //keypa=>portA
            var portAIO = new Dictionary<MicronPort, Int32>();
            // IO values per port cover direct inputs, touch pins and direct outputs, but only
            // direct inputs set bits. A port holding only touch pins or outputs still gets
            // <port>IO_Initial with value 0.
            foreach (var unit in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT || o.Usage == NY9TSpecialUsage.TOUCH))
            {
                var value = 0;
                if (portAIO.ContainsKey(unit.Port))
                {
                    value = portAIO[unit.Port];
                }
                //直接input需要設pull high為1
                if (unit.Usage == NY9TSpecialUsage.DIRECT_INPUT)
                {
                    value |= 1 << unit.Feet;
                }
                portAIO[unit.Port] = value;
            }

            // Shifting 0 adds no bit, so direct outputs only make sure their port has an entry.
            foreach (var unit in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT))
            {
                var value = 0;
                if (portAIO.ContainsKey(unit.Port))
                {
                    value = portAIO[unit.Port];
                }
                value |= 0 << unit.Feet;
                portAIO[unit.Port] = value;
            }

            foreach (var kv in portAIO)
            {
                brg.OutputAlias(String.Format("{0}IO_Initial", kv.Key), kv.Value);
            }

            //reg tr
            var itemHash = new Dictionary<Int32, Int32>();
            var htItemHash = new Dictionary<Int32, Int32>();
            var portHash = new Dictionary<MicronPort, Int32>();
            // Direct inputs are grouped by scanId / 4 * 4, the 0-based index of the port's first
            // scan number. Each group collects the Feet bits of its pins. Since a port spans four
            // scan numbers, a group is one port.
            foreach (var unit in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT))
            {
                var scanId = 4 * ((Int32)unit.Port - (Int32)MicronPort.A) + unit.Feet;

                var pvalue = 0;
                if (portHash.ContainsKey(unit.Port))
                {
                    pvalue = portHash[unit.Port];
                }

                var gpNo = (scanId / 4) * 4;
                var itemValue = 0;
                if (itemHash.ContainsKey(gpNo))
                {
                    itemValue = itemHash[gpNo];
                }
                itemValue |= 1 << unit.Feet;
                itemHash[gpNo] = itemValue;

                pvalue |= 1 << unit.Feet; portHash[unit.Port] = pvalue;

                itemValue = 0;
                if (htItemHash.ContainsKey(gpNo))
                {
                    itemValue = htItemHash[gpNo];
                }
                itemValue |= 1 << unit.Feet;
                htItemHash[gpNo] = itemValue;
            }

            var offset = 0;
            foreach (var kv in itemHash)
            {
                // Names use 1-based bounds from the group start: for a port one above A, gpNo is 4
                // and the alias is TR5_8_INITIAL. A pin at Feet 2 there gives the value 4.
                brg.OutputAlias("TR" + (offset + kv.Key + 1) + "_" + (offset + kv.Key + 4) + "_INITIAL", kv.Value);
            }

            // HT_TR aliases use the same bounds, with a mask built the same way in htItemHash.
            foreach (var kv in htItemHash)
            {
                brg.OutputAlias("HT_TR" + (offset + kv.Key + 1) + "_" + (offset + kv.Key + 4) + "_INITIAL", kv.Value);
            }

            brg.OutputBlankLine();

            //debounce short pin
            var debouncePortA = 0; var debouncePortB = 0; var debouncePortC = 0; var debouncePortD = 0; var debouncePortE = 0; var debouncePortF = 0;
            // Short debounce pins build one mask for each of ports A to F, and pins on any other
            // port are ignored. A port's alias is written only when its mask is not zero.
            foreach (var unit in prog.Option.ShortDebouncePins)
            {
                switch (unit.Name.Port)
                {
                    case MicronPort.A:
                        debouncePortA |= (1 << unit.Name.Feet);
                        break;
                    case MicronPort.B:
                        debouncePortB |= (1 << unit.Name.Feet);
                        break;
                    case MicronPort.C:
                        debouncePortC |= (1 << unit.Name.Feet);
                        break;
                    case MicronPort.D:
                        debouncePortD |= (1 << unit.Name.Feet);
                        break;
                    case MicronPort.E:
                        debouncePortE |= (1 << unit.Name.Feet);
                        break;
                    case MicronPort.F:
                        debouncePortF |= (1 << unit.Name.Feet);
                        break;
                }
            }
            if (debouncePortA > 0)
            {
                brg.OutputAlias("ShortDebounce_KEYPA", debouncePortA);
            }
            if (debouncePortB > 0)
            {
                brg.OutputAlias("ShortDebounce_KEYPB", debouncePortB);
            }
            if (debouncePortC > 0)
            {
                brg.OutputAlias("ShortDebounce_KEYPC", debouncePortC);
            }
            if (debouncePortD > 0)
            {
                brg.OutputAlias("ShortDebounce_KEYPD", debouncePortD);
            }
            if (debouncePortE > 0)
            {
                brg.OutputAlias("ShortDebounce_KEYPE", debouncePortE);
            }
            if (debouncePortF > 0)
            {
                brg.OutputAlias("ShortDebounce_KEYPF", debouncePortF);
            }

            //touch pin
            var maxTouchId = 0;
            // TOUCH_KEY is one mask over all touch pins, setting bit 4 * (port offset from A) +
            // Feet, counted from 0. Feet 1 on port A and Feet 0 on the port one above A give bits
            // 1 and 4, so 0x12. The alias is skipped when there are no touch pins.
            foreach (var unit in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.TOUCH))
            {
                var scanId = 4 * ((Int32)unit.Port - (Int32)MicronPort.A) + unit.Feet;
                maxTouchId |= (1 << scanId);
            }

            if (maxTouchId != 0)
            {
                brg.OutputAlias("TOUCH_KEY", maxTouchId);
            }

            var portValues = new Dictionary<MicronPort, Int32>();
            // Busy-low mask per port: each direct output with OutputBusyLow sets its Feet bit, and
            // other outputs only create the port entry.
            foreach (var unit in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.DIRECT_OUTPUT))
            {
                var value = 0;

                if (portValues.ContainsKey(unit.Port))
                {
                    value = portValues[unit.Port];
                }

                if (unit.OutputBusyLow)
                {
                    value |= 1 << unit.Feet;
                }

                portValues[unit.Port] = value;
            }

            // All six ports get a BusyLow alias, with 0 for a port without busy-low outputs.
            foreach (var key in new[]
            {
                MicronPort.A,
                MicronPort.B,
                MicronPort.C,
                MicronPort.D,
                MicronPort.E,
                MicronPort.F,
            })
            {
                if (portValues.ContainsKey(key))
                {
                    brg.OutputAlias(String.Format("{0}_BusyLow", key), (int)portValues[key]);
                }
                else
                {
                    brg.OutputAlias(String.Format("{0}_BusyLow", key), 0);
                }
            }
        }

        /// <summary>
        /// Emits the OPTION block: scalar option aliases, user symbols, and a long series of
        /// #define switches and aliases. These are derived from prog.Config flags, Option values,
        /// path names and pins, and end with serial control sockets and collector definitions. Each
        /// switch is tested independently in a fixed order, and many are enabled by any of several
        /// flags.
        /// </summary>
        private void renderDefinition()
        {
            brg.OutputBlockComment("OPTION");

            brg.OutputAlias("SCANKEY_INTERVAL", prog.Option.ScankeyInterval);

            // With the Reset option set, a mode other than LowActive also writes RESET_Floating as
            // 1.
            if (prog.Option.IsOptionSet(OptionId.Reset))
            {
                if (prog.Option.ResetMode == ResetMode.LowActive)
                {
                    brg.OutputAlias("RESET", "b'0001'", "RESET pin assign to");
                }
                else
                {
                    brg.OutputAlias("RESET", "b'0001'", "RESET pin assign to");
                    brg.OutputAlias("RESET_Floating", "1", "RESET pin is floating");
                }
            }

            // TouchKeyWakeup maps BackToZero to 1 and NextState to 2; any other value writes no
            // alias.
            if (prog.Option.IsOptionSet(OptionId.TouchKeyWakeup))
            {
                var pa0wakeup = (QCode.TouchKeyWakeup)prog.Option.GetValue(OptionId.TouchKeyWakeup);
                if (pa0wakeup == QCode.TouchKeyWakeup.BackToZero)
                {
                    brg.OutputAlias("TOUCH_KEY_WAKEUP", 1);
                }
                else if (pa0wakeup == QCode.TouchKeyWakeup.NextState)
                {
                    brg.OutputAlias("TOUCH_KEY_WAKEUP", 2);
                }
            }

            //random
            if (prog.Option.Random > 0)
            {
                // RandomMax is written for any positive Random value, whether or not the Random
                // option flag tested for the register aliases is set.
                brg.OutputAlias("RandomMax", prog.Option.Random.ToString(), "Random range");
            }

            // Debounce, whose comment gives the time in ms, is written only when at least one
            // direct input pin exists.
            if (prog.IOPinMapping.Pins.Count(o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT) > 0)
            {
                brg.OutputAlias("Debounce", prog.Option.Debounce.ToString(), String.Format("debounce time = {0}ms", prog.Option.Debounce));
            }

            //symbol
            if (prog.Symbols.Count > 0)
            {
                brg.OutputBlockComment("SYMBOL");
                foreach (var symbol in prog.Symbols)
                {
                    // The register filter uses the lowercased key, but the alias keeps the
                    // symbol's original spelling. Keys whose remainder after removing every r
                    // parses to 0 to 31 are skipped. If parsing throws, the exception is swallowed
                    // and the symbol is still emitted.
                    var key = symbol.Key.ToLower();
                    var unit = symbol.Value;

                    if (key.StartsWith("r"))
                    {
                        try
                        {
                            int no = StringUtils.ParseInteger(key.Replace("r", ""), 1024);
                            if (no >= 0 && no <= 31)
                            {
                                continue;//寄存器為系統用不可輸出
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Symbols are written by type: numbers and ports as text, registers as their
                    // register value; a symbol of any other type is skipped.
                    if (unit.Type.Equals(NY9TSymbolType.NUMBER))
                    {
                        brg.OutputAlias(symbol.Key, unit.NumberValue.ToString());
                    }
                    else if (unit.Type.Equals(NY9TSymbolType.REGISTER))
                    {
                        brg.OutputAlias(symbol.Key, unit.RegisterValue);
                    }
                    else if (unit.Type.Equals(NY9TSymbolType.PORT))
                    {
                        brg.OutputAlias(symbol.Key, unit.PortValue.ToString());
                    }
                }

                brg.OutputBlankLine();
            }

            // SHORT_DEBOUNCE_FUNCTION accompanies the ShortDebounce_KEYP masks, which
            // renderIOPinDefinition writes after this method in RenderHeader.
            if (prog.Option.ShortDebouncePins.Count() > 0)
            {
                brg.OutputDirective("#define SHORT_DEBOUNCE_FUNCTION");
            }

            // TIMEBASE is the Timebase enum as an integer. TIMEBASE2 is 500 when the TimeBase2
            // option equals member 1 of ClockTimeBase2, and 4000 otherwise, including when the
            // option is unset.
            brg.OutputAlias("TIMEBASE", (Int32)prog.Option.Timebase);
            brg.OutputAlias("TIMEBASE2", ((QCode.ClockTimeBase2)1).Equals(prog.Option.GetValue(OptionId.TimeBase2)) ? 500 : 4000);

            //action
            brg.OutputAlias("ACTION_FRAMERATE", prog.Option.ActionFrameRate);
            // MAX_SCANID comes from getMaxScanId over the direct input and touch pins.
            brg.OutputAlias("MAX_SCANID", getMaxScanId(prog.IOPinMapping));

            // CALL1_Function is enabled by any foreground play, delay or wait flag, or by any SPI
            // command flag.
            if (prog.Config.IsSet(ConfigId.FG_DELAY) ||
                prog.Config.IsSet(ConfigId.FG_PLAYA) ||
                prog.Config.IsSet(ConfigId.FG_PLAYAS) ||
                prog.Config.IsSet(ConfigId.FG_PLAYPWM) ||
                prog.Config.IsSet(ConfigId.FG_PLAYPWMS) ||
                prog.Config.IsSet(ConfigId.FG_WAITA_N) ||
                prog.Config.IsSet(ConfigId.FG_WAITD_N) ||
                prog.Config.IsSet(ConfigId.FG_WAITPN) ||
                prog.Config.IsSet(ConfigId.SPI_PLAYS) ||
                prog.Config.IsSet(ConfigId.SPI_PLAYS_R) ||
                prog.Config.IsSet(ConfigId.SPI_PAUSE) ||
                prog.Config.IsSet(ConfigId.SPI_RESUME) ||
                prog.Config.IsSet(ConfigId.SPI_STOP))
            {
                brg.OutputDirective("#define CALL1_Function");
            }

            // BG1_FUNCTION and BG2_FUNCTION follow whether background paths exist, not config
            // flags. CALL2 and CALL3 are nested inside, so each needs both a path and a matching
            // flag.
            var hasBg1Path = prog.Bg1Paths.Count > 0;
            var hasBg2Path = prog.Bg2Paths.Count > 0;
            if (hasBg1Path)
            {
                brg.OutputDirective("#define BG1_FUNCTION");

                if (prog.Config.IsSet(ConfigId.BG1_DELAY) ||
                    prog.Config.IsSet(ConfigId.BG1_PLAYA) ||
                    prog.Config.IsSet(ConfigId.BG1_PLAYAS) ||
                    prog.Config.IsSet(ConfigId.BG1_PLAYPWM) ||
                    prog.Config.IsSet(ConfigId.BG1_PLAYPWMS) ||
                    prog.Config.IsSet(ConfigId.BG1_PLAYS) ||
                    prog.Config.IsSet(ConfigId.BG1_WAITA_N) ||
                    prog.Config.IsSet(ConfigId.BG1_WAITD_N) ||
                    prog.Config.IsSet(ConfigId.BG1_WAITPN))
                {
                    brg.OutputDirective("#define CALL2_Function");
                }
            }

            if (hasBg2Path)
            {
                brg.OutputDirective("#define BG2_FUNCTION");

                if (prog.Config.IsSet(ConfigId.BG2_DELAY) ||
                    prog.Config.IsSet(ConfigId.BG2_PLAYA) ||
                    prog.Config.IsSet(ConfigId.BG2_PLAYAS) ||
                    prog.Config.IsSet(ConfigId.BG2_PLAYPWM) ||
                    prog.Config.IsSet(ConfigId.BG2_PLAYPWMS) ||
                    prog.Config.IsSet(ConfigId.BG2_WAITA_N) ||
                    prog.Config.IsSet(ConfigId.BG2_WAITD_N) ||
                    prog.Config.IsSet(ConfigId.BG2_WAITPN))
                {
                    brg.OutputDirective("#define CALL3_Function");
                }
            }

            // CALL6_Function is enabled by any play, delay, wait or serial trigger flag of any
            // layer, or by USE_1KHZ.
            if (prog.Config.IsSet(ConfigId.FG_PLAYS) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYS) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYS) ||
                prog.Config.IsSet(ConfigId.FG_DELAY) ||
                prog.Config.IsSet(ConfigId.BG1_DELAY) ||
                prog.Config.IsSet(ConfigId.BG2_DELAY) ||
                prog.Config.IsSet(ConfigId.FG_PLAYA) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYA) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYA) ||
                prog.Config.IsSet(ConfigId.FG_PLAYAS) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYAS) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYAS) ||
                prog.Config.IsSet(ConfigId.FG_PLAYPWM) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYPWM) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYPWM) ||
                prog.Config.IsSet(ConfigId.FG_PLAYPWMS) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYPWMS) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYPWMS) ||
                prog.Config.IsSet(ConfigId.USE_1KHZ) ||
                prog.Config.IsSet(ConfigId.FG_WAITA_N) ||
                prog.Config.IsSet(ConfigId.FG_WAITD_N) ||
                prog.Config.IsSet(ConfigId.BG1_WAITA_N) ||
                prog.Config.IsSet(ConfigId.BG1_WAITD_N) ||
                prog.Config.IsSet(ConfigId.BG2_WAITA_N) ||
                prog.Config.IsSet(ConfigId.BG2_WAITD_N) ||
                prog.Config.IsSet(ConfigId.FG_WAITPN) ||
                prog.Config.IsSet(ConfigId.BG1_WAITPN) ||
                prog.Config.IsSet(ConfigId.BG2_WAITPN) ||
                prog.Config.IsSet(ConfigId.FG_SERIAL_TRIGGER) ||
                prog.Config.IsSet(ConfigId.BG1_SERIAL_TRIGGER) ||
                prog.Config.IsSet(ConfigId.BG2_SERIAL_TRIGGER))
            {
                brg.OutputDirective("#define CALL6_Function");
            }

            //Delay
            if (prog.Config.IsSet(ConfigId.FG_DELAY) ||
                prog.Config.IsSet(ConfigId.BG1_DELAY) ||
                prog.Config.IsSet(ConfigId.BG2_DELAY))
            {
                brg.OutputDirective("#define DELAY_FUNCTION");
            }

            if (prog.Config.IsSet(ConfigId.FG_DELAY))
            {
                brg.OutputDirective("#define FG_DELAY_FUNCTION");
            }

            if (prog.Config.IsSet(ConfigId.BG1_DELAY))
            {
                brg.OutputDirective("#define BG1_DELAY_FUNCTION");
            }

            if (prog.Config.IsSet(ConfigId.BG2_DELAY))
            {
                brg.OutputDirective("#define BG2_DELAY_FUNCTION");
            }

            // Stop
            if (prog.Config.IsSet(ConfigId.STOP))
            {
                brg.OutputDirective("#define STOPALL_FUNCTION");
            }

            if (prog.Config.IsSet(ConfigId.STOP_BG))
            {
                brg.OutputDirective("#define StopBG_Function");
            }

            // STOP implies the foreground stop. STOP or STOP_BG implies each background stop, but
            // only for a background that has paths.
            if (prog.Config.IsSet(ConfigId.STOP_FG) || prog.Config.IsSet(ConfigId.STOP))
            {
                brg.OutputDirective("#define StopFG_Function");
            }

            if (prog.Config.IsSet(ConfigId.STOP_BG1) || prog.Config.IsSet(ConfigId.STOP_BG) || prog.Config.IsSet(ConfigId.STOP))
            {
                if (prog.Bg1Paths.Count > 0)
                {
                    brg.OutputDirective("#define StopBG1_Function");
                }
            }

            if (prog.Config.IsSet(ConfigId.STOP_BG2) || prog.Config.IsSet(ConfigId.STOP_BG) || prog.Config.IsSet(ConfigId.STOP))
            {
                if (prog.Bg2Paths.Count > 0)
                {
                    brg.OutputDirective("#define StopBG2_Function");
                }
            }

            // USE_1KHZ enables two switches, Nop_Delay_Function and OUTPUT_1KHz_Function.
            if (prog.Config.IsSet(ConfigId.USE_1KHZ))
            {
                brg.OutputDirective("#define Nop_Delay_Function");
            }

            if (prog.Config.IsSet(ConfigId.USE_1KHZ))
            {
                brg.OutputDirective("#define OUTPUT_1KHz_Function");
            }

            if (prog.Config.IsSet(ConfigId.SDELAY))
            {
                brg.OutputDirective("#define SDelay_Function");
            }

            if (prog.Config.IsSet(ConfigId.RIGHT_SHIFT))
            {
                brg.OutputDirective("#define R_SHIFT_FUNCTION");
            }

            if (prog.Config.IsSet(ConfigId.LEFT_SHIFT))
            {
                brg.OutputDirective("#define L_SHIFT_FUNCTION");
            }

            if (prog.Config.IsSet(ConfigId.LEFT_SHIFT_16))
            {
                brg.OutputDirective("#define L_SHIFT16_Function");
            }

            if (prog.Config.IsSet(ConfigId.CHECKSUM))
            {
                brg.OutputDirective("#define Checksum_Function");
                brg.OutputBlankLine();
            }

            // Like Checksum_Function above, TABLE is followed by a blank line.
            if (prog.Tables.Count > 0)
            {
                brg.OutputDirective("#define TABLE");
                brg.OutputBlankLine();
            }

            // Paths named interrupt, main, wakeup and sleep switch on their hooks; interrupt also
            // enables RPT_BACKUP_Function below.
            if (prog.Paths.ContainsKey("interrupt"))
            {
                brg.OutputDirective("#define User_Interrupt_Function");
            }

            if (prog.Paths.ContainsKey("main"))
            {
                brg.OutputDirective("#define USER_MAIN_FUNCTION");
            }

            //wakeup : user command
            if (prog.Paths.ContainsKey("wakeup"))
            {
                brg.OutputDirective("#define WakeUp_Function");
            }

            //sleep : user command
            if (prog.Paths.ContainsKey("sleep"))
            {
                brg.OutputDirective("#define Sleep_Function");
            }

            if (prog.Paths.ContainsKey("interrupt"))
            {
                brg.OutputDirective("#define RPT_BACKUP_Function");
            }

            // The power-on trigger define is written only when the option is set and its value is
            // Off.
            if (prog.Option.IsOptionSet(OptionId.PowerOnResetTrigger))
            {
                if (OptionSwitch.Off.Equals(prog.Option.GetValue(OptionId.PowerOnResetTrigger)))
                {
                    brg.OutputDirective("#define PowerOn_Trigger_Disable_Function");
                }
            }

            // Calibration times are written only when touch pins exist and the interval is
            // positive. The enforce interval is turned from ms into seconds by integer division,
            // so 2500 becomes 2 and values below 1000 become 0.
            if (touchPinCount > 0)
            {
                if (prog.Option.AutoJudgeCalibrateIntervalInMs > 0)
                {
                    brg.OutputAlias("AUTOJUDGE_CALIBRATION_TIME", prog.Option.AutoJudgeCalibrateIntervalInMs);
                }

                if (prog.Option.EnforceCalibrateIntervalInMs > 0)
                {
                    brg.OutputAlias("ENFORCE_CALIBRATION_TIME", prog.Option.EnforceCalibrateIntervalInMs / 1000);
                }

            }

            if (prog.Config.IsSet(ConfigId.FG_WAITD_N) ||
                prog.Config.IsSet(ConfigId.BG1_WAITD_N) ||
                prog.Config.IsSet(ConfigId.BG2_WAITD_N) ||
                prog.Config.IsSet(ConfigId.FG_WAITPN) ||
                prog.Config.IsSet(ConfigId.BG1_WAITPN) ||
                prog.Config.IsSet(ConfigId.BG2_WAITPN))
            {
                brg.OutputDirective("#define Wait_Function");
            }

            // WaitDN_Function is also enabled by ALL_WAITD_N, which Wait_Function above does not
            // test.
            if (prog.Config.IsSet(ConfigId.FG_WAITD_N) ||
                prog.Config.IsSet(ConfigId.BG1_WAITD_N) ||
                prog.Config.IsSet(ConfigId.BG2_WAITD_N) ||
                prog.Config.IsSet(ConfigId.ALL_WAITD_N))
            {
                brg.OutputDirective("#define WaitDN_Function");
            }

            if (prog.Config.IsSet(ConfigId.FG_WAITD_N))
            {
                brg.OutputDirective("#define FG_WaitDN_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG1_WAITD_N))
            {
                brg.OutputDirective("#define BG1_WaitDN_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG2_WAITD_N))
            {
                brg.OutputDirective("#define BG2_WaitDN_Function");
            }

            if (prog.Config.IsSet(ConfigId.ALL_WAITD_N))
            {
                brg.OutputDirective("#define ALL_WaitDN_Function");
            }

            if (prog.Config.IsSet(ConfigId.FG_WAITD_N) ||
               prog.Config.IsSet(ConfigId.FG_WAITA_N) ||
               prog.Config.IsSet(ConfigId.FG_WAITPN))
            {
                brg.OutputDirective("#define FG_WAIT_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG1_WAITD_N) ||
                prog.Config.IsSet(ConfigId.BG1_WAITA_N) ||
                prog.Config.IsSet(ConfigId.BG1_WAITPN))
            {
                brg.OutputDirective("#define BG1_WAIT_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG2_WAITD_N) ||
                prog.Config.IsSet(ConfigId.BG2_WAITA_N) ||
                prog.Config.IsSet(ConfigId.BG2_WAITPN))
            {
                brg.OutputDirective("#define BG2_WAIT_Function");
            }

            if (prog.Config.IsSet(ConfigId.STOPD_FG) ||
                prog.Config.IsSet(ConfigId.STOPD_BG1) ||
                prog.Config.IsSet(ConfigId.STOPD_BG2) ||
                prog.Config.IsSet(ConfigId.STOP))
            {
                brg.OutputDirective("#define StopD_Function");
            }

            // StopD1 to StopD3 each need a stop request for its layer or STOP, together with that
            // layer's delay flag.
            if (prog.Config.IsSet(ConfigId.STOPD_FG) || prog.Config.IsSet(ConfigId.STOP))
            {
                if (prog.Config.IsSet(ConfigId.FG_DELAY))
                {
                    brg.OutputDirective("#define StopD1_Function");
                }
            }

            if (prog.Config.IsSet(ConfigId.STOPD_BG1) || prog.Config.IsSet(ConfigId.STOP))
            {
                if (prog.Config.IsSet(ConfigId.BG1_DELAY))
                {
                    brg.OutputDirective("#define StopD2_Function");
                }
            }

            if (prog.Config.IsSet(ConfigId.STOPD_BG2) || prog.Config.IsSet(ConfigId.STOP))
            {
                if (prog.Config.IsSet(ConfigId.BG2_DELAY))
                {
                    brg.OutputDirective("#define StopD3_Function");
                }
            }

            // Because && binds tighter than ||, PauseD is enabled by any PAUSED_ flag, or by a
            // layer's PAUSE_ flag together with that layer's DELAY flag.
            if (prog.Config.IsSet(ConfigId.PAUSED_FG) ||
                prog.Config.IsSet(ConfigId.PAUSED_BG1) ||
                prog.Config.IsSet(ConfigId.PAUSED_BG2) ||
                (prog.Config.IsSet(ConfigId.PAUSE_FG) && prog.Config.IsSet(ConfigId.FG_DELAY) ||
                 (prog.Config.IsSet(ConfigId.PAUSE_BG1) && prog.Config.IsSet(ConfigId.BG1_DELAY) ||
                  prog.Config.IsSet(ConfigId.PAUSE_BG2) && prog.Config.IsSet(ConfigId.BG2_DELAY))))
            {
                brg.OutputDirective("#define PauseD_Function");
            }

            // PauseD1 to PauseD3 each need the layer's PAUSED_ or PAUSE_ flag and its delay flag.
            if (prog.Config.IsSet(ConfigId.PAUSED_FG) || prog.Config.IsSet(ConfigId.PAUSE_FG))
            {
                if (prog.Config.IsSet(ConfigId.FG_DELAY))
                {
                    brg.OutputDirective("#define PauseD1_Function");
                }
            }

            if (prog.Config.IsSet(ConfigId.PAUSED_BG1) || prog.Config.IsSet(ConfigId.PAUSE_BG1))
            {
                if (prog.Config.IsSet(ConfigId.BG1_DELAY))
                {
                    brg.OutputDirective("#define PauseD2_Function");
                }
            }

            if (prog.Config.IsSet(ConfigId.PAUSED_BG2) || prog.Config.IsSet(ConfigId.PAUSE_BG2))
            {
                if (prog.Config.IsSet(ConfigId.BG2_DELAY))
                {
                    brg.OutputDirective("#define PauseD3_Function");
                }
            }

            if (prog.Config.IsSet(ConfigId.RESUMED_FG) ||
                prog.Config.IsSet(ConfigId.RESUMED_BG1) ||
                prog.Config.IsSet(ConfigId.RESUMED_BG2) ||
                (prog.Config.IsSet(ConfigId.PAUSE_FG) && prog.Config.IsSet(ConfigId.FG_DELAY) ||
                 (prog.Config.IsSet(ConfigId.PAUSE_BG1) && prog.Config.IsSet(ConfigId.BG1_DELAY) ||
                  prog.Config.IsSet(ConfigId.PAUSE_BG2) && prog.Config.IsSet(ConfigId.BG2_DELAY))))
            {
                brg.OutputDirective("#define ResumeD_Function");
            }

            if (prog.Config.IsSet(ConfigId.RESUMED_FG) || prog.Config.IsSet(ConfigId.RESUME_FG))
            {
                if (prog.Config.IsSet(ConfigId.FG_DELAY))
                {
                    brg.OutputDirective("#define ResumeD1_Function");
                }
            }

            if (prog.Config.IsSet(ConfigId.RESUMED_BG1) || prog.Config.IsSet(ConfigId.RESUME_BG1))
            {
                if (prog.Config.IsSet(ConfigId.BG1_DELAY))
                {
                    brg.OutputDirective("#define ResumeD2_Function");
                }
            }

            if (prog.Config.IsSet(ConfigId.RESUMED_BG2) || prog.Config.IsSet(ConfigId.RESUME_BG2))
            {
                if (prog.Config.IsSet(ConfigId.BG2_DELAY))
                {
                    brg.OutputDirective("#define ResumeD3_Function");
                }
            }

            // Action_Function covers play, pause, resume and wait-action flags. The per-layer
            // PlayA and PlayAS switches inside are tested only when one of the play flags is set.
            if (prog.Config.IsSet(ConfigId.FG_PLAYA) ||
                prog.Config.IsSet(ConfigId.FG_PLAYAS) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYA) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYAS) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYA) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYAS) ||
                prog.Config.IsSet(ConfigId.FG_PLAYA_VIO) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYA_VIO) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYA_VIO) ||
                prog.Config.IsSet(ConfigId.FG_PLAYAS_VIO) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYAS_VIO) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYAS_VIO) ||
                prog.Config.IsSet(ConfigId.PAUSEA) ||
                prog.Config.IsSet(ConfigId.RESUMEA) ||
                prog.Config.IsSet(ConfigId.FG_WAITA_N) ||
                prog.Config.IsSet(ConfigId.BG1_WAITA_N) ||
                prog.Config.IsSet(ConfigId.BG2_WAITA_N))
            {
                brg.OutputDirective("#define Action_Function");

                if (prog.Config.IsSet(ConfigId.FG_PLAYA) ||
                    prog.Config.IsSet(ConfigId.FG_PLAYAS) ||
                    prog.Config.IsSet(ConfigId.BG1_PLAYA) ||
                    prog.Config.IsSet(ConfigId.BG1_PLAYAS) ||
                    prog.Config.IsSet(ConfigId.BG2_PLAYA) ||
                    prog.Config.IsSet(ConfigId.BG2_PLAYAS) ||
                    prog.Config.IsSet(ConfigId.FG_PLAYA_VIO) ||
                    prog.Config.IsSet(ConfigId.BG1_PLAYA_VIO) ||
                    prog.Config.IsSet(ConfigId.BG2_PLAYA_VIO) ||
                    prog.Config.IsSet(ConfigId.FG_PLAYAS_VIO) ||
                    prog.Config.IsSet(ConfigId.BG1_PLAYAS_VIO) ||
                    prog.Config.IsSet(ConfigId.BG2_PLAYAS_VIO))
                {
                    if (prog.Config.IsSet(ConfigId.FG_PLAYA))
                    {
                        brg.OutputDirective("#define FG_PlayA_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.BG1_PLAYA))
                    {
                        brg.OutputDirective("#define BG1_PlayA_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.BG2_PLAYA))
                    {
                        brg.OutputDirective("#define BG2_PlayA_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.FG_PLAYAS))
                    {
                        brg.OutputDirective("#define FG_PlayAS_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.BG1_PLAYAS))
                    {
                        brg.OutputDirective("#define BG1_PlayAS_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.BG2_PLAYAS))
                    {
                        brg.OutputDirective("#define BG2_PlayAS_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.FG_PLAYA_VIO))
                    {
                        brg.OutputDirective("#define FG_PlayA_VIO_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.BG1_PLAYA_VIO))
                    {
                        brg.OutputDirective("#define BG1_PlayA_VIO_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.BG2_PLAYA_VIO))
                    {
                        brg.OutputDirective("#define BG2_PlayA_VIO_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.FG_PLAYAS_VIO))
                    {
                        brg.OutputDirective("#define FG_PlayAS_VIO_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.BG1_PLAYAS_VIO))
                    {
                        brg.OutputDirective("#define BG1_PlayAS_VIO_Function");
                    }

                    if (prog.Config.IsSet(ConfigId.BG2_PLAYAS_VIO))
                    {
                        brg.OutputDirective("#define BG2_PlayAS_VIO_Function");
                    }
                }
            }

            // WaitAN_Function covers the three per-layer wait-action flags; ALL_WAITA_N enables
            // only ALL_WaitAN_Function below.
            if (prog.Config.IsSet(ConfigId.FG_WAITA_N) ||
                prog.Config.IsSet(ConfigId.BG1_WAITA_N) ||
                prog.Config.IsSet(ConfigId.BG2_WAITA_N))
            {
                brg.OutputDirective("#define WaitAN_Function");
            }

            if (prog.Config.IsSet(ConfigId.FG_WAITA_N))
            {
                brg.OutputDirective("#define FG_WaitAN_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG1_WAITA_N))
            {
                brg.OutputDirective("#define BG1_WaitAN_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG2_WAITA_N))
            {
                brg.OutputDirective("#define BG2_WaitAN_Function");
            }

            if (prog.Config.IsSet(ConfigId.ALL_WAITA_N))
            {
                brg.OutputDirective("#define ALL_WaitAN_Function");
            }

            // The action channel, port and type aliases below are written only when a play flag of
            // any layer is set.
            if (prog.Config.IsSet(ConfigId.FG_PLAYA) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYA) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYA) ||
                prog.Config.IsSet(ConfigId.FG_PLAYAS) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYAS) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYAS) ||
                prog.Config.IsSet(ConfigId.FG_PLAYA_VIO) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYA_VIO) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYA_VIO) ||
                prog.Config.IsSet(ConfigId.FG_PLAYAS_VIO) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYAS_VIO) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYAS_VIO))
            {
                var value = 0;
                // Action_Channel sets bit channel - 1 for each channel, so channels 1 and 3 give
                // 0x5. It is skipped when there are no channels.
                foreach (var channel in prog.actionChannels)
                {
                    value |= 1 << (channel - 0x01);
                }

                if (0 < value)
                {
                    brg.OutputAlias("Action_Channel", "0x" + value.ToString("X"));
                }

                // Action_Period_Function follows the ActionCompression option being On.
                if (prog.Option.ActionCompression == OptionSwitch.On)
                {
                    brg.OutputDirective("#define Action_Period_Function");
                }

                // P1_AIO to P6_AIO name the distinct ports used by VDX pins and action pins, in
                // sorted enum order. Slots past the last used port get 0xF: with two ports used,
                // P3_AIO to P6_AIO are 0xF. Only the first six ports are written.
                var vdxService = provider.GetService<IVdxService>();
                var actionService = provider.GetService<IActionService>();
                var actualPorts = vdxService.VdxPins.Concat(actionService.Pins.Select(p => p.Name)).Select(o => o.Port)
                    .Distinct().ToList();
                actualPorts.Sort();
                for (int i = 0; i < 6; i++)
                {
                    string name = string.Format("P{0}_AIO", i + 1);
                    if (i < actualPorts.Count)
                    {
                        brg.OutputAlias(name, actualPorts[i].ToString());
                    }
                    else
                    {
                        brg.OutputAlias(name, 0xF);
                    }
                }
                // Each channel's type ORs the VDX and VIO type values whose flags are set and is
                // written only when nonzero. Channels 1 to 7 pass it as a hex string, channel 8 as
                // an integer.
                var actionType = 0x00;
                //action1
                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VDX_CH1))
                {
                    actionType |= (int)QCode.ActionChannelType.VDX;
                }

                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VIO_CH1))
                {
                    actionType |= (int)QCode.ActionChannelType.VIO;
                }

                if (actionType > 0)
                {
                    brg.OutputAlias("ACTION1_TYPE ", actionType.ToString("X"));
                }

                //action2
                actionType = 0x00;
                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VDX_CH2))
                {
                    actionType |= (int)QCode.ActionChannelType.VDX;
                }

                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VIO_CH2))
                {
                    actionType |= (int)QCode.ActionChannelType.VIO;
                }

                if (actionType > 0)
                {
                    brg.OutputAlias("ACTION2_TYPE ", actionType.ToString("X"));
                }

                //action3
                actionType = 0x00;
                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VDX_CH3))
                {
                    actionType |= (int)QCode.ActionChannelType.VDX;
                }

                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VIO_CH3))
                {
                    actionType |= (int)QCode.ActionChannelType.VIO;
                }

                if (actionType > 0)
                {
                    brg.OutputAlias("ACTION3_TYPE ", actionType.ToString("X"));
                }

                //action4
                actionType = 0x00;
                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VDX_CH4))
                {
                    actionType |= (int)QCode.ActionChannelType.VDX;
                }

                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VIO_CH4))
                {
                    actionType |= (int)QCode.ActionChannelType.VIO;
                }

                if (actionType > 0)
                {
                    brg.OutputAlias("ACTION4_TYPE ", actionType.ToString("X"));
                }

                //action5
                actionType = 0x00;
                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VDX_CH5))
                {
                    actionType |= (int)QCode.ActionChannelType.VDX;
                }

                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VIO_CH5))
                {
                    actionType |= (int)QCode.ActionChannelType.VIO;
                }

                if (actionType > 0)
                {
                    brg.OutputAlias("ACTION5_TYPE ", actionType.ToString("X"));
                }

                //action6
                actionType = 0x00;
                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VDX_CH6))
                {
                    actionType |= (int)QCode.ActionChannelType.VDX;
                }

                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VIO_CH6))
                {
                    actionType |= (int)QCode.ActionChannelType.VIO;
                }

                if (actionType > 0)
                {
                    brg.OutputAlias("ACTION6_TYPE ", actionType.ToString("X"));
                }

                //action7
                actionType = 0x00;
                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VDX_CH7))
                {
                    actionType |= (int)QCode.ActionChannelType.VDX;
                }

                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VIO_CH7))
                {
                    actionType |= (int)QCode.ActionChannelType.VIO;
                }

                if (actionType > 0)
                {
                    brg.OutputAlias("ACTION7_TYPE ", actionType.ToString("X"));
                }

                //action8
                actionType = 0x00;
                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VDX_CH8))
                {
                    actionType |= (int)QCode.ActionChannelType.VDX;
                }

                if (prog.Config.IsSet(ConfigId.ACTION_TYPE_VIO_CH8))
                {
                    actionType |= (int)QCode.ActionChannelType.VIO;
                }

                if (actionType > 0)
                {
                    brg.OutputAlias("ACTION8_TYPE ", actionType);
                }

            }

            if (prog.Config.IsSet(ConfigId.HOLDA))
            {
                brg.OutputDirective("#define HoldA_Function");
            }

            // SPECIAL_TIMER_PATH sets one bit per timer path that exists with at least one step,
            // from 0x80 for 4sec down to 0x01 for 256us. Non-empty 1sec and 1ms paths give 0x40 +
            // 0x04 = 0x44. The alias is always written, as 0 when no path qualifies.
            int extensionValue = 0;
            Func<string, bool> findPath = name =>
                prog.Paths.ContainsKey(name) && prog.Paths[name].Steps.Count > 0;

            if (findPath("4sec"))
            {
                extensionValue += 0x80;
            }

            if (findPath("1sec"))
            {
                extensionValue += 0x40;
            }

            if (findPath("500ms"))
            {
                extensionValue += 0x20;
            }

            if (findPath("4ms"))
            {
                extensionValue += 0x10;
            }

            if (findPath("2ms"))
            {
                extensionValue += 0x08;
            }

            if (findPath("1ms"))
            {
                extensionValue += 0x04;
            }

            if (findPath("512us"))
            {
                extensionValue += 0x02;
            }

            if (findPath("256us"))
            {
                extensionValue += 0x01;
            }

            brg.OutputAlias("SPECIAL_TIMER_PATH", extensionValue);

            // findPath also requires steps, so an empty Enforce_Calibrate path does not enable the
            // define.
            if (findPath("Enforce_Calibrate"))
            {
                brg.OutputDirective("#define ENFORCE_CALIBRATE_PATH");
            }

            // An unset SWResetLevel leaves -1, which skips the switch just as the Disable level
            // does; otherwise SWReset must also be On.
            var swResetLevel = -1;
            swResetLevel = (Int32)(prog.Option.GetValue(OptionId.SWResetLevel) ?? swResetLevel);
            if (swResetLevel != -1 && swResetLevel != (Int32)QCode.SWResetLevel.Disable)
            {
                if (OptionSwitch.On.Equals(prog.Option.GetValue(OptionId.SWReset)))
                {
                    brg.OutputDirective("#define SW_RESET_Function");
                }
            }

            // ENLARGE_Function needs a touch key file in Normal scan mode with enlarged scan time.
            if (null != prog.TouchkeyFile)
            {
                if (QFile.ScanMode.Normal == prog.TouchkeyFile.ScanMode && prog.TouchkeyFile.IsScanTimeEnlarged)
                {
                    brg.OutputDirective("#define ENLARGE_Function");
                }
            }

            // Only the key is checked here, so a 1sec, 4sec or 500ms path counts even with no
            // steps, unlike SPECIAL_TIMER_PATH above.
            if (prog.Option.AutoJudgeCalibrateIntervalInMs > 0 ||
                prog.Option.EnforceCalibrateIntervalInMs > 0 ||
                prog.Paths.ContainsKey("1sec") ||
                prog.Paths.ContainsKey("4sec") ||
                prog.Paths.ContainsKey("500ms"))
            {
                brg.OutputDirective("#define BT2_WAKEUP_Function");
            }

            // PA0_WAKEUP_Function is written when the TouchKeyWakeup value equals the enum member
            // with value 0; an unset option does not match.
            var touchkeyWakeup = (QCode.TouchKeyWakeup)0;
            if (touchkeyWakeup.Equals(prog.Option.GetValue(OptionId.TouchKeyWakeup)))
            {
                brg.OutputDirective("#define PA0_WAKEUP_Function");
            }

            //Touch key debounce
            brg.OutputAlias("Touchkey_Debounce_Frame", prog.Option.GetValue(OptionId.TouchKeyDebounceInFrame));
            // Action_Mark_Function follows whether any action mark state exists.
            if (prog.ActionMarkStates.Count > 0) {
                brg.OutputDirective("#define Action_Mark_Function");
            }
            //action loop
            int actionLoopValue = 0;
            // Action_Loop_Channel sets bit i for each of ActionLoop entries 0 to 7 that is true,
            // written in lowercase hex; entries 0 and 2 give 0x5. The loop reads all eight
            // indices, so ActionLoop must hold at least eight entries.
            for (var i = 7; i >= 0; i--)
            {
                if (prog.ActionLoop[i])
                {
                    actionLoopValue += (1 << i);
                }
            }
            if (actionLoopValue > 0)
            {
                brg.OutputDirective("#define\tAction_Loop_Function");
                brg.OutputAlias("Action_Loop_Channel", "0x" + actionLoopValue.ToString("x"));
            }

            //action ext
            if (prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH1) ||
                prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH2) ||
                prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH3) ||
                prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH4) ||
                prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH5) ||
                prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH6) ||
                prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH7) ||
                prog.Config.IsSet(ConfigId.ACTION_VDX_EXTENSION_CH8))
            {
                brg.OutputDirective("#define ACTION_Extension_VDX_Function");
            }
            // The VDX and VIX extension switches are each enabled by their flag on any of the
            // eight channels.
            if (prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH1) ||
                prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH2) ||
                prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH3) ||
                prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH4) ||
                prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH5) ||
                prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH6) ||
                prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH7) ||
                prog.Config.IsSet(ConfigId.ACTION_VIX_EXTENSION_CH8))
            {
                brg.OutputDirective("#define ACTION_Extension_VIX_Function");
            }

            // ACTION_INT is 1 only for InterruptService.NO. TIMER_INT is 1 for Touch or NO and 0
            // for any other service.
            brg.OutputAlias("ACTION_INT", prog.Option.InterruptService == InterruptService.NO ? 1 : 0);
            brg.OutputAlias("TIMER_INT", prog.Option.InterruptService == InterruptService.Touch ||
                prog.Option.InterruptService == InterruptService.NO ? 1 : 0);

            if (prog.Config.IsSet(ConfigId.FG_PLAYPWM) ||
                prog.Config.IsSet(ConfigId.FG_PLAYPWMS) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYPWM) ||
                prog.Config.IsSet(ConfigId.BG1_PLAYPWMS) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYPWM) ||
                prog.Config.IsSet(ConfigId.BG2_PLAYPWMS))
            {
                brg.OutputDirective("#define PWMIO_Function");
            }

            // Each layer's PlayPWM switch is also set by its PlayPWMS flag, which alone sets the
            // matching PlayPWMS switch.
            if (prog.Config.IsSet(ConfigId.FG_PLAYPWM) || prog.Config.IsSet(ConfigId.FG_PLAYPWMS))
            {
                brg.OutputDirective("#define FG_PlayPWM_Function");
            }

            if (prog.Config.IsSet(ConfigId.FG_PLAYPWMS))
            {
                brg.OutputDirective("#define FG_PlayPWMS_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG1_PLAYPWM) || prog.Config.IsSet(ConfigId.BG1_PLAYPWMS))
            {
                brg.OutputDirective("#define BG1_PlayPWM_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG1_PLAYPWMS))
            {
                brg.OutputDirective("#define BG1_PlayPWMS_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG2_PLAYPWM) || prog.Config.IsSet(ConfigId.BG2_PLAYPWMS))
            {
                brg.OutputDirective("#define BG2_PlayPWM_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG2_PLAYPWMS))
            {
                brg.OutputDirective("#define BG2_PlayPWMS_Function");
            }

            // PWMIO_PORT uses Feet as the bit, moved up by 4 for port F: Feet 1 on port E gives
            // bit 1, and Feet 1 on port F gives bit 5. Pins on other ports use the low bits
            // unshifted.
            var pwmioPort = 0;
            foreach (var unit in prog.IOPinMapping.Pins.Where(o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT))
            {
                var temp = unit.Feet;
                if (unit.Port == MicronPort.F)
                {
                    temp += 4;
                }
                pwmioPort |= 1 << temp;
            }
            brg.OutputAlias("PWMIO_PORT", pwmioPort);

            if (prog.Config.IsSet(ConfigId.FG_WAITPN) || prog.Config.IsSet(ConfigId.BG1_WAITPN) || prog.Config.IsSet(ConfigId.BG2_WAITPN))
            {
                brg.OutputDirective("#define WaitPN_Function");
            }

            if (prog.Config.IsSet(ConfigId.FG_WAITPN))
            {
                brg.OutputDirective("#define FG_WaitPN_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG1_WAITPN))
            {
                brg.OutputDirective("#define BG1_WAITPN_Function");
            }

            if (prog.Config.IsSet(ConfigId.BG2_WAITPN))
            {
                brg.OutputDirective("#define BG2_WAITPN_Function");
            }

            // PWMOut_Function needs at least one PWM output table entry or the PWMOUT_XI flag.
            if (prog.Config.PWMOutTableEntries.Count() > 0 || prog.Config.IsSet(ConfigId.PWMOUT_XI))
            {
                brg.OutputDirective("#define PWMOut_Function");
            }

            if (prog.Config.IsSet(ConfigId.PWMOUT_XI))
            {
                brg.OutputDirective("#define PWMOut_Xi_Function");
            }

            // Serial control aliases are written only when the option holds a value, which is cast
            // to a list of modes. Complement turns on all three sockets using its CTRL pin
            // options. Otherwise each socket follows its own mode: UART for socket 1, SPI for
            // socket 2 and CustomerSocket for socket 3.
            var serialControlMode = prog.Option.GetValue(OptionId.SerialControl);
            if (serialControlMode != null)
            {
                var mode = (List<QCode.SerialControlMode>)serialControlMode;

                // Socket 1 takes its clock pin from SocketTXPin1_in_CTRL under Complement, or from
                // SocketTXPin1_in_UART otherwise. Its data pin comes from SocketTXPin3 or
                // SocketTXPin2_UART. Each selected option must hold a pin, since a null value
                // fails at the Port access below.
                if (mode.Contains(QCode.SerialControlMode.Complement) ||
                    mode.Contains(QCode.SerialControlMode.UART))
                {
                    ////socket(1) define
                    QCode.PinName socket1_TXtoCLKTX_in_complement = null;
                    QCode.PinName socket1_TXtoDataTX_Out = null;
                    if (mode.Contains(QCode.SerialControlMode.Complement))
                    {
                        socket1_TXtoCLKTX_in_complement = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin1_in_CTRL);
                    }
                    else
                    {
                        socket1_TXtoCLKTX_in_complement = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin1_in_UART);
                    }

                    if (mode.Contains(QCode.SerialControlMode.Complement))
                    {
                        socket1_TXtoDataTX_Out = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin3);
                    }
                    else
                    {
                        socket1_TXtoDataTX_Out = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin2_UART);
                    }

                    // Pins are written as a port name plus a one-hot mask; Feet 2 gives 4.
                    brg.OutputAlias("SC1_CLK_TX_PORT", socket1_TXtoCLKTX_in_complement.Port.ToString());
                    brg.OutputAlias("SC1_CLK_TX_PIN", 1 << socket1_TXtoCLKTX_in_complement.Feet);
                    brg.OutputAlias("SC1_DATA_TX_PORT", socket1_TXtoDataTX_Out.Port.ToString());
                    brg.OutputAlias("SC1_DATA_TX_PIN", 1 << socket1_TXtoDataTX_Out.Feet);

                    // SC1_Carrier is 2 under Complement. In UART mode, member 0 of
                    // SerialControlSpiClockTrigger gives 1 and member 1 gives 0; any other value
                    // writes no carrier alias.
                    if (mode.Contains(QCode.SerialControlMode.Complement))
                    {
                        brg.OutputAlias("SC1_Carrier", 2);
                    }
                    else
                    {
                        var uart_socket1_rtf = prog.Option.GetValue(OptionId.SocketRTF1);
                        if (((QCode.SerialControlSpiClockTrigger)0).Equals(uart_socket1_rtf))
                        {
                            brg.OutputAlias("SC1_Carrier", 1);
                        }
                        else if (((QCode.SerialControlSpiClockTrigger)1).Equals(uart_socket1_rtf))
                        {
                            brg.OutputAlias("SC1_Carrier", 0);
                        }
                    }

                    brg.OutputDirective("#define SC1_TX_Function");
                    // Each active socket's TX entry points alias the shared @@SI_TX1 to @@SI_TX4
                    // labels and the si_tx_page page.
                    brg.OutputAlias("Sc1_TX1", "@@SI_TX1");
                    brg.OutputAlias("Sc1_TX2", "@@SI_TX2");
                    brg.OutputAlias("Sc1_TX3", "@@SI_TX3");
                    brg.OutputAlias("Sc1_TX4", "@@SI_TX4");
                    brg.OutputAlias("SC1_TX_Page", "si_tx_page");
                }

                // Socket 2 takes its RST pin from SocketTXPin3 under Complement or
                // SocketTXPin2_SPI otherwise. Its data pin comes from SocketTXPin2_CTRL or
                // SocketTXPin1_in_SPI.
                if (mode.Contains(QCode.SerialControlMode.Complement) ||
                    mode.Contains(QCode.SerialControlMode.SPI))
                {
                    //socket(2) define
                    QCode.PinName socket2_DataToRST_complement = null;
                    QCode.PinName socket2_DataTX_In_complement = null;
                    if (mode.Contains(QCode.SerialControlMode.Complement))
                    {
                        socket2_DataToRST_complement = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin3);
                    }
                    else
                    {
                        socket2_DataToRST_complement = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin2_SPI);
                    }

                    if (mode.Contains(QCode.SerialControlMode.Complement))
                    {
                        socket2_DataTX_In_complement = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin2_CTRL);
                    }
                    else
                    {
                        socket2_DataTX_In_complement = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin1_in_SPI);
                    }

                    brg.OutputAlias("SC2_RST_PORT", socket2_DataToRST_complement.Port.ToString());
                    brg.OutputAlias("SC2_RST_PIN", 1 << socket2_DataToRST_complement.Feet);
                    brg.OutputAlias("SC2_DATA_PORT", socket2_DataTX_In_complement.Port.ToString());
                    brg.OutputAlias("SC2_DATA_PIN", 1 << socket2_DataTX_In_complement.Feet);
                    brg.OutputDirective("#define SC2_TX_Function");
                    brg.OutputAlias("Sc2_TX1", "@@SI_TX1");
                    brg.OutputAlias("Sc2_TX2", "@@SI_TX2");
                    brg.OutputAlias("Sc2_TX3", "@@SI_TX3");
                    brg.OutputAlias("Sc2_TX4", "@@SI_TX4");
                    brg.OutputAlias("SC2_TX_Page", "si_tx_page");
                }

                // Socket 3 takes its data pin from SocketTXPin1_in_CTRL under Complement or
                // SocketTXPin1_in_CUST otherwise.
                if (mode.Contains(QCode.SerialControlMode.Complement) ||
                    mode.Contains(QCode.SerialControlMode.CustomerSocket))
                {
                    //socket(3) define
                    QCode.PinName Customer_Socket3_DataTX_In_complement = null;
                    if (mode.Contains(QCode.SerialControlMode.Complement))
                    {
                        Customer_Socket3_DataTX_In_complement = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin1_in_CTRL);
                    }
                    else
                    {
                        Customer_Socket3_DataTX_In_complement = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin1_in_CUST);
                    }

                    var customer_socket3_busylow = prog.Option.GetValue(OptionId.SocketBusy3);
                    brg.OutputAlias("SC3_DATA_TX_PORT", Customer_Socket3_DataTX_In_complement.Port.ToString());
                    brg.OutputAlias("SC3_DATA_TX_PIN", 1 << Customer_Socket3_DataTX_In_complement.Feet);

                    // SC3_Carrier is 2 under Complement. Otherwise the SocketBusy3 value decides:
                    // member 2 of PinOutputBusy gives 1 and member 1 gives 0.
                    if (mode.Contains(QCode.SerialControlMode.Complement))
                    {
                        brg.OutputAlias("SC3_Carrier", 2);
                    }
                    else if (((QCode.PinOutputBusy)2).Equals(customer_socket3_busylow))
                    {
                        brg.OutputAlias("SC3_Carrier", 1);
                    }
                    else if (((QCode.PinOutputBusy)1).Equals(customer_socket3_busylow))
                    {
                        brg.OutputAlias("SC3_Carrier", 0);
                    }

                    brg.OutputDirective("#define Sc3_TX_Function");
                    brg.OutputAlias("Sc3_TX1", "@@SI_TX1");
                    brg.OutputAlias("Sc3_TX2", "@@SI_TX2");
                    brg.OutputAlias("Sc3_TX3", "@@SI_TX3");
                    brg.OutputAlias("Sc3_TX4", "@@SI_TX4");
                    brg.OutputAlias("SC3_TX_Page", "si_tx_page");
                }

                // Complement also writes the three serial control pins for auto detection and the
                // second clock and data pins of sockets 1 and 3. Any other set of modes writes
                // SERIAL_CONTROL_AUTO_DETECT as 0.
                if (mode.Contains(QCode.SerialControlMode.Complement))
                {
                    brg.OutputAlias("SERIAL_CONTROL_AUTO_DETECT", 1);
                    var p1 = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin1_in_CTRL);
                    var p2 = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin2_CTRL);
                    var p3 = (QCode.PinName)prog.Option.GetValue(OptionId.SocketTXPin3);

                    brg.OutputAlias("serial_control_port1", p1.Port.ToString());
                    brg.OutputAlias("serial_control_pin1", 1 << p1.Feet);
                    brg.OutputAlias("serial_control_port2", p2.Port.ToString());
                    brg.OutputAlias("serial_control_pin2", 1 << p2.Feet);
                    brg.OutputAlias("serial_control_port3", p3.Port.ToString());
                    brg.OutputAlias("serial_control_pin3", 1 << p3.Feet);

                    ////to socket(1) output(only mcu tx)
                    brg.OutputAlias("SC1_CLKB_TX_PORT", p2.Port.ToString());
                    brg.OutputAlias("SC1_CLKB_TX_PIN", 1 << p2.Feet);
                    brg.OutputAlias("SC3_DATAB_TX_PORT", p3.Port.ToString());
                    brg.OutputAlias("SC3_DATAB_TX_PIN", 1 << p3.Feet);
                }
                else
                {
                    brg.OutputAlias("SERIAL_CONTROL_AUTO_DETECT", 0);
                }

            }

            // Collector definitions come last, each formatted on its own, before the closing blank
            // line.
            foreach (var command in collectors.OfType<INyasmDefinitionProvider>().SelectMany(o => o.Definitions))
            {
                foreach (var line in formatterProvider.Format(command))
                {
                    brg.Output(line);
                }
            }

            brg.OutputBlankLine();
        }

        private void renderBgPaths()
        {
            if (prog.Bg1Paths.Count == 0 && prog.Bg2Paths.Count == 0)
            {
                return;
            }

            // The Background Paths heading goes only with the BG1 collection; the BG2 collection
            // starts empty.
            INyasmCodeCollection codes = new NyasmCodeCollection().AddCode(new NyasmComment("Background Paths"));

            foreach (var kv in prog.Bg1Paths)
            {
                var path = kv.Value;

                codes.AddCode(new NyasmLabel(RenderFormat.FormatBgPathLabel(path.Name)));

                // Each step generates its own code through the service provider, in the order of
                // the path's step list.
                foreach (var step in path.Steps.OfType<Model.Steps.Step>())
                {
                    codes.AddCode(step.codegen(provider));
                }

                codes.AddCode(new NyasmCommand(AsmCommand.XJMPMAIN, CodegenHelper.AsExpression("@@MAIN")))
                    .AddCode(NyasmLineSeparator.Instance);
            }

            foreach (var line in formatterProvider.Format(codes))
            {
                brg.Output(line);
            }

            // The BG1 dispatcher is written after all BG1 path bodies and before any BG2 body.
            if (prog.Bg1Paths.Count > 0)
            {
                renderBgPath1();
            }

            codes = new NyasmCodeCollection();

            foreach (var kv in prog.Bg2Paths)
            {
                var path = kv.Value;

                codes.AddCode(new NyasmLabel(RenderFormat.FormatBgPathLabel(path.Name)));

                foreach (var step in path.Steps.OfType<Model.Steps.Step>())
                {
                    codes.AddCode(step.codegen(provider));
                }

                codes.AddCode(new NyasmCommand(AsmCommand.XJMPMAIN, CodegenHelper.AsExpression("@@MAIN")))
                    .AddCode(NyasmLineSeparator.Instance);
            }

            foreach (var line in formatterProvider.Format(codes))
            {
                brg.Output(line);
            }

            if (prog.Bg2Paths.Count > 0)
            {
                renderBgPath2();
            }
        }

        private void renderBgPath1()
        {
            // Groups keep first-seen order. Id >> 4 is not masked, so an Id above 0xFF gives a
            // group above 15.
            var groups = new List<Int32>();
            foreach (var kv in prog.Bg1Paths)
            {
                var pt = kv.Value;
                if (!groups.Contains(pt.Id >> 4))
                {
                    groups.Add(pt.Id >> 4);
                }
            }

            // Example: Ids 0x01, 0x02 and 0x13 give groups 0 and 1. @@BGROUND1_0 holds XCAJE 1 and
            // 2, @@BGROUND1_1 holds XCAJE 3, and @@BGROUND1 holds XCAJE 0 and 1 to those two
            // labels.
            for (var i = 0; i < groups.Count; i++)
            {
                if (groups.Count > 1)
                {
                    brg.OutputLabel("@@BGROUND1_" + groups[i]);
                }

                if (groups.Count == 1)
                {
                    brg.OutputLabel("@@BGROUND1");
                }

                brg.OutputCommand(AsmCommand.MPG, RegisterPage._TEMP1_PAGE);
                brg.OutputCommand(AsmCommand.MVMA, RegisterName._TEMP1);

                foreach (var kv in prog.Bg1Paths)
                {
                    var pt = kv.Value;
                    if ((pt.Id >> 4) == groups[i])
                    {
                        brg.OutputCommand(AsmCommand.XCAJE, (pt.Id & 0xF), RenderFormat.FormatBgPathLabel(pt.Name));
                    }
                }

                brg.OutputCommand(AsmCommand.XJMPMAIN, "@@BGROUND1_RET");
                brg.OutputBlankLine();
            }

            // The group selector is written after the group blocks, under the plain @@BGROUND1
            // label.
            if (groups.Count > 1)
            {
                brg.OutputLabel("@@BGROUND1");
                brg.OutputCommand(AsmCommand.MPG, RegisterPage._TEMP2_PAGE);
                brg.OutputCommand(AsmCommand.MVMA, RegisterName._TEMP2);
                for (var i = 0; i < groups.Count; i++)
                {
                    brg.OutputCommand(AsmCommand.XCAJE, groups[i], "@@BGROUND1_" + groups[i]);
                }
                brg.OutputCommand(AsmCommand.XJMPMAIN, "@@BGROUND1_RET");
                brg.OutputBlankLine();
            }
        }

        private void renderBgPath2()
        {
            var groups = new List<Int32>();
            foreach (var kv in prog.Bg2Paths)
            {
                var pt = kv.Value;
                if (!groups.Contains(pt.Id >> 4))
                {
                    groups.Add(pt.Id >> 4);
                }
            }

            for (var i = 0; i < groups.Count; i++)
            {
                if (groups.Count > 1)
                {
                    brg.OutputLabel("@@BGROUND2_" + groups[i]);
                }

                if (groups.Count == 1)
                {
                    brg.OutputLabel("@@BGROUND2");
                }

                brg.OutputCommand(AsmCommand.MPG, RegisterPage._TEMP1_PAGE);
                brg.OutputCommand(AsmCommand.MVMA, RegisterName._TEMP1);

                foreach (var kv in prog.Bg2Paths)
                {
                    var pt = kv.Value;
                    if ((pt.Id >> 4) == groups[i])
                    {
                        brg.OutputCommand(AsmCommand.XCAJE, pt.Id & 0xF, RenderFormat.FormatBgPathLabel(pt.Name));
                    }
                }

                brg.OutputCommand(AsmCommand.XJMPMAIN, "@@BGROUND2_RET");
                brg.OutputBlankLine();
            }
            if (groups.Count > 1)
            {
                brg.OutputLabel("@@BGROUND2");
                brg.OutputCommand(AsmCommand.MPG, RegisterPage._TEMP2_PAGE);
                brg.OutputCommand(AsmCommand.MVMA, RegisterName._TEMP2);
                for (var i = 0; i < groups.Count; i++)
                {
                    brg.OutputCommand(AsmCommand.XCAJE, groups[i], "@@BGROUND2_" + groups[i]);
                }
                brg.OutputCommand(AsmCommand.XJMPMAIN, "@@BGROUND2_RET");
                brg.OutputBlankLine();
            }
        }

        /// <summary>
        /// Returns 0 when there are no direct input or touch pins. Otherwise it returns the numeric
        /// enum value of the highest port among them plus one; if that value is 2, the result is 3.
        /// </summary>
        private Int32 getMaxScanId(INY9TIoInfo iopinMapping)
        {
            var pins = iopinMapping.DirectInputPins.Concat(iopinMapping.TouchPins);

            if (!pins.Any())
            {
                return 0;
            }

            return 1 * (Int32)pins.Max(o => o.Port) - 0 + 1;
        }
    }
}
