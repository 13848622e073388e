/*
 * Writes an instrument table as an NY7 listing and exports each envelope, head and tail wave file
 * it refers to into an Inst_Lib folder beside the output file. VisitInstrumentTable sets the whole
 * order: instrument and drum tables, per-instrument patch tables, frequency tables, then the
 * envelope, tail and head sections, handing each element this visitor through its Accept method.
 * Four dictionaries, cleared at the start of each table, track the names already written. Repeated
 * envelope names get a "_1" suffix, while head or tail waves with matching settings share one
 * name. The formatter owns the output stream and is released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb2.MetaData;
using Quaneno.Core;
using Quaneno.MIDIConverter.Formatter;

namespace Quaneno.MIDIConverter
{
    internal class NY7InstrumentTableVisitor : IInstrumentTableVisitor, IDisposable
    {
        /// <summary>
        /// Used both as the on-disk export folder and as the prefix of include paths in the
        /// listing, so the two always match.
        /// </summary>
        private const string InstFolderName = @"Inst_Lib";
        private NY7InstrumentTableOutputFormatter _formatter;
        /// <summary>
        /// Envelope file names already written. Only the keys matter; each value is an empty
        /// string.
        /// </summary>
        private readonly Dictionary<string, string> _envFileNameTable = new Dictionary<string, string>();
        /// <summary>
        /// Tail wave names already written, each with the patch whose loop points it was exported
        /// from.
        /// </summary>
        private readonly Dictionary<string, PatchBase> _tailFileNameTable = new Dictionary<string, PatchBase>();
        /// <summary>
        /// Head wave names already written, each with the patch whose encode mode and loop start
        /// decide whether a later head may share that name.
        /// </summary>
        private readonly Dictionary<string, PatchBase> _headFileNameTable = new Dictionary<string, PatchBase>();
        /// <summary>
        /// Quality recorded for each tail name. Entries are added together with _tailFileNameTable,
        /// so both hold the same keys.
        /// </summary>
        private readonly Dictionary<string, VoiceEncodingFactor> _tailQualityTable = new Dictionary<string, VoiceEncodingFactor>();
        private readonly string _outputInstFileFolderPath = string.Empty;

        /// <summary>
        /// Creates or truncates the output file with no sharing, and creates the Inst_Lib folder
        /// next to it if it is missing. Exported data files are written to that folder.
        /// </summary>
        public NY7InstrumentTableVisitor(string outputFileName)
        {
            Stream stream = new FileStream(outputFileName, FileMode.Create, FileAccess.Write, FileShare.None);
            _formatter = new NY7InstrumentTableOutputFormatter(stream);

            _outputInstFileFolderPath = Path.Combine(Path.GetDirectoryName(outputFileName), InstFolderName);
            if (!Directory.Exists(_outputInstFileFolderPath))
            {
                Directory.CreateDirectory(_outputInstFileFolderPath);
            }
        }
        #region IInstrumentTableVisitor 成员

        public void VisitInstrumentTable(InstrumentTable instTable)
        {
            // Clearing the name tables lets one visitor instance process a new table without old
            // names forcing suffixes.
            _envFileNameTable.Clear();
            _tailFileNameTable.Clear();
            _tailQualityTable.Clear();
            _headFileNameTable.Clear();
            _formatter.PrintLabel("T_InstTab");
            // Non-percussion instruments are printed under T_InstTab first and percussion under
            // T_DrumTab after. Each list therefore stays contiguous whatever order the instruments
            // appear in.
            foreach (InstrumentTable.Instrument inst in instTable.Instruments)
            {
                if (!inst.IsPercussion)
                {
                    _formatter.PrintNewLine();
                    inst.Accept(this);
                }
            }

            _formatter.PrintNewLine();
            _formatter.PrintLabel("T_DrumTab");

            foreach (InstrumentTable.Instrument inst in instTable.Instruments)
            {
                if (inst.IsPercussion)
                {
                    _formatter.PrintNewLine();
                    inst.Accept(this);
                }
            }

            _formatter.PrintNewLine();

            // This pass covers both kinds of instrument and prints each one's patch tables under
            // its own label.
            foreach (InstrumentTable.Instrument inst in instTable.Instruments)
            {
                _formatter.PrintLineCommment(string.Format("{0} {1}", inst.Id, inst.Name));

                string instName = _formatter.InstrumentName(inst.Index, inst.IsPercussion);
                _formatter.PrintLabel(instName);
                foreach (InstrumentTable.PatchTable patchTable in inst.PatchTables)
                {
                    patchTable.Accept(this);

                    _formatter.PrintNewLine();
                }
            }
            // .Freq
            foreach (FreqTable freqTable in InstrumentTable.FreqTables)
            {
                freqTable.Accept(this);

                _formatter.PrintNewLine();
            }

            // Drum frequency tables are printed only when a drum table exists and has at least one
            // non-zero cell.
            if (InstrumentTable.FreqTables.DrumFreqTable != null && !(InstrumentTable.FreqTables.DrumFreqTable.IsEmpty))
            {
                foreach (DrumFreqTable dft in InstrumentTable.FreqTables.DrumFreqTables)
                {
                    dft.Accept(this);

                    _formatter.PrintNewLine();
                }
            }

            _formatter.PrintSeparator("Env File");
            foreach (InstrumentTable.EnvTable envTable in InstrumentTable.EnvTables)
            {
                envTable.Accept(this);
                _formatter.PrintNewLine();
            }

            _formatter.PrintSeparator("Tail File");
            // Tails are printed before heads. A tail-only patch prints its head label inside this
            // section, which is why VisitHeadTable writes nothing for that mode.
            foreach (InstrumentTable.TailTable tailTable in InstrumentTable.TailTables)
            {
                // The same alignment directive string comes before each tail entry and each head
                // entry.
                _formatter.PrintOrgalign("0x0,1");
                tailTable.Accept(this);
                _formatter.PrintNewLine();
            }

            // .head
            _formatter.PrintSeparator("Head File");
            foreach (InstrumentTable.HeadTable headTable in InstrumentTable.HeadTables)
            {
                _formatter.PrintOrgalign("0x0,1");
                headTable.Accept(this);

                _formatter.PrintNewLine();
            }
        }

        /// <summary>
        /// Builds an L_Inst label by replacing the substring "instrument" in the formatter's
        /// instrument name. VisitDrum does the same with L_Drum, and VisitPatchTable applies the
        /// same replacement so the labels line up.
        /// </summary>
        public void VisitInstrument(InstrumentTable.Instrument instrument)
        {
            _formatter.PrintLineCommment(string.Format("{0}", instrument.Id), string.Format("{0}", instrument.Name));
            string name = _formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            name = name.Replace("instrument", "L_Inst");
            _formatter.PrintSeparator(name);
            _formatter.PrintInstrumentTable(name);
        }

        public void VisitDrum(InstrumentTable.Instrument instrument)
        {
            _formatter.PrintLineCommment(string.Format("{0}", instrument.Id), string.Format("{0}", instrument.Name));
            string name = _formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            name = name.Replace("instrument", "L_Drum");
            _formatter.PrintSeparator(name);
            _formatter.PrintInstrumentTable(name);
        }

        public void VisitPatchTable(InstrumentTable.PatchTable patchTable)
        {
            // True for every patch table except the last of its owner. With three tables, indices
            // 0 and 1 get true and index 2 gets false.
            bool hasSubPatchTable = patchTable.Index < patchTable.Owner.PatchTables.Count - 1;
            PatchBase patchBase = patchTable.PatchBase;
            _formatter.PrintLineCommment(patchTable.Name);
            string patchTableName = _formatter.PatchTableName(patchTable.Owner.Index, patchTable.Index, patchTable.Owner.IsPercussion).Replace("instrument", patchTable.Owner.IsPercussion ? "L_Drum" : "L_Inst");
            _formatter.PrintLabel(patchTableName);

            _formatter.PrintPatchInfo(patchTable.PitchRange, hasSubPatchTable, patchTable.Owner.IsPercussion, patchTable.SubPatchMode, patchBase);

            // print .Ph
            _formatter.PrintDwFreqTableAddress(patchTable.FreqTable, patchTable.Owner.IsPercussion ? patchTable.Owner.Index : patchTable.Index);
            // The frequency table address printed just above uses the owner's index for drums and
            // the patch table's index otherwise. The envelope, tail and head addresses each use
            // the referenced table's own index.
            _formatter.PrintDwEnvTableAddress(_formatter.EnvTqableName(patchTable.EnvTable.Index));
            // print .Labal_Tail
            _formatter.PrintDwTailTableAddress(_formatter.TailTableName(patchTable.TailTable.Index));
            // print .Labal_Head
            _formatter.PrintDwHeadTableAddress(_formatter.HeadTableName(patchTable.HeadTable.Index));

            // print .LabelVib
            if (patchBase.HasVibrato)
            {
                _formatter.PrintDwVibratoTable(patchBase);
            }

            _formatter.PrintSeparator();
        }

        public void VisitFreqTable(FreqTable freqTable)
        {
            // Drum tables get the percussion name and print only DrumFreqValue; plain tables print
            // their full set of groups.
            if (freqTable is DrumFreqTable)
            {
                string name = _formatter.PercussionFreqTableNameWithIndex(freqTable.Index);
                _formatter.PrintLabel(name);
                DrumFreqTable drumFreqTable = freqTable as DrumFreqTable;
                _formatter.PrintFreqDrumTable(drumFreqTable.DrumFreqValue);
            }
            else
            {
                string name = _formatter.FreqTableName(freqTable.Index);
                _formatter.PrintLabel(name);
                _formatter.PrintFreqTable(freqTable);
            }
        }

        public void VisitEnvTable(InstrumentTable.EnvTable envTable)
        {
            _formatter.PrintLabel(_formatter.EnvTqableName(envTable.Index));

            string filePath = string.Empty;
            string fileName = envTable.Name;
            // Appends "_1" until the name is free, so a second "Piano" becomes "Piano_1" and a
            // third becomes "Piano_1_1". Every envelope therefore gets its own file.
            while (_envFileNameTable.ContainsKey(fileName))
            {
                fileName += "_1";
            }
            // The backslash goes into both the disk path and the include path, so the listing
            // shows "Inst_Lib\name.en7".
            filePath = string.Format(@"\{0}.en7", fileName);
            string fullFileName = string.Format("{0}{1}", _outputInstFileFolderPath, filePath);
            filePath = string.Format("{0}{1}", InstFolderName, filePath);
            envTable.Export(fullFileName);
            _formatter.PrintIncludeFile(filePath, envTable.PatchContentPair.PatchContent.PatchBase.WaveSourceFileName);

            // Recording the final name after export makes the next envelope with the same base
            // name take the next suffix.
            _envFileNameTable.Add(fileName, string.Empty);
        }

        public void VisitHeadTable(InstrumentTable.HeadTable headTable)
        {
            PatchBase.SourceWaveMode usedWaveMode = headTable.PatchContentPair.PatchContent.PatchBase.UsedWaveMode;
            // VisitTailTable prints the head label for tail-only patches, so nothing is written
            // here for them.
            if (usedWaveMode == PatchBase.SourceWaveMode.Tail)
            {
                return;
            }
            VoiceEncodingFactor qulity = headTable.PatchContentPair.PatchContent.AdPatchQulity;
            int loopStart = headTable.PatchContentPair.PatchContent.PatchBase.LoopStart;

            _formatter.PrintLabel(_formatter.HeadTableName(headTable.Index));
            // Without an AD patch the label stays but no data file follows it.
            if (!headTable.PatchContentPair.PatchContent.HasAdPatch)
            {
                return;
            }
            string waveName = headTable.WavName;

            // An existing name is reused only when the recorded head has the same encode mode
            // (compared with this patch's AD quality) and the same loop start. Otherwise "_1" is
            // appended until a reusable or unused name turns up. When a name is reused, the same
            // file is exported and included again.
            while (_headFileNameTable.ContainsKey(waveName)
                && (_headFileNameTable[waveName].HeadAudioSourceEncodeMode != qulity ||
                _headFileNameTable[waveName].LoopStart != loopStart))
            {
                waveName += "_1";
            }

            string fileName = string.Format(@"\{0}_AD.v7x", waveName);
            string fullFileName = string.Format("{0}{1}", _outputInstFileFolderPath, fileName);
            fileName = string.Format("{0}{1}", InstFolderName, fileName);
            headTable.Export(fullFileName);
            _formatter.PrintIncludeDataFile(fileName, headTable.PatchContentPair.PatchContent.AdPatchQulity, usedWaveMode);

            // Only the first patch to use a name is recorded, so later comparisons are always made
            // against that patch.
            if (!_headFileNameTable.ContainsKey(waveName))
            {
                _headFileNameTable.Add(waveName, headTable.PatchContentPair.PatchContent.PatchBase);
            }
        }

        public void VisitTailTable(InstrumentTable.TailTable tailTable)
        {
            PatchBase.SourceWaveMode usedWaveMode = tailTable.PatchContentPair.PatchContent.PatchBase.UsedWaveMode;
            VoiceEncodingFactor qulity = tailTable.PatchContentPair.PatchContent.SrPatchQulity;
            int loopStart = tailTable.PatchContentPair.PatchContent.PatchBase.LoopStart;
            int loopEnd = tailTable.PatchContentPair.PatchContent.PatchBase.LoopEnd;

            _formatter.PrintLabel(_formatter.TailTableName(tailTable.Index));
            // For a tail-only patch the head label sits at the same address as the tail label, so
            // references to the head table reach this tail data.
            if (usedWaveMode == PatchBase.SourceWaveMode.Tail)
            {
                _formatter.PrintLabel(_formatter.HeadTableName(tailTable.Index));
            }
            // Head-only patches keep the tail label but get no tail file.
            if (tailTable.PatchContentPair.PatchContent.PatchBase.UsedWaveMode == PatchBase.SourceWaveMode.Head)
            {
                return;
            }

            string waveName = tailTable.WavName;
            // A recorded name is reused only when its quality, loop start and loop end all match.
            // Any difference appends "_1" and the check runs again.
            while (_tailFileNameTable.ContainsKey(waveName)
                && (_tailQualityTable[waveName] != qulity ||
                _tailFileNameTable[waveName].LoopStart != loopStart || _tailFileNameTable[waveName].LoopEnd != loopEnd))
            {
                waveName += "_1";
            }

            string fileName = string.Format(@"\{0}_SR.v7x", waveName);
            string fullFileName = string.Format("{0}{1}", _outputInstFileFolderPath, fileName);
            fileName = string.Format("{0}{1}", InstFolderName, fileName);
            tailTable.Export(fullFileName);
            // The tail include passes the SR quality, which the name check above also compares.
            _formatter.PrintIncludeDataFile(fileName, tailTable.PatchContentPair.PatchContent.SrPatchQulity, usedWaveMode);

            // Both tables get the name at the same time, which keeps their keys identical for the
            // lookups in the loop above.
            if (!_tailFileNameTable.ContainsKey(waveName))
            {
                _tailFileNameTable.Add(waveName, tailTable.PatchContentPair.PatchContent.PatchBase);
                _tailQualityTable.Add(waveName, qulity);
            }
        }

        #endregion
        #region IDisposable 成员

        /// <summary>
        /// Disposes the formatter and its stream. A second call finds the formatter null and does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (_formatter != null)
            {
                _formatter.Dispose();
            }
            _formatter = null;
        }
        #endregion
    }
}
