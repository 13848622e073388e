/*
 * Turns a compiled QCode program into NY7 assembler source by writing directives, aliases, code
 * and data tables through a line-recording IRenderBridge. The public Render methods each write one
 * section, and within a section this class writes its own output first or in between, then adds
 * what the matching collector interface supplies. The collectors are gathered and filled once in
 * the constructor and then filtered by interface in every section. Most of the work is in
 * renderDefinition, which turns program options, config flags, pin mappings and path names into
 * numeric or symbolic aliases. Jump tables share one layout: two words per entry, holding a folder
 * number and a label address split across the two words. Outside the bridge, renderDefinition
 * writes a user RAM header and renderConfigBlock hands option data to an ICbFileWriter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Audio;
using Quaneno.QCode.Compiler.VALRATRA;
using Quaneno.QCode.Compiler.VALRATRA.CodeGen;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen
{
    /// <summary>
    /// Implements IRenderProcessor for the NY7 families. The program, the build context, the
    /// formatter and the collectors are fixed at construction and only read afterwards, so the
    /// Render methods share no state that one changes for another.
    /// </summary>
    class NY7RenderProcessor : IRenderProcessor
    {
        /// <summary>
        /// Holds the caller's bridge wrapped in a LineRecordingRenderBridge. Every directive,
        /// alias, command and formatted item below goes through this wrapper, together with the
        /// line number mapping service taken from the build context.
        /// </summary>
        private readonly IRenderBridge brg;
        protected BuildEnvironment context;
        protected QCodeProgram prog;
        /// <summary>
        /// Collectors from NyasmCodeCollectorProvider. Each Render method picks them out with
        /// OfType for one provider interface, so a collector that implements several interfaces
        /// adds output to several sections in the same order.
        /// </summary>
        IEnumerable<INyasmContentProvider> codeCollectors;
        /// <summary>
        /// Formats both the collector code objects and the NyasmCodeCollection instances built here
        /// into bridge output items. Every piece of structured code goes through it before reaching
        /// brg.
        /// </summary>
        INyasmFormatterProvider formatterProvider;

        public NY7RenderProcessor(QCodeProgram prog, TextWriter output, IRenderBridge brg, BuildEnvironment context)
        {
            // Starts the public flag at false. Nothing else in this class reads or changes it.
            ProgramRomOver16k = false;
            this.prog = prog;
            // The wrapping happens before any rendering, so even the header's first directive is
            // recorded. The context is dereferenced here before the context field is assigned.
            this.brg = new LineRecordingRenderBridge(brg, context.ServiceProvider.GetService<ICodegenLineNumberMapping>());
            this.context = context;
            formatterProvider = context.ServiceProvider.GetService<INyasmFormatterProvider>();
            var collectorProvider = new NyasmCodeCollectorProvider();
            codeCollectors = collectorProvider.Collectors;

            // Collect is called once per collector with the build's service provider, before any
            // Render method can run. The provider lists read later (IncludeFiles, Macros,
            // Routines, Tables, Files, Definitions) therefore already hold their content, and
            // rendering a section twice repeats the same collected code.
            foreach (var item in codeCollectors)
                item.Collect(context.ServiceProvider);
        }

        #region Public Methods

        /// <summary>
        /// A settable flag that starts false in the constructor.
        /// </summary>
        public bool ProgramRomOver16k { get; set; }

        /// <summary>
        /// Writes the header in a fixed order: list directive, chip include and the FG/BG1/BG2
        /// numbers, then all aliases from renderDefinition, collector include files and macros, the
        /// config block, the module include and finally the program's own symbol aliases.
        /// </summary>
        public void RenderHeader()
        {
            // The processor name in the list directive is the enum description of the body's mask
            // ROM id; the other list options are fixed text.
            brg.OutputDirective("list p=" + Quaneno.Util.EnumEx.GetDescription(prog.Option.Body.Id) + ",unlockrsvmem,c=off");
            brg.OutputBlankLine();

            brg.OutputDirective("#include \"Header\\VALRATRA.h\"");
            // These numbers 0, 1 and 2 match the folder numbers that getPath in
            // renderInputStateTable gives for names found in Paths, Bg1Paths and Bg2Paths.
            brg.OutputDirective("#define FG 0");
            brg.OutputDirective("#define BG1 1");
            brg.OutputDirective("#define BG2 2");

            // The definition aliases come before any collector macro or include text in the
            // output, and before the config block.
            renderDefinition();
            brg.OutputBlankLine();

            // Header text from every INyasmExtraHeaderProvider: each include file's Codes are
            // formatted item by item and written in collector order, then in file order.
            foreach (var macro in codeCollectors.OfType<INyasmExtraHeaderProvider>().SelectMany(o => o.IncludeFiles))
            {
                foreach (var item in macro.Codes.SelectMany(o => formatterProvider.Format(o)))
                    brg.Output(item);
            }

            // Macros from every INyasmMacroProvider follow the include files, flattened and
            // formatted the same way.
            foreach (var macro in codeCollectors.OfType<INyasmMacroProvider>().SelectMany(o => o.Macros))
            {
                foreach (var item in macro.Codes.SelectMany(o => formatterProvider.Format(o)))
                    brg.Output(item);
            }

            // Writes the rolling-code words when that config is set and creates the CB file. The
            // blank line below is written in either case.
            renderConfigBlock();
            brg.OutputBlankLine();

            brg.OutputDirective(string.Format("#include \"{0}\"", "VALRATRA_QC_Module.asm"));
            brg.OutputBlankLine();

            // Only symbols of type Number, Port or Register become aliases, each using the value
            // field that matches its type. Any other symbol type falls through the switch and
            // writes nothing.
            foreach (KeyValuePair<string, QCodeSymbol> kvp in prog.Symbols)
            {
                var symbol = kvp.Value;
                switch (symbol.Type)
                {
                    case SymbolType.Number:
                        brg.OutputAlias(symbol.Name, symbol.NumberValue);
                        break;
                    case SymbolType.Port:
                        brg.OutputAlias(symbol.Name, symbol.PortValue);
                        break;
                    case SymbolType.Register:
                        brg.OutputAlias(symbol.Name, symbol.RegisterValue);
                        break;
                }
            }
        }

        /// <summary>
        /// Code section order: sentence bodies first, then IR receive path bodies, then the
        /// routines from every INyasmRoutineProvider.
        /// </summary>
        public void RenderRoutine()
        {
            renderSentences();
            renderIrPaths();

            foreach (var def in codeCollectors.OfType<INyasmRoutineProvider>().SelectMany(o => o.Routines))
            {
                foreach (var item in def.Codes.SelectMany(o => formatterProvider.Format(o)))
                    brg.Output(item);
            }
        }

        /// <summary>
        /// Data section order: input state tables, extra routine tables, collector tables, IR path
        /// table, melody mark tables, note-on tables, program tables, then collector files. Each
        /// helper returns at once when its source collection is empty, so missing features add no
        /// labels.
        /// </summary>
        public void RenderData()
        {
            renderInputStateTable();
            renderRoutineTables();

            foreach (var item in codeCollectors.OfType<INyasmTableProvider>().SelectMany(o => o.Tables))
            {
                foreach (var symbol in item.Codes.SelectMany(o => formatterProvider.Format(o)))
                    brg.Output(symbol);
            }

            renderIrPathTables();
            renderMelodymarkTables();
            renderNoteonTables();

            renderTables();

            foreach (var item in codeCollectors.OfType<INyasmFileProvider>().SelectMany(o => o.Files))
                foreach (var content in item.Codes.SelectMany(o => formatterProvider.Format(o)))
                    brg.Output(content);
        }

        /// <summary>
        /// Do not implement this.
        /// </summary>
        public void RenderBody()
        {
        }

        /// <summary>
        /// Closes the assembler source with the end directive.
        /// </summary>
        public void RenderEnd()
        {
            brg.OutputDirective("end");
        }

        #endregion

        /// <summary>
        /// Builds every IR receive path body into one NyasmCodeCollection and formats it once. Each
        /// path gets a label made from its numeric Id, which is the same label the IR path table
        /// points at.
        /// </summary>
        private void renderIrPaths()
        {
            if (prog.IrReceivePaths.Count == 0)
                return;

            var provider = context.ServiceProvider;

            var c = new NyasmCodeCollection();
            c.AddCode(new NyasmComment("IR Receive Paths"));
            foreach (KeyValuePair<string, IQCodeIrReceivePath> kvp in prog.IrReceivePaths)
            {
                var irServe = kvp.Value;
                c.AddCode(new NyasmLabel(RenderFormat.FormatIrPathLabel(irServe.Id)));

                // OfType keeps only the Step items of the path, so the step list may hold other
                // item types that produce no code here.
                foreach (var codePath in irServe.Steps.OfType<Step>())
                {
                    c.AddCode(codePath.codegen(provider));
                }

                // Every path body ends with M_QCI_End taking 0, then a separator. The extra
                // separator after the loop closes the whole block.
                c.AddCode(new NyasmCommand("M_QCI_End", CodegenHelper.AsExpression(0)));
                c.AddCode(NyasmLineSeparator.Instance);
            }

            c.AddCode(NyasmLineSeparator.Instance);

            foreach (var item in formatterProvider.Format(c))
                brg.Output(item);
        }

        /// <summary>
        /// Writes one marker table for each path index used by any melody mark state, then a
        /// pointer table T_QC_MidMarker. The pointer table covers every index from the lowest to
        /// the highest used one.
        /// </summary>
        private void renderMelodymarkTables()
        {
            if (prog.MelodyMarkStates.Count == 0)
                return;

            // maxIndex and minIndex start at sentinels and are only moved by paths that are not
            // NoPath. If every path is NoPath, targetIndex stays empty and the pointer loop below
            // runs zero times.
            var maxIndex = -1;
            var minIndex = Int32.MaxValue;
            var targetIndex = new List<int>();
            foreach (var item in prog.MelodyMarkStates)
            {
                var marker = item.Value;

                // The index i is the position in the state's Paths list. targetIndex keeps the
                // indices in first-seen order without duplicates, so marker tables are written in
                // that order, not sorted.
                for (int i = 0; i < marker.Paths.Count; i++)
                {
                    if (marker.Paths[i].IsNoPath)
                        continue;

                    if (i > maxIndex)
                        maxIndex = i;

                    if (i < minIndex)
                        minIndex = i;

                    if (!targetIndex.Contains(i))
                        targetIndex.Add(i);
                }
            }

            brg.OutputBlockComment("Melodymark state");

            foreach (var index in targetIndex)
            {
                // Labels are one-based: index 0 gives T_QC_M1_Marker, which matches the one-based
                // D_QC_MidMinMark and D_QC_MidMaxMark in renderDefinition.
                brg.OutputLabel(string.Format("T_QC_M{0}_Marker", index + 1));

                foreach (var item in prog.MelodyMarkStates)
                {
                    var mark = item.Value;

                    // A state whose Paths list is too short for this index, or whose entry is
                    // NoPath, gets the two-word empty entry 0xC00, 0x0000. This keeps each table
                    // at one two-word entry per mark state, in mark state order.
                    if (mark.Paths.Count <= index || mark.Paths[index].IsNoPath)
                    {
                        brg.OutputCommand("DW", 0xC00, 0x0000);
                    }
                    else
                    {
                        // check target folder
                        string pathName = mark.Paths[index].Name;
                        string folderName = string.Empty;
                        string targetName = string.Empty;
                        // The path name is looked up in Paths, then Bg1Paths, then Bg2Paths. The
                        // first match sets the folder symbol, and the label is formatted as a
                        // foreground or a background path label to match.
                        if (prog.Paths.ContainsKey(pathName))
                        {
                            folderName = "fg";
                            targetName = RenderFormat.FormatPathLabel(pathName);
                        }
                        else if (prog.Bg1Paths.ContainsKey(pathName))
                        {
                            folderName = "bg1";
                            targetName = RenderFormat.FormatBgPathLabel(pathName);
                        }
                        else if (prog.Bg2Paths.ContainsKey(pathName))
                        {
                            folderName = "bg2";
                            targetName = RenderFormat.FormatBgPathLabel(pathName);
                        }

                        // First word: folder symbol shifted left by 10, ORed with address bits 12
                        // to 21. Second word: address bits 0 to 11. For a label at 0x12345 in
                        // folder bg1 the assembler gets (bg1<<10)|0x12 and 0x345.
                        brg.OutputCommand("DW", string.Format("({0}<<10)| (({1} >> 12)& 0x3FF)", folderName, targetName));
                        brg.OutputCommand("DW", string.Format("{0}&0xFFF", targetName));
                    }
                }

                brg.OutputBlankLine();
            }

            // The pointer table has one two-word slot per index from minIndex to maxIndex. Used
            // indices point at their marker table, and gaps get the empty pair. For indices 0 and
            // 2 the slots are M1, empty, M3.
            brg.OutputLabel("T_QC_MidMarker");

            for (int i = minIndex; i <= maxIndex; i++)
            {
                if (targetIndex.Contains(i))
                {
                    var markerLabel = string.Format("T_QC_M{0}_Marker", i + 1);
                    // The pointer words carry address bits 12 to 23 and bits 0 to 11 of the marker
                    // label, with no folder bits, unlike the marker entries above.
                    brg.OutputCommand("DW", string.Format("({0} >> 12 ) & 0xFFF", markerLabel));
                    brg.OutputCommand("DW", string.Format("{0} & 0xFFF", markerLabel));
                }
                else
                {
                    brg.OutputCommand("DW", 0xC00, 0x0000);
                }
            }

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Writes sixteen channel tables, T_QC_CH0_NoteState to T_QC_CH15_NoteState, whenever any
        /// note-on state exists. Each table has one two-word entry per note-on state, using the
        /// same encoding as the melody mark entries.
        /// </summary>
        private void renderNoteonTables()
        {
            if (prog.NoteOnStates.Count == 0)
                return;

            brg.OutputBlockComment("NoteOn states");
            // The channel count is fixed at 16. A state with fewer paths than the channel number
            // gets the empty pair for the missing channels.
            for (int i = 0; i < 16; i++)
            {
                brg.OutputLabel(string.Format("T_QC_CH{0}_NoteState", i));

                foreach (var item in prog.NoteOnStates)
                {
                    var marker = item.Value;
                    if (marker.Paths.Count <= i || marker.Paths[i].IsNoPath)
                    {
                        brg.OutputCommand("DW", 0xC00, 0x0000);
                    }
                    else
                    {
                        var targetName = marker.Paths[i].Name;
                        var folderName = string.Empty;

                        // Names found in Paths get the foreground label and folder fg. Every other
                        // name gets the background label format, and its folder is bg1 or bg2
                        // depending on which map holds it.
                        if (prog.Paths.ContainsKey(targetName))
                        {
                            targetName = RenderFormat.FormatPathLabel(targetName);
                            folderName = "fg";
                        }
                        else
                        {
                            if (prog.Bg1Paths.ContainsKey(targetName))
                                folderName = "bg1";
                            else if (prog.Bg2Paths.ContainsKey(targetName))
                                folderName = "bg2";

                            targetName = RenderFormat.FormatBgPathLabel(targetName);
                        }

                        brg.OutputCommand("DW", string.Format("({0}<<10)|(({1}>>12)&0x3FF)", folderName, targetName));
                        brg.OutputCommand("DW", string.Format("{0}&0xFFF", targetName));
                    }
                }
            }
        }

        /// <summary>
        /// Writes T_QC_IrSrvByIdx, a table with one two-word slot for every IR code from the lowest
        /// to the highest path Id. It starts at the same minimum that renderDefinition writes as
        /// D_QC_IrMinCode.
        /// </summary>
        private void renderIrPathTables()
        {
            if (prog.IrReceivePaths.Count == 0)
                return;

            int maxIndex = -1, minIndex = int.MaxValue;
            // Used as a set of the Ids that have a receive path. The bool value is never read.
            var keys = new Dictionary<int, bool>();
            foreach (KeyValuePair<string, IQCodeIrReceivePath> kvp in prog.IrReceivePaths)
            {
                var irServe = kvp.Value;

                if (irServe.Id > maxIndex)
                    maxIndex = irServe.Id;

                if (irServe.Id < minIndex)
                    minIndex = irServe.Id;

                keys[irServe.Id] = true;
            }

            brg.OutputBlockComment("IR Receive Path Table");
            brg.OutputLabel("T_QC_IrSrvByIdx");

            // Gaps between Ids are filled with 0xC00 and 0. For Ids 3 and 5 the table has three
            // slots: path 3, empty, path 5.
            for (int i = minIndex; i <= maxIndex; i++)
            {
                if (keys.ContainsKey(i))
                {
                    // IR path bodies are always addressed with folder fg, using the same split of
                    // the label address as the other jump tables.
                    brg.OutputCommand("dw", string.Format("({0}<<10)|(({1}>>12)&0x3FF)", "fg", RenderFormat.FormatIrPathLabel(i)));
                    brg.OutputCommand("dw", string.Format("{0}&0xFFF", RenderFormat.FormatIrPathLabel(i)));
                }
                else
                {
                    brg.OutputCommand("dw", 0xC00);
                    brg.OutputCommand("dw", 0);
                }
            }

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Emits a body for every sentence with a nonzero RefCount, bracketed by M_STC_Start and
        /// M_STC_End. The end macro gets the sentence's own label and NA.
        /// </summary>
        private void renderSentences()
        {
            if (prog.Sentences.Count == 0) return;

            var c = new NyasmCodeCollection();
            
            c.AddCode(new NyasmComment("SentencesImpl"));
            foreach (var item in prog.Sentences)
            {
                var sentence = item.Value;
                // Sentences nobody references are skipped, so no label or body is written for
                // them, even though they stay in prog.Sentences.
                if (sentence.RefCount == 0)
                    continue;

                var label = RenderFormat.FormatSentenceLabel(item.Key);
                c.AddCode(new NyasmLabel(label));
                c.AddCode(new NyasmCommand("M_STC_Start", CodegenHelper.AsExpression(1)));

                // Sentence steps use codegenForSentence rather than the codegen used for IR paths,
                // and the steps are cast to Step as they are enumerated.
                foreach (Step path in sentence.StepsImpl)
                    c.AddCode(path.codegenForSentence(context.ServiceProvider));

                c.AddCode(new NyasmCommand("M_STC_End", CodegenHelper.AsExpression(label), CodegenHelper.AsExpression("NA")));
                c.AddCode(NyasmLineSeparator.Instance);
            }

            c.AddCode(NyasmLineSeparator.Instance);

            foreach (var item in formatterProvider.Format(c))
                brg.Output(item);

            brg.OutputBlankLine();
        }

        /// <summary>
        /// Outputs whatever the IExtraCodegenRoutineCollector service has collected, formatted item
        /// by item. The service is fetched from the program's own context rather than the context
        /// field.
        /// </summary>
        private void renderRoutineTables()
        {
            var provider = prog.Context.ServiceProvider;
            var collector = provider.GetService<IExtraCodegenRoutineCollector>();
            foreach (var item in collector.Codes.SelectMany(o => formatterProvider.Format(o)))
                brg.Output(item);
        }

        /// <summary>
        /// Writes each program table under a label made of TABLE_PREFIX and the table key. The
        /// column count comes first, then the row count, then one dw line per data row.
        /// </summary>
        private void renderTables()
        {
            if (prog.Tables.Count == 0)
                return;

            brg.OutputBlockComment("Tables");

            foreach (KeyValuePair<string, QCodeTable> item in prog.Tables)
            {
                var table = item.Value;

                brg.OutputLabel(RenderFormat.TABLE_PREFIX + item.Key);
                brg.OutputCommand("dw", table.Col);
                brg.OutputCommand("dw", table.Row);

                foreach (var line in table.Data)
                {
                    // Each row becomes a single dw command whose operands are the NumberValue of
                    // every cell, boxed to object. A row of three cells gives one dw with three
                    // values.
                    brg.OutputCommand("dw", line.Select(o => (object)o.NumberValue).ToArray());
                }
            }
        }

        /// <summary>
        /// Writes the header aliases that configure the firmware build. They come from chip
        /// options, config flags (IsAnySet), pin mappings, path names, register allocations and the
        /// collectors' definitions. The reserved register section and the user RAM header at the
        /// end are skipped when the program reserves no registers.
        /// </summary>
        private void renderDefinition()
        {
            brg.OutputBlockComment("Header");

            // Series is 1 for NY7P, 2 for NY7V, and 3 or 4 for NY7GO. Any other chip group writes
            // no Series alias.
            switch (prog.Option.ChipSeries)
	        {
		        case ChipGroup.NY7P:
                    brg.OutputAlias("Series", 1);
                    break;
                case ChipGroup.NY7V:
                    brg.OutputAlias("Series", 2);
                    break;
                case ChipGroup.NY7GO:
                    // Within NY7GO, only the six listed mask ROM ids select 4; every other NY7GO
                    // body selects 3.
                    if (prog.Option.Body.Id == MaskRomId.NY7MAXE
                        || prog.Option.Body.Id == MaskRomId.NY7MAXV
                        || prog.Option.Body.Id == MaskRomId.NY7AXE
                        || prog.Option.Body.Id == MaskRomId.NY7AXV
                        || prog.Option.Body.Id == MaskRomId.NY7IXE
                        || prog.Option.Body.Id == MaskRomId.NY7IXV)
                        brg.OutputAlias("Series", 4);
                    else
                        brg.OutputAlias("Series", 3);
                    break;
	        }

            brg.OutputAlias("SYS_NoiseFilter", 1);
            brg.OutputAlias("SYS_AutoSleep", 1);
            // The option value is compared to a boxed true, so a value that is not the bool true
            // gives 0.
            brg.OutputAlias("SYS_AutoRamp", prog.Option.GetValue(OptionId.oid_AutoRamp).Equals(true) ? 1 : 0);
            brg.OutputAlias("SYS_FDOut", prog.Config.IsAnySet(ConfigId.OUTPUT_FD) ? 1 : 0);
            // FD options come in pairs that share a level: 0_4/0_8 give 0, 1_2/1_6 give 1, up to
            // 4_0/4_5 giving 4. An FD value outside these cases writes no D_SYS_FDLev.
            switch (prog.Option.FD)
            {
                case Fd.FD0_4:
                case Fd.FD0_8:
                    brg.OutputAlias("D_SYS_FDLev", 0);
                    break;
                case Fd.FD1_2:
                case Fd.FD1_6:
                    brg.OutputAlias("D_SYS_FDLev", 1);
                    break;
                case Fd.FD2_0:
                case Fd.FD2_5:
                    brg.OutputAlias("D_SYS_FDLev", 2);
                    break;
                case Fd.FD3_2:
                case Fd.FD3_6:
                    brg.OutputAlias("D_SYS_FDLev", 3);
                    break;
                case Fd.FD4_0:
                case Fd.FD4_5:
                    brg.OutputAlias("D_SYS_FDLev", 4);
                    break;
            }

            // D_SYS_FDCfg splits the same pairs: the first member of each pair (0_4, 1_2, 2_0,
            // 3_2, 4_0) gives 1, the second gives 0.
            switch (prog.Option.FD)
            {
                case Fd.FD0_4:
                case Fd.FD1_2:
                case Fd.FD2_0:
                case Fd.FD3_2:
                case Fd.FD4_0:
                    brg.OutputAlias("D_SYS_FDCfg", 1);
                    break;
                case Fd.FD0_8:
                case Fd.FD1_6:
                case Fd.FD2_5:
                case Fd.FD3_6:
                case Fd.FD4_5:
                    brg.OutputAlias("D_SYS_FDCfg", 0);
                    break;
            }

            // Loops over the MicronPort values from PorA to PorF by incrementing the enum. For
            // each port it ORs 1<<Feet of the FdPins on that port, so FD pins 0 and 3 on PorB give
            // PorB_FD_En = 9, and a port with no FD pins gets 0.
            for (var port = MicronPort.PorA; port <= MicronPort.PorF; port++)
            {
                var port_mask = prog.Config.FdPins.Where(o => o.Port == port).Aggregate(0, (current, pin) => current | (1 << pin.Feet));
                brg.OutputAlias(string.Format("{0}_FD_En", port), port_mask);
            }

            brg.OutputAlias("SYS_Random", prog.Option.Random > 0 ? 1 : 0);
            brg.OutputAlias("D_SYS_Clk", prog.Option.Clock);
            brg.OutputAlias("D_SYS_VolInit", 15);
            brg.OutputAlias("D_SYS_ChInit", 8);

            // The timebase written as D_SYS_IntInit is forced to 64 when SPI output or the IR
            // carry option is set. D_VIO_ConvBase further down still uses the unmodified option
            // timebase.
            var timebase = prog.Option.Timebase;

            if (prog.Option.IsOptionSet(OptionId.oid_SpiOutEnabled) || prog.Option.IsOptionSet(OptionId.oid_IrCarry))
                timebase = 64;

            brg.OutputAlias("D_SYS_IntInit", timebase);

            // Each of the four voice output modes maps to its own D_SYS_AudInit value. Any other
            // value writes no alias.
            switch (prog.Option.VoiceOutput)
            {
                case VoiceOutput.speaker:
                    brg.OutputAlias("D_SYS_AudInit", 3);
                    break;
                case VoiceOutput.single_wire:
                    brg.OutputAlias("D_SYS_AudInit", 2);
                    break;
                case VoiceOutput.vip_speaker:
                    brg.OutputAlias("D_SYS_AudInit", 1);
                    break;
                case VoiceOutput.vip_single_wire:
                    brg.OutputAlias("D_SYS_AudInit", 4);
                    break;
            }

            brg.OutputAlias("D_SYS_SleepTime", prog.Option.GetValue(OptionId.oid_SleepEffectTime));
            // DirectKey is 1 when the pin mapping has at least one direct input pin.
            brg.OutputAlias("DirectKey", prog.IOPinMapping.DirectInputPins.Count() > 0 ? 1 : 0);


            // Both debounce times default to 16. The general debounce option, when set, overrides
            // both. Otherwise the direct and matrix options each override only their own value.
            var dbTimeM = 16;
            var dbTimeD = 16;

            if (prog.Option.IsOptionSet(OptionId.oid_DebounceTime))
            {
                dbTimeM = dbTimeD = (int)prog.Option.GetValue(OptionId.oid_DebounceTime);
            }
            else
            {
                if (prog.Option.IsOptionSet(OptionId.oid_DirectDebounceTime))
                {
                    dbTimeD = (int)prog.Option.GetValue(OptionId.oid_DirectDebounceTime);
                }

                if (prog.Option.IsOptionSet(OptionId.oid_MatrixDebounceTime))
                {
                    dbTimeM = (int)prog.Option.GetValue(OptionId.oid_MatrixDebounceTime);
                }
            }

            // With matrix pins present, the matrix debounce is stretched to cover a full scan and
            // then rounded up to a multiple of 4. The direct debounce value is never changed here.
            if (prog.IOPinMapping.MatrixPins.Any())
            {
                var pinLaytimeMs = dbTimeM * 1000;
                // Both the debounce time and the scan interval are scaled by 1000, and the wait
                // values are added in the same units. The result is divided back by 1000 at the
                // end.
                var scanLaytimeMs = prog.Option.ScankeyInterval * 1000;
                var waitLaytimeMs = 0;
                // A delay setting not listed leaves the wait at 0, which includes None and any
                // value without a case.
                switch ((MatrixScanDelay)prog.Option.GetValue(OptionId.oid_MatrixOn))
                {
                    case MatrixScanDelay.W256us:
                        waitLaytimeMs = 256;
                        break;
                    case MatrixScanDelay.W512us:
                        waitLaytimeMs = 512;
                        break;
                    case MatrixScanDelay.W768us:
                        waitLaytimeMs = 768;
                        break;
                    case MatrixScanDelay.W1024us:
                        waitLaytimeMs = 1024;
                        break;
                    case MatrixScanDelay.W1536us:
                        waitLaytimeMs = 1536;
                        break;
                }

                // The scan count is the number of distinct first elements among the matrix pin
                // pairs. allLayTimeMs is one full pass: count times (interval plus wait).
                var totalScanInterval = prog.IOPinMapping.MatrixPins.Select(o => o.Item1).Distinct().Count();
                var allLayTimeMs = totalScanInterval * (scanLaytimeMs + waitLaytimeMs);

                // When the debounce is shorter than one pass, it is replaced by (count + 2)
                // passes. With debounce 4, interval 2, wait 256 and 3 scan lines, the pass is
                // 3*2256 = 6768, so 4000 becomes 5*2256 = 11280.
                if (pinLaytimeMs < allLayTimeMs)
                    pinLaytimeMs = (totalScanInterval + 2) * (scanLaytimeMs + waitLaytimeMs);

                // Rounds up to the next multiple of 4000. 11280 gives (2 + 1) * 4000 = 12000, so
                // dbTimeM becomes 12. An exact multiple such as 16000 stays 16000.
                pinLaytimeMs = ((pinLaytimeMs / 4000) + ((pinLaytimeMs % 4000) > 0 ? 1 : 0)) * 4000;
                dbTimeM = pinLaytimeMs / 1000;
            }

            brg.OutputAlias("D_DKEY_DbTime", dbTimeD);

            brg.OutputAlias("D_MKEY_DbTime", dbTimeM);

            // The variable-debounce flags come from the program's hasDirectDebounceTime and
            // hasMatrixDebounceTime fields, not from the option values read above.
            brg.OutputAlias("DKEY_VarDb", prog.hasDirectDebounceTime ? 1 : 0);

            brg.OutputAlias("MKEY_VarDb", prog.hasMatrixDebounceTime ? 1 : 0);

            brg.OutputAlias("D_MKEY_GapTime", prog.Option.ScankeyInterval);

            // Both key pause flags are set together, when either KEY_ON or KEY_OFF config is used.
            if (prog.Config.IsAnySet(ConfigId.KEY_ON) || prog.Config.IsAnySet(ConfigId.KEY_OFF))
            {
                brg.OutputAlias("DKEY_Pause", 1);
                brg.OutputAlias("MKEY_Pause", 1);
            }
            else
            {
                brg.OutputAlias("DKEY_Pause", 0);
                brg.OutputAlias("MKEY_Pause", 0);
            }

            // The direct and matrix POT options are read separately, and the general KeyPOT
            // option, when set, overrides both with its own value.
            bool dkey_pot = OptionSwitch.YES.Equals(prog.Option.GetValue(OptionId.oid_DirectKeyPOT));
            bool mkey_pot = OptionSwitch.YES.Equals(prog.Option.GetValue(OptionId.oid_MatrixKeyPOT));

            if (prog.Option.IsOptionSet(OptionId.oid_KeyPOT))
            {
                dkey_pot = mkey_pot = OptionSwitch.YES.Equals(prog.Option.GetValue(OptionId.oid_KeyPOT));
            }

            brg.OutputAlias("DKEY_POT", dkey_pot ? 1 : 0);
            brg.OutputAlias("MKEY_POT", mkey_pot ? 1 : 0);

            // The scan delay defaults to W256us when the option is unset. Only None and the W256us
            // to W1024us cases write a scan delay alias, so other values write none.
            var scanDelay = MatrixScanDelay.W256us;
            if (prog.Option.IsOptionSet(OptionId.oid_MatrixOn))
                scanDelay = (MatrixScanDelay)prog.Option.GetValue(OptionId.oid_MatrixOn);

            switch (scanDelay)
            {
                case MatrixScanDelay.None:
                    brg.OutputAlias("D_MKey_ScanDelay", 0);
                    break;
                case MatrixScanDelay.W256us:
                    brg.OutputAlias("D_MKey_ScanDelay", 1);
                    break;
                case MatrixScanDelay.W512us:
                    brg.OutputAlias("D_MKey_ScanDelay", 2);
                    break;
                case MatrixScanDelay.W768us:
                    brg.OutputAlias("D_Mkey_ScanDelay", 3);
                    break;
                case MatrixScanDelay.W1024us:
                    brg.OutputAlias("D_MKey_ScanDelay", 4);
                    break;
                default:
                    break;
            }

            // spiMode is true when the serial control mode is Ir. From here on it enables the IR
            // receive side and the serial control input pin.
            var spiMode = SerialControlMode.Ir.Equals(prog.Option.GetValue(OptionId.oid_SerialControlMode));
            var irCarry = OptionSwitch.YES.Equals(prog.Option.GetValue(OptionId.oid_IrCarry));

            // IR is 1 for any IR option other than zero, or in spiMode. TxEn covers the two output
            // rates and RxEn the two input rates. The carrier flag is set by either the carry
            // setting or the carry option.
            brg.OutputAlias("IR", (int)prog.Option.IR != 0 || spiMode ? 1 : 0);
            brg.OutputAlias("IR_TxEn", prog.Option.IR == IR.output_1200 || prog.Option.IR == IR.output_2400 ? 1 : 0);
            brg.OutputAlias("IR_RxEn", (prog.Option.IR == IR.input_1200 || prog.Option.IR == IR.input_2400) || spiMode ? 1 : 0);

            brg.OutputAlias("IR_Carrier", prog.Option.IrCarry == IrCarry.enable_38khz || irCarry ? 1 : 0);

            // With IR in use and a data bit mode set, the mode picks 4, 8, 12 or 16 bits.
            // Otherwise spiMode gives 16 and everything else gives 4.
            if (prog.Option.IR != IR.not_in_use && prog.Option.IrMode != IrBit.NA)
            {
                switch (prog.Option.IrMode)
                {
                    case IrBit.bit4:
                        brg.OutputAlias("D_IR_DataBit", 4);
                        break;
                    case IrBit.bit8:
                        brg.OutputAlias("D_IR_DataBit", 8);
                        break;
                    case IrBit.bit12:
                        brg.OutputAlias("D_IR_DataBit", 12);
                        break;
                    case IrBit.bit16:
                        brg.OutputAlias("D_IR_DataBit", 16);
                        break;
                }
            }
            else
            {
                if (spiMode)
                {
                    brg.OutputAlias("D_IR_DataBit", 16);
                }
                else
                {
                    brg.OutputAlias("D_IR_DataBit", 4);
                }
            }

            // Scans every mapped pin and keeps the last one that is an infrared input or, in
            // spiMode, a serial control input. With several matches, the later pin in the list
            // wins.
            var irPin = default(Pin);
            foreach (var item in prog.IOPinMapping.Pins)
            {
                if (item.Mode == PinMode.Infrared_Input)
                {
                    irPin = item;
                }
                else if (spiMode && item.Mode == PinMode.SerialControl_Input)
                {
                    irPin = item;
                }
            }

            // With a receive pin, C_IR_Rx is its bit mask, the control alias is the port name plus
            // IO, and the data alias is the port name. Without one, all three are 0.
            if (irPin != null)
            {
                brg.OutputAlias("C_IR_Rx", 1 << irPin.Feet);
                brg.OutputAlias("P_IR_RxCtrl", string.Format("{0}IO", irPin.Port));
                brg.OutputAlias("P_IR_RxData", irPin.Port.ToString());
            }
            else
            {
                brg.OutputAlias("C_IR_Rx", 0);
                brg.OutputAlias("P_IR_RxCtrl", 0);
                brg.OutputAlias("P_IR_RxData", 0);
            }

            // Each CRC setting writes its bit count, 0, 2, 4 or 8. Any other value writes no
            // IR_CRC alias.
            switch ((IrCrc)prog.Option.GetValue(OptionId.oid_IrCrc))
            {
                case IrCrc.None:
                    brg.OutputAlias("IR_CRC", 0);
                    break;
                case IrCrc.crc2bits:
                    brg.OutputAlias("IR_CRC", 2);
                    break;
                case IrCrc.crc4bits:
                    brg.OutputAlias("IR_CRC", 4);
                    break;
                case IrCrc.crc8bits:
                    brg.OutputAlias("IR_CRC", 8);
                    break;
            }

            // Finds the lowest and highest IR path Ids. With no IR paths the sentinels stay put,
            // and both code aliases fall back to 0 along with a count of 0.
            int maxIndex = -1, minIndex = int.MaxValue;
            foreach (KeyValuePair<string, IQCodeIrReceivePath> kvp in prog.IrReceivePaths)
            {
                if (kvp.Value.Id > maxIndex)
                    maxIndex = kvp.Value.Id;

                if (kvp.Value.Id < minIndex)
                    minIndex = kvp.Value.Id;
            }
            var irSerCount = prog.IrReceivePaths.Count;
            brg.OutputAlias("D_QC_IrSrvCnt", irSerCount);
            brg.OutputAlias("D_QC_IrMinCode", minIndex == int.MaxValue ? 0 : minIndex);
            brg.OutputAlias("D_QC_IrMaxCode", maxIndex == -1 ? 0 : maxIndex);

            // Written as the string 1 or 0. It is set when IR is in use and an ir_rx path exists,
            // or when spiMode is on and an sc_rx path exists.
            brg.OutputAlias("QC_IrRxUsed", (prog.Option.IR != IR.not_in_use && prog.Paths.ContainsKey("ir_rx")) || (spiMode && prog.Paths.ContainsKey("sc_rx")) ? "1" : "0");

            brg.OutputAlias("D_VIO_ConvBase", prog.Option.Timebase);
            brg.OutputAlias("D_SYS_RandomRg", prog.Option.Random);
            brg.OutputBlankLine();

            // The six ports are listed explicitly so that each per-port alias family below writes
            // all six names, with 0 for ports that have no matching pins.
            var portIo = new List<MicronPort>() { MicronPort.PorA, MicronPort.PorB, MicronPort.PorC, MicronPort.PorD, MicronPort.PorE, MicronPort.PorF };
            var portMask = new Dictionary<MicronPort, int>();

            // collect the port and value of direct-key 
            foreach (var pin in prog.IOPinMapping.DirectInputPins)
            {
                // Builds a per-port OR of 1<<Feet over the direct input pins. Pins 1 and 2 on PorB
                // give PorB_DKey_En = 6.
                int mask = 0;

                if (portMask.ContainsKey(pin.Port))
                    mask = portMask[pin.Port];

                mask = mask | (1 << pin.Feet);
                portMask[pin.Port] = mask;
            }

            foreach (var port in portIo)
            {
                if (portMask.ContainsKey(port))
                {
                    brg.OutputAlias(string.Format("{0}_DKey_En", port), portMask[port]);
                }
                else
                {
                    brg.OutputAlias(string.Format("{0}_DKey_En", port), 0);
                }
            }

            brg.OutputAlias("MatrixKey", prog.IOPinMapping.MatrixPins.Count() > 0 ? 1 : 0);
            // MKey_GndScan is set when any matrix pin pair is a ground scan line according to
            // PinUtil. MKey_Wakeup is written as 1 in every case.
            brg.OutputAlias("MKey_GndScan", prog.IOPinMapping.MatrixPins.Any(o => PinUtil.IsGndScanline(o)) ? 1 : 0);
            brg.OutputAlias("MKey_Wakeup", 1);

            var mportMask1 = new Dictionary<MicronPort, int>();
            // The same per-port masks are built for matrix input pins (MKey_In) and, below, for
            // matrix output pins (MKey_Out).
            foreach (var pin in prog.IOPinMapping.Pins.Where(o => o.IsMatrixInput()))
            {
                int mask = 0;

                if (mportMask1.ContainsKey(pin.Port))
                    mask = mportMask1[pin.Port];

                mask = mask | (1 << pin.Feet);
                mportMask1[pin.Port] = mask;
            }

            foreach (var port in portIo)
            {
                if (mportMask1.ContainsKey(port))
                    brg.OutputAlias(string.Format("{0}_MKey_In", port), mportMask1[port]);
                else
                    brg.OutputAlias(string.Format("{0}_MKey_In", port), 0);
            }

            var mportMask2 = new Dictionary<MicronPort, int>();
            foreach (var pin in prog.IOPinMapping.Pins.Where(o => o.IsMatrixOutput()))
            {
                int mask = 0;

                if (mportMask2.ContainsKey(pin.Port))
                    mask = mportMask2[pin.Port];

                mask = mask | (1 << pin.Feet);
                mportMask2[pin.Port] = mask;
            }

            foreach (var port in portIo)
            {
                if (mportMask2.ContainsKey(port))
                    brg.OutputAlias(string.Format("{0}_MKey_Out", port), mportMask2[port]);
                else
                    brg.OutputAlias(string.Format("{0}_MKey_Out", port), 0);
            }

            brg.OutputAlias("D_QC_InputState", prog.InputStates.Count);

            // Builds the initial control and data registers for each port from the mode of every
            // mapped pin. A port enters these maps only when it has at least one pin, so ports
            // with no pins get no CtrlInit or DataInit alias.
            var cmask = new Dictionary<MicronPort, int>();
            var dmask = new Dictionary<MicronPort, int>();
            foreach (var pin in prog.IOPinMapping.Pins)
            {

                int control = 0;
                int data = 0;

                if (cmask.ContainsKey(pin.Port))
                    control = cmask[pin.Port];

                if (dmask.ContainsKey(pin.Port))
                    data = dmask[pin.Port];

                // Input and Wakeup pins set both bits. Output pins leave the control bit clear and
                // set the data bit only for a high initial state. Infrared inputs set only the
                // control bit. Infrared outputs leave the control bit clear and set the data bit
                // when the 38 kHz carrier is disabled.
                switch (pin.Mode)
                {
                    case PinMode.Input:
                    case PinMode.Wakeup:
                        control = control | (1 << pin.Feet);
                        data = data | (1 << pin.Feet);
                        break;
                    case PinMode.Output:
                        control = control | (0 << pin.Feet);
                        switch (pin.OutputInitState)
                        {
                            case OutputInitial.low:
                                data = data | (0 << pin.Feet);
                                break;
                            case OutputInitial.high:
                                data = data | (1 << pin.Feet);
                                break;
                        }
                        break;
                    case PinMode.Infrared_Input:
                        control = control | (1 << pin.Feet);
                        break;
                    case PinMode.Infrared_Output:
                        control = control | (0 << pin.Feet);
                        switch (prog.Option.IrCarry)
                        {
                            case IrCarry.disable_38khz:
                                data = data | (1 << pin.Feet);
                                break;
                            case IrCarry.enable_38khz:
                                data = data | (0 << pin.Feet);
                                break;
                        }
                        break;
                }
                
                // The mask is written back for every pin, including modes with no case, so the
                // port still appears in both maps.
                cmask[pin.Port] = control;
                dmask[pin.Port] = data;
            }

            foreach (var port in cmask)
            {
                brg.OutputAlias(string.Format("{0}_CtrlInit", port.Key), port.Value);
            }

            foreach (var port in dmask)
            {
                brg.OutputAlias(string.Format("{0}_DataInit", port.Key), port.Value);
            }

            // ORs 1<<Feet for each short-debounce pin into its port's mask, and writes 0 for ports
            // that have none.
            var shortDebouncePinMask = new Dictionary<MicronPort, int>();
            foreach (Quaneno.QCode.Compiler.Model.PinModel key in prog.Option.ShortDebouncePins)
            {
                var port = key.Name.Port;
                int mask = 0;
                if (shortDebouncePinMask.ContainsKey(port))
                    mask = shortDebouncePinMask[port];

                mask = mask | (1 << key.Name.Feet);
                shortDebouncePinMask[port] = mask;
            }
            foreach (var port in portIo)
            {
                brg.OutputAlias(string.Format("{0}_DKey_ShortDb", port), shortDebouncePinMask.ContainsKey(port) ? shortDebouncePinMask[port] : 0);
            }


            // Every port's default direct-key state starts at 15. Each high-trigger direct pin
            // flips its own bit, so a high-trigger pin 2 on PorA gives PorA_DKey_DefState = 15 ^ 4
            // = 11.
            var mportMask3 = new Dictionary<MicronPort, int>();
            foreach (var port in portIo)
            {
                mportMask3[port] = 15;
            }
            foreach (var pin in prog.IOPinMapping.DirectInputPins)
            {
                // Ports outside the six-port list also start from 15 when a direct pin uses them,
                // and they are written out by the loop below.
                int mask = mportMask3.ContainsKey(pin.Port) ? mportMask3[pin.Port] : 15;

                if (pin.HighTrigger)
                {
                    mask = mask ^ (1 << pin.Feet);
                }

                mportMask3[pin.Port] = mask;
            }

            foreach (var port in mportMask3)
                brg.OutputAlias(string.Format("{0}_DKey_DefState", port.Key), port.Value);


            // for voice playing control register
            var dataOutput = new Dictionary<MicronPort, int>();
            // Sets the bit of every Output pin whose OutputBusyLow is false. Every port with any
            // mapped pin gets an entry, which is 0 when no pin qualifies.
            foreach (var pin in prog.IOPinMapping.Pins)
            {
                int data = 0;
                if (dataOutput.ContainsKey(pin.Port))
                    data = dataOutput[pin.Port];

                if (pin.Mode == PinMode.Output && (pin.OutputBusyLow == false))
                {
                    data = data | 1 << pin.Feet;
                }

                dataOutput[pin.Port] = data;
            }

            // VioCfg and PwmCfg receive the same mask for each port.
            foreach (var port in dataOutput)
            {
                brg.OutputAlias(string.Format("{0}_VioCfg", port.Key), port.Value);
                brg.OutputAlias(string.Format("{0}_PwmCfg", port.Key), port.Value);
            }

            brg.OutputBlankLine();

            // One flag for each timer path name that exists in Paths. TIMER is 1 when at least one
            // of the five exists.
            var timerUsed = false;

            if (prog.Paths.ContainsKey("8ms"))
            {
                timerUsed = true;
                brg.OutputAlias("TMR_8192us", 1);
            }
            else
            {
                brg.OutputAlias("TMR_8192us", 0);
            }

            if (prog.Paths.ContainsKey("4ms"))
            {
                timerUsed = true;

                brg.OutputAlias("TMR_4096us", 1);
            }
            else
            {
                brg.OutputAlias("TMR_4096us", 0);
            }

            if (prog.Paths.ContainsKey("2ms"))
            {
                timerUsed = true;

                brg.OutputAlias("TMR_2048us", 1);
            }
            else
            {
                brg.OutputAlias("TMR_2048us", 0);
            }

            if (prog.Paths.ContainsKey("1ms"))
            {
                timerUsed = true;

                brg.OutputAlias("TMR_1024us", 1);
            }
            else
            {
                brg.OutputAlias("TMR_1024us", 0);
            }

            if (prog.Paths.ContainsKey("512us"))
            {
                timerUsed = true;

                brg.OutputAlias("TMR_512us", 1);
            }
            else
            {
                brg.OutputAlias("TMR_512us", 0);
            }

            brg.OutputAlias("TIMER", timerUsed ? 1 : 0);

            // Background enables depend only on whether any BG1 or BG2 paths exist. The QC_*Used
            // flags check for the exact path names Sleep, Wakeup, Main and Interrupt.
            brg.OutputAlias("BG1_Enable", prog.Bg1Paths.Count > 0 ? 1 : 0);

            brg.OutputAlias("BG2_Enable", prog.Bg2Paths.Count > 0 ? 1 : 0);

            brg.OutputAlias("QC_SleepUsed", prog.Paths.ContainsKey("Sleep") ? 1 : 0);

            brg.OutputAlias("QC_WakeupUsed", prog.Paths.ContainsKey("Wakeup") ? 1 : 0);

            brg.OutputAlias("QC_MainUsed", prog.Paths.ContainsKey("Main") ? 1 : 0);

            brg.OutputAlias("QC_IntUsed", prog.Paths.ContainsKey("Interrupt") ? 1 : 0);

            // Speech is 1 when any voice playback, stop, pause, resume, wait or voice channel
            // config is set.
            brg.OutputAlias("Speech",
                prog.Config.IsAnySet(ConfigId.FG_PLAYV) ||
                prog.Config.IsAnySet(ConfigId.BG1_PLAYV) ||
                prog.Config.IsAnySet(ConfigId.BG2_PLAYV) ||
                prog.Config.IsAnySet(ConfigId.FG_PLAYVS) ||

                prog.Config.IsAnySet(ConfigId.BG1_PLAYVS) ||
                prog.Config.IsAnySet(ConfigId.BG2_PLAYVS) ||

                prog.Config.IsAnySet(ConfigId.FG_PLAYV_R1) ||
                prog.Config.IsAnySet(ConfigId.FG_PLAYV_R2) ||

                prog.Config.IsAnySet(ConfigId.FG_PLAYV_R3) ||
                prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R1) ||
                prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R2) ||
                prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R3) ||

                prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R1) ||
                prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R2) ||
                prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R3) ||
                prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R1) ||
                prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R2) ||
                prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R3) ||

                prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R1) ||
                prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R2) ||
                prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R3) ||
                prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R1) ||
                prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R2) ||
                prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R3) ||

                prog.Config.IsAnySet(ConfigId.STOPV) ||
                prog.Config.IsAnySet(ConfigId.STOPV_CH0) ||
                prog.Config.IsAnySet(ConfigId.STOPV_CH1) ||
                prog.Config.IsAnySet(ConfigId.STOPV_CH2) ||
                prog.Config.IsAnySet(ConfigId.STOPV_CH3) ||
                prog.Config.IsAnySet(ConfigId.STOPV_CH4) ||
                prog.Config.IsAnySet(ConfigId.STOPV_CH5) ||
                prog.Config.IsAnySet(ConfigId.STOPV_CH6) ||
                prog.Config.IsAnySet(ConfigId.STOPV_CH7) ||

                prog.Config.IsAnySet(ConfigId.PAUSEV) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH0) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH1) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH2) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH3) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH4) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH5) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH6) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH7) ||

                prog.Config.IsAnySet(ConfigId.RESUMEV) ||
                prog.Config.IsAnySet(ConfigId.RESUMEV_CH0) ||
                prog.Config.IsAnySet(ConfigId.RESUMEV_CH1) ||
                prog.Config.IsAnySet(ConfigId.RESUMEV_CH2) ||
                prog.Config.IsAnySet(ConfigId.RESUMEV_CH3) ||
                prog.Config.IsAnySet(ConfigId.RESUMEV_CH4) ||
                prog.Config.IsAnySet(ConfigId.RESUMEV_CH5) ||
                prog.Config.IsAnySet(ConfigId.RESUMEV_CH6) ||
                prog.Config.IsAnySet(ConfigId.RESUMEV_CH7) ||

                prog.Config.IsAnySet(ConfigId.FG_WAITV_N) ||
                prog.Config.IsAnySet(ConfigId.BG1_WAITV_N) ||
                prog.Config.IsAnySet(ConfigId.BG2_WAITV_N) ||
                prog.Config.IsAnySet(ConfigId.ALL_WAITV_N) ||

                prog.Config.IsAnySet(ConfigId.VOICE_CH0) ||
                prog.Config.IsAnySet(ConfigId.VOICE_CH1) ||
                prog.Config.IsAnySet(ConfigId.VOICE_CH2) ||
                prog.Config.IsAnySet(ConfigId.VOICE_CH3) ||
                prog.Config.IsAnySet(ConfigId.VOICE_CH4) ||
                prog.Config.IsAnySet(ConfigId.VOICE_CH5) ||
                prog.Config.IsAnySet(ConfigId.VOICE_CH6) ||
                prog.Config.IsAnySet(ConfigId.VOICE_CH7)
                ? 1 : 0);

            // Each folder's PlaySPH flag covers its PLAYV and PLAYVS configs, including the R1 to
            // R3 variants.
            brg.OutputAlias("FG_PlaySPH", prog.Config.IsAnySet(ConfigId.FG_PLAYV) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYVS) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYV_R1) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYV_R2) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYV_R3) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R1) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R2) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R3) ? 1 : 0);

            brg.OutputAlias("BG1_PlaySPH", prog.Config.IsAnySet(ConfigId.BG1_PLAYV) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYVS) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R1) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R2) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R1) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R2) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R3) ? 1 : 0);

            brg.OutputAlias("BG2_PlaySPH", prog.Config.IsAnySet(ConfigId.BG2_PLAYV) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYVS) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R1) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R2) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R1) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R2) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R3) ? 1 : 0);

            // SPH_PlayByIdx is set by the R2 and R3 variants of any folder, and SPH_SRBYIDX below
            // by the R1 and R3 variants. An R3 config therefore sets both flags.
            brg.OutputAlias("SPH_PlayByIdx", prog.Config.IsAnySet(ConfigId.FG_PLAYV_R2) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYV_R3) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R2) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R2) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R2) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R2) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R2) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R3) ? 1 : 0);

            brg.OutputAlias("SPH_SRBYIDX", prog.Config.IsAnySet(ConfigId.FG_PLAYV_R1) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYV_R3) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R1) ||
                     prog.Config.IsAnySet(ConfigId.FG_PLAYVS_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R1) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYV_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R1) ||
                     prog.Config.IsAnySet(ConfigId.BG1_PLAYVS_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R1) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYV_R3) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R1) ||
                     prog.Config.IsAnySet(ConfigId.BG2_PLAYVS_R3) ? 1 : 0);

            brg.OutputAlias("D_QC_SphSrCnt", 48);

            // The pause channel mask is worked out only when per-channel voice pause, a folder
            // pause together with the PAUSE composite, or the PAUSES and SENTENCE_PLAYV configs
            // are used. Otherwise both pause aliases are 0.
            if (prog.Config.IsAnySet(ConfigId.PAUSEV_CH0) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH1) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH2) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH3) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH4) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH5) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH6) ||
                prog.Config.IsAnySet(ConfigId.PAUSEV_CH7) ||
                (prog.Config.IsAnySet(CompositeConfigId.PAUSE) && prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2)) ||

                prog.Config.IsAnySet(ConfigId.PAUSES, ConfigId.SENTENCE_PLAYV))
            {
                // pauseV is true when per-channel pause is used, when the PAUSE composite comes
                // with a folder pause, or when both PAUSES and SENTENCE_PLAYV are set.
                var pauseV = prog.Config.IsAnySet(ConfigId.PAUSEV_CH0) ||
                             prog.Config.IsAnySet(ConfigId.PAUSEV_CH1) ||
                             prog.Config.IsAnySet(ConfigId.PAUSEV_CH2) ||
                             prog.Config.IsAnySet(ConfigId.PAUSEV_CH3) ||
                             prog.Config.IsAnySet(ConfigId.PAUSEV_CH4) ||
                             prog.Config.IsAnySet(ConfigId.PAUSEV_CH5) ||
                             prog.Config.IsAnySet(ConfigId.PAUSEV_CH6) ||
                             prog.Config.IsAnySet(ConfigId.PAUSEV_CH7);

                if (prog.Config.IsAnySet(CompositeConfigId.PAUSE) && prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2))
                    pauseV = true;

                if (prog.Config.IsAnySet(ConfigId.PAUSES) && prog.Config.IsAnySet(ConfigId.SENTENCE_PLAYV))
                    pauseV = true;

                // Bit n of the mask stands for voice channel n. Per-channel pause configs add
                // their bit, a folder pause adds the bit of every used VOICE channel, and PAUSES
                // adds the bit of every used sentence voice channel.
                var mask = 0;

                // ch0 ~ ch7
                if (prog.Config.IsAnySet(ConfigId.PAUSEV_CH0))
                    mask += 1;

                if (prog.Config.IsAnySet(ConfigId.PAUSEV_CH1))
                    mask += 2;

                if (prog.Config.IsAnySet(ConfigId.PAUSEV_CH2))
                    mask += 4;

                if (prog.Config.IsAnySet(ConfigId.PAUSEV_CH3))
                    mask += 8;

                if (prog.Config.IsAnySet(ConfigId.PAUSEV_CH4))
                    mask += 16;

                if (prog.Config.IsAnySet(ConfigId.PAUSEV_CH5))
                    mask += 32;

                if (prog.Config.IsAnySet(ConfigId.PAUSEV_CH6))
                    mask += 64;

                if (prog.Config.IsAnySet(ConfigId.PAUSEV_CH7))
                    mask += 128;

                if (prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && prog.Config.IsAnySet(ConfigId.VOICE_CH0))
                    mask |= 1;

                if (prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && prog.Config.IsAnySet(ConfigId.VOICE_CH1))
                    mask |= 2;

                if (prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && prog.Config.IsAnySet(ConfigId.VOICE_CH2))
                    mask |= 4;

                if (prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && prog.Config.IsAnySet(ConfigId.VOICE_CH3))
                    mask |= 8;

                if (prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && prog.Config.IsAnySet(ConfigId.VOICE_CH4))
                    mask |= 16;

                if (prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && prog.Config.IsAnySet(ConfigId.VOICE_CH5))
                    mask |= 32;

                if (prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && prog.Config.IsAnySet(ConfigId.VOICE_CH6))
                    mask |= 64;

                if (prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && prog.Config.IsAnySet(ConfigId.VOICE_CH7))
                    mask |= 128;

                if (prog.Config.IsAnySet(ConfigId.PAUSES) && prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH0))
                    mask |= 1;
                if (prog.Config.IsAnySet(ConfigId.PAUSES) && prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH1))
                    mask |= 2;
                if (prog.Config.IsAnySet(ConfigId.PAUSES) && prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH2))
                    mask |= 4;
                if (prog.Config.IsAnySet(ConfigId.PAUSES) && prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH3))
                    mask |= 8;
                if (prog.Config.IsAnySet(ConfigId.PAUSES) && prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH4))
                    mask |= 16;
                if (prog.Config.IsAnySet(ConfigId.PAUSES) && prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH5))
                    mask |= 32;
                if (prog.Config.IsAnySet(ConfigId.PAUSES) && prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH6))
                    mask |= 64;
                if (prog.Config.IsAnySet(ConfigId.PAUSES) && prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH7))
                    mask |= 128;

                // Bits are then cleared for every channel with no VOICE config. With PAUSEV_CH1
                // and PAUSEV_CH3 set (mask 10) but no VOICE_CH3, the result is 2.
                if (!prog.Config.IsAnySet(ConfigId.VOICE_CH0))
                    mask &= ~1;

                if (!prog.Config.IsAnySet(ConfigId.VOICE_CH1))
                    mask &= ~2;

                if (!prog.Config.IsAnySet(ConfigId.VOICE_CH2))
                    mask &= ~4;

                if (!prog.Config.IsAnySet(ConfigId.VOICE_CH3))
                    mask &= ~8;

                if (!prog.Config.IsAnySet(ConfigId.VOICE_CH4))
                    mask &= ~16;

                if (!prog.Config.IsAnySet(ConfigId.VOICE_CH5))
                    mask &= ~32;

                if (!prog.Config.IsAnySet(ConfigId.VOICE_CH6))
                    mask &= ~64;

                if (!prog.Config.IsAnySet(ConfigId.VOICE_CH7))
                    mask &= ~128;

                brg.OutputAlias("D_SPH_PauseCh", mask);
                // Pause support is enabled only when at least one channel bit survives and pauseV
                // holds. A nonzero mask with pauseV false still writes D_SPH_PauseCh but SPH_Pause
                // 0.
                brg.OutputAlias("SPH_Pause", (mask != 0) && pauseV ? 1 : 0);
            }
            else
            {
                brg.OutputAlias("SPH_Pause", 0);
                brg.OutputAlias("D_SPH_PauseCh", 0);
            }

            brg.OutputAlias("D_QC_SphDefSr", Utility.convertPh(8000));  // use 8000hz as default.
            brg.OutputAlias("FG_PlayDly", prog.Config.IsAnySet(ConfigId.FG_DELAY) ? 1 : 0);
            brg.OutputAlias("BG1_PlayDly", prog.Config.IsAnySet(ConfigId.BG1_DELAY) ? 1 : 0);
            brg.OutputAlias("BG2_PlayDly", prog.Config.IsAnySet(ConfigId.BG2_DELAY) ? 1 : 0);

            // MIDI is 1 when any melody playback, control, key-note, note-on, wait, channel volume
            // or single-note config is set.
            brg.OutputAlias("MIDI", prog.Config.IsAnySet(
                ConfigId.FG_PLAYM,
                ConfigId.FG_PLAYMS,
                ConfigId.BG1_PLAYM,
                ConfigId.BG1_PLAYMS,
                ConfigId.BG2_PLAYM,
                ConfigId.BG2_PLAYMS,

                ConfigId.PAUSEM,
                ConfigId.STOPM,
                ConfigId.RESUMEM,

                ConfigId.FG_PLAYM_R,
                ConfigId.BG1_PLAYM_R,
                ConfigId.BG2_PLAYM_R,
                ConfigId.FG_PLAYMS_R,
                ConfigId.BG1_PLAYMS_R,
                ConfigId.BG2_PLAYMS_R,

                ConfigId.FG_OKON,
                ConfigId.BG1_OKON,
                ConfigId.BG2_OKON,

                ConfigId.NOTEON_CH0,
                ConfigId.NOTEON_CH1,
                ConfigId.NOTEON_CH2,
                ConfigId.NOTEON_CH3,
                ConfigId.NOTEON_CH4,
                ConfigId.NOTEON_CH5,
                ConfigId.NOTEON_CH6,
                ConfigId.NOTEON_CH7,

                ConfigId.FG_WAITM_N,
                ConfigId.BG1_WAITM_N,
                ConfigId.BG2_WAITM_N,

                ConfigId.M_CH1_VOL,
                ConfigId.M_CH2_VOL,
                ConfigId.M_CH3_VOL,
                ConfigId.M_CH4_VOL,

                ConfigId.M_CH5_VOL,
                ConfigId.M_CH6_VOL,
                ConfigId.M_CH7_VOL,
                ConfigId.M_CH8_VOL,

                ConfigId.M_CH9_VOL,
                ConfigId.M_CH10_VOL,
                ConfigId.M_CH11_VOL,
                ConfigId.M_CH12_VOL,

                ConfigId.M_CH13_VOL,
                ConfigId.M_CH14_VOL,
                ConfigId.M_CH15_VOL,
                ConfigId.M_CH16_VOL,

                ConfigId.FG_SINGLE_NOTE,
                ConfigId.BG1_SINGLE_NOTE,
                ConfigId.BG2_SINGLE_NOTE
                ) ? 1 : 0);

            brg.OutputAlias("FG_PlayMid", prog.Config.IsAnySet(
                ConfigId.FG_PLAYM,
                ConfigId.FG_PLAYM_R,
                ConfigId.FG_PLAYMS,
                ConfigId.FG_PLAYMS_R) ? 1 : 0);

            brg.OutputAlias("BG1_PlayMid", prog.Config.IsAnySet(
                ConfigId.BG1_PLAYM,
                ConfigId.BG1_PLAYM_R,
                ConfigId.BG1_PLAYMS,
                ConfigId.BG1_PLAYMS_R) ? 1 : 0);

            brg.OutputAlias("BG2_PlayMid", prog.Config.IsAnySet(
                ConfigId.BG2_PLAYM,
                ConfigId.BG2_PLAYM_R,
                ConfigId.BG2_PLAYMS,
                ConfigId.BG2_PLAYMS_R) ? 1 : 0);


            // Play-by-index for MIDI is set by any folder's PLAYM_R or PLAYMS_R config.
            brg.OutputAlias("MID_PLAYBYIDX", prog.Config.IsAnySet(
                    ConfigId.FG_PLAYM_R,
                    ConfigId.BG1_PLAYM_R,
                    ConfigId.BG2_PLAYM_R,
                    ConfigId.FG_PLAYMS_R,
                    ConfigId.BG1_PLAYMS_R,
                    ConfigId.BG2_PLAYMS_R) ? 1 : 0);

            brg.OutputAlias("MID_KeyNoteSust", prog.Config.IsAnySet(ConfigId.OKON_SUSTAIN) ? 1 : 0);

            brg.OutputAlias("MID_Repeat", prog.Config.IsAnySet(ConfigId.PLAYM_REPEAT) ? 1 : 0);

            brg.OutputAlias("D_MID_RptMark", prog.Option.GetValue(OptionId.oid_MidiRepeatMark));

            brg.OutputAlias("D_MID_PlayCh", (int)prog.Option.GetValue(OptionId.oid_MidiStartChannel));

            brg.OutputAlias("D_MID_DynaCh", (int)prog.Option.GetValue(OptionId.oid_MidiAdjustChannel));

            brg.OutputAlias("D_MID_DynLev", (int)prog.Option.GetValue(OptionId.oid_MidiAdjustLevel));

            brg.OutputAlias("D_MID_KeyNoteCh", 1);


            brg.OutputAlias("FG_NOTEON", prog.Config.IsAnySet(ConfigId.FG_SINGLE_NOTE) ? 1 : 0);

            brg.OutputAlias("BG1_NOTEON", prog.Config.IsAnySet(ConfigId.BG1_SINGLE_NOTE) ? 1 : 0);

            brg.OutputAlias("BG2_NOTEON", prog.Config.IsAnySet(ConfigId.BG2_SINGLE_NOTE) ? 1 : 0);

            brg.OutputAlias("QC_InstRegTbr", prog.Config.IsAnySet(ConfigId.INSTRUMENT_BY_REGISTER) ? 1 : 0);

            brg.OutputAlias("QC_DrumRegTbr", prog.Config.IsAnySet(ConfigId.DRUM_BY_REGISTER) ? 1 : 0);

            // With instrument-by-register in use, the program's MdbFile is cast to QCodeMd3File
            // and the GM index range of its instruments is written. With no instruments both
            // bounds are 0.
            if (prog.Config.IsAnySet(ConfigId.INSTRUMENT_BY_REGISTER))
            {
                var instruments = ((QCodeMd3File)prog.MdbFile).Instruments;
                int minNum = 0, maxNum = 0;

                if (instruments.Any())
                {
                    minNum = instruments.Min(o => o.GmIndex);
                    maxNum = instruments.Max(o => o.GmIndex);
                }

                brg.OutputAlias("D_QC_InstMinNum", minNum);
                brg.OutputAlias("D_QC_InstMaxNum", maxNum);
            }

            // The drum range is written the same way from the MdbFile's drum numbers, with 0 and 0
            // when there are none.
            if (prog.Config.IsAnySet(ConfigId.DRUM_BY_REGISTER))
            {
                var drums = ((QCodeMd3File)prog.MdbFile).Drums;

                int minNum = 0, maxNum = 0;

                if (drums.Any())
                {
                    minNum = drums.Min();
                    maxNum = drums.Max();
                }

                brg.OutputAlias("D_QC_DrumMinNum", minNum);
                brg.OutputAlias("D_QC_DrumMaxNum", maxNum);
            }

            brg.OutputAlias("MID_ChMute", prog.Config.IsAnySet(ConfigId.MUTE) ? 1 : 0);

            brg.OutputAlias("MID_ChVolCtrl", prog.Config.IsAnySet(ConfigId.M_CH1_VOL,
                        ConfigId.M_CH2_VOL,
                        ConfigId.M_CH3_VOL,
                        ConfigId.M_CH4_VOL,
                        ConfigId.M_CH5_VOL,
                        ConfigId.M_CH6_VOL,
                        ConfigId.M_CH7_VOL,
                        ConfigId.M_CH8_VOL,
                        ConfigId.M_CH9_VOL,
                        ConfigId.M_CH10_VOL,
                        ConfigId.M_CH11_VOL,
                        ConfigId.M_CH12_VOL,
                        ConfigId.M_CH13_VOL,
                        ConfigId.M_CH14_VOL,
                        ConfigId.M_CH15_VOL,
                        ConfigId.M_CH16_VOL) ? 1 : 0);

            brg.OutputAlias("MID_TempoCtrl", prog.Config.IsAnySet(ConfigId.TEMPO) ? 1 : 0);

            brg.OutputAlias("MID_KeyNote", prog.Config.IsAnySet(ConfigId.FG_OKON, ConfigId.BG1_OKON, ConfigId.BG2_OKON) ? 1 : 0);

            brg.OutputAlias("MID_TimbreChg", prog.Config.IsAnySet(ConfigId.INSTRUMENT) ? 1 : 0);

            brg.OutputAlias("MID_Glissando", prog.Config.IsAnySet(ConfigId.GLISS) ? 1 : 0);

            brg.OutputAlias("D_MID_MaxSingleNote", prog.Option.GetValue(OptionId.oid_MaxNotes));

            brg.OutputAlias("MID_SgleOverlap", 1);

            brg.OutputAlias("MID_KeyNoteBg", OptionSwitch.YES.Equals(prog.Option.GetValue(OptionId.oid_BgOnOffKeyNote)) ? 1 : 0);

            brg.OutputAlias("MID_KeyNoteCh", 1);

            brg.OutputAlias("MID_RapidOff", OptionSwitch.YES.Equals(prog.Option.GetValue(OptionId.oid_AcceleratedRelease)) ? 1 : 0);

            brg.OutputAlias("D_MID_RapidTime", prog.Option.GetValue(OptionId.oid_AcceleratedTime));

            brg.OutputAlias("D_MID_RapidLev", prog.Option.GetValue(OptionId.oid_AcceleratedLevel));

            // Mark numbers are one-based (path index + 1) and ignore NoPath entries. They match
            // the T_QC_M{n}_Marker labels, and fall back to 0 when no real path exists.
            int maxMark = -1, minMark = int.MaxValue;
            foreach (KeyValuePair<string, IQCodeMarkState> kvp in prog.MelodyMarkStates)
            {
                var marker = kvp.Value;
                for (int i = 0; i < marker.Paths.Count; i++)
                {
                    if (marker.Paths[i].IsNoPath)
                        continue;

                    if (i + 1 > maxMark)
                        maxMark = i + 1;

                    if (i + 1 < minMark)
                        minMark = i + 1;
                }
            }
            brg.OutputAlias("D_QC_MidMarkState", prog.MelodyMarkStates.Count);
            brg.OutputAlias("D_QC_MidMaxMark", maxMark == -1 ? 0 : maxMark);
            brg.OutputAlias("D_QC_MidMinMark", minMark == int.MaxValue ? 0 : minMark);

            brg.OutputAlias("D_QC_MidNoteState", prog.NoteOnStates.Count);

            // calc note on states
            int noteStateMask = 0x0000;
            // Bit i is set when any note-on state has a real path at index i. Paths at indices 0
            // and 9 give 0x201.
            foreach (KeyValuePair<string, QCodeMarkState> kvp in prog.NoteOnStates)
            {
                var marker = kvp.Value;
                for (int i = 0; i < marker.Paths.Count; i++)
                {
                    if (marker.Paths[i].IsNoPath)
                        continue;

                    noteStateMask = noteStateMask | (1 << i);
                }
            }
            brg.OutputAlias("D_QC_MidNoteStateCh", noteStateMask);

            // VISIO is 1 when any action playback, action channel, VDX or VIX type, action mark,
            // action wait or action control config is set.
            brg.OutputAlias("VISIO", prog.Config.IsAnySet(
                ConfigId.FG_PLAYA, ConfigId.BG1_PLAYA, ConfigId.BG2_PLAYA,
                ConfigId.FG_PLAYAS, ConfigId.BG1_PLAYAS, ConfigId.BG2_PLAYAS,

                ConfigId.FG_PLAYA_VIO, ConfigId.BG1_PLAYA_VIO, ConfigId.BG2_PLAYA_VIO,
                ConfigId.FG_PLAYAS_VIO, ConfigId.BG1_PLAYAS_VIO, ConfigId.BG2_PLAYAS_VIO,


                ConfigId.ACTION_CH1, ConfigId.ACTION_CH2, ConfigId.ACTION_CH3, ConfigId.ACTION_CH4,
                ConfigId.ACTION_CH5, ConfigId.ACTION_CH6, ConfigId.ACTION_CH7, ConfigId.ACTION_CH8,

                ConfigId.ACTION_TYPE_VDX_CH1, ConfigId.ACTION_TYPE_VDX_CH2, ConfigId.ACTION_TYPE_VDX_CH3, ConfigId.ACTION_TYPE_VDX_CH4,
                ConfigId.ACTION_TYPE_VDX_CH5, ConfigId.ACTION_TYPE_VDX_CH6, ConfigId.ACTION_TYPE_VDX_CH7, ConfigId.ACTION_TYPE_VDX_CH8,

                ConfigId.ACTION_TYPE_VIX_CH1, ConfigId.ACTION_TYPE_VIX_CH2, ConfigId.ACTION_TYPE_VIX_CH3, ConfigId.ACTION_TYPE_VIX_CH4,
                ConfigId.ACTION_TYPE_VIX_CH5, ConfigId.ACTION_TYPE_VIX_CH6, ConfigId.ACTION_TYPE_VIX_CH7, ConfigId.ACTION_TYPE_VIX_CH8,

                ConfigId.ACTION_MARK, ConfigId.ACTION_MARK_CH1, ConfigId.ACTION_MARK_CH2, ConfigId.ACTION_MARK_CH3, ConfigId.ACTION_MARK_CH4,
                ConfigId.ACTION_MARK_CH5, ConfigId.ACTION_MARK_CH6, ConfigId.ACTION_MARK_CH7, ConfigId.ACTION_MARK_CH8,

                ConfigId.FG_WAITA_N, ConfigId.BG1_WAITA_N, ConfigId.BG2_WAITA_N, ConfigId.ALL_WAITA_N,

                ConfigId.STOPA, ConfigId.RESUMEA, ConfigId.PAUSEA) ? 1 : 0);

            brg.OutputAlias("FG_PLAYVIO", prog.Config.IsAnySet(
                ConfigId.FG_PLAYA, ConfigId.FG_PLAYA_VIO, ConfigId.FG_PLAYAS, ConfigId.FG_PLAYAS_VIO) ? 1 : 0);

            brg.OutputAlias("BG1_PLAYVIO", prog.Config.IsAnySet(
                ConfigId.BG1_PLAYA, ConfigId.BG1_PLAYA_VIO, ConfigId.BG1_PLAYAS, ConfigId.BG1_PLAYAS_VIO) ? 1 : 0);

            brg.OutputAlias("BG2_PLAYVIO", prog.Config.IsAnySet(
                ConfigId.BG2_PLAYA, ConfigId.BG2_PLAYA_VIO, ConfigId.BG2_PLAYAS, ConfigId.BG2_PLAYAS_VIO) ? 1 : 0);


            // VIO_Count is the highest ACTION_CH number in use, checked from 8 down. Channels 2
            // and 5 give 5, and none gives 0.
            int vios = 0;
            if (prog.Config.IsAnySet(ConfigId.ACTION_CH8)) vios = 8;
            else if (prog.Config.IsAnySet(ConfigId.ACTION_CH7)) vios = 7;
            else if (prog.Config.IsAnySet(ConfigId.ACTION_CH6)) vios = 6;
            else if (prog.Config.IsAnySet(ConfigId.ACTION_CH5)) vios = 5;
            else if (prog.Config.IsAnySet(ConfigId.ACTION_CH4)) vios = 4;
            else if (prog.Config.IsAnySet(ConfigId.ACTION_CH3)) vios = 3;
            else if (prog.Config.IsAnySet(ConfigId.ACTION_CH2)) vios = 2;
            else if (prog.Config.IsAnySet(ConfigId.ACTION_CH1)) vios = 1;

            brg.OutputAlias("VIO_Count", vios);

            brg.OutputAlias("vio_vdxctrl", prog.Config.IsAnySet(ConfigId.ACTION_TYPE_VDX_CH1) ||
                prog.Config.IsAnySet(ConfigId.ACTION_TYPE_VDX_CH2) ||
                prog.Config.IsAnySet(ConfigId.ACTION_TYPE_VDX_CH3) ||
                prog.Config.IsAnySet(ConfigId.ACTION_TYPE_VDX_CH4) ||
                prog.Config.IsAnySet(ConfigId.ACTION_TYPE_VDX_CH5) ||
                prog.Config.IsAnySet(ConfigId.ACTION_TYPE_VDX_CH6) ||
                prog.Config.IsAnySet(ConfigId.ACTION_TYPE_VDX_CH7) ||
                prog.Config.IsAnySet(ConfigId.ACTION_TYPE_VDX_CH8)
                ? 1 : 0);


            // generate vdx rw mapping setting
            var pins = new List<MicronPort>();
            // Collects the ports of the VDX pins and of the action service pins, and ORs 1<<Feet
            // per port into pinmask. pins lists each port once.
            var pinmask = new Dictionary<MicronPort, int>();

            var vdxService = context.ServiceProvider.GetService<IVdxService>();
            var vioService = context.ServiceProvider.GetService<IActionService>();

            foreach (var pin in vdxService.VdxPins.Concat(vioService.Pins.Select(p => p.Name)))
            {
                if (!pins.Contains(pin.Port))
                    pins.Add(pin.Port);

                int mask = 0;
                if (pinmask.ContainsKey(pin.Port))
                    mask = pinmask[pin.Port];

                mask = mask | 1 << pin.Feet;
                pinmask[pin.Port] = mask;
            }

            // Sorting orders ports by their enum value, so slot 0 holds the lowest used port
            // whatever order the services listed the pins in.
            pins.Sort();

            // Exactly six port and mask slots are written, and unused slots get 0. For pins A1, A2
            // and B3 the slots are PorA mask 6, PorB mask 8, then four zero slots.
            for (int i = 0; i < 6; i++)
            {
                if (i < pins.Count)
                {
                    brg.OutputAlias(string.Format("P_VIO_VdxPort{0}", i), pins[i].ToString());
                    brg.OutputAlias(string.Format("C_VIO_VdxMask{0}", i), pinmask[pins[i]]);
                }
                else
                {
                    brg.OutputAlias(string.Format("P_VIO_VdxPort{0}", i), 0);
                    brg.OutputAlias(string.Format("C_VIO_VdxMask{0}", i), 0);
                }
            }

            // The action count is four per used port, so two ports give 8.
            brg.OutputAlias("D_VIO_VdxActNum", pins.Count * 4);

            brg.OutputAlias("VIO_PlayByIdx", 0);

            brg.OutputAlias("FG_SecRpt", prog.Config.IsAnySet(ConfigId.FG_LOOP) ? 1 : 0);

            brg.OutputAlias("BG1_SecRpt", prog.Config.IsAnySet(ConfigId.BG1_LOOP) ? 1 : 0);

            brg.OutputAlias("BG2_SecRpt", prog.Config.IsAnySet(ConfigId.BG2_LOOP) ? 1 : 0);

            brg.OutputAlias("FG_PlayRpt", prog.Config.IsAnySet(ConfigId.FG_PLAY_REPEAT) ? 1 : 0);

            brg.OutputAlias("BG1_PlayRpt", prog.Config.IsAnySet(ConfigId.BG1_PLAY_REPEAT) ? 1 : 0);

            brg.OutputAlias("BG2_PlayRpt", prog.Config.IsAnySet(ConfigId.BG2_PLAY_REPEAT) ? 1 : 0);

            brg.OutputAlias("SENTENCE", prog.Config.IsAnySet(
                ConfigId.FG_PLAYS, ConfigId.BG1_PLAYS, ConfigId.BG2_PLAYS) ? 1 : 0);

            brg.OutputAlias("QC_TabUsed", prog.Tables.Count > 0 ? 1 : 0);

            brg.OutputAlias("FG_PLAYSTC", prog.Config.IsAnySet(ConfigId.FG_PLAYS) ? 1 : 0);

            brg.OutputAlias("BG1_PLAYSTC", prog.Config.IsAnySet(ConfigId.BG1_PLAYS) ? 1 : 0);

            brg.OutputAlias("BG2_PLAYSTC", prog.Config.IsAnySet(ConfigId.BG2_PLAYS) ? 1 : 0);


            brg.OutputAlias("FG_StopUsed", prog.Config.IsAnySet(ConfigId.STOP, ConfigId.STOPD_FG) ? 1 : 0);

            brg.OutputAlias("BG1_StopUsed", prog.Config.IsAnySet(ConfigId.STOP, ConfigId.STOP_BG, ConfigId.STOP_BG1) ? 1 : 0);

            brg.OutputAlias("BG2_StopUsed", prog.Config.IsAnySet(ConfigId.STOP, ConfigId.STOP_BG, ConfigId.STOP_BG2) ? 1 : 0);

            brg.OutputAlias("FG_PauseUsed", prog.Config.IsAnySet(ConfigId.PAUSE_FG) ? 1 : 0);

            brg.OutputAlias("BG1_PauseUsed", prog.Config.IsAnySet(ConfigId.PAUSE_BG1) ? 1 : 0);

            brg.OutputAlias("BG2_PauseUsed", prog.Config.IsAnySet(ConfigId.PAUSE_BG2) ? 1 : 0);

            brg.OutputAlias("QC_MulUsed", prog.Config.IsAnySet(ConfigId.VAROP_MULTIPLY) ? 1 : 0);

            brg.OutputAlias("QC_DivUsed", prog.Config.IsAnySet(ConfigId.VAROP_DIVIDE) ? 1 : 0);

            // STC_Count counts how many of the three folders use sentence playback, from 0 to 3.
            int stcCount = 0;
            if (prog.Config.IsAnySet(ConfigId.FG_PLAYS)) stcCount += 1;
            if (prog.Config.IsAnySet(ConfigId.BG1_PLAYS)) stcCount += 1;
            if (prog.Config.IsAnySet(ConfigId.BG2_PLAYS)) stcCount += 1;

            brg.OutputAlias("STC_Count", stcCount);

            brg.OutputAlias("spi", prog.Option.IsOptionSet(OptionId.oid_SpiOutEnabled) ? 1 : 0);

            // SPI_Count is 2 when SPI output and the second pin index are both set, 1 with only
            // SPI output, and 0 otherwise.
            if (prog.Option.IsOptionSet(OptionId.oid_SpiOutEnabled) && prog.Option.IsOptionSet(OptionId.oid_SpiOut2PinIndex))
            {
                brg.OutputAlias("SPI_Count", 2);
            }
            else if (prog.Option.IsOptionSet(OptionId.oid_SpiOutEnabled))
            {
                brg.OutputAlias("SPI_Count", 1);
            }
            else
            {
                brg.OutputAlias("SPI_Count", 0);
            }

            // With the option unset, the pin alias is the string 0. When set, the data alias is
            // the pin name and the control alias is the same name with IO appended.
            var spi1pin = prog.Option.IsOptionSet(OptionId.oid_SpiOutEnabled) ? prog.Option.SPI1.ToString() : "0";  // macro for generate pin code
            var spi1ctrl = prog.Option.IsOptionSet(OptionId.oid_SpiOutEnabled) ? string.Format("{0}IO", prog.Option.SPI1) : "0";  // macro for generate pin io mask code
            var spi2pin = prog.Option.IsOptionSet(OptionId.oid_SpiOut2PinIndex) ? prog.Option.SPI2.ToString() : "0";
            var spi2ctrl = prog.Option.IsOptionSet(OptionId.oid_SpiOut2PinIndex) ? string.Format("{0}IO", prog.Option.SPI2) : "0";

            brg.OutputAlias("P_SPI1_Ctrl", spi1ctrl);
            brg.OutputAlias("P_SPI1_Data", spi1pin);
            brg.OutputAlias("P_SPI2_Ctrl", spi2ctrl);
            brg.OutputAlias("P_SPI2_Data", spi2pin);

            brg.OutputAlias("spiplay", prog.Config.IsAnySet(CompositeConfigId.SPIPLAY) ? 1 : 0);

            brg.OutputAlias("fg_playspi", prog.Config.IsAnySet(ConfigId.SPIPLAY_FG) ? 1 : 0);
            brg.OutputAlias("bg1_playspi", prog.Config.IsAnySet(ConfigId.SPIPLAY_BG1) ? 1 : 0);
            brg.OutputAlias("bg2_playspi", prog.Config.IsAnySet(ConfigId.SPIPLAY_BG2) ? 1 : 0);
            brg.OutputAlias("SPIP_SphVol", prog.Config.IsAnySet(ConfigId.SPI_VOL) ? 1 : 0);


            // SC is set only for the Spi1 serial control mode. The data bit count is fixed at 16.
            brg.OutputAlias("SC", SerialControlMode.Spi1.Equals(prog.Option.GetValue(OptionId.oid_SerialControlMode)) ? 1 : 0);
            brg.OutputAlias("SC_DataLatch", SerialControlSpiClockTrigger.Falling.Equals(prog.Option.GetValue(OptionId.oid_SerialControlSpiClockTrigger)) ? 1 : 0);
            brg.OutputAlias("D_SC_DataBit", 16);

            // (MicronPort)(-1) marks that no SCLK pin is configured. When a clock pin is set, its
            // port becomes the port of both serial control port aliases.
            var scPort = (MicronPort)(-1);

            if (prog.Option.IsOptionSet(OptionId.oid_SerialControlPinSclk))
            {
                var pin = (PinName)(prog.Option.GetValue(OptionId.oid_SerialControlPinSclk));
                scPort = pin.Port;
                brg.OutputAlias("C_SC_Clk", 1 << pin.Feet);
            }
            else
            {
                brg.OutputAlias("C_SC_Clk", 0);
            }

            // The data pin mask is written only in Spi1 mode with a data pin configured. It uses
            // only the pin's bit, and the port comes from the clock pin.
            if (SerialControlMode.Spi1.Equals(prog.Option.GetValue(OptionId.oid_SerialControlMode)) && prog.Option.IsOptionSet(OptionId.oid_SerialControlPinData))
            {
                var pin = (PinName)(prog.Option.GetValue(OptionId.oid_SerialControlPinData));
                brg.OutputAlias("C_SC_Dat", 1 << pin.Feet);
            }
            else
            {
                brg.OutputAlias("C_SC_Dat", 0);
            }

            if (scPort == (MicronPort)(-1))
            {
                brg.OutputAlias("P_SC_Ctrl", 0);
                brg.OutputAlias("P_SC_Data", 0);
            }
            else
            {
                brg.OutputAlias("P_SC_Ctrl", scPort + "IO");
                brg.OutputAlias("P_SC_Data", scPort.ToString());
            }

            // The serial control receive path counts as used only when an sc_rx path exists and
            // the mode is Spi1.
            if (prog.Paths.ContainsKey("sc_rx") && SerialControlMode.Spi1.Equals(prog.Option.GetValue(OptionId.oid_SerialControlMode)))
                brg.OutputAlias("QC_ScRxUsed", 1);
            else
                brg.OutputAlias("QC_ScRxUsed", 0);


            // PWMIO comes from the PWMOUT composite, and each folder flag from its own PWMOUT
            // config. PWM_Step passes the option value through unchanged.
            brg.OutputAlias("PWMIO", prog.Config.IsAnySet(CompositeConfigId.PWMOUT) ? 1 : 0);
            brg.OutputAlias("PWM_Step", prog.Option.GetValue(OptionId.oid_PwmStep));
            brg.OutputAlias("FG_PlayPwm", prog.Config.IsAnySet(ConfigId.FG_PWMOUT) ? 1 : 0);
            brg.OutputAlias("BG1_PlayPwm", prog.Config.IsAnySet(ConfigId.BG1_PWMOUT) ? 1 : 0);
            brg.OutputAlias("BG2_PlayPwm", prog.Config.IsAnySet(ConfigId.BG2_PWMOUT) ? 1 : 0);

            brg.OutputBlankLine();

            // Entry-point label aliases. PowerOn is written in every case, and each other label
            // only when Paths has the key checked on its line.
            brg.OutputAlias("L_QCP_PowerOn", RenderFormat.FormatPathLabel("PowerOn"));

            if (prog.Paths.ContainsKey("sleep"))
                brg.OutputAlias("L_QCP_Sleep", RenderFormat.FormatPathLabel("Sleep"));

            if (prog.Paths.ContainsKey("Wakeup"))
                brg.OutputAlias("L_QCP_Wakeup", RenderFormat.FormatPathLabel("Wakeup"));

            if (prog.Paths.ContainsKey("Main"))
                brg.OutputAlias("L_QCP_Main", RenderFormat.FormatPathLabel("Main"));

            if (prog.Paths.ContainsKey("512us"))
                brg.OutputAlias("L_QCP_512us", RenderFormat.FormatPathLabel("512us"));

            if (prog.Paths.ContainsKey("1ms"))
                brg.OutputAlias("L_QCP_1ms", RenderFormat.FormatPathLabel("1ms"));

            if (prog.Paths.ContainsKey("2ms"))
                brg.OutputAlias("L_QCP_2ms", RenderFormat.FormatPathLabel("2ms"));

            if (prog.Paths.ContainsKey("4ms"))
                brg.OutputAlias("L_QCP_4ms", RenderFormat.FormatPathLabel("4ms"));

            if (prog.Paths.ContainsKey("8ms"))
                brg.OutputAlias("L_QCP_8ms", RenderFormat.FormatPathLabel("8ms"));

            if (prog.Paths.ContainsKey("Interrupt"))
                brg.OutputAlias("l_qcp_interrupt", RenderFormat.FormatPathLabel("Interrupt"));


            // interrupt using irrx
            if (prog.Paths.ContainsKey("SC_RX"))
            {
                // The formatted SC_RX path label is aliased to the IR receive handler label when
                // serial control runs in Ir mode, and to the serial control receive label
                // otherwise.
                if (SerialControlMode.Ir.Equals(prog.Option.GetValue(OptionId.oid_SerialControlMode)))
                {
                    brg.OutputAlias(RenderFormat.FormatPathLabel("SC_RX"), "l_qcp_irrx");
                }
                else
                {
                    brg.OutputAlias(RenderFormat.FormatPathLabel("SC_RX"), "l_qcp_scrx");
                }
            }

            // Definitions from every INyasmDefinitionProvider are written here, before the
            // register section and its early return, so they appear even when no registers are
            // reserved.
            foreach (var def in codeCollectors.OfType<INyasmDefinitionProvider>().SelectMany(o => o.Definitions))
            {
                foreach (var item in formatterProvider.Format(def))
                    brg.Output(item);
            }

            // With no reserved registers, the register aliases, register pages, user RAM header
            // and its include are all skipped.
            if (prog.Registers.Count == 0)
                return;

            brg.OutputBlockComment("Reserved Registers");
            var oldPage = -1;
            // A Page heading is written each time a register's page differs from the one before
            // it, so registers listed page by page get one heading per page. Each alias is the
            // register's address in hex with a 0x prefix.
            foreach (Register item in prog.Registers)
            {
                if (item.Page != oldPage)
                {
                    brg.OutputBlockComment(string.Format("Page {0}", item.Page));
                    oldPage = item.Page;
                }
                brg.OutputAlias(item.Name, "0x" + item.Address.ToString("X"));
            }
            brg.OutputBlankLine();

            brg.OutputBlockComment("Reserved Register Pages");
            // Only pages that are not user pages get an alias, set to the page's int value as
            // text.
            foreach (KeyValuePair<RegisterPage, int> item in prog.RegisterPages)
            {
                if (!item.Key.IsUser)
                    brg.OutputAlias(item.Key.ToString(), item.Value.ToString());
            }
            brg.OutputBlankLine();

            // The user RAM header goes to a writer from UserRamHeaderOutput, disposed when the
            // block ends. The loop steps rIndex by 2 below 448, giving 224 word aliases X0 to
            // X223, where Xn and XnL map to R(2n) and XnH to R(2n+1); X5 maps to R10 and R11.
            using (TextWriter w = context.UserRamHeaderOutput.Open())
            {
                for (int rIndex = 0; rIndex < 448; rIndex += 2)
                {
                    w.WriteLine("#define X{0} R{1}", rIndex / 2, rIndex);
                    w.WriteLine("#define X{0}L R{1}", rIndex / 2, rIndex);
                    w.WriteLine("#define X{0}H R{1}", rIndex / 2, rIndex + 1);

                    w.WriteLine();
                }

                // A combined VAROP temp define is added only when both its high and low halves are
                // in use, and it points at the low register name.
                if (prog.Config.IsAnySet(ConfigId.VAROP_TEMP1H) && prog.Config.IsAnySet(ConfigId.VAROP_TEMP1L))
                    w.WriteLine(string.Format("#define {0} {1}", RegisterName.VAROP_TEMP1, RegisterName.VAROP_TEMP1L));

                if (prog.Config.IsAnySet(ConfigId.VAROP_TEMP2H) && prog.Config.IsAnySet(ConfigId.VAROP_TEMP2L))
                    w.WriteLine(string.Format("#define {0} {1}", RegisterName.VAROP_TEMP2, RegisterName.VAROP_TEMP2L));

                if (prog.Config.IsAnySet(ConfigId.VAROP_TEMP3H) && prog.Config.IsAnySet(ConfigId.VAROP_TEMP3L))
                    w.WriteLine(string.Format("#define {0} {1}", RegisterName.VAROP_TEMP3, RegisterName.VAROP_TEMP3L));
            }

            // The header just written is included by name here, so the include sits inside the
            // definition block.
            brg.OutputDirective(string.Format("#include \"{0}\"", "UserRam.h"));
            brg.OutputBlankLine();
        }

        /// <summary>
        /// Reserves words at 0x0E and 0x0F when the rolling code config is used. It then builds the
        /// option data from the program profile and passes it, with the package test mode and the
        /// package test pins, to the CB file writer.
        /// </summary>
        protected void renderConfigBlock()
        {
            if (prog.Config.IsAnySet(ConfigId.ROLLING_CODE))
            {
                brg.OutputDirective("org 0x0E");
                brg.OutputCommand("dw", 0);

                brg.OutputDirective("org 0x0F");
                brg.OutputCommand("dw", 0);
            }

            var convertResult = prog.Profile.GenerateOption(prog);
            var cbFileWriter = context.ServiceProvider.GetService<ICbFileWriter>();
            var optionSvc = context.ServiceProvider.GetService<IOptionService>();

            cbFileWriter.Write(prog.Body.Id, convertResult, optionSvc.PackageTestMode,
                Info.PackageTestInputPin, Info.PackageTestOutputPin);

            // The CB file name is added to the program context's GarbageFiles list after writing.
            prog.Context.GarbageFiles.Add(context.CbFileName);
        }

        /// <summary>
        /// Writes one input state table per matrix key and then one per direct key. Each table
        /// holds four words for every input state: the up-path entry and the down-path entry, each
        /// as a folder-and-address pair.
        /// </summary>
        private void renderInputStateTable()
        {
            // Folder number 0, 1 or 2 for a name found in Paths, Bg1Paths or Bg2Paths, matching
            // the FG/BG1/BG2 defines, and 3 when none holds it.
            Func<string, int> getPath = o => prog.Paths.ContainsKey(o) ? 0 : prog.Bg1Paths.ContainsKey(o) ? 1 : prog.Bg2Paths.ContainsKey(o) ? 2 : 3;
            // Gives the label for the name: foreground format for Paths, background format for
            // either background map, and an empty string otherwise.
            Func<string, string> getNumber = o => prog.Paths.ContainsKey(o) ? RenderFormat.FormatPathLabel(o) :
                prog.Bg1Paths.ContainsKey(o) || prog.Bg2Paths.ContainsKey(o) ? RenderFormat.FormatBgPathLabel(o) : string.Empty;

            // Pin names become port name plus feet number, and the GND pin becomes Gnd. lambdaPin
            // does the same for a Pin, with null as Gnd.
            Func<PinName, string> lambda = o => o != PinName.GND ? string.Format("{0}{1}", o.Port.ToString(), o.Feet) : "Gnd";
            Func<Pin, string> lambdaPin = o => o == null ? "Gnd" : string.Format("{0}{1}", o.Port, o.Feet);

            // The matrix key at position i uses Paths[i] of every input state, so each state's
            // path list is indexed with matrix keys first.
            for (int i = 0; i < prog.IOPinMapping.MatrixPins.Count(); i++)
            {
                var mat = prog.IOPinMapping.MatrixPins.ElementAt(i);
                // The label puts the first pin of the pair before the second. Item1 PorA pin 1 and
                // Item2 PorB pin 2 give T_QC_PorA1PorB2_InState.
                brg.OutputLabel(string.Format("T_QC_{1}{0}_InState", lambda(mat.Item2), lambda(mat.Item1)));

                // for each key state, render a series of dw
                foreach (var keystate in prog.InputStates.Select(o => o.Value))
                {
                    // A state with no entry at this position, or a NoPath entry, gets two empty
                    // pairs. This keeps every table at four words per state, in state order.
                    if ((i >= keystate.Paths.Count) || (i < keystate.Paths.Count && keystate.Paths[i].IsNoPath))
                    {
                        brg.OutputCommand("dw", 0xC00);
                        brg.OutputCommand("dw", 0);
                        brg.OutputCommand("dw", 0xC00);
                        brg.OutputCommand("dw", 0);
                        continue;
                    }

                    var statePaths = keystate.Paths[i];

                    var path1 = statePaths.UpPath;
                    var path2 = statePaths.DownPath;

                    // An up or down path that is empty or x in any case gets the empty pair 0xC00,
                    // 0, while the other half may still hold a real path.
                    if (string.IsNullOrEmpty(path1) || string.Compare("x", path1, true) == 0)
                    {
                        brg.OutputCommand("dw", 0xC00);
                        brg.OutputCommand("dw", 0);
                    }
                    else
                    {
                        // First word: folder number shifted left by 10, ORed with the High part of
                        // the label shifted left by 4 and its Mid1 part. Second word: the Mid0
                        // part shifted left by 8, ORed with the Low part.
                        brg.OutputCommand("dw", string.Format("({0} << 10) | (High {1} << 4) | (Mid1 {1})", getPath(path1), getNumber(path1)));
                        brg.OutputCommand("dw", string.Format("(Mid0 {0} << 8) | (Low {0})", getNumber(path1)));
                    }

                    if (string.IsNullOrEmpty(path2) || string.Compare("x", path2, true) == 0)
                    {
                        brg.OutputCommand("dw", 0xC00);
                        brg.OutputCommand("dw", 0);
                    }
                    else
                    {
                        brg.OutputCommand("dw", string.Format("({0} << 10) | (High {1} << 4) | (Mid1 {1})", getPath(path2), getNumber(path2)));
                        brg.OutputCommand("dw", string.Format("(Mid0 {0} << 8) | (Low {0})", getNumber(path2)));
                    }
                }
            }

            // Direct keys continue the same path list after the matrix keys. With three matrix
            // pins, direct key 0 reads Paths[3] of each state.
            for (int i = 0; i < prog.IOPinMapping.DirectInputPins.Count(); i++)
            {
                int index = i + prog.IOPinMapping.MatrixPins.Count();
                var dir = prog.IOPinMapping.DirectInputPins.ElementAt(i);
                brg.OutputLabel(string.Format("T_QC_{0}_InState", lambdaPin(dir)));

                foreach (var keystate in prog.InputStates)
                {
                    var direct_state = keystate.Value;

                    // dkey keystate can over 2
                    if (direct_state.Paths.Count <= index || direct_state.Paths[index].IsNoPath)
                    {
                        brg.OutputCommand("dw", 0xC00);
                        brg.OutputCommand("dw", 0);
                        brg.OutputCommand("dw", 0xC00);
                        brg.OutputCommand("dw", 0);
                        continue;
                    }

                    var statePath = direct_state.Paths[index];
                    var path1 = statePath.UpPath;
                    var path2 = statePath.DownPath;

                    // For a high-trigger direct key, the down path is written first and the up
                    // path second, the reverse of low-trigger keys and matrix keys.
                    if (dir.HighTrigger)
                    {
                        path1 = statePath.DownPath;
                        path2 = statePath.UpPath;
                    }

                    if (string.IsNullOrEmpty(path1) || string.Compare("x", path1, true) == 0)
                    {
                        brg.OutputCommand("dw", 0xC00);
                        brg.OutputCommand("dw", 0);
                    }
                    else
                    {
                        brg.OutputCommand("dw", string.Format("({0} << 10) | (High {1} << 4) | (Mid1 {1})", getPath(path1), getNumber(path1)));
                        brg.OutputCommand("dw", string.Format("(Mid0 {0} << 8) | (Low {0})", getNumber(path1)));
                    }

                    if (string.IsNullOrEmpty(path2) || string.Compare("x", path2, true) == 0)
                    {
                        brg.OutputCommand("dw", 0xC00);
                        brg.OutputCommand("dw", 0);
                    }
                    else
                    {
                        brg.OutputCommand("dw", string.Format("({0} << 10) | (High {1} << 4) | (Mid1 {1})", getPath(path2), getNumber(path2)));
                        brg.OutputCommand("dw", string.Format("(Mid0 {0} << 8) | (Low {0})", getNumber(path2)));
                    }
                }

                // A blank line follows each direct key table. Matrix key tables are written back
                // to back with no blank line.
                brg.OutputBlankLine();
            }
        }
    }
}
