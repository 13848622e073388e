/*
 * Emits NYASM assembly text for NY5-family chips by writing labels, directives and commands
 * through a render bridge, from a compiled program model. The constructor wraps the bridge so
 * output lines are recorded, then has every collector gather its data before any rendering
 * happens. RenderHeader, RenderRoutine and RenderData each write one part of the listing; inside
 * them fixed sections, collector-supplied sections and subclass hooks are written in a set order.
 * The routine part builds nested compare-and-jump tables, with 16 entries per table, that route a
 * register value, a melody mark state or a note-on state to a target label. Melody mark rendering
 * fills the MelodyStatus, MelodyMarkNum and MelodyMarkStateNum fields and then reads them back in
 * the same call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Interfaces;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.CodeGen.Collectors;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.RennezaLibrary;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.impls
{
    /// <summary>
    /// Base renderer. Subclasses supply the chip-specific definitions, the body and the music and
    /// voice data, and this class writes the shared header, routine tables and data tail around
    /// them.
    /// </summary>
    internal abstract class NY5CJRenderProcessor : IRenderProcessor
    {
        /// <summary>
        ///     目前編譯檔案內容
        /// </summary>
        protected QCodeProgramOld prog;

        /// <summary>
        ///     轉成程式碼的互動介面
        /// </summary>
        protected IRenderBridge brg;

        private TextWriter output;

        /// <summary>
        ///     目前編譯環境
        /// </summary>
        protected BuildEnvironmentOld context;

        /// <summary>
        /// Service provider of the build environment. It is used to obtain the collectors and to
        /// run the two I/O collectors built in renderIOPinDefinition.
        /// </summary>
        private readonly IServiceProvider provider;
        /// <summary>
        /// Collectors obtained once in the constructor. Each render pass filters them by interface
        /// (definitions, macros, routines, files), so one collector can contribute to several
        /// passes.
        /// </summary>
        private readonly IEnumerable<INyasmContentProvider> collectors;
        /// <summary>
        /// Turns each collector item into one or more text sections, which are then written one by
        /// one through the bridge.
        /// </summary>
        private readonly NyasmFormatterProvider formatterProvider;

        /// <summary>
        /// Highest path count among the melody mark states after trailing no-path entries are
        /// trimmed. It is recomputed on each renderMelodymarks call and, above 15, selects the
        /// two-level mark tables.
        /// </summary>
        private int MelodyMarkNum;
        /// <summary>
        /// Number of melody mark states counted in renderMelodymarks. Above 15, a menu level is
        /// added on top of the state compare tables.
        /// </summary>
        private int MelodyMarkStateNum;
        /// <summary>
        /// Maps a state's position in MelodyMarkStates (0, 1, 2, …) to its goto tokens in the form
        /// "name#slot". Slot 0 is always the return label.
        /// </summary>
        private readonly Dictionary<int, String[]> MelodyStatus = new Dictionary<int, string[]>();


        protected NY5CJRenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge brg,
                                       BuildEnvironmentOld context)
        {
            //init status
            ProgramRomOver16k = false;

            this.prog = prog;
            // Every later output goes through this wrapper, which receives the line number mapping
            // service from the program's own context, a different provider from the build
            // environment's.
            this.brg = new LineRecordingRenderBridge(brg, prog.Context.ServiceProvider.GetService<ICodegenLineNumberMapping>());
            this.output = output;
            this.context = context;

            provider = context.ServiceProvider;
            formatterProvider = new NyasmFormatterProvider();
            collectors = CodeCollectorProvider.GetCollectors(provider);

            // Collect runs against the program context's provider and finishes here, so each
            // collector's definitions, macros, routines and files are ready before any Render call
            // reads them.
            foreach (var collector in collectors)
            {
                collector.Collect(prog.Context.ServiceProvider);
            }
        }


        /// <summary>
        /// Cleared to false each time a processor is constructed.
        /// </summary>
        public bool ProgramRomOver16k { get; set; }

        /// <summary>
        /// Writes the listing header in a fixed order: processor directive, register include,
        /// reserved register aliases, I/O pin definitions, subclass definitions, and then collector
        /// definitions.
        /// </summary>
        public void RenderHeader()
        {
            // The part number in the list directive is the description text of the body id enum
            // value. The remaining options are fixed.
            brg.OutputDirective("list p=" + Quaneno.Util.EnumEx.GetDescription(prog.Option.Body.Id) + ",unlockrsvmem,c=off,m=y");
            brg.IncludeFile("_NY5B_REG.h");
            renderReservedRegisters();
            renderIOPinDefinition();
            renderSpecialDefinition();

            //Render definitions provided by collectors
            var defs = collectors.OfType<INyasmDefinitionProvider>().SelectMany(o => o.Definitions);
            // SelectMany flattens two levels: first every definition of every definition provider,
            // then every section the formatter produces for each definition.
            foreach (var section in defs.SelectMany(def => formatterProvider.Format(def)))
            {
                brg.Output(section);
            }
            brg.OutputBlankLine();
        }


        /// <summary>
        /// Uses two collectors built here rather than the injected ones, each collected from the
        /// environment provider. Pin definitions are written before the inversion definitions.
        /// </summary>
        protected void renderIOPinDefinition()
        {
            var ioCollector = new NY5OldIoDefinitionCollector();
            ioCollector.Collect(provider);
            foreach (var section in ioCollector.Definitions.SelectMany(o => formatterProvider.Format(o)))
            {
                brg.Output(section);
            }

            var invertCollector = new QioInvertDefinitionCollector();
            invertCollector.Collect(provider);
            foreach (var section in invertCollector.Definitions.SelectMany(o => formatterProvider.Format(o)))
            {
                brg.Output(section);
            }
        }

        /// <summary>
        /// Writes collector macros, then the chip's CALL include, then the generated dispatch
        /// tables, then collector routine code, and finally the note-on tables.
        /// </summary>
        public void RenderRoutine()
        {
            var tempMacros = collectors.OfType<INyasmMacroProvider>().SelectMany(o => o.Macros);
            foreach (var section in tempMacros.SelectMany(macro => formatterProvider.Format(macro)))
            {
                brg.Output(section);
            }

            brg.OutputBlankLine();
            //
            // 先Output call.asm main.asm 進入點
            //
            brg.IncludeFile(prog.Option.ChipGroup == ChipGroup._TG05A20K8_NY5A
                                ? "_NY5A_CALL.asm"
                                : "_NY5B_CALL.asm");

            // The PlayM, PlayT and melody mark tables each return early when the program does not
            // use them, so these calls may write nothing.
            renderRegisterPlayM();
            renderRegisterPlayT();
            renderMelodymarks();
            var temp = collectors.OfType<INyasmRoutineProvider>().SelectMany(o => o.Routines);
            // Each routine can contain several code blocks, and each block can format into several
            // sections, all written in collector order.
            foreach (var section in temp.SelectMany(routine => routine.Codes).SelectMany(code => formatterProvider.Format(code)))
            {
                brg.Output(section);
            }

            //app-4010 note on render 
            renderNoteOns();

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Writes table data, the subclass music and voice data, and collector files, then ends the
        /// data part with an aligned closing word.
        /// </summary>
        public void RenderData()
        {
            renderTables();
            renderMusicFiles();
            renderVoiceFiles();

            foreach (
                var section in
                    collectors.OfType<INyasmFileProvider>().SelectMany(o => o.Files).SelectMany(
                        provider => formatterProvider.Format(provider)))
            {
                brg.Output(section);
            }

            // The alignment directive and the 0x3FF word are always written last, after all data.
            brg.OutputDirective("orgalign $,0x7");
            brg.OutputCommand(AsmCommandNY45.DW, "0x3FF");
            brg.OutputBlankLine();
        }

        /// <summary>
        /// Called from RenderHeader after the I/O pin definitions and before the collector
        /// definitions.
        /// </summary>
        protected abstract void renderSpecialDefinition();

        /// <summary>
        /// Not called by any method in this class.
        /// </summary>
        public abstract void RenderBody();

        /// <summary>
        /// Called from RenderData after table data and before voice data.
        /// </summary>
        protected abstract void renderMusicFiles();

        /// <summary>
        /// Called from RenderData after music data and before collector files.
        /// </summary>
        protected abstract void renderVoiceFiles();

        /// <summary>
        ///     此function 設定config block 0E 跟0F兩個bytes, 用來控制HDMA是否可以運作
        /// </summary>
        protected void renderConfigBlock()
        {
            // The two zero words at 0x0E and 0x0F are written only when the program uses rolling
            // code. The CB file below is written in every case.
            if (prog.hasRollingCode)
            {
                brg.OutputDirective("org 0x0E");
                brg.OutputCommand("dw", 0);
                brg.OutputDirective("org 0x0F");
                brg.OutputCommand("dw", 0);
            }
            // The profile builds the option content from the whole program. The writer then
            // receives it with the body id and the package test mode and pins from the option
            // service.
            var cbFile = prog.Profile.GenerateOption(prog);
            var outputService = context.ServiceProvider.GetService<ICbFileWriter>();
            var optionService = context.ServiceProvider.GetService<IOptionService>();
            outputService.Write(optionService.Body.Id, cbFile, optionService.PackageTestMode,
                                optionService.PackageTestInputPin, optionService.PackageTestOutputPin);

            // The CB file name is added to the program's garbage file list after it is written.
            prog.Context.GarbageFiles.Add(context.CbFileName);
        }


        private string GetPath(string pathname)
        {
            if (prog.Paths.ContainsKey(pathname)) return RenderFormat.FormatPathLabel(pathname);
            if (prog.Bg1PathsImpl.ContainsKey(pathname) || prog.Bg2PathsImpl.ContainsKey(pathname))
                return RenderFormat.FormatBgPathLabel(pathname);
            return pathname;
        }


        /// <summary>
        ///     如果有使用state，那就會有render 輸出意思旳分隔；如果state相同的，那個gotolabel會是同一個
        /// </summary>
        private void renderMelodymarks()
        {
            // Nothing is written only when the melody database has no marks and there are also no
            // mark states.
            if (prog.mdbContainsMark == false && prog.MelodyMarkStates.Count == 0) return;
            // Trims no-path entries from the end of each state's path list, and this changes the
            // program model itself. For example, [A, X, B, X, X] becomes [A, X, B]. The X between
            // A and B is kept because it holds B's slot number.
            for (var n = 0; n < prog.MelodyMarkStates.Values.ToArray().Length; n++)
            {
                while (prog.MelodyMarkStates.Values.ToArray()[n].Paths.Count > 0)
                {
                    if (prog.MelodyMarkStates.Values.ToArray()[n].Paths[prog.MelodyMarkStates.Values.ToArray()[n].Paths.Count - 1].
                            IsNoPath)
                        prog.MelodyMarkStates.Values.ToArray()[n].Paths.RemoveAt(
                            prog.MelodyMarkStates.Values.ToArray()[n].Paths.Count - 1);
                    else break;
                }
            }

            // Resets the shared fields so that a repeated call does not add keys that are already
            // in MelodyStatus, which would make Add throw.
            MelodyStatus.Clear();
            MelodyMarkStateNum = 0;
            MelodyMarkNum = 0;
            foreach (var melodymarkState in prog.MelodyMarkStates)
            {
                //而且在組合字串的過程中，應該要以melodystate和range 確保連接的sreg不可以重複使用
                string melodyStateGotoName = "@@MELODYMARK_RET#0";
                for (int i = 0; i < melodymarkState.Value.Paths.Count; i++)
                {
                    if (melodymarkState.Value.Paths[i].IsNoPath)
                        melodyStateGotoName += " !!X#" + (i + 1);
                    else
                    {
                        melodyStateGotoName += " " + melodymarkState.Value.Paths[i].Name + "#" + (i + 1);
                    }
                }
                // Pads to 256 tokens (slots 0–255) on non-NY5A chips and to 16 tokens (slots 0–15)
                // on NY5A. For example, NY5A with paths [P1, none] gives "@@MELODYMARK_RET#0 P1#1
                // !!X#2 !!X#3 … !!X#15".
                if (prog.Option.ChipGroup != ChipGroup._TG05A20K8_NY5A)
                {
                    for (int i = melodymarkState.Value.Paths.Count; i < 255; i++)
                        melodyStateGotoName += " !!X#" + (i + 1);
                }
                else
                {
                    for (int i = melodymarkState.Value.Paths.Count; i < 15; i++)
                        melodyStateGotoName += " !!X#" + (i + 1);
                }

                // Measured after trimming, so trailing no-path entries do not count toward
                // MelodyMarkNum.
                if (melodymarkState.Value.Paths.Count > MelodyMarkNum)
                    MelodyMarkNum = melodymarkState.Value.Paths.Count;
                //
                //轉成#號，並且用" "接後面的+"#" +index,因此字串結果應該是 @@MELODY_RET #0 path2#1 path3#2 !!x#3 .... !!x#256這樣
                string[] entry = melodyStateGotoName.Split(' ');
                // Using the current count as the key gives keys 0, 1, 2, … in the order of
                // MelodyMarkStates. Later code indexes by that position.
                MelodyStatus.Add(MelodyStatus.Count, entry);
                MelodyMarkStateNum++;
            }
            // The status table is built from the state count, the maximum mark count and the token
            // map. Its MELODYMARKPTR and MELODYSTATEPTR dictionaries decide which labels are
            // written below.
            var melodystatus = new MelodyStatusTable();
            melodystatus.Init(1);
            melodystatus.SetMode(MelodyMarkStateNum, MelodyMarkNum);
            melodystatus.Start(MelodyStatus);

            //render
            foreach (var melodyMark in melodystatus.MELODYMARKPTR.Where(kvp => kvp.Value.isUse))
            {
                brg.OutputLabel(melodyMark.Key);
                brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);
                //這個long string[]會被mark table存成
                string[][] markItems = (from s in melodyMark.Value.StateItems select s.Split('#')).ToArray();
                foreach (string[] split in markItems)
                {
                    // Each item is "name#slot". The parsed slot is reduced modulo 16 to a single
                    // hex digit, so a slot that parses as 18 gives compare value 0x2 and jumps to
                    // the resolved label of that name.
                    brg.OutputCommand(AsmCommandNY45.XCAJE, " 0x" + (StringUtils.ParseInteger(split[1], 16 * 64)%16).ToString("X") + " ," + GetPath(split[0]));
                }
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                // The whitespace-only command puts a spacer line between blocks.
                brg.OutputCommand("             ");
            }
            // Shared counter for the menu loops. The lazy Where filters below read it, so it must
            // start at 0 here.
            int count = 0;
            //判斷要用state指令或是range指令
            if (MelodyMarkStateNum > 15)
            {
                if (MelodyMarkNum > 15)
                {
                    foreach (var melodyState in melodystatus.MELODYSTATEPTR)
                    {
                        var strs = new List<String>();
                        string tempMelodyStateName = melodyState.Key;
                        // FindIsExist fills strs with the entries that belong to this state. The
                        // state gets a _TEMP2 sub-table only when it returns true.
                        if (melodystatus.FindIsExist(tempMelodyStateName, strs))
                        {
                            brg.OutputLabel(melodyState.Key);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP2_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP2);
                            foreach (string str in strs)
                            {
                                tempMelodyStateName = str;
                                // Keeps the last four characters, drops everything up to and
                                // including the first underscore in them, then parses the rest and
                                // divides by 16. A tail of "M_40" that parses as 40 gives 0x2.
                                // With no underscore, IndexOf returns -1 and all four characters
                                // are parsed.
                                tempMelodyStateName = tempMelodyStateName.Substring(
                                    tempMelodyStateName.Length - 4, 4);
                                int p = tempMelodyStateName.IndexOf("_", StringComparison.Ordinal);
                                tempMelodyStateName = tempMelodyStateName.Substring(p + 1,
                                                                                    tempMelodyStateName.Length - (p + 1));
                                brg.OutputCommand(AsmCommandNY45.XCAJE,
                                                  "  0x" +
                                                  (StringUtils.ParseInteger(tempMelodyStateName, 16*64)/
                                                  16).ToString("x") + "," + GetPath(str));
                            }


                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }
                    }
                    var sreglist = new List<String>();
                    var stateMarks =
                        melodystatus.MELODYSTATEPTR.Where(kvp => count <= MelodyMarkStateNum);
                    foreach (var melodyState in stateMarks)
                    {
                        // A new menu starts every 16 entries. Its label carries the menu number
                        // count/16, and it compares MELODYMARK_STATE1 against the entry's position
                        // within the menu.
                        if (count%16 == 0)
                        {
                            String menuLabel = "@@_MELODYMARK_STATE_MENU" + count/16;
                            sreglist.Add(menuLabel);
                            brg.OutputLabel(menuLabel);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE1);
                        }
                        brg.OutputCommand(AsmCommandNY45.XCAJE,
                                          "  0x" + (count%16).ToString("x") + "," +
                                          melodyState.Key);
                        if (count%16 == 15)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");                        
                            brg.OutputCommand("             ");                        
                        }
                        count++;
                    }
                    // Closes the last menu when it holds fewer than 16 entries. With 20 entries,
                    // menu 0 (0–15) is closed inside the loop and menu 1 (16–19) is closed here.
                    if (count%16 != 0)
                    {
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                        brg.OutputCommand("             ");
                    }
                    // Top-level entry point: compares MELODYMARK_STATE2 with menu number j and
                    // jumps to that menu's label.
                    brg.OutputLabel("@@MELODYMARK");
                    brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE2_PAGE);
                    brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE2);
                    for (int j = 0; j < sreglist.Count; j++)
                    {
                        brg.OutputCommand(AsmCommandNY45.XCAJE + "   0x" + j.ToString("x") + "," + sreglist[j]);
                    }
                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                    brg.OutputCommand("             ");
                }
                else
                {
                    // Starting at -1 skips the first MELODYSTATEPTR entry, so entry k (k ≥ 1)
                    // reads MelodyStatus[k-1]. count stays 0 in this branch, so its Where filter
                    // lets every entry through.
                    int countptr = -1;
                    var stateMarks =
                        melodystatus.MELODYSTATEPTR.Where(kvp => count <= MelodyMarkStateNum);
                    foreach (var melodyState in stateMarks)
                    {
                        if (countptr == -1)
                        {
                            countptr++;
                            continue;
                        }
                        if (melodyState.Value.isUse)
                        {
                            brg.OutputLabel(melodyState.Key);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);
                            string[] up = MelodyStatus[countptr];
                            // The token position i is used directly as the compare value. For
                            // tokens [RET#0, P1#1, !!X#2, P3#3], the compares are 0x0 to the
                            // return label, 0x1 to P1 and 0x3 to P3, and slot 2 gets no compare.
                            for (int i = 0; i < up.Length; i++)
                            {
                                if (!up[i].Contains("!!X"))
                                {
                                    string[] jkl = up[i].Split('#');
                                    brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + i.ToString("x") + "," + GetPath(jkl[0]));
                                }
                            }


                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }
                        countptr++;
                    }
                    // The menu pass counts again from 0, and its Where filter reads countptr, so
                    // it lets through at most MelodyMarkStateNum + 1 entries.
                    countptr = 0;

                    var sreglist = new List<String>();
                    foreach (var melodyState in melodystatus.MELODYSTATEPTR.Where(kvp => countptr <= MelodyMarkStateNum))
                    {
                        if (countptr%16 == 0)
                        {
                            String menuLabel = "@@_MELODYMARK_STATE_MENU" + countptr/16;
                            sreglist.Add(menuLabel);
                            brg.OutputLabel(menuLabel);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE1);
                        }

                        brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + (countptr%16).ToString("x") + "," + melodyState.Key);
                        if (countptr%16 == 15)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");                        
                            brg.OutputCommand("             ");                        
                        }
                        countptr++;
                    }

                    if (countptr%16 != 0)
                    {
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                        brg.OutputCommand("             ");
                    }
                    brg.OutputLabel("@@MELODYMARK");
                    brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE2_PAGE);
                    brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE2);
                    for (int j = 0; j < sreglist.Count; j++)
                    {
                        brg.OutputCommand(AsmCommandNY45.XCAJE + "   0x" + j.ToString("x") + "," + sreglist[j]);
                    }


                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                    brg.OutputCommand("             ");
                }
            }
            else
            {
                // With 15 or fewer states, no menu level is written. @@MELODYMARK itself holds the
                // state compares on MELODYMARK_STATE1.
                if (MelodyMarkNum > 15)
                {
                    foreach (var melodyState in melodystatus.MELODYSTATEPTR)
                    {
                        var strs = new List<String>();
                        string tempMelodyStateName = melodyState.Key;
                        if (melodystatus.FindIsExist(tempMelodyStateName, strs))
                        {
                            brg.OutputLabel(melodyState.Key);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP2_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP2);
                            foreach (string str in strs)
                            {
                                tempMelodyStateName = str;
                                tempMelodyStateName = tempMelodyStateName.Substring(tempMelodyStateName.Length - 4, 4);
                                int p = tempMelodyStateName.IndexOf("_", StringComparison.Ordinal);
                                tempMelodyStateName = tempMelodyStateName.Substring(p + 1, tempMelodyStateName.Length - (p + 1));
                                brg.OutputCommand(AsmCommandNY45.XCAJE,
                                                  "  0x" +
                                                  (StringUtils.ParseInteger(tempMelodyStateName, 16*64)/
                                                  16).ToString("x") + "," + GetPath(str));
                            }


                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }
                    }
                    // The label comes before the loop, so the first 16 compares fall directly
                    // under @@MELODYMARK.
                    brg.OutputLabel("@@MELODYMARK");
                    foreach (var melodyState in melodystatus.MELODYSTATEPTR.Where(kvp => count <= MelodyMarkStateNum))
                    {
                        if (count%16 == 0)
                        {
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE1);
                        }
                        brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + (count%16).ToString("x") + "," + melodyState.Key);
                        if (count%16 == 15)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }
                        count++;
                    }
                    if (count%16 != 0)
                    {
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                        brg.OutputCommand("             ");
                    }
                }
                else
                {
                    // As in the branch above, the first MELODYSTATEPTR entry is skipped and entry
                    // k reads MelodyStatus[k-1].
                    int countptr = -1;
                    foreach (var melodyState in melodystatus.MELODYSTATEPTR)
                    {
                        if (countptr == -1)
                        {
                            countptr++;
                            continue;
                        }
                        if (melodyState.Value.isUse)
                        {
                            brg.OutputLabel(melodyState.Key);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);
                            string[] up = MelodyStatus[countptr];
                            for (int i = 0; i < up.Length; i++)
                            {
                                if (!up[i].Contains("!!X"))
                                {
                                    string[] jkl = up[i].Split('#');
                                    brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + i.ToString("x") + "," + GetPath(jkl[0]));
                                }
                            }


                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }
                        countptr++;
                    }

                    // Here the compare table of up to 16 states is the entry point itself.
                    brg.OutputLabel("@@MELODYMARK");
                    countptr = 0;
                    foreach (var melodyState in melodystatus.MELODYSTATEPTR.Where(kvp => countptr <= MelodyMarkStateNum))
                    {
                        if (countptr%16 == 0)
                        {
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE1);
                        }
                        brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + (countptr%16).ToString("x") + "," + melodyState.Key);
                        if (countptr%16 == 15)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }
                        countptr++;
                    }
                    if (countptr%16 != 0)
                    {
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                        brg.OutputCommand("             ");
                    }
                }
            }
        }


        /// <summary>
        /// Builds per-channel note-on jump tables for channels 0–3. For each channel, the candidate
        /// targets are taken from all note-on states.
        /// </summary>
        private void renderNoteOns()
        {
            // With no note-on states, nothing is written, not even the block comment.
            if (prog.NoteOnStates.Count == 0) return;
            List<int> highs = new List<int>();
            // Collects the distinct high digits (bits 4–7) of the state ids in first-seen order.
            // An id of 0x23 adds 2. These digits become the compare values of each channel's top
            // table.
            foreach (var high in prog.NoteOnStates.Select(kvp => (kvp.Value.Id >> 4) & 0x000F).Where(high => !highs.Contains(high)))
            {
                highs.Add(high);
            }
            var kn = new Dictionary<int, string[]>();
            // Channel n is filled only when its noteOnCh flag is set. It takes Paths[n] from each
            // state (the inner loop matches only j == n), with "!!x" for no path. States with n or
            // fewer paths add nothing.
            for (int i = 0; i < 4; i++)
            {
                string paths = "";
                if (i == 0 && prog.noteOnCh0 == true)
                {
                    foreach (var noteOnState in prog.NoteOnStates)
                    {
                        QCodeMarkState state = noteOnState.Value;
                        for (int j = 0; j < state.Paths.Count; j++)
                        {
                            if (i == j)
                            {
                                if (state.Paths[j].IsNoPath)
                                    paths += "!!x ";
                                else
                                    paths += state.Paths[j].Name + " ";
                            }
                        }
                    }

                }
                if (i == 1 && prog.noteOnCh1 == true)
                {
                    foreach (var noteOnState in prog.NoteOnStates)
                    {
                        QCodeMarkState state = noteOnState.Value;
                        for (int j = 0; j < state.Paths.Count; j++)
                        {
                            if (i == j)
                            {
                                if (state.Paths[j].IsNoPath)
                                    paths += "!!x ";
                                else
                                    paths += state.Paths[j].Name + " ";
                            }
                        }
                    }

                }
                if (i == 2 && prog.noteOnCh2 == true)
                {
                    foreach (var noteOnState in prog.NoteOnStates)
                    {
                        QCodeMarkState state = noteOnState.Value;
                        for (int j = 0; j < state.Paths.Count; j++)
                        {
                            if (i == j)
                            {
                                if (state.Paths[j].IsNoPath)
                                    paths += "!!x ";
                                else
                                    paths += state.Paths[j].Name + " ";
                            }
                        }
                    }

                }
                if (i == 3 && prog.noteOnCh3)
                {
                    foreach (var noteOnState in prog.NoteOnStates)
                    {
                        QCodeMarkState state = noteOnState.Value;
                        for (int j = 0; j < state.Paths.Count; j++)
                        {
                            if (i == j)
                            {
                                if (state.Paths[j].IsNoPath)
                                    paths += "!!x ";
                                else
                                    paths += state.Paths[j].Name + " ";
                            }
                        }
                    }

                }
                // Channels whose token string is empty after trimming are left out of kn, so no
                // table is written for them.
                paths = paths.Trim();
                if (paths.Length > 0)
                    kn.Add(i, paths.Split(' '));


            }
            brg.OutputBlockComment("NoteOn Paths");
            // With more than 15 note-on states, each channel gets 16-entry sub-tables under a top
            // table that is selected by the high digit.
            if (prog.NoteOnStates.Count > 15)
            {

                for (int n = 0; n < 4; n++)
                {
                    if (kn.ContainsKey(n))
                    {
                        //高位數
                        var rhigh = kn[n];
                        int i = 0;
                        // i runs from 0 to the token count inclusive. i = 0 maps to the channel's
                        // return label, and token k sits at i = k+1 with compare value i & 15.
                        for (; i <= rhigh.Length; i++)
                        {
                            // Every 16 values of i opens sub-table @@CHn_NOTEON_STATE_{i/16} on
                            // NOTEON_STATE1. With 20 tokens, table 0 covers i 0–15 and table 1
                            // covers i 16–20, using compares 0x0–0x4.
                            if (i % 16 == 0)
                            {
                                brg.OutputLabel(string.Format("@@CH{0}_NOTEON_STATE_{1}", n,
                                                              i / 16));
                                brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.NOTEON_STATE1_PAGE);
                                brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.NOTEON_STATE1);
                            }
                            if (i == 0) brg.OutputCommand(AsmCommandNY45.XCAJE, i, string.Format("@@CH{0}_NOTE_ON_RET", n));
                            else if (rhigh[i - 1] != "!!x")
                            {
                                if (prog.Bg1PathsImpl.ContainsKey(rhigh[i - 1]) ||
                                    prog.Bg2PathsImpl.ContainsKey(rhigh[i - 1]))
                                    brg.OutputCommand(AsmCommandNY45.XCAJE, i & 15,
                                                      RenderFormat.FormatBgPathLabel(rhigh[i - 1]));
                                else
                                    brg.OutputCommand(AsmCommandNY45.XCAJE, i & 15,
                                                      RenderFormat.FormatPathLabel(rhigh[i - 1]));
                            }
                            if (i % 16 == 15)
                            {
                                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, string.Format("@@CH{0}_NOTE_ON_RET", n));
                                brg.OutputBlankLine();
                            }
                        }
                        // After the loop, i equals the token count plus one. A remainder that is
                        // not zero means the last sub-table is still open and needs its return
                        // jump.
                        if (i % 16 != 0)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN, string.Format("@@CH{0}_NOTE_ON_RET", n));
                            brg.OutputBlankLine();
                        }
                        // Top table for the channel: compares NOTEON_STATE2 with each collected
                        // high digit and jumps to the sub-table with the same number.
                        brg.OutputLabel(string.Format("@@CH{0}_NOTE_ON", n));
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.NOTEON_STATE2_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.NOTEON_STATE2);
                        foreach (var highNibble in highs)
                        {
                            brg.OutputCommand(AsmCommandNY45.XCAJE, highNibble, string.Format("@@CH{0}_NOTEON_STATE_{1}", n, highNibble));
                        }
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, string.Format("@@CH{0}_NOTE_ON_RET", n));
                        brg.OutputBlankLine();
                    }
                }
                brg.OutputBlankLine();
            }
            else
            {
                // With 15 or fewer states, there is one table per channel on NOTEON_STATE1, and no
                // compare is written for value 0.
                for (int n = 0; n < 4; n++)
                {
                    if (kn.ContainsKey(n))
                    {
                        //高位數

                        var rhigh = kn[n];
                        if (rhigh.Length != 0)
                        {
                            brg.OutputLabel(string.Format("@@CH{0}_NOTE_ON", n));
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.NOTEON_STATE1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.NOTEON_STATE1);
                            for (int i = 0; i < rhigh.Length; i++)
                            {
                                // Token i is compared at (i+1) & 15, so the first token is at 1.
                                // No-path tokens are skipped.
                                if (rhigh[i] != "!!x")
                                {
                                    if (prog.Bg1PathsImpl.ContainsKey(rhigh[i]) || prog.Bg2PathsImpl.ContainsKey(rhigh[i]))
                                        brg.OutputCommand(AsmCommandNY45.XCAJE, (i + 1) & 15,
                                                          RenderFormat.FormatBgPathLabel(rhigh[i]));
                                    else
                                        brg.OutputCommand(AsmCommandNY45.XCAJE, (i + 1) & 15,
                                                          RenderFormat.FormatPathLabel(rhigh[i]));
                                }
                            }

                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN, string.Format("@@CH{0}_NOTE_ON_RET", n));
                            brg.OutputBlankLine();
                        }
                    }
                }
                brg.OutputBlankLine();
            }
        }


        /// <summary>
        /// Each table gets a label of TABLE_PREFIX plus its key, and each data row is written as
        /// one dw line made from the cells' number values.
        /// </summary>
        private void renderTables()
        {
            // The block comment is written only when at least one table exists.
            if (prog.Tables.Count > 0)
            {
                brg.OutputBlockComment("TABLE DATA");
            }

            foreach (var kvp in prog.Tables)
            {
                var table = kvp.Value;
                brg.OutputLabel(RenderFormat.TABLE_PREFIX + kvp.Key);
                var data = table.Data;
                for (int r = 0; r < data.Count; r++)
                {
                    brg.OutputCommand("dw", table.Data[r].Select(value => value.NumberValue).Cast<object>().ToArray());
                }
                brg.OutputBlankLine();
            }
        }


        /// <summary>
        /// Writes the PlayM register dispatch tree. A 16-bit register value is split into four hex
        /// digits, and each digit selects the next level.
        /// </summary>
        private void renderRegisterPlayM()
        {
            // The tree is written only when at least one of the six register PlayM flags is set
            // for the foreground, BG1 or BG2.
            if (!prog.hasFgPlayMR && !prog.hasBg1PlayMR && !prog.hasBg2PlayMR && !prog.hasFgPlayMSR && !prog.hasBg1PlayMSR &&
                !prog.hasBg2PlayMSR)
                return;

            brg.OutputBlockComment("Register PlayM");

            // The tree is keyed by digit: high → high-mid → low-mid → list of low digits. An index
            // of 0x1234 goes under [1][2][3] with low digit 4. Only bits 0–15 are used, and a
            // repeated low digit is added once.
            var lookupTable = new SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, List<int>>>>();
            foreach (var kvp in prog.MdbFile.Entries)
            {
                var entry = (QCodeMd2FileEntry)kvp.Value;
                int regHigh = (entry.RegisterPlayIndex >> 12) & 0x000F;
                int regHighMid = (entry.RegisterPlayIndex >> 8) & 0x000F;
                int regLowMid = (entry.RegisterPlayIndex >> 4) & 0x000F;
                int regLow = entry.RegisterPlayIndex & 0x000F;

                if (!lookupTable.ContainsKey(regHigh))
                    lookupTable[regHigh] = new SortedDictionary<int, SortedDictionary<int, List<int>>>();
                if (!lookupTable[regHigh].ContainsKey(regHighMid))
                    lookupTable[regHigh][regHighMid] = new SortedDictionary<int, List<int>>();
                if (!lookupTable[regHigh][regHighMid].ContainsKey(regLowMid))
                    lookupTable[regHigh][regHighMid][regLowMid] = new List<int>();
                if (!lookupTable[regHigh][regHighMid][regLowMid].Contains(regLow))
                    lookupTable[regHigh][regHighMid][regLowMid].Add((regLow));
            }

            // Entry point for PlayM table
            brg.OutputLabel(String.Format("@@PLAYM_INIT"));
            brg.OutputCommand("PLAYM_INIT");
            brg.OutputCommand("MELODY_DECODER_INIT");
            brg.OutputCommand("CHECK_REGISTER_PLAYMS_RET");
            brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
            brg.OutputBlankLine();

            //
            // Render entrance for start melody search table
            //
            foreach (var kvp in prog.MdbFile.Entries)
            {
                QCodeMd2FileEntry entry = (QCodeMd2FileEntry)kvp.Value; 
                // One entry label per melody, numbered by its register index in decimal. It starts
                // the melody with its label, channel and ADSR flag (1 or 0).
                brg.OutputLabel(String.Format("@@PLAYM_R_TABLE_PLAYM{0}",
                                              entry.RegisterPlayIndex));
                brg.OutputCommand("Start_Play_Melody",
                                  RenderFormat.FormatMelodyLabel(kvp.Key),
                                  entry.ChannelNumber,
                                  entry.UseAdsr ? 1 : 0);
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, String.Format("@@PLAYM_INIT"));
                brg.OutputBlankLine();
            }

            //
            // Render specific jump table for register values
            //
            foreach (var pair in lookupTable)
            {
                foreach (var pair2 in pair.Value)
                {
                    foreach (var pair3 in pair2.Value)
                    {
                        brg.OutputLabel(String.Format("@@PLAYM_R_{0}_{1}_{2}",
                                                      pair.Key, pair2.Key,
                                                      pair3.Key));
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);
                        foreach (var c in pair3.Value)
                        {
                            brg.OutputCommand(AsmCommandNY45.XCAJE,
                                              (int) c,
                                              String.Format("@@PLAYM_R_TABLE_PLAYM{0}",
                                                            (pair.Key << 12) + (pair2.Key << 8) +
                                                            (pair3.Key << 4) + c));
                        }
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                        brg.OutputBlankLine();
                    }
                }
            }

            //
            // Render lookup table for register value of playm
            //
            foreach (var pair in lookupTable)
            {
                foreach (var pair2 in pair.Value)
                {
                    int offset = pair2.Value.Count();
                    brg.OutputLabel(String.Format("@@PLAYM_R_{0}_{1}",
                                                  pair.Key,
                                                  pair2.Key));
                    // When a level has only one child, no compare is emitted; it jumps straight to
                    // that sole child.
                    if (offset > 1)
                    {
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP2_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP2);
                        foreach (var pair3 in pair2.Value)
                        {
                            brg.OutputCommand(AsmCommandNY45.XCAJE, (int) pair3.Key,
                                              String.Format("@@PLAYM_R_{0}_{1}_{2}",
                                                            pair.Key, pair2.Key, pair3.Key));
                        }
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                    }
                    else
                    {
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN,
                                          String.Format("@@PLAYM_R_{0}_{1}_{2}",
                                                        pair.Key, pair2.Key, pair2.Value.Keys.First()));
                    }
                    brg.OutputBlankLine();
                }
            }

            //
            // Render lookup table for register value of playm
            //
            foreach (var pair in lookupTable)
            {
                int offset = pair.Value.Count();
                brg.OutputLabel(String.Format("@@PLAYM_R_{0}",
                                              pair.Key));
                if (offset > 1)
                {
                    brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP6_PAGE);
                    brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP6);
                    foreach (var pair2 in pair.Value)
                    {
                        brg.OutputCommand(AsmCommandNY45.XCAJE, (int) pair2.Key,
                                          String.Format("@@PLAYM_R_{0}_{1}", pair.Key, pair2.Key));
                    }
                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                }
                else
                {
                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN,
                                      String.Format("@@PLAYM_R_{0}_{1}", pair.Key, pair.Value.Keys.First()));
                }
                brg.OutputBlankLine();
            }

            //
            // Render lookup table for register value of playm
            //
            int offset1 = lookupTable.Count();
            brg.OutputLabel(String.Format("@@PLAYM_R_TABLE"));
            if (offset1 > 1)
            {
                brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP7_PAGE);
                brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP7);
                foreach (var pair8 in lookupTable)
                {
                    brg.OutputCommand(AsmCommandNY45.XCAJE, (int) pair8.Key,
                                      String.Format("@@PLAYM_R_{0}", pair8.Key));
                }
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
            }
            else
            {
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN,
                                  String.Format("@@PLAYM_R_{0}", lookupTable.Keys.FirstOrDefault()));
            }
            brg.OutputBlankLine();

        }
        /// <summary>
        /// Writes the PlayT register dispatch tree over the tone files, built from the same
        /// four-digit split and the same register levels as PlayM.
        /// </summary>
        private void renderRegisterPlayT()
        {
            // The tree is written only when a register PlayT flag is set for the foreground, BG1
            // or BG2.
            if (!prog.hasFgPlayTR && !prog.hasBg1PlayTR && !prog.hasBg2PlayTR)
                return;

            // Generate lookup table for register value - PlayT
            var lookupTable = new SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, List<int>>>>();
            // Builds the same digit tree as PlayM, keyed from each tone file's register index.
            foreach (var kvp in prog.ToneFiles)
            {
                var entry = (QCodeToneFile)kvp.Value;
                int regHigh = (entry.RegisterPlayIndex >> 12) & 0x000F;
                int regHighMid = (entry.RegisterPlayIndex >> 8) & 0x000F;
                int regLowMid = (entry.RegisterPlayIndex >> 4) & 0x000F;
                int regLow = entry.RegisterPlayIndex & 0x000F;

                if (!lookupTable.ContainsKey(regHigh))
                    lookupTable[regHigh] = new SortedDictionary<int, SortedDictionary<int, List<int>>>();
                if (!lookupTable[regHigh].ContainsKey(regHighMid))
                    lookupTable[regHigh][regHighMid] = new SortedDictionary<int, List<int>>();
                if (!lookupTable[regHigh][regHighMid].ContainsKey(regLowMid))
                    lookupTable[regHigh][regHighMid][regLowMid] = new List<int>();
                if (!lookupTable[regHigh][regHighMid][regLowMid].Contains(regLow))
                    lookupTable[regHigh][regHighMid][regLowMid].Add((regLow));
            }

            // Entry point for PlayM table
            brg.OutputLabel("@@LOAD_PLAYT_R_TABLE_OK");
            brg.OutputCommand("LOAD_TONE_DECODER");

            if (InterruptService.MixService.Equals(prog.Option.InterruptService))
            {
                brg.OutputCommand("PLAYT_INT_INIT");
            }

            brg.OutputCommand("CHECK_REGISTER_PLAYTS_RET");
            brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
            brg.OutputBlankLine();

            //
            // Render entrance for start melody search table
            //
            foreach (var kvp in prog.ToneFiles)
            {
                // One entry label per tone, numbered by its register index in decimal, which
                // starts that tone's label.
                brg.OutputLabel(String.Format("@@PLAYT_R_TABLE_PLAYT{0}",
                                              kvp.Value.RegisterPlayIndex));
                brg.OutputCommand("M_StartPlayTone",
                                  RenderFormat.FormatToneLabel(kvp.Key));
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, String.Format("@@Load_PlayT_R_TABLE_OK"));
                brg.OutputBlankLine();
            }

            //
            // Render specific jump table for register values
            //
            foreach (var pair in lookupTable)
            {
                foreach (var pair2 in pair.Value)
                {
                    foreach (var pair3 in pair2.Value)
                    {
                        brg.OutputLabel(String.Format("@@PLAYT_R_{0}_{1}_{2}",
                                                      pair.Key, pair2.Key,
                                                      pair3.Key));
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);
                        foreach (var c in pair3.Value)
                        {
                            brg.OutputCommand(AsmCommandNY45.XCAJE,
                                              (int) c,
                                              String.Format("@@PLAYT_R_TABLE_PLAYT{0}",
                                                            (pair.Key << 12) + (pair2.Key << 8) +
                                                            (pair3.Key << 4) + c));
                        }
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                        brg.OutputBlankLine();
                    }
                }
            }

            //
            // Render lookup table for register value of playm
            //
            int offset = 0;
            // Third level @@PLAYT_R_h_hm compares _TEMP2 with the low-mid digit to choose a leaf
            // table.
            foreach (var pair in lookupTable)
            {
                foreach (var pair2 in pair.Value)
                {
                    offset += pair2.Value.Count();
                    brg.OutputLabel(String.Format("@@PLAYT_R_{0}_{1}",
                                                  pair.Key,
                                                  pair2.Key));
                    if (offset > 1)
                    {
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP2_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP2);
                        foreach (var pair3 in pair2.Value)
                        {
                            brg.OutputCommand(AsmCommandNY45.XCAJE, (int) pair3.Key,
                                              String.Format("@@PLAYT_R_{0}_{1}_{2}",
                                                            pair.Key, pair2.Key, pair3.Key));
                        }
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                    }
                    else
                    {
                        // The single-child shortcut here targets the sole child of the current
                        // group.
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN,
                                          String.Format("@@PLAYT_R_{0}_{1}_{2}",
                                                        pair.Key, pair2.Key, pair2.Value.Keys.First()));
                    }
                    brg.OutputBlankLine();
                }
            }

            //
            // Render lookup table for register value of playm
            //
            foreach (var pair in lookupTable)
            {
                // offset is reset for each high digit here, so it counts that group's high-mid
                // keys.
                offset = pair.Value.Count();
                brg.OutputLabel(String.Format("@@PLAYT_R_{0}",
                                              pair.Key));
                if (offset > 1)
                {
                    brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP6_PAGE);
                    brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP6);
                    foreach (var pair2 in pair.Value)
                    {
                        brg.OutputCommand(AsmCommandNY45.XCAJE, (int) pair2.Key,
                                          String.Format("@@PLAYT_R_{0}_{1}", pair.Key, pair2.Key));
                    }
                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                }
                else
                {
                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN,
                                      String.Format("@@PLAYT_R_{0}_{1}", pair.Key, pair.Value.Keys.First()));
                }
                brg.OutputBlankLine();
            }

            //
            // Render lookup table for register value of playm
            //
            offset = lookupTable.Count();
            brg.OutputLabel("@@PLAYT_R_TABLE");
            if (offset > 1)
            {
                brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP7_PAGE);
                brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP7);
                foreach (var pair8 in lookupTable)
                {
                    brg.OutputCommand(AsmCommandNY45.XCAJE, (int) pair8.Key,
                                      String.Format("@@PLAYT_R_{0}", pair8.Key));
                }
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
            }
            else
            {
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN,
                                  String.Format("@@PLAYT_R_{0}", lookupTable.Keys.FirstOrDefault()));
            }
            brg.OutputBlankLine();

        }


        /// <summary>
        /// Writes an alias for each reserved register, grouped under page headers, plus derived
        /// aliases. Subclasses may override it.
        /// </summary>
        protected virtual void renderReservedRegisters()
        {
            if (prog.Registers.Count == 0) return;
            brg.OutputBlockComment("Reserved Registers");

            // -1 is never a register page, so the first register always writes a page header.
            // Later headers appear only when the page differs from the previous register's, so the
            // list order decides the grouping.
            int page = -1;
            var scrxDatExist = new List<int>();
            foreach (var register in prog.Registers)
            {
                if (register.Page != page)
                {
                    brg.OutputBlockComment(String.Format("Page {0}", register.Page));
                    page = register.Page;
                }

                brg.OutputAlias(register.Name, "0x" + register.Address.ToString("X"));

                // Case-insensitive matches on the four SCRX data names collect their addresses.
                // The combined R_SCRX_DAT alias then points at the lowest of them.
                if (String.Compare(register.Name, "R_SCRX_DAT0", true) == 0
                    || String.Compare(register.Name, "r_scrx_dat1", true) == 0
                    || String.Compare(register.Name, "r_scrx_dat2", true) == 0
                    || String.Compare(register.Name, "r_scrx_dat3", true) == 0)
                {
                    scrxDatExist.Add(register.Address);
                }

                if (register.IsUserRegister)
                {
                    // Removes every lowercase 'r' from the name and parses the rest into n.
                    // Register n becomes half n/2, low for even and high for odd: "r4" gives x2l
                    // and "r5" gives x2h.
                    int n = StringUtils.ParseInteger(register.Name.Replace("r", ""), 1024);
                    String highLow = "x" + (n/2);
                    if (n%2 == 0) highLow += "l";
                    else highLow += "h";
                    brg.OutputAlias(highLow, "0x" + register.Address.ToString("X"));
                }
            }

            if (scrxDatExist.Count > 0)
            {
                brg.OutputAlias("R_SCRX_DAT", "0x" + scrxDatExist.Min().ToString("X"));
            }

            brg.OutputBlankLine();

            // Render register pages
            brg.OutputBlockComment("Reserved Register Pages");
            foreach (var pair in prog.RegisterPages)
            {
                // User pages are skipped, so only non-user page names and values are aliased.
                if (pair.Key.IsUser) continue;
                brg.OutputAlias(pair.Key.ToString(), pair.Value.ToString());
            }

            brg.OutputBlankLine();
        }
    }
}
