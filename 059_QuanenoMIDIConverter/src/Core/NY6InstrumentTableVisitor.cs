/*
 * Writes an NY6 instrument table as labelled assembly text, and exports envelope, head and tail
 * data files into Inst_Lib through the output stream provider. VisitInstrumentTable prints
 * instrument and drum address tables, then patch tables for every instrument, then frequency
 * tables, envelope files, tail files and head files, in that order. Three name dictionaries live
 * for one run and are cleared at its start. They keep exported file names apart: a head or tail
 * whose name is taken by different content gets "_1" suffixes, while matching content reuses the
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// NY6InstrumentTableVisitor
    /// </summary>
    internal class NY6InstrumentTableVisitor : IInstrumentTableVisitor<NY6HeadTable, NY6TailTable, NY6EnvTable, NY6QMidiConfig>, IDisposable
    {
        private const string InstFolderName = @"Inst_Lib";

        private NY6InstrumentTableOutputFormatter _formatter;

        private readonly IOutputStreamProvider _outputStreamProvider;

        /// <summary>
        /// Only the keys matter: the envelope file names already used in this run. The values are
        /// always empty.
        /// </summary>
        private readonly Dictionary<string, string> _envFileNameTable = new Dictionary<string, string>();

        /// <summary>
        /// Maps each tail file name to the patch content first exported under it; later tails are
        /// compared with it to decide whether the name can be reused.
        /// </summary>
        private readonly Dictionary<string, SubPatchDataBase> _tailFileNameTable = new Dictionary<string, SubPatchDataBase>();

        /// <summary>
        /// Same role as the tail map, for head files.
        /// </summary>
        private readonly Dictionary<string, SubPatchDataBase> _headFileNameTable = new Dictionary<string, SubPatchDataBase>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NY6InstrumentTableVisitor" /> class.
        /// </summary>
        /// <param name="outputStreamProvider"> The output directory. </param>
        /// <param name="stream"></param>
        /// <param name="config"></param>
        internal NY6InstrumentTableVisitor(IOutputStreamProvider outputStreamProvider, Stream stream, AbstractQMidiConfig config)
        {
            _outputStreamProvider = outputStreamProvider;
            this._formatter = new NY6InstrumentTableOutputFormatter(stream, config);
        }

        /// <inheritdoc />
        /// <summary>
        /// 執行輸出音色表
        /// </summary>
        /// <param name="instTable"></param>
        /// <param name="handler"> The handler. </param>
        public void VisitInstrumentTable(AbstractInstrumentTable<NY6QMidiConfig> instTable, IProgressHandler handler)
        {
            // Clearing stops names from an earlier run from forcing suffixes onto this run's
            // files.
            this._envFileNameTable.Clear();
            this._tailFileNameTable.Clear();
            this._headFileNameTable.Clear();

            this._formatter.PrintLabel("T_InstTab");
            foreach (var inst in instTable.Instruments)
            {
                if (!inst.IsPercussion)
                {
                    this._formatter.PrintNewLine();
                    this.VisitInstrument(inst);
                }
            }

            this._formatter.PrintNewLine();
            handler?.ProgressChange(1);
            this._formatter.PrintLabel("T_DrumTab");
            foreach (var inst in instTable.Instruments)
            {
                if (inst.IsPercussion)
                {
                    this._formatter.PrintNewLine();
                    this.VisitDrum(inst);
                }
            }

            this._formatter.PrintNewLine();
            handler?.ProgressChange(2);
            // Unlike the two address tables, this loop writes patch tables for every instrument,
            // percussion included.
            foreach (var inst in instTable.Instruments)
            {
                this._formatter.PrintLineCommment($"{inst.Id} {inst.Name}");

                string instrumentName = this._formatter.InstrumentName(inst.Index, inst.IsPercussion);
                this._formatter.PrintLabel(instrumentName);
                
                foreach (var patchTable in inst.PatchTables)
                {
                    this.VisitPatchTable(patchTable);
                    this._formatter.PrintNewLine();
                }
            }

            handler?.ProgressChange(3);
            foreach (var freqTable in instTable.FreqTables)
            {
                this.VisitFreqTable(freqTable);
                this._formatter.PrintNewLine();
            }

            // Drum frequency tables are written only when DrumFreqTable is set.
            if (instTable.FreqTables.DrumFreqTable != null)
            {
                foreach (var gFreqTable in instTable.FreqTables.DrumFreqTables)
                {
                    this.VisitDrumFreqTable(gFreqTable);
                    this._formatter.PrintNewLine();
                }
            }
            handler?.ProgressChange(4);
            this._formatter.PrintSeparator("Env File");
            foreach (var envTable in instTable.EnvTables.OfType<NY6EnvTable>())
            {
                this.VisitEnvTable(envTable);
                this._formatter.PrintNewLine();
            }
            handler?.ProgressChange(5);
            
            // Progress from 5 to 100 is divided into one step per tail table plus one per head
            // table, and each loop below reports once per table.
            var incrementProgressHandler = new IncrementProgressHandler(new RangeProgressHandler(handler, 5, 100), 
                instTable.TailTables.OfType<NY6TailTable>().Count() + instTable.HeadTables.OfType<NY6HeadTable>().Count());
             
            this._formatter.PrintSeparator("Tail File");
            foreach (var tailTable in instTable.TailTables.OfType<NY6TailTable>())
            {
                // Each tail block starts on a 16 boundary; head blocks below use the same
                // alignment.
                this._formatter.PrintOrgalign(16);
                this.VisitTailTable(tailTable);
                this._formatter.PrintNewLine();
                incrementProgressHandler.ProgressChange(1);
            }

            this._formatter.PrintSeparator("Head File");
            foreach (var headTable in instTable.HeadTables.OfType<NY6HeadTable>())
            {
                this._formatter.PrintOrgalign(16);
                this.VisitHeadTable(headTable);
                this._formatter.PrintNewLine();
                incrementProgressHandler.ProgressChange(1);
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// 執行輸出音色表的樂器表
        /// </summary>
        /// <param name="instrument">The instrument. </param>
        public void VisitInstrument(AbstractInstrument<NY6QMidiConfig> instrument)
        {
            this._formatter.PrintLineCommment($"{instrument.Id}", $"{instrument.Name}");

            var instrumentName = this._formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            // The text "instrument" in the formatter's name becomes "L_Inst"; a name without that
            // text is used unchanged.
            instrumentName = instrumentName.Replace("instrument", "L_Inst");
            this._formatter.PrintSeparator(instrumentName);

            this._formatter.PrintInstrumentTable(instrumentName);
        }

        public void VisitDrum(AbstractInstrument<NY6QMidiConfig> instrument)
        {
            this._formatter.PrintLineCommment($"{instrument.Id}", $"{instrument.Name}");

            var instrumentName = this._formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            // Drums use "L_Drum" in place of "instrument" so their labels differ from melodic
            // ones.
            instrumentName = instrumentName.Replace("instrument", "L_Drum");
            this._formatter.PrintSeparator(instrumentName);

            this._formatter.PrintInstrumentTable(instrumentName);
        }

        /// <inheritdoc />
        /// <summary>
        /// 執行輸出音色表的樂器表
        /// </summary>
        /// <param name="patchTable">The patch table. </param>
        public void VisitPatchTable(AbstractPatchTable<NY6QMidiConfig> patchTable)
        {
            // True for every patch but the last of its owner; e.g. with three patches, indices 0
            // and 1 give true and index 2 gives false.
            var end = patchTable.Index < (patchTable.Owner.PatchTables.Count - 1);
            var patchBase = patchTable.PatchBase;

            // Output Patch table line comment.
            this._formatter.PrintLineCommment(patchTable.Name);

            // Output Patch table name.
            var patchTableName = this._formatter.PatchTableName(patchTable.Owner.Index, patchTable.Index, patchTable.Owner.IsPercussion).Replace("instrument", patchTable.Owner.IsPercussion ? "L_Drum" : "L_Inst");
            // The label follows the same "instrument" replacement as the address tables. The
            // address line after the info line passes the owner index for drums and the patch
            // index for other instruments as its last argument.
            this._formatter.PrintLabel(patchTableName);

            // Output Patch table info (.dw XXX).
            this._formatter.PrintSubPatchInfoTable(patchTable.PitchRange, end, patchTable.Owner.IsPercussion, patchBase as SubPatchDataBase);

            // Ouput Address table.
            this._formatter.PrintDwSubPatchTableAddress(this._formatter.HeadTableName(patchTable.HeadTable.Index),
                this._formatter.TailTableName(patchTable.TailTable.Index),
                this._formatter.EnvTqableName(patchTable.EnvTable.Index), 
                patchTable.FreqTable, patchTable.Owner.IsPercussion ? patchTable.Owner.Index : patchTable.Index);

            this._formatter.PrintSeparator();
        }

        /// <inheritdoc />
        /// <summary>
        /// Visits the env table.
        /// </summary>
        /// <param name="envTable">The env table.</param>
        public void VisitEnvTable(NY6EnvTable envTable)
        {
            this._formatter.PrintLabel(this._formatter.EnvTqableName(envTable.Index));

            var name = envTable.Name;

            // Every envelope table gets its own file, even one with the same content. A taken name
            // grows "_1" until it is free; e.g. Bell, Bell_1, Bell_1_1.
            while (this._envFileNameTable.ContainsKey(name))
            {
                name = name + "_1";
            }

            // Gives Inst_Lib\<name>.en6.
            var envFilePath = $"\\{name}.en6";
            envFilePath = InstFolderName + envFilePath;

            envTable.Export(new ChangeNameOutputStreamProvider(envFilePath ?? "", this._outputStreamProvider));
            this._formatter.PrintIncludeFile(envFilePath, envTable.PatchContentPair.PatchContent.SourceFileInfo.Name);

            // The name is recorded after export; the loop above made it unique, so Add cannot hit
            // a duplicate key.
            this._envFileNameTable.Add(name, string.Empty);
        }

        /// <inheritdoc />
        /// <summary>
        /// 輸出音色表的樂器資料表
        /// </summary>
        /// <param name="headTable">The head table.</param>
        public void VisitHeadTable(NY6HeadTable headTable)
        {
            var patchBase = headTable.PatchContentPair.PatchContent;
            var mode = patchBase.UsedWaveMode;
            var encode = patchBase.HeadAudioSourceEncodeMode;
            // Single-mode sources are compared from index 0; other modes are compared from their
            // loop start.
            var startIndex = patchBase.UsedWaveMode == SourceWaveMode.Single ? 0 : patchBase.LoopRange.StartIndex;
            var dataSource = patchBase.SourceNodes;

            // Segment-mode heads are not written here; VisitTailTable puts their head label at the
            // tail's address.
            if (mode != SourceWaveMode.Segment)
            {
                this._formatter.PrintLabel(this._formatter.HeadTableName(headTable.Index));

                var name = headTable.WavName;
                // A taken name is reused only when the stored content has the same encode mode,
                // the same start index and matching source nodes. Otherwise "_1" is appended and
                // checked again, so differing content ends up with names such as Drum_1.
                while (this._headFileNameTable.ContainsKey(name) && (this._headFileNameTable[name].HeadAudioSourceEncodeMode != encode || this._headFileNameTable[name].LoopRange.StartIndex != startIndex || !Services.CompareSourceNode(this._headFileNameTable[name].SourceNodes, dataSource)))
                {
                    name = name + "_1";
                }

                var headFilePath = IOUtils.CombineExtension($@"\{name}_AD", FileType.ChirpAudioSpeechData);
                headFilePath = InstFolderName + headFilePath;
                headTable.Export(new ChangeNameOutputStreamProvider(headFilePath ?? "", this._outputStreamProvider));

                this._formatter.PrintIncludeDataFile(headFilePath, false, patchBase);

                // Only the first content under a name is recorded; a reuse re-exports to the same
                // path without changing the entry.
                if (!this._headFileNameTable.ContainsKey(name))
                {
                    this._headFileNameTable.Add(name, headTable.PatchContentPair.PatchContent);
                }
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// 輸出音色表的樂器資料表
        /// </summary>
        /// <param name="tailTable">The tail table.</param>
        public void VisitTailTable(NY6TailTable tailTable)
        {
            var patchBase = tailTable.PatchContentPair.PatchContent;
            var mode = patchBase.UsedWaveMode;
            var encode = patchBase.HeadAudioSourceEncodeMode;
            var startIndex = patchBase.UsedWaveMode == SourceWaveMode.Single ? 0 : patchBase.LoopRange.StartIndex;
            // For Single mode the end is half of SourceFileInfo.Length; otherwise it is the loop
            // end.
            var endIndex = patchBase.UsedWaveMode == SourceWaveMode.Single ? patchBase.SourceFileInfo.Length / 2 : patchBase.LoopRange.EndIndex;
            var dataSource = patchBase.SourceNodes;

            this._formatter.PrintLabel(this._formatter.TailTableName(tailTable.Index));

            // Output Head Address If Which Mode Is Hybridx.
            if (mode == SourceWaveMode.Segment)
            {
                // In Segment mode the head label shares this address and is named with the tail's
                // index.
                this._formatter.PrintLabel(this._formatter.HeadTableName(tailTable.Index));
            }

            // Copy File When Mode isn't Single.
            if (tailTable.PatchContentPair.PatchContent.UsedWaveMode == SourceWaveMode.Single)
            {
                // Single-mode tails get labels but no data file.
                return;
            }

            var name = tailTable.WavName;
            // Same reuse rule as the heads, but the tail encoding and loop end must match as well.
            while (this._tailFileNameTable.ContainsKey(name) && (this._tailFileNameTable[name].HeadAudioSourceEncodeMode != encode || this._tailFileNameTable[name].TailAudioSourceEncodeMode != patchBase.TailAudioSourceEncodeMode || this._tailFileNameTable[name].LoopRange.StartIndex != startIndex || this._tailFileNameTable[name].LoopRange.EndIndex != endIndex || !Services.CompareSourceNode(this._tailFileNameTable[name].SourceNodes, dataSource)))
            {
                name = name + "_1";
            }

            // Gives Inst_Lib\<name>_SR with the extension for ChirpAudioSpeechData.
            var tailFilePath = IOUtils.CombineExtension($@"\{name}_SR", FileType.ChirpAudioSpeechData);
            tailFilePath = InstFolderName + tailFilePath;
            tailTable.Export(new ChangeNameOutputStreamProvider(tailFilePath ?? "", this._outputStreamProvider));

            this._formatter.PrintIncludeDataFile(tailFilePath, true, patchBase);

            // As with heads, the first content under a name stays the reference for later
            // comparisons.
            if (!this._tailFileNameTable.ContainsKey(name))
            {
                this._tailFileNameTable.Add(name, tailTable.PatchContentPair.PatchContent);
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Visits the drum freq table.
        /// </summary>
        /// <param name="drumFreqTable">The gfreq table.</param>
        public void VisitDrumFreqTable(AbstractDrumFreqTable drumFreqTable)
        {
            // Drum frequency tables are labelled by their own index, apart from the melodic
            // frequency tables.
            var freqTableName = this._formatter.PercussionFreqTableNameWithIndex(drumFreqTable.Index);
            this._formatter.PrintLabel(freqTableName);
            this._formatter.PrintFreqDrumTable(drumFreqTable.DrumFreqValue);
        }

        /// <inheritdoc />
        /// <summary>
        /// Visits the freq table.
        /// </summary>
        /// <param name="freqTable">The freq table.</param>
        public void VisitFreqTable(AbstractFreqTable freqTable)
        {
            var freqTableName = this._formatter.FreqTableName(freqTable.Index);
            this._formatter.PrintLabel(freqTableName);
            this._formatter.PrintFreqTable(freqTable);
        }

        public void Dispose()
        {
            // Setting the field to null after disposing makes a second Dispose do nothing.
            this._formatter?.Dispose();
            this._formatter = null;
        }
    }
}
