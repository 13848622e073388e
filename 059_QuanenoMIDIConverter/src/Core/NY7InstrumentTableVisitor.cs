/*
 * Writes the NY7 instrument table as assembly text through the formatter, and exports each
 * envelope, tail and head data file through a renamed output stream. VisitInstrumentTable drives
 * one pass in a fixed order: melodic index, drum index, per-instrument patch tables, frequency
 * tables, drum frequency tables, then env, tail and head files, reporting progress after each
 * stage. The three name dictionaries are shared state within one pass. They are cleared at its
 * start and either give each exported file a unique name or let identical head or tail data share
 * one file.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    internal class NY7InstrumentTableVisitor : IInstrumentTableVisitor<NY7HeadTable, NY7TailTable, NY7EnvTable, NY7QMidiConfig>, IDisposable
    {
        /// <summary>
        /// Exported files are placed under this folder, joined with a backslash.
        /// </summary>
        private const string InstFolderName = "Inst_Lib";
        /// <summary>
        /// It is not readonly so that Dispose can drop it. Every visit after Dispose throws on the
        /// null formatter.
        /// </summary>
        private NY7InstrumentTableOutputFormatter _formatter;

        private readonly IOutputStreamProvider _outputStreamProvider;
        /// <summary>
        /// Env file names already used in this pass; only the keys matter.
        /// </summary>
        private readonly Dictionary<string, string> _envFileNameTable = new Dictionary<string, string>();
        /// <summary>
        /// Tail file names used in this pass, each mapped to the patch whose data was written under
        /// that name, so a later patch can be compared against it.
        /// </summary>
        private readonly Dictionary<string, SubPatchDataBase> _tailFileNameTable = new Dictionary<string, Quaneno.Audio.Idb2.SubPatchDataBase>();
        private readonly Dictionary<string, SubPatchDataBase> _headFileNameTable = new Dictionary<string, SubPatchDataBase>();

        internal NY7InstrumentTableVisitor(IOutputStreamProvider outputStreamProvider, Stream stream, AbstractQMidiConfig config)
        {
            _outputStreamProvider = outputStreamProvider;
            _formatter = new NY7InstrumentTableOutputFormatter(stream, config);
        }

        public void VisitInstrumentTable(AbstractInstrumentTable<NY7QMidiConfig> instTable, IProgressHandler handler)
        {
            // Clearing first stops names from an earlier pass from forcing needless _1 suffixes.
            _envFileNameTable.Clear();
            _tailFileNameTable.Clear();
            _headFileNameTable.Clear();
            // The melodic index lists only non-percussion instruments, in table order; percussion
            // instruments follow under T_DrumTab.
            _formatter.PrintLabel("T_InstTab");
            foreach (AbstractInstrument<NY7QMidiConfig> instrument in instTable.Instruments)
            {
                if (!instrument.IsPercussion)
                {
                    _formatter.PrintNewLine(false);
                    VisitInstrument(instrument);
                }
            }
            _formatter.PrintNewLine(false);
            // Progress steps 1 to 5 mark the fixed stages, and the tail and head files then share
            // the rest of the range.
            handler.ProgressChange(1);

            _formatter.PrintLabel("T_DrumTab");
            foreach (AbstractInstrument<NY7QMidiConfig> instrument in instTable.Instruments)
            {
                if (instrument.IsPercussion)
                {
                    _formatter.PrintNewLine(false);
                    VisitDrum(instrument);
                }
            }
            _formatter.PrintNewLine(false);
            handler.ProgressChange(2);

            // Every instrument, melodic or drum, then gets its own label followed by all of its
            // patch tables.
            foreach (AbstractInstrument<NY7QMidiConfig> instrument in instTable.Instruments)
            {
                _formatter.PrintLineCommment(string.Format("{0} {1}", instrument.Id, instrument.Name));
                string instName = _formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
                _formatter.PrintLabel(instName);
                foreach (AbstractPatchTable<NY7QMidiConfig> pt in instrument.PatchTables)
                {
                    VisitPatchTable(pt);
                    _formatter.PrintNewLine(false);
                }
            }
            handler.ProgressChange(3);

            foreach (AbstractFreqTable freqTable in instTable.FreqTables)
            {
                VisitFreqTable(freqTable);
                _formatter.PrintNewLine(false);
            }
            // Drum frequency tables are written only when DrumFreqTable is set.
            if (instTable.FreqTables.DrumFreqTable != null)
            {
                foreach (AbstractDrumFreqTable table in instTable.FreqTables.DrumFreqTables)
                {
                    VisitDrumFreqTable(table);
                    _formatter.PrintNewLine(false);
                }
            }
            handler.ProgressChange(4);

            _formatter.PrintSeparator("Env File");
            foreach (NY7EnvTable envTable in instTable.EnvTables.OfType<NY7EnvTable>())
            {
                VisitEnvTable(envTable);
                _formatter.PrintNewLine(false);
            }
            handler.ProgressChange(5);

            _formatter.PrintSeparator("Tail File");

            // The remaining range, from 5 to 100, is handed to a handler sized by the total count
            // of tail and head tables, and each table below reports one step.
            IncrementProgressHandler progressHndler =
                new IncrementProgressHandler(
                    new RangeProgressHandler(handler, 5, 100),
                    instTable.TailTables.OfType<NY7TailTable>().Count() + instTable.HeadTables.OfType<NY7HeadTable>().Count()
                );

            foreach (NY7TailTable tailTable in instTable.TailTables.OfType<NY7TailTable>())
            {
                // Each tail block and each head block is preceded by the same alignment directive.
                _formatter.PrintOrgalign("0x0,1");
                VisitTailTable(tailTable);
                _formatter.PrintNewLine(false);
                progressHndler.ProgressChange(1);
            }

            _formatter.PrintSeparator("Head File");

            foreach (NY7HeadTable headTable in instTable.HeadTables.OfType<NY7HeadTable>())
            {
                _formatter.PrintOrgalign("0x0,1");
                VisitHeadTable(headTable);
                _formatter.PrintNewLine(false);
                progressHndler.ProgressChange(1);
            }
        }

        public void VisitInstrument(AbstractInstrument<NY7QMidiConfig> instrument)
        {
            _formatter.PrintLineCommment(string.Format("{0}", instrument.Id), instrument.Name ?? "");
            string instName = _formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            // Replaces "instrument" in the formatter's name with L_Inst. VisitDrum does the same
            // with L_Drum, and VisitPatchTable picks between the two, so the labels agree.
            instName = instName.Replace("instrument", "L_Inst");
            _formatter.PrintSeparator(instName);
            _formatter.PrintInstrumentTable(instName);
        }

        public void VisitDrum(AbstractInstrument<NY7QMidiConfig> instrument)
        {
            _formatter.PrintLineCommment(string.Format("{0}", instrument.Id), instrument.Name ?? "");
            string instName = _formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            instName = instName.Replace("instrument", "L_Drum");
            _formatter.PrintSeparator(instName);
            _formatter.PrintInstrumentTable(instName);
        }

        public void VisitPatchTable(AbstractPatchTable<NY7QMidiConfig> patchTable)
        {
            // hasNext is false only for the owner's last patch table: with three tables, indexes 0
            // and 1 give true and index 2 gives false.
            bool hasNext = patchTable.Index < patchTable.Owner.PatchTables.Count - 1;
            SubPatchDataBase patchBase = patchTable.PatchBase;
            _formatter.PrintLineCommment(patchTable.Name);
            string name = _formatter.PatchTableName(patchTable.Owner.Index, patchTable.Index, patchTable.Owner.IsPercussion).Replace("instrument", patchTable.Owner.IsPercussion ? "L_Drum" : "L_Inst");
            _formatter.PrintLabel(name);
            _formatter.PrintPatchInfo(patchTable.PitchRange, hasNext, patchTable.Owner.IsPercussion, patchBase);
            // Drum patches address the frequency table by their instrument's index, and melodic
            // patches by their patch table index.
            _formatter.PrintDwFreqTableAddress(patchTable.FreqTable, patchTable.Owner.IsPercussion ? patchTable.Owner.Index : patchTable.Index);
            _formatter.PrintDwEnvTableAddress(_formatter.EnvTqableName(patchTable.EnvTable.Index));
            _formatter.PrintDwTailTableAddress(_formatter.TailTableName(patchTable.TailTable.Index));
            _formatter.PrintDwHeadTableAddress(_formatter.HeadTableName(patchTable.HeadTable.Index));
            // The vibrato table line is written only for patches with vibrato enabled.
            if (patchBase.Vibrato.IsEnabled)
            {
                _formatter.PrintDwVibratoTable(patchBase);
            }
            _formatter.PrintSeparator();
        }

        public void VisitEnvTable(NY7EnvTable envTable)
        {
            _formatter.PrintLabel(_formatter.EnvTqableName(envTable.Index));
            string fileName = envTable.Name;
            while (_envFileNameTable.ContainsKey(fileName)) fileName += "_1";
            string newFilePath = "\\" + fileName + ".en7";
            newFilePath = InstFolderName + newFilePath;
            // The name is registered only after export, so the loop above sees only names from
            // earlier env tables.
            envTable.Export(new ChangeNameOutputStreamProvider(newFilePath ?? "", _outputStreamProvider));
            _formatter.PrintIncludeFile(newFilePath, envTable.PatchContentPair.PatchContent.SourceFileInfo.Name);
            _envFileNameTable.Add(fileName, string.Empty);
        }

        public void VisitHeadTable(NY7HeadTable headTable)
        {
            SubPatchDataBase patch = headTable.PatchContentPair.PatchContent;
            SourceWaveMode mode = patch.UsedWaveMode;
            VoiceEncodingAlgorithm headAudioSourceEncodeMode = patch.HeadAudioSourceEncodeMode;
            // Loop start counts as 0 for NoAttackAndRelease, so such patches compare equal on it
            // whatever their LoopRange holds.
            int loopPoint = patch.UsedWaveMode == SourceWaveMode.NoAttackAndRelease ? 0 : patch.LoopRange.StartIndex;
            List<AmplitudeNode> sourceNodes = patch.SourceNodes;
            // OnlyRelease patches get no head file here; VisitTailTable prints their head label at
            // the tail data instead.
            if (mode != SourceWaveMode.OnlyRelease)
            {
                _formatter.PrintLabel(_formatter.HeadTableName(headTable.Index));
                string fileName = headTable.WavName;
                // A taken name is reused when the stored patch has the same head encoding, loop
                // start and source nodes; otherwise _1 is appended and the check repeats. Example:
                // if piano holds data with a different loop start, piano_1 is tried next.
                while (_headFileNameTable.ContainsKey(fileName) &&
                    (_headFileNameTable[fileName].HeadAudioSourceEncodeMode != headAudioSourceEncodeMode ||
                    _headFileNameTable[fileName].LoopRange.StartIndex != loopPoint ||
                    !Utils.Services.CompareSourceNode(_headFileNameTable[fileName].SourceNodes, sourceNodes)))
                {
                    fileName += "_1";
                }

                // The head file gets an _AD suffix before CombineExtension adds the IzrB2CodeC
                // extension.
                string newFilePath = ("\\" + fileName + "_AD").CombineExtension(FileType.IzrB2CodeC);
                newFilePath = InstFolderName + newFilePath;
                headTable.Export(new ChangeNameOutputStreamProvider(newFilePath ?? "", _outputStreamProvider));
                _formatter.PrintIncludeDataFile(newFilePath, false, patch);
                // A reused name keeps the first patch registered under it.
                if (!_headFileNameTable.ContainsKey(fileName))
                {
                    _headFileNameTable.Add(fileName, headTable.PatchContentPair.PatchContent);
                }
            }
        }

        public void VisitTailTable(NY7TailTable tailTable)
        {
            SubPatchDataBase patch = tailTable.PatchContentPair.PatchContent;
            SourceWaveMode mode = patch.UsedWaveMode;
            VoiceEncodingAlgorithm headAudioSourceEncodeMode = patch.HeadAudioSourceEncodeMode;
            int loopPoint = patch.UsedWaveMode == SourceWaveMode.NoAttackAndRelease ? 0 : patch.LoopRange.StartIndex;
            int loopEnd = patch.UsedWaveMode == SourceWaveMode.NoAttackAndRelease ? patch.SourceFileInfo.Length / 2 : patch.LoopRange.EndIndex;
            List<AmplitudeNode> sourceNodes = patch.SourceNodes;
            _formatter.PrintLabel(_formatter.TailTableName(tailTable.Index));
            // For OnlyRelease, the head label points at this tail's data, because VisitHeadTable
            // writes nothing for that mode.
            if (mode == SourceWaveMode.OnlyRelease)
            {
                _formatter.PrintLabel(_formatter.HeadTableName(tailTable.Index));
            }

            // NoAttackAndRelease patches get only the tail label and no data file.
            if (tailTable.PatchContentPair.PatchContent.UsedWaveMode == SourceWaveMode.NoAttackAndRelease)
            {
                return;
            }
            
            string fileName = tailTable.WavName;
            // Matching also compares the tail encoding and loop end, unlike head matching, because
            // the tail data depends on them.
            while (_tailFileNameTable.ContainsKey(fileName) &&
                (_tailFileNameTable[fileName].HeadAudioSourceEncodeMode != headAudioSourceEncodeMode ||
                _tailFileNameTable[fileName].TailAudioSourceEncodeMode != patch.TailAudioSourceEncodeMode ||
                _tailFileNameTable[fileName].LoopRange.StartIndex != loopPoint ||
                _tailFileNameTable[fileName].LoopRange.EndIndex != loopEnd ||
                !Utils.Services.CompareSourceNode(_tailFileNameTable[fileName].SourceNodes, sourceNodes)))
            {
                fileName += "_1";
            }
            // Tail files take an _SR suffix, so a head file and a tail file built from one wav
            // name stay apart.
            string newFilePath = ("\\" + fileName + "_SR").CombineExtension(FileType.IzrB2CodeC);
            newFilePath = InstFolderName + newFilePath;
            tailTable.Export(new ChangeNameOutputStreamProvider(newFilePath ?? "", _outputStreamProvider));
            _formatter.PrintIncludeDataFile(newFilePath, true, patch);
            if (!_tailFileNameTable.ContainsKey(fileName))
            {
                _tailFileNameTable.Add(fileName, tailTable.PatchContentPair.PatchContent);
            }
        }

        public void VisitDrumFreqTable(AbstractDrumFreqTable drumFreqTable)
        {
            string name = _formatter.PercussionFreqTableNameWithIndex(drumFreqTable.Index);
            _formatter.PrintLabel(name);
            // A drum table holds one value, which is printed on its own rather than as pitch
            // groups.
            _formatter.PrintFreqDrumTable(drumFreqTable.DrumFreqValue);
        }

        public void VisitFreqTable(AbstractFreqTable freqTable)
        {
            string name = _formatter.FreqTableName(freqTable.Index);
            _formatter.PrintLabel(name);
            _formatter.PrintFreqTable(freqTable);
        }

        public void Dispose()
        {
            // The null check makes a second Dispose call do nothing.
            _formatter?.Dispose();
            _formatter = null;
        }
    }
}
