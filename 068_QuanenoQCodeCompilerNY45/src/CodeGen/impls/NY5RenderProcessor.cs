/*
 * Generates an assembly listing through an IRenderBridge in three public passes. RenderHeader
 * writes the list directive, the register include, register aliases, and collector definitions and
 * macros. RenderRoutine writes key-scan routines, the call include, register-play dispatch,
 * melody-mark and note-on jump tables, and collector routines. RenderData writes table data, music
 * and voice files, collector files and a closing word. Collectors are built and filled once in the
 * constructor and then read by the passes, while the melody-mark fields are reset and rebuilt on
 * each renderMelodymarks call. Most dispatch output is nested tables of XCAJE lines that pair a
 * 4-bit value with a target label, each table preceded by MPG and MVMA on a selector register and
 * closed by an XJMPMAIN.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.CodeGen.Collectors;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.RennezaLibrary;
using Quaneno.Tools;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.impls
{
    /// <summary>
    /// Holds the program model, the wrapped bridge and the build context that every render method
    /// shares; subclasses must supply RenderBody, renderSpecialDefinition, renderMusicFiles and
    /// renderVoiceFiles.
    /// </summary>
    internal abstract class NY5RenderProcessor : IRenderProcessor
    {
        #region Class-level Declarations

        /// <summary>
        /// Program model read by every render method; renderMelodymarks also trims trailing no-path
        /// entries from its MelodyMarkStates in place, so later readers see the shortened lists.
        /// </summary>
        protected QCodeProgramOld prog;
        /// <summary>
        /// Set in the constructor to a LineRecordingRenderBridge around the bridge passed in, so
        /// every line written here and in subclasses goes through that wrapper.
        /// </summary>
        protected IRenderBridge brg;
        private TextWriter output;
        /// <summary>
        /// Build environment whose ServiceProvider supplies the collectors and the CB file writer;
        /// the collectors' Collect calls use prog.Context.ServiceProvider instead, which may be a
        /// different provider.
        /// </summary>
        protected BuildEnvironmentOld context;

        private IServiceProvider provider;
        /// <summary>
        /// Content providers filled once in the constructor; each pass picks them out by interface
        /// with OfType, so one collector can feed definitions, macros, routines and files in
        /// different passes.
        /// </summary>
        private IEnumerable<INyasmContentProvider> collectors;
        private NyasmFormatterProvider formatterProvider;

        /// <summary>
        /// One token array per melody-mark state, keyed 0, 1, 2 and so on in the order of
        /// prog.MelodyMarkStates; token k has the form 'name#k', with '!!X#k' for an empty slot and
        /// token 0 holding the return label.
        /// </summary>
        private readonly Dictionary<int, string[]> MelodyStatus = new Dictionary<int, string[]>();
        /// <summary>
        /// Largest path count among the trimmed melody-mark states; above 15 the mark tables need
        /// an extra high-nibble level.
        /// </summary>
        private int MelodyMarkNum = 0;
        /// <summary>
        /// Number of melody-mark states; above 15 the state dispatch gains a menu level of sixteen
        /// states per menu.
        /// </summary>
        private int MelodyMarkStateNum = 0;

        #endregion Class-level Declarations

        #region Constructor

        /// <summary>
        /// Wraps the given bridge so written lines are reported to the ICodegenLineNumberMapping
        /// service, then creates and fills every collector before any render method can read them.
        /// </summary>
        protected NY5RenderProcessor(QCodeProgramOld prog, TextWriter output, IRenderBridge brg, BuildEnvironmentOld context)
        {
            this.prog = prog;
            this.brg = new LineRecordingRenderBridge(brg, prog.Context.ServiceProvider.GetService<ICodegenLineNumberMapping>());
            this.output = output;
            this.context = context;

            provider = context.ServiceProvider;
            formatterProvider = new NyasmFormatterProvider();
            // Collectors are obtained through the build context's provider, but each one collects
            // from the program's own service provider.
            collectors = CodeCollectorProvider.GetCollectors(provider);

            foreach (var collector in collectors)
                collector.Collect(prog.Context.ServiceProvider);
        }

        #endregion Constructor

        public bool ProgramRomOver16k { get; set; } = false;

        #region IRenderProcessor Implementation

        /// <summary>
        /// Implemented by each subclass; nothing in this class calls it.
        /// </summary>
        public abstract void RenderBody();

        /// <summary>
        /// Writes the header in a fixed order: list directive, register include, reserved-register
        /// aliases, IO aliases, subclass definitions, then collector definitions and collector
        /// macros, each of the last two followed by a blank line.
        /// </summary>
        public void RenderHeader()
        {
            // The processor name is EnumEx.GetDescription of the chip body id; the other list
            // options are fixed text.
            brg.OutputDirective("list p=" + Quaneno.Util.EnumEx.GetDescription(prog.Option.Body.Id) + ",unlockrsvmem,c=off,m=y");

            // Middle chips get the _NY5A register header and every other chip group gets _NY5B;
            // RenderRoutine splits the call include the same way.
            if (prog.Option.ChipGroup == ChipGroup.Middle)
                brg.IncludeFile("_NY5A_REG.h");
            else
                brg.IncludeFile("_NY5B_REG.h");

            renderReservedRegisters();
            renderIOPinDefinition();
            renderSpecialDefinition();

            // Each definition is formatted into one or more lines, which the callback writes
            // straight to the bridge; ToList walks the chain to its end so that every definition
            // is visited.
            var definitions = collectors
                .OfType<INyasmDefinitionProvider>()
                .SelectMany(o => o.Definitions)
                .ForEach((INyasmDefinition o) =>
                {
                    foreach (var line in formatterProvider.Format(o))
                        brg.Output(line);
                }).ToList();

            brg.OutputBlankLine();

            var macros = collectors
                .OfType<INyasmMacroProvider>()
                .SelectMany(o => o.Macros)
                .ForEach((INyasmCodeCollection o) =>
                {
                    foreach (var line in formatterProvider.Format(o))
                        brg.Output(line);
                }).ToList();

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Uses two collectors created here rather than the shared list: IO pin definitions are
        /// written first and the QIO invert definitions after them.
        /// </summary>
        protected void renderIOPinDefinition()
        {
            var io_definition_collector = new NY5OldIoDefinitionCollector();
            io_definition_collector.Collect(provider);

            var definitions = io_definition_collector.Definitions
                .SelectMany(o => formatterProvider.Format(o))
                .ForEach((string o) => brg.Output(o))
                .ToList();

            var qio_definition_collector = new QioInvertDefinitionCollector();
            qio_definition_collector.Collect(provider);

            var qio_definition = qio_definition_collector.Definitions
                .SelectMany(o => formatterProvider.Format(o))
                .ForEach((string o) => brg.Output(o))
                .ToList();
        }

        /// <summary>
        /// Writes routines in this order: matrix and direct key scans, the chip call include,
        /// register PlayM and PlayT dispatch, melody marks, collector routines and finally note-on
        /// tables.
        /// </summary>
        public void RenderRoutine()
        {
            renderMatrixScankey();
            renderDirectScankey();

            if (prog.Option.ChipGroup == ChipGroup.Middle)
                brg.IncludeFile("_NY5A_CALL.asm");
            else
                brg.IncludeFile("_NY5B_CALL.asm");

            renderRegisterPlayM();
            renderRegisterPlayT();
            renderMelodymarks();

            var routines = collectors
                .OfType<INyasmRoutineProvider>()
                .SelectMany(o => o.Routines)
                .SelectMany(o => o.Codes)
                .SelectMany(o => formatterProvider.Format(o))
                .ForEach((string o) => brg.Output(o))
                .ToList();

            renderNoteOns();

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Writes table data, subclass music and voice files and collector files, then aligns and
        /// closes the data area.
        /// </summary>
        public void RenderData()
        {
            renderTables();
            renderMusicFiles();
            renderVoiceFiles();

            var data = collectors
                .OfType<INyasmFileProvider>()
                .SelectMany(o => o.Files)
                .SelectMany(o => formatterProvider.Format(o))
                .ForEach((string o) => brg.Output(o))
                .ToList();

            // After all data, orgalign $,0x7 aligns the location and a single 0x3FF word follows.
            brg.OutputDirective("orgalign $,0x7");
            brg.OutputCommand(AsmCommandNY45.DW, "0x3FF");
            brg.OutputBlankLine();
        }

        #endregion IRenderProcessor Implementation

        #region Rendering Methods

        /// <summary>
        /// Called from RenderHeader after the IO pin aliases and before the collector definitions.
        /// </summary>
        protected abstract void renderSpecialDefinition();

        /// <summary>
        /// Writes nothing for the BM85ICYA, WB57F4, Middle2 and Middle3 chip groups; every other
        /// group gets the direct-key routines after the matrix-key ones.
        /// </summary>
        private void renderDirectScankey()
        {
            if (prog.Option.ChipGroup == ChipGroup.BM85ICYA)
                return;

            if (prog.Option.ChipGroup == ChipGroup.WB57F4 ||
                prog.Option.ChipGroup == ChipGroup.Middle2 ||
                prog.Option.ChipGroup == ChipGroup.Middle3)
                return;

            var collector = new DirectkeyDefinitionCollector();
            ((INyasmContentProvider)collector).Collect(provider);

            var definitions = ((INyasmRoutineProvider)collector).Routines
                .SelectMany(o => formatterProvider.Format(o))
                .ForEach((string o) => brg.Output(o)).ToList();
        }

        /// <summary>
        /// Matrix-key routines are written for every chip group, before the direct-key routines.
        /// </summary>
        private void renderMatrixScankey()
        {
            var collector = new MatrixkeyDefinitionCollector();
            collector.Collect(provider);

            var definitions = collector.Routines
                .SelectMany(o => formatterProvider.Format(o))
                .ForEach((string o) => brg.Output(o)).ToList();        
        }

        /// <summary>
        /// With rolling code, places a zero word at 0x0E and another at 0x0F. It then writes the
        /// option result through the CB file writer and adds the CB file name to the program's
        /// GarbageFiles list.
        /// </summary>
        protected void renderConfigBlock()
        {
            if (prog.hasRollingCode)
            {
                brg.OutputDirective("org 0x0E");
                brg.OutputCommand("dw", 0x000);
                brg.OutputDirective("org 0x0F");
                brg.OutputCommand("dw", 0x000);
            }

            // GenerateOption builds the option result from the profile. The writer gets that
            // result together with the body id and the package-test mode and pins read from
            // IOptionService.
            var res = prog.Profile.GenerateOption(prog);

            var writer = context.ServiceProvider.GetService<ICbFileWriter>();
            var ns = context.ServiceProvider.GetService<IOptionService>();

            writer.Write(
                ns.Body.Id,
                res,
                ns.PackageTestMode,
                ns.PackageTestInputPin,
                ns.PackageTestOutputPin);

            prog.Context.GarbageFiles.Add(context.CbFileName);
        }

        /// <summary>
        /// Called from RenderData after the tables and before the voice files.
        /// </summary>
        protected abstract void renderMusicFiles();
        /// <summary>
        /// Called from RenderData after the music files and before the collector files.
        /// </summary>
        protected abstract void renderVoiceFiles();

        private string GetPath(string pathname)
        {
            if (prog.Paths.ContainsKey(pathname))
                return RenderFormat.FormatPathLabel(pathname);

            if (prog.Bg1PathsImpl.ContainsKey(pathname) || prog.Bg2PathsImpl.ContainsKey(pathname))
                return RenderFormat.FormatBgPathLabel(pathname);

            return pathname;
        }

        private void renderMelodymarks()
        {
            #region melodymark
            // Writes nothing only when the MDB has no mark and there are no states; if a mark
            // exists, the code goes on even with zero states.
            if (!prog.mdbContainsMark && prog.MelodyMarkStates.Count == 0)
                return;

            // Removes no-path entries from the end of each state's list in place, so padding and
            // MelodyMarkNum count only up to the last real path; no-path entries in the middle
            // remain and become !!X slots.
            foreach (var state in prog.MelodyMarkStates)
            {
                while (state.Value.Paths.Count > 0)
                {
                    if (!state.Value.Paths[state.Value.Paths.Count - 1].IsNoPath) break;
                    state.Value.Paths.RemoveAt(state.Value.Paths.Count - 1);
                }
            }

            // These fields live on the instance, so they are cleared here to drop values left by
            // an earlier call.
            MelodyStatus.Clear();
            MelodyMarkStateNum = 0;
            MelodyMarkNum = 0;

            foreach (var map in prog.MelodyMarkStates)
            {
                // Token 0 is always the return label, so real marks start at token 1 and each
                // token's position equals its #suffix. Example: paths [A, none, B] on a Middle
                // chip give '@@MELODYMARK_RET#0 A#1 !!X#2 B#3 !!X#4 … !!X#15', which splits into
                // 16 tokens.
                string str = "@@MELODYMARK_RET#0";

                for (int i = 0; i < map.Value.Paths.Count; i++)
                {
                    if (map.Value.Paths[i].IsNoPath)
                        str += " !!X#" + (i + 1);
                    else
                        str += " " + map.Value.Paths[i].Name + "#" + (i + 1);
                }

                // Pads with !!X slots up to 15 marks on Middle chips and 255 on the others, giving
                // 16 or 256 tokens per state; a state with more paths than that gets no padding
                // and count + 1 tokens.
                if (prog.Option.ChipGroup == ChipGroup.Middle)//A
                    for (int i = map.Value.Paths.Count; i < 15; i++)
                        str += " !!X#" + (i + 1);
                else //B Z20
                    for (int i = map.Value.Paths.Count; i < 255; i++)
                        str += " !!X#" + (i + 1);
                    
                if (map.Value.Paths.Count > MelodyMarkNum)
                    MelodyMarkNum = map.Value.Paths.Count;

                var mstr = str.Split(' ');
                // The key is the current count, so keys run from 0 to n − 1 in state order, which
                // the countptr lookups below depend on.
                MelodyStatus.Add(MelodyStatus.Count, mstr);

                MelodyMarkStateNum++;
            }

            // MelodyStatusTable turns the token arrays into MELODYMARKPTR and MELODYSTATEPTR,
            // which drive all output below; Init, SetMode and Start are called in that order.
            var status = new MelodyStatusTable();

            status.Init(1);
            status.SetMode(MelodyMarkStateNum, MelodyMarkNum);
            status.Start(MelodyStatus);

            /*--- mark step1 ---*/
            foreach (var v in status.MELODYMARKPTR.Where(kvp => kvp.Value.isUse))
            {
                // Writes one per-mark table for each used MELODYMARKPTR entry, selecting _TEMP1.
                // Each state item 'name#k' becomes an XCAJE on k mod 16. Example: 'B#3' and 'C#19'
                // both give 0x3, so beyond 15 marks the step-2 tables must separate them by the
                // high nibble through _TEMP2.
                brg.OutputLabel(v.Key);
                brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);

                //mark
                foreach (var item in v.Value.StateItems.Select(s => s.Split(new char[] { '#' })))
                    brg.OutputCommand(AsmCommandNY45.XCAJE, " 0x" + (StringUtils.ParseInteger(item[1]) % 16).ToString("X") + " ," + GetPath(item[0]));

                // Every table here closes with XJMPMAIN to @@MELODYMARK_RET, followed by a
                // whitespace-only command that serves as a separator line.
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                brg.OutputCommand("             ");
            }

            // Running position in MELODYSTATEPTR, used for the menu tables in the two branches
            // that use it.
            int count = 0;

            if (MelodyMarkStateNum > 15)
            {
                // More than 15 states and more than 15 marks: state tables keyed by each mark's
                // high nibble, menu tables of sixteen states each, and an @@MELODYMARK table that
                // picks a menu.
                if (MelodyMarkNum > 15)
                {    
                    /*---state step 2---*/
                    foreach (var entry in status.MELODYSTATEPTR)
                    {
                        List<string> outMelodyIndex = new List<string>();

                        string strMainMelodyLabel = entry.Key;
                        // A state table is written only when FindIsExist reports true; the mark
                        // labels it adds to outMelodyIndex become that table's targets.
                        if (status.FindIsExist(strMainMelodyLabel, outMelodyIndex) == true)
                        {
                            brg.OutputLabel(entry.Key);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP2_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP2);

                            /*using(_TEMP2)*/
                            foreach (var melodyitem in outMelodyIndex)
                            {
                                strMainMelodyLabel = melodyitem;

                                // Takes the label's last four characters and keeps what follows
                                // the first underscore, then emits the high nibble of that number.
                                // Example: a label ending 'L_37' gives '37', and 37 / 16 = 2, so
                                // XCAJE 0x2 leads to that label, whose own table uses 37 mod 16 =
                                // 5. If those four characters contain no underscore, all four are
                                // parsed.
                                strMainMelodyLabel = strMainMelodyLabel.Substring(strMainMelodyLabel.Length - 4, 4);
                                int remove_headidx = strMainMelodyLabel.IndexOf("_", StringComparison.Ordinal);
                                strMainMelodyLabel = strMainMelodyLabel.Substring(remove_headidx + 1, strMainMelodyLabel.Length - (remove_headidx + 1));
                                brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + (((StringUtils.ParseInteger(strMainMelodyLabel)) / 16).ToString("x")) + "," + GetPath(melodyitem));
                            }

                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }
                    }

                    var labels = new List<string>();

                    // The Where predicate reads count as it changes, so only the first
                    // MelodyMarkStateNum + 1 entries pass. A menu label opens every sixteen
                    // entries and closes after its sixteenth. Example: 20 states give 21 entries,
                    // with menu 0 holding positions 0–15 and menu 1 holding 16–20.
                    foreach (var entry in status.MELODYSTATEPTR.Where(kvp => count <= MelodyMarkStateNum))
                    {
                        if (count % 16 == 0)
                        {
                            string strLabel = "@@_MELODYMARK_STATE_MENU" + (count / 16).ToString();
                            labels.Add(strLabel);

                            brg.OutputLabel(strLabel);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE1);
                        }

                        // Within its menu, each state sits under the low nibble of its position.
                        brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + ((count % 16).ToString("x")) + "," + entry.Key);

                        if (count % 16 == 15)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }

                        count++;
                    }

                    /*---state step 3---*/
                    if (count % 16 != 0)
                    {
                        // Closes a last menu that has fewer than sixteen entries. With 21 entries
                        // count ends at 21, and 21 % 16 = 5, so menu 1 gets its jump here; when
                        // count is a multiple of sixteen, the check at position 15 already closed
                        // the menu.
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                        brg.OutputCommand("             ");
                    }

                    // @@MELODYMARK selects a menu through MELODYMARK_STATE2, one XCAJE per menu
                    // label in menu order; here the XCAJE mnemonic and its operands are passed as
                    // one concatenated string.
                    brg.OutputLabel("@@MELODYMARK");

                    brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE2_PAGE);
                    brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE2);

                    for (int i = 0; i < labels.Count; i++)
                        brg.OutputCommand(AsmCommandNY45.XCAJE + "   0x" + i.ToString("x") + "," + labels[i]);

                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                    brg.OutputCommand("             ");

                    return; 
                }
                else //MelodyMarkNum <= 15
                {
                    // Up to 15 marks per state: the first MELODYSTATEPTR entry is skipped, and the
                    // entry at position k (k ≥ 1) is paired with MelodyStatus[k − 1] through
                    // countptr.
                    int countptr = -1;
                    foreach (var entry in status.MELODYSTATEPTR)
                    {
                        if (countptr == -1)
                        {
                            countptr++;
                            continue;
                        }

                        // Only entries flagged isUse get a table, but countptr still advances for
                        // every entry, so each entry stays paired with its own MelodyStatus array.
                        if (entry.Value.isUse)
                        {
                            brg.OutputLabel(entry.Key);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);

                            string[] names = MelodyStatus[countptr];

                            // The token position is the XCAJE value, and !!X slots are left out.
                            // Example: tokens [ret#0, A#1, !!X#2, B#3] give 0x0 to the return
                            // label, 0x1 to A and 0x3 to B.
                            for (int i = 0; i < names.Length; i++)
                            {
                                if (!names[i].Contains("!!X"))
                                {
                                    var nm = names[i].Split(new char[] { '#' });
                                    brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + i.ToString("x") + "," + GetPath(nm[0]));
                                }
                            }

                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }

                        countptr++;
                    }

                    countptr = 0;
                    var menus = new List<string>();

                    // Same sixteen-entry menu layout as the branch with more marks, counted by
                    // countptr after it is reset to 0.
                    foreach (var entry in status.MELODYSTATEPTR.Where(kvp => countptr <= MelodyMarkStateNum))
                    {
                        if (countptr % 16 == 0)
                        {
                            string strLabel = "@@_MELODYMARK_STATE_MENU" + (countptr / 16).ToString();
                            menus.Add(strLabel);

                            brg.OutputLabel(strLabel);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE1);
                        }

                        brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + ((countptr % 16).ToString("x")) + "," + entry.Key);

                        if (countptr % 16 == 15)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }

                        countptr++;
                    }

                    // Closes a partial last menu; a full menu was already closed at position 15.
                    if (countptr % 16 != 0)
                    {
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                        brg.OutputCommand("             ");
                    }

                    // Picks a menu through MELODYMARK_STATE2, one XCAJE per menu label.
                    brg.OutputLabel("@@MELODYMARK");
                    brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE2_PAGE);
                    brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE2);

                    for (int i = 0; i < menus.Count; i++)
                        brg.OutputCommand(AsmCommandNY45.XCAJE + "   0x" + i.ToString("x") + "," + menus[i]);

                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                    brg.OutputCommand("             ");
                    return;
                }
            }
            else //MelodyMarkStateNum <= 15
            {
                // Up to 15 states but more than 15 marks: the same high-nibble state tables, then
                // a single @@MELODYMARK table listing the states directly. Since count ≤
                // MelodyMarkStateNum ≤ 15, it holds at most sixteen entries and needs no menu
                // level.
                if (MelodyMarkNum > 15)
                {
                    /*---state step 2---*/
                    foreach (var entry in status.MELODYSTATEPTR)
                    {
                        List<string> outMelodyIndex = new List<string>();

                        string strMainMelodyLabel = entry.Key;
                        if (status.FindIsExist(strMainMelodyLabel, outMelodyIndex) == true)
                        {
                            brg.OutputLabel(entry.Key);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP2_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP2);

                            /*using(_TEMP2)*/
                            foreach (var melodyitem in outMelodyIndex)
                            {
                                strMainMelodyLabel = melodyitem;

                                strMainMelodyLabel = strMainMelodyLabel.Substring(strMainMelodyLabel.Length - 4, 4);
                                int remove_headidx = strMainMelodyLabel.IndexOf("_", StringComparison.Ordinal);
                                strMainMelodyLabel = strMainMelodyLabel.Substring(remove_headidx + 1, strMainMelodyLabel.Length - (remove_headidx + 1));
                                brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + (((StringUtils.ParseInteger(strMainMelodyLabel)) / 16).ToString("x")) + "," + GetPath(melodyitem));
                            }

                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }
                    }

                    brg.OutputLabel("@@MELODYMARK");

                    foreach (var entry in status.MELODYSTATEPTR.Where(kvp => count <= MelodyMarkStateNum))
                    {
                        // With at most sixteen entries, this selector header is written once, at
                        // count 0.
                        if (count % 16 == 0)
                        {
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE1);
                        }

                        brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + ((count % 16).ToString("x")) + "," + entry.Key);

                        if (count % 16 == 15)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }

                        count++;
                    }

                    // Closes the table unless sixteen entries already closed it at position 15.
                    if (count % 16 != 0)
                    {
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                        brg.OutputCommand("             ");
                    }
                }
                else //MelodyMarkStateNum <= 15 且 MelodyMarkNum <= 15
                {
                    // Up to 15 states and up to 15 marks: per-state tables paired with
                    // MelodyStatus as in the branch with more states, followed by a single
                    // @@MELODYMARK table.
                    int countptr = -1;
                    foreach (var entry in status.MELODYSTATEPTR)
                    {
                        if (countptr == -1)
                        {
                            countptr++;
                            continue;
                        }

                        if (entry.Value.isUse)
                        {
                            brg.OutputLabel(entry.Key);
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);

                            string[] names = MelodyStatus[countptr];

                            for (int i = 0; i < names.Length; i++)
                            {
                                if (!names[i].Contains("!!X"))
                                {
                                    var nm = names[i].Split(new char[] { '#' });
                                    brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + i.ToString("x") + "," + GetPath(nm[0]));
                                }
                            }

                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }

                        countptr++;
                    }

                    // Here the state table follows @@MELODYMARK directly, with no menu level.
                    brg.OutputLabel("@@MELODYMARK");

                    countptr = 0;

                    // The Where predicate admits at most MelodyMarkStateNum + 1 entries, which is
                    // sixteen or fewer in this branch.
                    foreach (var entry in status.MELODYSTATEPTR.Where(kvp => countptr <= MelodyMarkStateNum))
                    {
                        if (countptr % 16 == 0)
                        {
                            brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.MELODYMARK_STATE1_PAGE);
                            brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.MELODYMARK_STATE1);
                        }

                        brg.OutputCommand(AsmCommandNY45.XCAJE, "  0x" + ((countptr % 16).ToString("x")) + "," + entry.Key);

                        if (countptr % 16 == 15)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                            brg.OutputCommand("             ");
                        }

                        countptr++;
                    }

                    if (countptr % 16 != 0)
                    {
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN + "      @@MELODYMARK_RET");
                        brg.OutputCommand("             ");
                    }
                }
            }
        }
        #endregion 

        private void renderNoteOns()
        {
            if (prog.NoteOnStates.Count == 0)
                return;

            List<int> highs = new List<int>();

            // Collects the distinct high nibbles (bits 4–7) of the state ids in first-seen order.
            // Example: ids 0x05, 0x13 and 0x1A give [0, 1]. Only the branch with more than 15
            // states uses them.
            foreach (var high in prog.NoteOnStates.Select(kvp => (kvp.Value.Id >> 4) & 0x0F).Where(high => !highs.Contains(high)))
                highs.Add(high);

            Dictionary<int, string[]> noteOnsDictionary = new Dictionary<int, string[]>();

            // The four blocks differ only in which channel flag and index they test. The inner
            // loop acts only when j == i, so each state adds at most its i-th path ('!!x' for no
            // path), and a state with fewer than i + 1 paths adds nothing.
            for (int i = 0; i < 4; i++)
            {
                string str = "";

                if (i == 0 && prog.noteOnCh0)
                {
                    foreach (var kv in prog.NoteOnStates)
                    {
                        var state = kv.Value;

                        for (int j = 0; j < state.Paths.Count; j++)
                        {
                            if (i == j)
                            {
                                if (state.Paths[j].IsNoPath)
                                    str += "!!x ";
                                else
                                    str += state.Paths[j].Name + " ";
                            }
                        }
                    }
                }

                if (i == 1 && prog.noteOnCh1)
                {
                    foreach (var kv in prog.NoteOnStates)
                    {
                        var state = kv.Value;

                        for (int j = 0; j < state.Paths.Count; j++)
                        {
                            if (i == j)
                            {
                                if (state.Paths[j].IsNoPath)
                                    str += "!!x ";
                                else
                                    str += state.Paths[j].Name + " ";
                            }
                        }
                    }
                }

                if (i == 2 && prog.noteOnCh2)
                {
                    foreach (var kv in prog.NoteOnStates)
                    {
                        var state = kv.Value;

                        for (int j = 0; j < state.Paths.Count; j++)
                        {
                            if (i == j)
                            {
                                if (state.Paths[j].IsNoPath)
                                    str += "!!x ";
                                else
                                    str += state.Paths[j].Name + " ";
                            }
                        }
                    }
                }

                if (i == 3 && prog.noteOnCh3)
                {
                    foreach (var kv in prog.NoteOnStates)
                    {
                        var state = kv.Value;

                        for (int j = 0; j < state.Paths.Count; j++)
                        {
                            if (i == j)
                            {
                                if (state.Paths[j].IsNoPath)
                                    str += "!!x ";
                                else
                                    str += state.Paths[j].Name + " ";
                            }
                        }
                    }
                }

                // Trim drops the trailing space. A disabled channel, or one that collected no
                // tokens, gets no dictionary entry and therefore no table.
                str = str.Trim();

                if (str.Length > 0)
                    noteOnsDictionary[i] = str.Split(' ');
            }


            brg.OutputBlockComment("NoteOn Paths");

            if (prog.NoteOnStates.Count > 15)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (noteOnsDictionary.ContainsKey(i))
                    {
                        var list = noteOnsDictionary[i];

                        int j;
                        // Position j runs from 0 to list.Length inclusive: j = 0 is the return
                        // slot and j ≥ 1 holds list[j − 1], and XCAJE uses j & 0xF. Example: 20
                        // tokens give positions 0–20, with sub-table 0 for 0–15 and sub-table 1
                        // for 16–20 using values 0–4.
                        for (j = 0; j <= list.Length; j++)
                        {
                            if (j % 16 == 0)
                            {
                                brg.OutputLabel($"@@CH{i}_NOTEON_STATE_{j / 16}");
                                brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.NOTEON_STATE1_PAGE);
                                brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.NOTEON_STATE1);
                            }

                            // Only position 0 jumps to the return label; in later sub-tables,
                            // value 0 holds list[15], list[31] and so on.
                            if (j == 0)
                                brg.OutputCommand(AsmCommandNY45.XCAJE, j, $"@@CH{i}_NOTE_ON_RET");
                            else
                            {
                                // '!!x' slots get no XCAJE line, but they still take up their
                                // position.
                                if (list[j - 1] != "!!x")
                                {
                                    if (prog.Bg1PathsImpl.ContainsKey(list[j - 1]) || prog.Bg2PathsImpl.ContainsKey(list[j - 1]))
                                        brg.OutputCommand(AsmCommandNY45.XCAJE, j & 0xF, RenderFormat.FormatBgPathLabel(list[j - 1]));
                                    else
                                        brg.OutputCommand(AsmCommandNY45.XCAJE, j & 0xF, RenderFormat.FormatPathLabel(list[j - 1]));
                                }
                            }

                            if (j % 16 == 15)
                            {
                                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@CH{i}_NOTE_ON_RET");
                                brg.OutputBlankLine();
                            }
                        }

                        // After the loop j equals list.Length + 1, and a partial last sub-table is
                        // closed here. Example: 20 tokens end with j = 21, and 21 % 16 = 5.
                        if (j % 16 != 0)
                        {
                            brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@CH{i}_NOTE_ON_RET");
                            brg.OutputBlankLine();
                        }

                        // Selects a sub-table through NOTEON_STATE2 by writing one XCAJE for each
                        // high nibble collected from the state ids.
                        brg.OutputLabel($"@@CH{i}_NOTE_ON");
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.NOTEON_STATE2_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.NOTEON_STATE2);

                        foreach (var high in highs)
                            brg.OutputCommand(AsmCommandNY45.XCAJE, high, $"@@CH{i}_NOTEON_STATE_{high}");

                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@CH{i}_NOTE_ON_RET");
                        brg.OutputBlankLine();
                    }
                }

                brg.OutputBlankLine();

                return;
            }

            // Up to 15 states: token j is placed at value (j + 1) & 0xF, and value 0 gets no
            // XCAJE. Example: [A, !!x, B] gives XCAJE 1 to A and XCAJE 3 to B.
            for (int i = 0; i < 4; i++)
            {
                if (noteOnsDictionary.ContainsKey(i))
                {
                    var list = noteOnsDictionary[i];

                    if (list.Length == 0)
                        continue;

                    brg.OutputLabel($"@@CH{i}_NOTE_ON");
                    brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage.NOTEON_STATE1_PAGE);
                    brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName.NOTEON_STATE1);

                    for (int j = 0; j < list.Length; j++)
                    {
                        if (list[j] != "!!x")
                        {
                            // Names in either background set get the background label and all
                            // others get the foreground label. The '!!x' marker is lowercase here
                            // and in the token builder, and the comparison is case-sensitive.
                            if (prog.Bg1PathsImpl.ContainsKey(list[j]) || prog.Bg2PathsImpl.ContainsKey(list[j]))
                                brg.OutputCommand(AsmCommandNY45.XCAJE, (j + 1) & 0xF, RenderFormat.FormatBgPathLabel(list[j]));
                            else
                                brg.OutputCommand(AsmCommandNY45.XCAJE, (j + 1) & 0xF, RenderFormat.FormatPathLabel(list[j]));
                        }
                    }

                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@CH{i}_NOTE_ON_RET");
                    brg.OutputBlankLine();
                }

            }

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Writes one labelled block per table, with TABLE_PREFIX before the key and one dw line
        /// per row holding that row's NumberValue items; the block comment appears only when tables
        /// exist.
        /// </summary>
        private void renderTables()
        {
            if (prog.Tables.Count > 0)
                brg.OutputBlockComment("TABLE DATA");

            foreach (var kv in prog.Tables)
            {
                var tbl = kv.Value;

                brg.OutputLabel(RenderFormat.TABLE_PREFIX + kv.Key);

                var data = tbl.Data;

                for (int i = 0; i < data.Count; i++)
                    brg.OutputCommand("dw", tbl.Data[i].Select(value => value.NumberValue).Cast<object>().ToArray());
                 
                brg.OutputBlankLine();
            }
        }

        private void renderRegisterPlayM()
        {
            // Runs only when at least one of the six foreground or background PlayMR and PlayMSR
            // flags is set.
            if (!prog.hasFgPlayMR &&
                !prog.hasBg1PlayMR &&
                !prog.hasBg2PlayMR &&
                !prog.hasFgPlayMSR &&
                !prog.hasBg1PlayMSR &&
                !prog.hasBg2PlayMSR)
                return;

            brg.OutputBlockComment("Register PlayM");

            // SortedDictionary keeps every level in ascending key order, so the XCAJE lines come
            // out in nibble order.
            var playMap = new SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, List<int>>>>();

            foreach (var kv in prog.MdbFile.Entries)
            {
                // Every entry must be a QCodeMd2FileEntry, or the cast throws.
                var entry = (QCodeMd2FileEntry)kv.Value;

                // Example: index 0x1234 gives high 1, h 2, m 3 and low 4. The masks keep only 16
                // bits, so the label rebuilt at the leaf matches the entry label only for indexes
                // up to 0xFFFF.
                int high = (entry.RegisterPlayIndex >> 12) & 0x0F;
                int h = (entry.RegisterPlayIndex >> 8) & 0x0F;
                int m = (entry.RegisterPlayIndex >> 4) & 0x0F;
                int low = entry.RegisterPlayIndex & 0x0F;

                if (!playMap.ContainsKey(high))
                    playMap[high] = new SortedDictionary<int, SortedDictionary<int, List<int>>>();

                if (!playMap[high].ContainsKey(h))
                    playMap[high][h] = new SortedDictionary<int, List<int>>();

                if (!playMap[high][h].ContainsKey(m))
                    playMap[high][h][m] = new List<int>();

                // An index that appears more than once is stored only once in its leaf list.
                if (!playMap[high][h][m].Contains(low))
                    playMap[high][h][m].Add(low);
            }

            // Shared tail of every entry block: runs the init macros and
            // CHECK_REGISTER_PLAYMS_RET, then jumps to @@MAIN.
            brg.OutputLabel($"@@PLAYM_INIT");
            brg.OutputCommand("PLAYM_INIT");
            brg.OutputCommand("MELODY_DECODER_INIT");
            brg.OutputCommand("CHECK_REGISTER_PLAYMS_RET");
            brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
            brg.OutputBlankLine();

            foreach (var kv in prog.MdbFile.Entries)
            {
                var entry = (QCodeMd2FileEntry)kv.Value;

                // The label uses the decimal index, so 0x1234 gives @@PLAYM_R_TABLE_PLAYM4660.
                brg.OutputLabel($"@@PLAYM_R_TABLE_PLAYM{entry.RegisterPlayIndex}");

                // Passes the melody label, the channel number, and 1 or 0 for the ADSR flag.
                brg.OutputCommand("Start_Play_Melody", RenderFormat.FormatMelodyLabel(kv.Key), entry.ChannelNumber, entry.UseAdsr ? 1 : 0);

                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@PLAYM_INIT");
                brg.OutputBlankLine();
            }

            foreach (var kv in playMap)
            {
                foreach (var kv2 in kv.Value)
                {
                    foreach (var kv3 in kv2.Value)
                    {
                        brg.OutputLabel($"@@PLAYM_R_{kv.Key}_{kv2.Key}_{kv3.Key}");
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);

                        // Rebuilds the decimal index from the nibbles: (1 << 12) + (2 << 8) + (3
                        // << 4) + 4 = 4660, which matches the entry label written above.
                        foreach (var value in kv3.Value)
                            brg.OutputCommand(AsmCommandNY45.XCAJE, value, $"@@PLAYM_R_TABLE_PLAYM{(kv.Key << 12) + (kv2.Key << 8) + (kv3.Key << 4) + value}");

                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                        brg.OutputBlankLine();
                    }
                }
            }

            foreach (var kv in playMap)
            {
                foreach (var kv2 in kv.Value)
                {
                    int count = kv2.Value.Count();

                    brg.OutputLabel($"@@PLAYM_R_{kv.Key}_{kv2.Key}");

                    // When more than one third-level table exists under this prefix, _TEMP2
                    // selects among them. Otherwise the code jumps straight to the sole table.
                    if (count > 1)
                    {
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP2_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP2);

                        foreach (var kv3 in kv2.Value)
                            brg.OutputCommand(AsmCommandNY45.XCAJE, kv3.Key, $"@@PLAYM_R_{kv.Key}_{kv2.Key}_{kv3.Key}");

                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                    }
                    else
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@PLAYM_R_{kv.Key}_{kv2.Key}_{kv2.Value.Keys.First()}");

                    brg.OutputBlankLine();
                }
            }

            // Third level @@PLAYM_R_{high}: _TEMP6 picks the second nibble when more than one is
            // present, otherwise the code jumps straight to the only one.
            foreach (var kv in playMap)
            {
                int count = kv.Value.Count();

                brg.OutputLabel($"@@PLAYM_R_{kv.Key}");

                if (count > 1)
                {
                    brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP6_PAGE);
                    brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP6);

                    foreach (var kv2 in kv.Value)
                        brg.OutputCommand(AsmCommandNY45.XCAJE, kv2.Key, $"@@PLAYM_R_{kv.Key}_{kv2.Key}");

                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                }
                else
                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@PLAYM_R_{kv.Key}_{kv.Value.Keys.First()}");

                brg.OutputBlankLine();
            }

            // If MdbFile has no entries, playMap is empty, the count is 0 and FirstOrDefault
            // returns 0, so the jump targets @@PLAYM_R_0.
            int count2 = playMap.Count();

            brg.OutputLabel($"@@PLAYM_R_TABLE");

            // _TEMP7 selects the top nibble only when more than one high nibble is in use.
            // Otherwise it jumps to the sole high-nibble table.
            if (count2 > 1)
            {
                brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP7_PAGE);
                brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP7);

                foreach (var kv in playMap)
                    brg.OutputCommand(AsmCommandNY45.XCAJE, kv.Key, $"@@PLAYM_R_{kv.Key}");

                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
            }
            else
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@PLAYM_R_{playMap.Keys.FirstOrDefault()}");

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Same four-level nibble dispatch as renderRegisterPlayM, but built from prog.ToneFiles
        /// and without a block comment. Each entry block calls M_StartPlayTone and then jumps to
        /// the shared load block.
        /// </summary>
        private void renderRegisterPlayT()
        {
            // Runs only when at least one of the foreground or background PlayTR flags is set.
            if (!prog.hasFgPlayTR &&
                !prog.hasBg1PlayTR &&
                !prog.hasBg2PlayTR)
                return;
            
            var playMap = new SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, List<int>>>>();

            foreach (var kv in prog.ToneFiles)
            {
                var entry = kv.Value;

                int high = (entry.RegisterPlayIndex >> 12) & 0x0F;
                int h = (entry.RegisterPlayIndex >> 8) & 0x0F;
                int m = (entry.RegisterPlayIndex >> 4) & 0x0F;
                int low = entry.RegisterPlayIndex & 0x0F;

                if (!playMap.ContainsKey(high))
                    playMap[high] = new SortedDictionary<int, SortedDictionary<int, List<int>>>();

                if (!playMap[high].ContainsKey(h))
                    playMap[high][h] = new SortedDictionary<int, List<int>>();

                if (!playMap[high][h].ContainsKey(m))
                    playMap[high][h][m] = new List<int>();

                if (!playMap[high][h][m].Contains(low))
                    playMap[high][h][m].Add(low);
            }

            brg.OutputLabel($"@@LOAD_PLAYT_R_TABLE_OK");
            brg.OutputCommand("LOAD_TONE_DECODER");

            // PLAYT_INT_INIT is added only when the interrupt service is FTimer.
            if (prog.Option.InterruptService == InterruptService.FTimer)
                brg.OutputCommand("PLAYT_INT_INIT");

            brg.OutputCommand("CHECK_REGISTER_PLAYTS_RET");
            brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
            brg.OutputBlankLine();

            foreach (var kv in prog.ToneFiles)
            {
                // Labels use the decimal RegisterPlayIndex, just as the PlayM entry blocks do.
                brg.OutputLabel($"@@PLAYT_R_TABLE_PLAYT{kv.Value.RegisterPlayIndex}");

                brg.OutputCommand("M_StartPlayTone", RenderFormat.FormatToneLabel(kv.Key));

                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@Load_PlayT_R_TABLE_OK");
                brg.OutputBlankLine();
            }

            foreach (var kv in playMap)
            {
                foreach (var kv2 in kv.Value)
                {
                    foreach (var kv3 in kv2.Value)
                    {
                        brg.OutputLabel($"@@PLAYT_R_{kv.Key}_{kv2.Key}_{kv3.Key}");
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP1_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP1);

                        // Rebuilds the decimal index from the four nibbles so that each leaf XCAJE
                        // names the matching entry label.
                        foreach (var value in kv3.Value)
                            brg.OutputCommand(AsmCommandNY45.XCAJE, value, $"@@PLAYT_R_TABLE_PLAYT{(kv.Key << 12) + (kv2.Key << 8) + (kv3.Key << 4) + value}");

                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                        brg.OutputBlankLine();
                    }
                }
            }

            int count2 = 0;

            // Writes @@PLAYT_R_{high}_{h} tables, which either select leaf tables through _TEMP2
            // or jump straight to the first leaf, depending on count2.
            foreach (var kv in playMap)
            {
                foreach (var kv2 in kv.Value)
                {
                    count2 += kv2.Value.Count();

                    brg.OutputLabel($"@@PLAYT_R_{kv.Key}_{kv2.Key}");

                    if (count2 > 1)
                    {
                        brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP2_PAGE);
                        brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP2);

                        foreach (var kv3 in kv2.Value)
                            brg.OutputCommand(AsmCommandNY45.XCAJE, kv3.Key, $"@@PLAYT_R_{kv.Key}_{kv2.Key}_{kv3.Key}");

                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                    }
                    else
                        brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@PLAYT_R_{kv.Key}_{kv2.Key}_{kv2.Value.Keys.First()}");

                    brg.OutputBlankLine();
                }
            }

            // Third level @@PLAYT_R_{high}: _TEMP6 picks the second nibble when more than one is
            // present, otherwise a direct jump.
            foreach (var kv in playMap)
            {
                int count = kv.Value.Count();

                brg.OutputLabel($"@@PLAYT_R_{kv.Key}");

                if (count > 1)
                {
                    brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP6_PAGE);
                    brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP6);

                    foreach (var kv2 in kv.Value)
                        brg.OutputCommand(AsmCommandNY45.XCAJE, kv2.Key, $"@@PLAYT_R_{kv.Key}_{kv2.Key}");

                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
                }
                else
                    brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@PLAYT_R_{kv.Key}_{kv.Value.Keys.First()}");

                brg.OutputBlankLine();
            }

            // With no tone files, the count is 0 and FirstOrDefault gives 0, so the jump targets
            // @@PLAYT_R_0.
            int count3 = playMap.Count();

            brg.OutputLabel($"@@PLAYT_R_TABLE");

            if (count3 > 1)
            {
                brg.OutputCommand(AsmCommandNY45.MPG, RegisterPage._TEMP7_PAGE);
                brg.OutputCommand(AsmCommandNY45.MVMA, RegisterName._TEMP7);

                foreach (var kv in playMap)
                    brg.OutputCommand(AsmCommandNY45.XCAJE, kv.Key, $"@@PLAYT_R_{kv.Key}");

                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, "@@MAIN");
            }
            else
                brg.OutputCommand(AsmCommandNY45.XJMPMAIN, $"@@PLAYT_R_{playMap.Keys.FirstOrDefault()}");

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Virtual so subclasses can replace it. Writes an alias for each program register under
        /// page comments, extra aliases for the scratch-data base and for user registers, and then
        /// aliases for the non-user register pages.
        /// </summary>
        protected virtual void renderReservedRegisters()
        {
            if (prog.Registers.Count == 0)
                return;

            brg.OutputBlockComment("Reserved Registers");

            // A page comment is written whenever the page differs from the previous register's, so
            // registers that are not sorted by page get repeated page comments.
            int lastPage = -1;
            var regs = new List<int>();

            foreach (var reg in prog.Registers)
            {
                if (reg.Page != lastPage)
                {
                    brg.OutputBlockComment("Page " + reg.Page);
                    lastPage = reg.Page;
                }

                brg.OutputAlias(reg.Name, "0x" + reg.Address.ToString("X"));

                // The four R_SCRX_DAT0–3 names are compared case-insensitively. Their addresses
                // are collected so that R_SCRX_DAT can alias the lowest one, and that alias is
                // left out when none of them exist.
                if (string.Compare(reg.Name, "R_SCRX_DAT0", true) == 0 ||
                    string.Compare(reg.Name, "r_scrx_dat1", true) == 0 ||
                    string.Compare(reg.Name, "r_scrx_dat2", true) == 0 ||
                    string.Compare(reg.Name, "r_scrx_dat3", true) == 0)
                    regs.Add(reg.Address);

                if (reg.IsUserRegister)
                {
                    // Removes every lowercase 'r' from the name and parses the rest; register n
                    // gets the alias x{n/2}, ending in 'l' for even n and 'h' for odd n. Example:
                    // r4 gives x2l and r5 gives x2h, each at its own register's address.
                    var regnum = StringUtils.ParseInteger(reg.Name.Replace("r", ""));
                    var xname = "x" + (regnum / 2);

                    if (regnum % 2 == 0)
                        xname += "l";
                    else
                        xname += "h";

                    brg.OutputAlias(xname, "0x" + reg.Address.ToString("X"));
                }
            }

            if (regs.Count > 0)
                brg.OutputAlias("R_SCRX_DAT", "0x" + regs.Min().ToString("X"));

            brg.OutputBlankLine();
            brg.OutputBlockComment("Reserved Register Pages");

            // Only pages whose key is not a user page get an alias, from the key's text to its
            // value.
            foreach (var kv in prog.RegisterPages)
            {
                if (!kv.Key.IsUser)
                    brg.OutputAlias(kv.Key.ToString(), kv.Value.ToString());
            }

            brg.OutputBlankLine();
        }
        #endregion Rendering Methods
    }
}
