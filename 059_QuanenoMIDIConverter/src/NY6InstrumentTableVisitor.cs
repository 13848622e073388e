/*
 * Writes an assembler instrument table for the NY6 target and exports the envelope and sample
 * files it includes into an Inst_Lib folder next to the output file. VisitInstrumentTable drives
 * the run: it lists instruments and drums, then each instrument's patch tables, then the
 * frequency, envelope, tail and head tables, handing each item to its Accept with this visitor.
 * The Visit methods turn each item into labels and include lines through a single
 * NY6InstrumentTableOutputFormatter. Name tables persist across calls within one run, so a
 * repeated wave or envelope name either reuses a matching file or gets a _1 suffix. They are
 * cleared at the start of each run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.MIDIConverter.Formatter;

namespace Quaneno.MIDIConverter {
    /// <summary>
    /// Holds the formatter, which was given the output stream; Dispose disposes the formatter.
    /// </summary>
    class NY6InstrumentTableVisitor : IInstrumentTableVisitor, IDisposable {
        #region Private Fields
        /// <summary>
        /// Only the keys matter: they are the names already used for .en6 files in this run, and
        /// every value is an empty string.
        /// </summary>
        private Dictionary<string, string> _envFileNameTable = new Dictionary<string, string>();
        /// <summary>
        /// Each map links a file name already used for SR (tail) or AD (head) data to the PatchBase
        /// it was first written from. That PatchBase's loop points decide whether a later table can
        /// share the name.
        /// </summary>
        private Dictionary<string, Quaneno.Audio.Idb2.MetaData.PatchBase> _tailFileNameTable = new Dictionary<string, Quaneno.Audio.Idb2.MetaData.PatchBase>();
        private Dictionary<string, Quaneno.Audio.Idb2.MetaData.PatchBase> _headFileNameTable = new Dictionary<string, Quaneno.Audio.Idb2.MetaData.PatchBase>();
        /// <summary>
        /// SR quality for each tail name, kept beside _tailFileNameTable. Both maps get the same
        /// keys at the same time, which the indexer lookup in VisitTailTable relies on.
        /// </summary>
        private Dictionary<string, Quaneno.Core.VoiceEncodingFactor> _tailQualityTable = new Dictionary<string, Quaneno.Core.VoiceEncodingFactor>();
        private NY6InstrumentTableOutputFormatter _formatter = null;
        private readonly string _outputInstFileFolderPath = string.Empty;
        private const string InstFolderName = "Inst_Lib";
        #endregion Private Fields

        #region Public Constructors
        public NY6InstrumentTableVisitor(string outputFileName) {
            // FileMode.Create truncates an existing file, and FileShare.None stops anything else
            // from opening it while the stream is open.
            Stream stream = new FileStream(outputFileName, FileMode.Create, FileAccess.Write, FileShare.None);
            this._formatter = new NY6InstrumentTableOutputFormatter(stream);
            // Path.GetDirectoryName returns an empty string for a bare file name, in which case
            // Inst_Lib is resolved against the current directory.
            this._outputInstFileFolderPath = Path.Combine(Path.GetDirectoryName(outputFileName), NY6InstrumentTableVisitor.InstFolderName);
            if (!Directory.Exists(this._outputInstFileFolderPath)) Directory.CreateDirectory(this._outputInstFileFolderPath);
        }
        #endregion Public Constructors

        #region IInstrumentTableVisitor インターフェイス の実装
        public void VisitInstrumentTable(InstrumentTable instTable) {
            // Clearing here limits name reuse to one table: a name used in an earlier call is free
            // again.
            this._envFileNameTable.Clear();
            this._tailFileNameTable.Clear();
            this._headFileNameTable.Clear();
            this._tailQualityTable.Clear();
            this._formatter.PrintLabel("T_InstTab");
            // Two passes over the same list split it: non-percussion entries go under T_InstTab
            // and percussion entries under T_DrumTab, each keeping list order.
            foreach (var i in instTable.Instruments) {
                if (!i.IsPercussion) {
                    this._formatter.PrintNewLine();
                    i.Accept(this);
                }
            }
            this._formatter.PrintNewLine();
            this._formatter.PrintLabel("T_DrumTab");

            foreach (var i in instTable.Instruments) {
                if (i.IsPercussion) {
                    this._formatter.PrintNewLine();
                    i.Accept(this);
                }
            }
            this._formatter.PrintNewLine();

            // Every instrument, drum or not, then gets a labelled block with one entry per patch
            // table, preceded by a comment with its Id and name.
            foreach (var instrument in instTable.Instruments) {
                this._formatter.PrintLineCommment(instrument.Id + " " + instrument.Name);
                string instrumentName = this._formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
                this._formatter.PrintLabel(instrumentName);
                foreach (var patch in instrument.PatchTables) {
                    patch.Accept(this);
                    this._formatter.PrintNewLine();
                }
            }
            // The frequency, envelope, tail and head lists are static members of InstrumentTable,
            // not members of instTable.
            foreach (var freq in InstrumentTable.FreqTables) {
                freq.Accept(this);
                this._formatter.PrintNewLine();
            }
            // Drum frequency tables are written only when DrumFreqTable exists and is not empty.
            if (InstrumentTable.FreqTables.DrumFreqTable != null && !InstrumentTable.FreqTables.DrumFreqTable.IsEmpty) {
                foreach (var dFreq in InstrumentTable.FreqTables.DrumFreqTables) {
                    dFreq.Accept(this);
                    this._formatter.PrintNewLine();
                }
            }
            this._formatter.PrintSeparator("Env File");
            foreach (var env in InstrumentTable.EnvTables) {
                env.Accept(this);
                this._formatter.PrintNewLine();
            }
            this._formatter.PrintSeparator("Tail File");
            foreach (var tail in InstrumentTable.TailTables) {
                // Each tail block, and each head block below, is preceded by an orgalign directive
                // with 0x10.
                this._formatter.PrintOrgalign("0x10");
                tail.Accept(this);
                this._formatter.PrintNewLine();
            }
            this._formatter.PrintSeparator("Head File");
            foreach (var head in InstrumentTable.HeadTables) {
                this._formatter.PrintOrgalign("0x10");
                head.Accept(this);
                this._formatter.PrintNewLine();
            }
        }

        public void VisitInstrument(InstrumentTable.Instrument instrument) {
            this._formatter.PrintLineCommment(string.Format("{0}", instrument.Id), string.Format("{0}", instrument.Name));
            string name = this._formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            // The formatter's instrument name becomes the L_Inst label by replacing the text
            // "instrument". If that text is absent, the name is printed unchanged.
            name = name.Replace("instrument", "L_Inst");
            this._formatter.PrintSeparator(name);
            this._formatter.PrintInstrumentTable(name);
        }

        public void VisitDrum(InstrumentTable.Instrument instrument) {
            this._formatter.PrintLineCommment(string.Format("{0}", instrument.Id), string.Format("{0}", instrument.Name));
            string name = this._formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            // Same as VisitInstrument, but the replacement is L_Drum.
            name = name.Replace("instrument", "L_Drum");
            this._formatter.PrintSeparator(name);
            this._formatter.PrintInstrumentTable(name);
        }

        public void VisitPatchTable(InstrumentTable.PatchTable patchTable) {
            // True for every patch table except the owner's last one. With three tables, indexes 0
            // and 1 pass true and index 2 passes false.
            bool addEndFlag = patchTable.Index < patchTable.Owner.PatchTables.Count - 1;
            var ptInfo = patchTable.PatchBase;
            this._formatter.PrintLineCommment(patchTable.Name);
            string pName = this._formatter.PatchTableName(patchTable.Owner.Index, patchTable.Index, patchTable.Owner.IsPercussion);
            pName = pName.Replace("instrument", patchTable.Owner.IsPercussion ? "L_Drum" : "L_Inst");
            this._formatter.PrintLabel(pName);
            this._formatter.PrintSubPatchInfoTable(patchTable.PitchRange, addEndFlag, patchTable.Owner.IsPercussion, patchTable.SubPatchMode, ptInfo);
            // The last argument is the owner's index for a drum and the patch table's own index
            // for an instrument.
            this._formatter.PrintDwSubPatchTableAddress(this._formatter.HeadTableName(patchTable.HeadTable.Index), this._formatter.TailTableName(patchTable.TailTable.Index), this._formatter.EnvTqableName(patchTable.EnvTable.Index), patchTable.FreqTable, patchTable.Owner.IsPercussion ? patchTable.Owner.Index : patchTable.Index);
            this._formatter.PrintSeparator();
        }

        public void VisitFreqTable(FreqTable freqTable) {
            string name;
            // A DrumFreqTable gets the percussion label and only its DrumFreqValue; any other
            // FreqTable is printed whole under the ordinary label.
            if (freqTable is DrumFreqTable) {
                name = this._formatter.PercussionFreqTableNameWithIndex(freqTable.Index);
                this._formatter.PrintLabel(name);
                DrumFreqTable dFreqTable = freqTable as DrumFreqTable;
                this._formatter.PrintFreqDrumTable(dFreqTable.DrumFreqValue);
            } else {
                name = this._formatter.FreqTableName(freqTable.Index);
                this._formatter.PrintLabel(name);
                this._formatter.PrintFreqTable(freqTable);
            }
        }

        public void VisitEnvTable(InstrumentTable.EnvTable envTable) {
            this._formatter.PrintLabel(this._formatter.EnvTqableName(envTable.Index));
            string name = envTable.Name;
            // Example: if Piano is taken, the next envelope named Piano becomes Piano_1, then
            // Piano_1_1. Envelope names are never shared, so each call exports a new file.
            while (this._envFileNameTable.ContainsKey(name)) {
                name += "_1";
            }
            // The file is exported into the full Inst_Lib folder path, but the include line uses
            // the relative path Inst_Lib\name.en6.
            string fileName = string.Format("\\{0}.en6", name);
            string outputFilePath = string.Format("{0}{1}", this._outputInstFileFolderPath, fileName);
            fileName = string.Format("{0}{1}", NY6InstrumentTableVisitor.InstFolderName, fileName);
            envTable.Export(outputFilePath);
            this._formatter.PrintIncludeFile(fileName, envTable.PatchContentPair.PatchContent.PatchBase.WaveSourceFileName);
            this._envFileNameTable.Add(name, string.Empty);
        }

        public void VisitHeadTable(InstrumentTable.HeadTable headTable) {
            Quaneno.Audio.Idb2.MetaData.PatchBase.SourceWaveMode waveMode = headTable.PatchContentPair.PatchContent.PatchBase.UsedWaveMode;
            Quaneno.Core.VoiceEncodingFactor quality = headTable.PatchContentPair.PatchContent.AdPatchQulity;
            int loopStart = headTable.PatchContentPair.PatchContent.PatchBase.LoopStart;
            // SrOnly heads write nothing here; VisitTailTable prints their head label instead.
            if (waveMode != Quaneno.Audio.Idb2.MetaData.PatchBase.SourceWaveMode.SrOnly) {
                this._formatter.PrintLabel(this._formatter.HeadTableName(headTable.Index));

                // Without an AD patch, only the label is written, with no data after it.
                if (!headTable.PatchContentPair.PatchContent.HasAdPatch) {
                    return;
                }
                string pName = headTable.WavName;
                // A taken name is reused only if the stored entry's HeadAudioSourceEncodeMode
                // equals this AdPatchQulity and its LoopStart matches. Otherwise _1 is appended
                // until a free or matching name is found. Example: with Flute stored at LoopStart
                // 100, a new Flute at LoopStart 120 becomes Flute_1.
                while (this._headFileNameTable.ContainsKey(pName) && (this._headFileNameTable[pName].HeadAudioSourceEncodeMode != quality || this._headFileNameTable[pName].LoopStart != loopStart)) {
                    pName += "_1";
                }
                string fileName = string.Format("\\{0}_AD.v6x", pName);
                string outputFilePath = string.Format("{0}{1}", this._outputInstFileFolderPath, fileName);
                fileName = string.Format("{0}{1}", NY6InstrumentTableVisitor.InstFolderName, fileName);
                // Export also runs when a name is reused, writing to the same path again.
                headTable.Export(outputFilePath);

                this._formatter.PrintIncludeDataFile(fileName, headTable.PatchContentPair.PatchContent.AdPatchQulity, waveMode);
                // Only a new name is recorded, so each entry keeps the PatchBase that first
                // claimed it.
                if (!this._headFileNameTable.ContainsKey(pName)) this._headFileNameTable.Add(pName, headTable.PatchContentPair.PatchContent.PatchBase);
            }

        }

        public void VisitTailTable(InstrumentTable.TailTable tailTable) {
            Quaneno.Audio.Idb2.MetaData.PatchBase.SourceWaveMode waveMode = tailTable.PatchContentPair.PatchContent.PatchBase.UsedWaveMode;
            Quaneno.Core.VoiceEncodingFactor quality = tailTable.PatchContentPair.PatchContent.SrPatchQulity;
            int loopStart = tailTable.PatchContentPair.PatchContent.PatchBase.LoopStart;
            int loopEnd = tailTable.PatchContentPair.PatchContent.PatchBase.LoopEnd;
            // The tail label is printed in every mode. For SrOnly, the head label of the same
            // index follows straight after it, so both names come before the same data.
            this._formatter.PrintLabel(this._formatter.TailTableName(tailTable.Index));
            if (waveMode == Quaneno.Audio.Idb2.MetaData.PatchBase.SourceWaveMode.SrOnly) {
                this._formatter.PrintLabel(this._formatter.HeadTableName(tailTable.Index));
            }

            // AdOnly tails stop after the label, with no SR file.
            if (tailTable.PatchContentPair.PatchContent.PatchBase.UsedWaveMode == Quaneno.Audio.Idb2.MetaData.PatchBase.SourceWaveMode.AdOnly) {
                return;
            }
            string pName = tailTable.WavName;
            // A taken name is shared only when the SR quality, LoopStart and LoopEnd all match the
            // stored ones. Any difference appends _1: with Bass stored at LoopEnd 500, a new Bass
            // at LoopEnd 600 becomes Bass_1.
            while (this._tailFileNameTable.ContainsKey(pName) && (this._tailQualityTable[pName] != quality || this._tailFileNameTable[pName].LoopStart != loopStart || this._tailFileNameTable[pName].LoopEnd != loopEnd)) {
                pName += "_1";
            }
            string fileName = string.Format("\\{0}_SR.v6x", pName);
            string outputFilePath = string.Format("{0}{1}", this._outputInstFileFolderPath, fileName);
            fileName = string.Format("{0}{1}", NY6InstrumentTableVisitor.InstFolderName, fileName);
            tailTable.Export(outputFilePath);

            // The tail check compares the SR quality, which the include is written with.
            this._formatter.PrintIncludeDataFile(fileName, tailTable.PatchContentPair.PatchContent.SrPatchQulity, waveMode);
            // Both maps gain the key together, keeping them in step for the lookup above.
            if (!this._tailFileNameTable.ContainsKey(pName)) {
                this._tailFileNameTable.Add(pName, tailTable.PatchContentPair.PatchContent.PatchBase);
                this._tailQualityTable.Add(pName, quality);
            }
        }
        #endregion IInstrumentTableVisitor インターフェイス の実装

        #region IDisposable インターフェイス の実装
        /// <summary>
        /// A second call finds the formatter null and does nothing. The Visit methods must not be
        /// called after this, because they use the formatter.
        /// </summary>
        public void Dispose() {
            if (this._formatter != null) this._formatter.Dispose();
            this._formatter = null;
        }
        #endregion IDisposable インターフェイス の実装
    }
}
