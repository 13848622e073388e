/*
 * Writes an instrument table as a listing of labels, index tables, alignment, nop padding and file
 * includes to one stream, and exports each envelope, head and tail table as its own file under an
 * instrument folder. VisitInstrumentTable drives everything in a fixed order: index tables, patch
 * tables, frequency tables, envelopes, then tail and head tables, and finally PrintTailHeadTable.
 * The tail and head visits do not print anything themselves. They export data and record the
 * deduplicated names in two dictionaries. PrintTailHeadTable then reads those dictionaries to lay
 * out the data, so it must run after every head and tail table has been visited.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    internal class IxbeZoInstrumentTableVisitor :
        IInstrumentTableVisitor<IxbeZoHeadTable, IxbeZoTailTable, IxbeZoEnvTable, IxbeZoQMidiConfig>, IDisposable
    {
        /// <summary>
        /// Folder prefix placed in front of every exported envelope, head and tail file name.
        /// </summary>
        private const string InstFolderName = "Inst_Lib";

        /// <summary>
        /// The formatter writes the listing into the given stream. The output stream provider is
        /// kept only to export per-table files, with each export wrapped so it gets a computed file
        /// name.
        /// </summary>
        internal IxbeZoInstrumentTableVisitor(IOutputStreamProvider outputStreamProvider, Stream stream,
            AbstractQMidiConfig config)
        {
            _outputStreamProvider = outputStreamProvider;
            _formatter = new IxbeZoInstrumentTableOutputFormatter(stream, config);
        }

        /// <summary>
        /// The three name tables are cleared first, so repeated calls on the same visitor do not
        /// carry names or suffixes from an earlier table. Progress is reported as raw steps 1 to 5
        /// after each section. The head and tail work is then reported through a range handler
        /// spanning 5 to 100, which is advanced once per table.
        /// </summary>
        public void VisitInstrumentTable(AbstractInstrumentTable<IxbeZoQMidiConfig> instTable, IProgressHandler handler)
        {
            _envFileNameTable.Clear();
            _tailFileNameTable.Clear();
            _headFileNameTable.Clear();
            _formatter.PrintLabel("T_MID_InstIndexTab");

            foreach (var instrument in instTable.Instruments)
            {
                if (instrument.IsPercussion)
                {
                    continue;
                }

                _formatter.PrintNewLine(false);
                VisitInstrument(instrument);
            }

            // Closes the index table for non-percussion instruments before the drum index table
            // begins.
            _formatter.PrintNewLine(false);

            if (handler != null)
            {
                handler.ProgressChange(1);
            }

            _formatter.PrintLabel("T_MID_DrumIndexTab");
            foreach (var instrument in instTable.Instruments)
            {
                if (!instrument.IsPercussion)
                {
                    continue;
                }

                _formatter.PrintNewLine(false);
                VisitDrum(instrument);
            }

            _formatter.PrintNewLine(false);

            if (handler != null)
            {
                handler.ProgressChange(2);
            }


            // Every instrument, drum or not, gets a labelled block that holds all of its patch
            // tables in order.
            foreach (var instrument in instTable.Instruments)
            {
                _formatter.PrintLineCommment($"{instrument.Id} {instrument.Name}");
                var instrumentName = _formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
                _formatter.PrintLabel(instrumentName);

                foreach (var subPatch in instrument.PatchTables)
                {
                    VisitPatchTable(subPatch);
                    _formatter.PrintNewLine(false);
                }
            }

            if (handler != null)
            {
                handler.ProgressChange(3);
            }

            foreach (var freqTable in instTable.FreqTables)
            {
                VisitFreqTable(freqTable);
                _formatter.PrintNewLine(false);
            }

            if (handler != null)
            {
                handler.ProgressChange(4);
            }

            _formatter.PrintSeparator("Env File");
            foreach (var envTable in instTable.EnvTables.OfType<IxbeZoEnvTable>())
            {
                VisitEnvTable(envTable);
                _formatter.PrintNewLine(false);
            }

            if (handler != null)
            {
                handler.ProgressChange(5);
            }

            // Only tables of the IxbeZo types are counted, matching exactly the tables the two
            // loops below visit, so the incremental handler sees one step per visited table.
            var tableCount = instTable.TailTables.OfType<IxbeZoTailTable>().Count() +
                             instTable.HeadTables.OfType<IxbeZoHeadTable>().Count();
            var newHandler = new IncrementProgressHandler(new RangeProgressHandler(handler, 5, 100), tableCount);

            // Tail tables are visited before head tables. Both fill dictionaries that
            // PrintTailHeadTable reads, and neither loop prints to the listing.
            foreach (var tailTable in instTable.TailTables.OfType<IxbeZoTailTable>())
            {
                VisitTailTable(tailTable);
                newHandler.ProgressChange(1);
            }

            foreach (var headTable in instTable.HeadTables.OfType<IxbeZoHeadTable>())
            {
                VisitHeadTable(headTable);
                newHandler.ProgressChange(1);
            }

            PrintTailHeadTable();
        }

        /// <summary>
        /// The formatter's generic name has "instrument" replaced by the "L_MID_Inst" prefix. The
        /// resulting label is used both as the separator title and as the entry in the instrument
        /// index table.
        /// </summary>
        public void VisitInstrument(AbstractInstrument<IxbeZoQMidiConfig> instrument)
        {
            _formatter.PrintLineCommment($"{instrument.Id}", instrument.Name ?? "");
            var instrumentName = _formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            instrumentName = instrumentName.Replace("instrument", "L_MID_Inst");
            _formatter.PrintSeparator(instrumentName);
            _formatter.PrintInstrumentTable(instrumentName);
        }

        /// <summary>
        /// Same as VisitInstrument, but "instrument" is replaced with the "L_MID_Drum" prefix for
        /// percussion entries.
        /// </summary>
        public void VisitDrum(AbstractInstrument<IxbeZoQMidiConfig> instrument)
        {
            _formatter.PrintLineCommment($"{instrument.Id}", instrument.Name ?? "");
            var instrumentName = _formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            instrumentName = instrumentName.Replace("instrument", "L_MID_Drum");
            _formatter.PrintSeparator(instrumentName);
            _formatter.PrintInstrumentTable(instrumentName);
        }

        public void VisitPatchTable(AbstractPatchTable<IxbeZoQMidiConfig> patchTable)
        {
            // True for every patch except the last of its owner. For example, with three patches,
            // indices 0 and 1 give true and index 2 gives false.
            var isMoreThanOnePatch = patchTable.Index < patchTable.Owner.PatchTables.Count - 1;
            var subPatchData = patchTable.PatchBase;
            _formatter.PrintLineCommment(patchTable.Name);
            var patch = _formatter.PatchTableName(patchTable.Owner.Index, patchTable.Index,
                patchTable.Owner.IsPercussion);
            patch = patch.Replace("instrument", patchTable.Owner.IsPercussion ? "L_MID_Drum" : "L_MID_Inst");
            _formatter.PrintLabel(patch);
            var headPatchName = _formatter.HeadTableName(patchTable.HeadTable.Index);
            var tailPatchName = _formatter.TailTableName(patchTable.TailTable.Index);
            var envPatchName = _formatter.EnvTqableName(patchTable.EnvTable.Index);

            // Drum patches get one info table that embeds the drum frequency value and the head,
            // tail and envelope labels. Melodic patches get an info table with their pitch range,
            // followed by a separate address block that also references the frequency table.
            if (patchTable.Owner.IsPercussion)
            {
                _formatter.PrintDrumSubPatchInfoTable(subPatchData, patchTable.DrumFreqValue, headPatchName,
                    tailPatchName, envPatchName);
            }
            else
            {
                _formatter.PrintInstSubPatchInfoTable(patchTable.PitchRange, isMoreThanOnePatch, subPatchData);
                _formatter.PrintDwSubPatchTableAddress(headPatchName, tailPatchName, envPatchName,
                    patchTable.FreqTable);
            }

            _formatter.PrintSeparator();
        }

        /// <summary>
        /// Only the keys matter here; they record envelope names already used so that later
        /// envelopes get a distinct file name.
        /// </summary>
        private readonly Dictionary<string, string> _envFileNameTable = new Dictionary<string, string>();

        public void VisitEnvTable(IxbeZoEnvTable envTable)
        {
            _formatter.PrintLabel(_formatter.EnvTqableName(envTable.Index));
            var testEnvName = envTable.Name;

            // Repeated clashes stack the suffix. For example, "Env" becomes "Env_1", then
            // "Env_1_1".
            while (_envFileNameTable.ContainsKey(testEnvName))
            {
                testEnvName += "_1";
            }

            var envFileName = @"\" + testEnvName;
            var retName = IOUtils.CombineExtension(envFileName, FileType.Env);
            retName = InstFolderName + retName;
            // The export is redirected to the computed name under the instrument folder. An
            // include line for that file is then written, tagged with the source file name.
            envTable.Export(new ChangeNameOutputStreamProvider(retName ?? "", _outputStreamProvider));
            _formatter.PrintIncludeFile(retName, envTable.PatchContentPair.PatchContent.SourceFileInfo.Name);
            // The name is registered only after export, so the next envelope with the same name is
            // pushed to a suffixed name.
            _envFileNameTable.Add(testEnvName, String.Empty);
        }

        public void VisitHeadTable(IxbeZoHeadTable headTable)
        {
            var subPatchData = headTable.PatchContentPair.PatchContent;
            var mode = subPatchData.UsedWaveMode;
            var encodeFormat = subPatchData.HeadAudioSourceEncodeMode;
            // Non-looping (Normal) waves are compared with a loop start of 0, whatever their
            // stored loop range holds.
            var loopStart = subPatchData.UsedWaveMode != SourceWaveMode.Normal ? subPatchData.LoopRange.StartIndex : 0;
            var nodes = subPatchData.SourceNodes;
            var testWaveName = headTable.WavName;

            // A stored name is reused only when its recorded encode mode, loop start and source
            // nodes all match this table. Otherwise "_1" is appended and the check repeats. The
            // loop therefore stops either at a free name or at a name whose stored data matches.
            while (_headFileNameTable.ContainsKey(testWaveName) &&
                   (_headFileNameTable[testWaveName].SubPatchData.HeadAudioSourceEncodeMode != encodeFormat ||
                    _headFileNameTable[testWaveName].SubPatchData.LoopRange.StartIndex != loopStart ||
                    !Services.CompareSourceNode(_headFileNameTable[testWaveName].SubPatchData.SourceNodes, nodes)))
            {
                testWaveName = testWaveName + "_1";
            }

            var headFileName = @"\" + testWaveName + "_AD";
            var headRetName = IOUtils.CombineExtension(headFileName, FileType.Zwd);
            headRetName = InstFolderName + headRetName;
            // The export happens even when the name matched an existing entry, writing to that
            // same file name.
            headTable.Export(new ChangeNameOutputStreamProvider(headRetName ?? "", _outputStreamProvider));

            // A matching name means this head shares data with an earlier one. It is stored under
            // an alias key with Reuse set and SourceName pointing at the shared key. For example,
            // if "Bell" is taken, the alias is "Bell_0", then "Bell_0_1", then "Bell_0_1_2".
            if (_headFileNameTable.ContainsKey(testWaveName))
            {
                var reuse = 0;
                var newName = $"{testWaveName}_{reuse++}";

                while (_headFileNameTable.ContainsKey(newName))
                {
                    newName = $"{newName}_{reuse++}";
                }

                _headFileNameTable.Add(newName,
                    new TableInfo(headRetName, headTable.Index, headTable.PatchContentPair.PatchContent, testWaveName,
                        true));
                return;
            }

            // First use of this name: stored as a non-reused entry whose SourceName equals its own
            // key.
            _headFileNameTable.Add(testWaveName,
                new TableInfo(headRetName, headTable.Index, headTable.PatchContentPair.PatchContent, testWaveName));
        }

        public void VisitTailTable(IxbeZoTailTable tailTable)
        {
            var subPatchData = tailTable.PatchContentPair.PatchContent;
            var mode = subPatchData.UsedWaveMode;
            var encodeFormat = subPatchData.HeadAudioSourceEncodeMode;
            var loopStart = subPatchData.UsedWaveMode != SourceWaveMode.Normal ? subPatchData.LoopRange.StartIndex : 0;
            var loopEnd = subPatchData.UsedWaveMode != SourceWaveMode.Normal
                ? subPatchData.LoopRange.EndIndex
                : (subPatchData.SourceFileInfo.Length / 2);
            var nodes = subPatchData.SourceNodes;

            // Non-looping tails are dropped here, before any naming or export, so the tail
            // dictionary only ever holds looping or one-shot waves.
            if (tailTable.PatchContentPair.PatchContent.UsedWaveMode == SourceWaveMode.Normal)
            {
                return;
            }

            var testWaveName = tailTable.WavName;

            // Same dedup rule as the head tables, but the tail encoding and loop end must also
            // match, since they shape the tail data.
            while (_tailFileNameTable.ContainsKey(testWaveName) &&
                   (_tailFileNameTable[testWaveName].SubPatchData.HeadAudioSourceEncodeMode != encodeFormat ||
                    _tailFileNameTable[testWaveName].SubPatchData.TailAudioSourceEncodeMode != subPatchData.TailAudioSourceEncodeMode ||
                    _tailFileNameTable[testWaveName].SubPatchData.LoopRange.StartIndex != loopStart ||
                    _tailFileNameTable[testWaveName].SubPatchData.LoopRange.EndIndex != loopEnd ||
                    !Services.CompareSourceNode(_tailFileNameTable[testWaveName].SubPatchData.SourceNodes, nodes)))
            {
                testWaveName = testWaveName + "_1";
            }

            // Tail files get the "_SR" suffix, while head files use "_AD". The two are therefore
            // exported to different files even when they share a wave name.
            var tailFileName = @"\" + testWaveName + "_SR";
            var tailRetName = IOUtils.CombineExtension(tailFileName, FileType.Zwd);
            tailRetName = InstFolderName + tailRetName;
            tailTable.Export(new ChangeNameOutputStreamProvider(tailRetName ?? "", _outputStreamProvider));

            // Alias handling matches VisitHeadTable: a matching tail is recorded under "name_0",
            // "name_0_1" and so on, with Reuse set and SourceName pointing at the shared entry.
            if (_tailFileNameTable.ContainsKey(testWaveName))
            {
                var reuse = 0;
                var newName = $"{testWaveName}_{reuse++}";

                while (_tailFileNameTable.ContainsKey(newName))
                {
                    newName = $"{newName}_{reuse++}";
                }

                _tailFileNameTable.Add(newName,
                    new TableInfo(tailRetName, tailTable.Index, tailTable.PatchContentPair.PatchContent, testWaveName,
                        true));
                return;
            }

            _tailFileNameTable.Add(testWaveName,
                new TableInfo(tailRetName, tailTable.Index, tailTable.PatchContentPair.PatchContent, testWaveName));
        }

        /// <summary>
        /// Converts a byte size to 16-bit words and returns how many words pad it up to the next
        /// multiple of 256 words. For example, 1000 bytes is 500 words, 500 % 256 is 244, so 12
        /// words are needed. 512 bytes is exactly 256 words, so 0 is returned instead of 256.
        /// </summary>
        private static int AppendNopCount(int sizeInByte)
        {
            var sizeInWord = sizeInByte / sizeof(ushort);
            var nopCount = 0x100 - sizeInWord % 0x100;

            if (nopCount == 0x100)
            {
                nopCount = 0;
            }

            return nopCount;
        }

        /// <summary>
        /// Greedily orders the non-reused entries of one wave mode so each padding gap is as small
        /// as possible. Each round picks the remaining entry with the fewest nops after the
        /// previously chosen one. Each result value pairs the table with the nop count chosen for
        /// it. It returns an empty dictionary when no entry has the mode.
        /// </summary>
        private static Dictionary<string, Tuple<TableInfo, int>> BestTimbreTable(
            Dictionary<string, TableInfo> timbreTable,
            SourceWaveMode waveMode)
        {
            // One round per candidate entry. Each round adds exactly one entry to the result.
            var tableCount = timbreTable.Count(table => table.Value.SubPatchData.UsedWaveMode == waveMode && !table.Value.Reuse);
            var tailHeadTableDict = new Dictionary<string, Tuple<TableInfo, int>>();
            for (int count = 0; count < tableCount; count++)
            {
                var minNop = Int32.MaxValue;
                var bestPre = String.Empty;
                var bestTable = new TableInfo(String.Empty, 0, default, String.Empty);

                foreach (var timbreTableItem in timbreTable)
                {
                    var mode = timbreTableItem.Value.SubPatchData.UsedWaveMode;
                    if (mode != waveMode || timbreTableItem.Value.Reuse)
                    {
                        continue;
                    }

                    int nopCount;
                    // For the first pick, the padding depends only on the candidate's own size:
                    // its head size, or its tail size for one-shot waves, which have no head in
                    // this layout.
                    if (tailHeadTableDict.Count == 0) //第一个采样点不需要计算地址及nop
                    {
                        var sizeInByte = timbreTableItem.Value.SubPatchData.HeadWaveRomSizeByte;
                        if (mode == SourceWaveMode.OneShot)
                        {
                            sizeInByte = timbreTableItem.Value.SubPatchData.TailWaveRomSizeByte;
                        }

                        nopCount = AppendNopCount(sizeInByte);
                    }
                    else
                    {
                        

                        if (tailHeadTableDict.ContainsKey(timbreTableItem.Key)) //已经记录过的table不需要重复nop
                        {
                            continue;
                        }
                        // The previous pick is taken as the last entry enumerated from the result
                        // dictionary. Its tail size is added to this candidate's head size (0 for
                        // one-shot). For example, a 300-byte tail plus a 212-byte head is 256
                        // words, which needs 0 nops.
                        var lastTimbre = tailHeadTableDict.Last().Value.Item1;

                        var lastByteSize = lastTimbre.SubPatchData.TailWaveRomSizeByte;
                        var thisByteSize = mode == SourceWaveMode.OneShot
                            ? 0
                            : timbreTableItem.Value.SubPatchData.HeadWaveRomSizeByte;

                        nopCount = AppendNopCount(lastByteSize + thisByteSize);
                    }

                    // A strict comparison means that on ties the first candidate in dictionary
                    // enumeration order wins.
                    if (nopCount < minNop)
                    {
                        minNop = nopCount;
                        bestPre = timbreTableItem.Key;
                        bestTable = timbreTableItem.Value;
                    }
                }

                tailHeadTableDict.Add(bestPre, Tuple.Create(bestTable, minNop));
            }

            return tailHeadTableDict;
        }

        /// <summary>
        /// Lays out the exported data in three sections. Looping heads are each followed by their
        /// matching tail. One-shot tails stand alone. Non-looping heads come last. Each section
        /// relies on the aliases recorded during the head and tail visits to give every table index
        /// its own label on shared data.
        /// </summary>
        private void PrintTailHeadTable()
        {
            // Only looping (RepeatAD) head entries take part in the padded head-and-tail ordering.
            var headTableDict = BestTimbreTable(_headFileNameTable, SourceWaveMode.RepeatAD);

            var isFirst = true;

            _formatter.PrintSeparator("Head & Tail File");
            foreach (var headTable in headTableDict)
            {
                if (isFirst)
                {
                    // The first block of the section starts at a 256-word alignment. Every block,
                    // the first included, is preceded by the nop count chosen for it.
                    _formatter.PrintOrgalign(0x100);
                    isFirst = false;
                }

                _formatter.PrintNop(headTable.Value.Item2);

                _formatter.PrintLabel(_formatter.HeadTableName(headTable.Value.Item1.Index));

                //打印同名文件
                foreach (var headTable1 in _headFileNameTable)
                {
                    if (headTable1.Value.SourceName == headTable.Key && headTable1.Value.Reuse)
                    {
                        _formatter.PrintLabel(_formatter.HeadTableName(headTable1.Value.Index));
                    }
                }

                _formatter.PrintIncludeDataFile(headTable.Value.Item1.IncludeFileName, false,
                    headTable.Value.Item1.SubPatchData);

                // A tail whose deduplicated key equals the head's key is placed directly after the
                // head data, so the wave continues from head into tail.
                if (_tailFileNameTable.ContainsKey(headTable.Key))
                {
                    var tailTable1 = _tailFileNameTable.First(x => x.Key == headTable.Key);
                    _formatter.PrintLabel(_formatter.TailTableName(tailTable1.Value.Index));
                    //打印同名文件, 同一波形可能对应多个tailTable
                    foreach (var tailTable2 in _tailFileNameTable)
                    {
                        if (tailTable2.Value.SourceName == headTable.Key && tailTable2.Value.Reuse)
                        {
                            _formatter.PrintLabel(_formatter.TailTableName(tailTable2.Value.Index));
                        }
                    }

                    _formatter.PrintIncludeDataFile(tailTable1.Value.IncludeFileName, true,
                        tailTable1.Value.SubPatchData);
                }

                _formatter.PrintNewLine(false);
            }

            // One-shot tails are ordered separately. Here the first block gets only the alignment,
            // and nops are printed only before the later blocks.
            var tailTableDict = BestTimbreTable(_tailFileNameTable, SourceWaveMode.OneShot);
            isFirst = true;
            _formatter.PrintSeparator("Tail Only File");
            foreach (var tailTable in tailTableDict)
            {
                if (isFirst)
                {
                    _formatter.PrintOrgalign(0x100);
                    isFirst = false;
                }
                else
                {
                    _formatter.PrintNop(tailTable.Value.Item2);
                }

                // Every tail entry whose SourceName matches the chosen one, itself included, gets
                // both a head label and a tail label on the same tail data. One-shot patches
                // therefore find a head address there too.
                foreach (var tailTable1 in _tailFileNameTable)
                {
                    if (tailTable.Value.Item1.SourceName == tailTable1.Value.SourceName)
                    {
                        _formatter.PrintLabel(_formatter.HeadTableName(tailTable1.Value.Index));
                        _formatter.PrintLabel(_formatter.TailTableName(tailTable1.Value.Index));
                    }
                }

                _formatter.PrintIncludeDataFile(tailTable.Value.Item1.IncludeFileName, true,
                    tailTable.Value.Item1.SubPatchData);
                _formatter.PrintNewLine(false);
            }

            _formatter.PrintSeparator("Head Only File");
            // Non-looping heads that are not aliases and have no tail under the same key are not
            // padded or reordered. They are printed in dictionary order.
            foreach (var headTable in _headFileNameTable)
            {
                if (headTable.Value.SubPatchData.UsedWaveMode != SourceWaveMode.Normal ||
                    headTable.Value.Reuse ||
                    _tailFileNameTable.ContainsKey(headTable.Key))
                {
                    continue;
                }

                _formatter.PrintLabel(_formatter.HeadTableName(headTable.Value.Index));
                foreach (var headTable1 in _headFileNameTable)
                {
                    if (headTable1.Value.SourceName == headTable.Key && headTable1.Value.Reuse)
                    {
                        _formatter.PrintLabel(_formatter.HeadTableName(headTable1.Value.Index));
                    }
                }

                _formatter.PrintIncludeDataFile(headTable.Value.IncludeFileName, false,
                    headTable.Value.SubPatchData);
                // The tail labels for these heads come after the head data, so they fall just past
                // it rather than on separate tail data.
                _formatter.PrintLabel(_formatter.TailTableName(headTable.Value.Index));
                foreach (var headTable1 in _headFileNameTable)
                {
                    if (headTable1.Value.SourceName == headTable.Key && headTable1.Value.Reuse)
                    {
                        _formatter.PrintLabel(_formatter.TailTableName(headTable1.Value.Index));
                    }
                }
                _formatter.PrintNewLine(false);
            }
        }

        public void VisitDrumFreqTable(AbstractDrumFreqTable drumFreqTable)
        {
        }

        public void VisitFreqTable(AbstractFreqTable freqTable)
        {
            var freqTableName = _formatter.FreqTableName(freqTable.Index);
            _formatter.PrintLabel(freqTableName);
            _formatter.PrintFreqTable(freqTable);
        }

        /// <summary>
        /// The formatter is disposed and cleared, so any later visit would dereference null.
        /// </summary>
        public void Dispose()
        {
            _formatter?.Dispose();
            _formatter = null;
        }

        /// <summary>
        /// Describes one exported head or tail file. It holds the include path, the table index
        /// used for labels, the wave data used for matching and sizing, and the dictionary key
        /// whose data it shares. Reuse marks alias entries, which get labels but no data of their
        /// own.
        /// </summary>
        private class TableInfo
        {
            internal TableInfo(string includeFileName, int index, SubPatchDataBase subPatchData, string sourceName,
                bool reuse = false)
            {
                IncludeFileName = includeFileName;
                Index = index;
                SubPatchData = subPatchData;
                SourceName = sourceName;
                Reuse = reuse;
            }

            internal string IncludeFileName { get; }

            internal int Index { get; }

            internal SubPatchDataBase SubPatchData { get; }

            internal string SourceName { get; }

            internal bool Reuse { get; }
        }

        /// <summary>
        /// Keyed by deduplicated wave name or alias key. Filled by VisitTailTable with looping and
        /// one-shot tails only.
        /// </summary>
        private readonly Dictionary<string, TableInfo> _tailFileNameTable = new Dictionary<string, TableInfo>();

        /// <summary>
        /// Keyed by deduplicated wave name or alias key. Filled by VisitHeadTable for every head
        /// table, including non-looping ones.
        /// </summary>
        private readonly Dictionary<string, TableInfo> _headFileNameTable = new Dictionary<string, TableInfo>();

        private IxbeZoInstrumentTableOutputFormatter _formatter;

        private readonly IOutputStreamProvider _outputStreamProvider;
    }
}
