/*
 * Writes an IxbeZo instrument table as labelled assembly text through one formatter, and exports
 * wave data files through the output stream provider. VisitInstrumentTable drives the whole run.
 * It collects sample rates and envelope names from non-percussion patches, emits the timer source,
 * envelope, release and sample-rate sections, then the instrument index and sub-patch tables, then
 * tail files and head ("voice melody") files. _envFileNameTable is filled early in that run and
 * read later by VisitSubPatchTable, so sub-patch output must come after it is built. Dispose
 * releases the formatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// 音色表Visitor
    /// </summary>
    internal class IxbeZoToneInstrumentTableVisitor : IInstrumentTableVisitor<IxbeZoHeadTable, IxbeZoTailTable, IxbeZoEnvTable, IxbeZoQMidiConfig>, IDisposable
    {
        private const string InstFolderName = @"Inst_Lib";

        /// <summary>
        /// File type passed to IOUtils.CombineExtension when building both the head (_AD) and tail
        /// (_SR) data file paths.
        /// </summary>
        private const FileType VoiceDataFileType = (FileType)55;

        private IxbeZoToneInstrumentTableOutputFormatter _formatter;
        /// <summary>
        /// Used for its EnvFiles list and for EnvelopeServiceTime, which scales envelope node
        /// times.
        /// </summary>
        private AbstractQMidiConfig _midiConfig;
        private readonly IOutputStreamProvider _outputStreamProvider;

        /// <summary>
        /// Config envelope files that non-percussion patches use; a file's position in this list is
        /// the envelope index written into sub-patch addresses and into the envelope data labels.
        /// </summary>
        private readonly List<EvFile> _envFileNameTable = new List<EvFile>();

        /// <summary>
        /// Initializes a new instance of the <see cref="IxbeZoToneInstrumentTableVisitor" /> class.
        /// </summary>
        /// <param name="outputStreamProvider"> The output directory. </param>
        /// <param name="stream"></param>
        /// <param name="config"></param>
        internal IxbeZoToneInstrumentTableVisitor(IOutputStreamProvider outputStreamProvider, Stream stream, AbstractQMidiConfig config)
        {
            _outputStreamProvider = outputStreamProvider;
            this._formatter = new IxbeZoToneInstrumentTableOutputFormatter(stream, config);
            _midiConfig = config;
        }
        /// <inheritdoc />
        /// <summary>
        /// 執行輸出音色表
        /// </summary>
        /// <param name="instTable"></param>
        /// <param name="handler"> The handler. </param>
        public void VisitInstrumentTable(AbstractInstrumentTable<IxbeZoQMidiConfig> instTable, IProgressHandler handler)
        {
            // Cleared first so a repeated run does not append to the previous envelopes and shift
            // every envelope index.
            this._envFileNameTable.Clear();

            //// 和弦數量
            int subPatchLimitCount = instTable.Config.SubPatchLimitCount;

            // One (BasePitch, SampleRate) pair per patch of every non-percussion instrument;
            // duplicates are kept here and removed by the grouping below.
            var sampleRateTable = new List<Tuple<int, int>>();
            var envFileNameTable = new List<string>();
            //// 合併所有非 Percussion 的 SubPatchTable 的採樣率參數表和波封檔參數表
            foreach (var inst in instTable.Instruments)
            {
                if (inst.IsPercussion)
                {
                    continue;
                }

                foreach (var patchTable in inst.PatchTables)
                {
                    sampleRateTable.Add(Tuple.Create(patchTable.PatchBase.BasePitch, patchTable.PatchBase.SourceFileInfo.SampleRate));
                    envFileNameTable.Add(patchTable.PatchBase.EnvFileName);
                }
            }
            // 在非 Percussion 的採樣率參數表和波封檔參數表 去除重複 basePitch 和 envname 並併的佔存值
            var SampleRateFileNameRecord = sampleRateTable
                .GroupBy(x => x)
                .Where(g => g.Count() > 0)
                .Select(y => y.Key)
                .ToList();
            
            // Grouping by the whole tuple keeps each distinct pair once, in first-seen order; e.g.
            // (60,16000),(60,16000),(84,22050) gives two records. Only limits 2 and 4 print a
            // timer table; any other limit prints none.
            if (subPatchLimitCount == 2)
            {
                // Output Timer Source Table
                this._formatter.PrintTimerSourceTableSubpatch2(SampleRateFileNameRecord);
            }

            if (subPatchLimitCount == 4)
            {
                // The four-sub-patch variant takes no records, so the collected pairs are only
                // used when the limit is 2.
                this._formatter.PrintTimerSourceTableSubpatch4();
            }

            this._formatter.PrintNewLine();

            // Distinct envelope names in first-seen order.
            var envFileTableNameList = envFileNameTable
                .GroupBy(x => x)
                .Where(g => g.Count() > 0)
                .Select(y => y.Key)
                .ToList();

            var envFileNames = _midiConfig.EnvFiles.Select(env => env.Name).ToList();
            // Intersect keeps names from the patch list, in that order, that also exist in the
            // config; names the config lacks are dropped and get no envelope index.
            var availableEnvNames = envFileTableNameList.Intersect(envFileNames).ToList();

            foreach (var env in availableEnvNames)
            {
                // Find cannot miss here, because every name passed the intersection; it takes the
                // first config entry with that name.
                this._envFileNameTable.Add(_midiConfig.EnvFiles.Find(x => x.Name == env));
            }

            // Env Table
            var envTables = instTable.EnvTables.OfType<IxbeZoEnvTable>();
            foreach (var envTable in envTables)
            {
                // VisitEnvTable only stores an envelope ROM size on the patch content and prints
                // nothing.
                this.VisitEnvTable(envTable);
            }

            // Output Env Table
            // Output Env Address Table
            this._formatter.PrintSeparator("Envelope Tab");
            this._formatter.PrintLabel("T_MID_EnvelopeTab");
            // Address entries 0..n-1 match the envelope data blocks written next, one per
            // available envelope.
            for (var i = 0; i < availableEnvNames.Count; i++)
            {
                this._formatter.PrintDwEnvelopeTableAddress(i);
            }
            this._formatter.PrintNewLine();

            // Output Env Data
            _formatter.PrintSeparator("Env Tab");
            // The count equals availableEnvNames.Count. Envelopes with fewer than two nodes print
            // no data but still get the trailing blank line.
            for (var i = 0; i < _envFileNameTable.Count; i++)
            {
                this.VisitConvertEnvData(_envFileNameTable[i].EnvNodes, i);

                this._formatter.PrintNewLine();
            }

            handler?.ProgressChange(5);
            // Output Release Env
            this._formatter.PrintSeparator("Release Env");
            this._formatter.ReleaseTable();
            this._formatter.PrintNewLine();

            this._formatter.PrintSeparator("Voice Melody Sample Rate");
            // Formats 0 as two digits, so the label is L_MID_VoiceSR00.
            this._formatter.PrintLabel($"L_MID_VoiceSR{0:D2}");
            var voiceHeadTables = instTable.HeadTables.OfType<IxbeZoHeadTable>();
            // Sample rates are written for head tables whose pair is percussion, in head-table
            // order, which is the same order the voice melody table uses below.
            foreach (var headTable in voiceHeadTables)
            {
                if (headTable.PatchContentPair.IsPercussion)
                {
                    this._formatter.PrintVoiceMelodySampleRate(headTable.PatchContentPair.PatchContent.SourceFileInfo.SampleRate);
                }
            }

            this._formatter.PrintNewLine();

            // Output Inst Index Table
            this._formatter.PrintLabel($"T_MID_InstIndexTab");

            // Each non-percussion instrument gets one address entry via VisitInstrument;
            // percussion instruments are skipped here and in the sub-patch tables.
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

            foreach (var inst in instTable.Instruments)
            {
                if (!inst.IsPercussion)
                {
                    this._formatter.PrintLineCommment($"{inst.Id} {inst.Name}");
                    string instrumentName = this._formatter.InstrumentName(inst.Index, inst.IsPercussion);
                    this._formatter.PrintLabel(instrumentName);
                    if (subPatchLimitCount == 2)
                    {
                        // When an instrument has exactly one patch, it is written twice: once
                        // labelled and once as an unlabelled dummy, giving two entries. With more
                        // patches, each is written once; with none, nothing is written.
                        bool EndFlage = inst.PatchTables.Count == 1 ? true : false;
                        foreach (var patchTable in inst.PatchTables)
                        {
                            this.VisitSubPatchTable(patchTable, false);
                            this._formatter.PrintNewLine();
                            if (EndFlage)
                            {
                                this.VisitSubPatchTable(patchTable, true);
                                this._formatter.PrintNewLine();
                            }
                        }
                    }
                    if (subPatchLimitCount == 4)
                    {
                        // Four fixed slots, filled in this order; each slot takes the patch whose
                        // base pitch name matches.
                        var ChromaticPitchNames = new List<string>() { "C2", "C4", "C6", "C7" };
                        AbstractPatchTable<IxbeZoQMidiConfig> testPatchTable = null;
                        foreach (var basePitch in ChromaticPitchNames)
                        {
                            // The first of the four pitches, in list order, that has a patch
                            // supplies the filler for empty slots.
                            var pairs = inst.PatchTables.FirstOrDefault(pitch => Services.GetPitchName(pitch.PatchBase.BasePitch) == basePitch);
                            if (pairs != null)
                            {
                                testPatchTable = pairs;
                                break;
                            }
                        }
                        // With no patch at any of the four pitches, the first patch fills every slot.
                        testPatchTable ??= inst.PatchTables.FirstOrDefault();
                        // Example: patches at C4 and C7 give C2 as an unlabelled copy of the C4
                        // patch, C4 labelled, C6 another copy of C4, and C7 labelled. With no
                        // patches at all, every slot is skipped.
                        foreach (var basePitch in ChromaticPitchNames)
                        {
                            var patchTable = inst.PatchTables.FirstOrDefault(pitch => Services.GetPitchName(pitch.PatchBase.BasePitch) == basePitch);
                            if (patchTable == null)
                            {
                                if (testPatchTable != null)
                                {
                                    this.VisitSubPatchTable(testPatchTable, true);
                                }
                                continue;
                            }
                            this.VisitSubPatchTable(patchTable, false);
                        }
                    }
                }
            }

            handler?.ProgressChange(3);

            // Progress from 5 to 100 is divided into one step per tail table plus one per head
            // table.
            var incrementProgressHandler = new IncrementProgressHandler(new RangeProgressHandler(handler, 5, 100), instTable.TailTables.OfType<IxbeZoTailTable>().Count() + instTable.HeadTables.OfType<IxbeZoHeadTable>().Count());

            // Output Tail File
            this._formatter.PrintSeparator("Instrument File");

            foreach (var headTable in instTable.TailTables.OfType<IxbeZoTailTable>())
            {
                if (!headTable.PatchContentPair.IsPercussion)
                {
                    // Each non-percussion tail table starts on a 256 boundary before its label.
                    this._formatter.PrintOrgalign(256);
                    this.VisitTailTable(headTable);
                    incrementProgressHandler.ProgressChange(1);
                }
            }

            // Output Voice Melody Table
            this._formatter.PrintSeparator("Voice Melody Table");

            this._formatter.PrintLabel("T_MID_VoiceTab");

            // Numbers percussion head tables 0, 1, 2 in order; the head file loop below resets and
            // reuses it, so address entry i refers to label i.
            var voiceMelodyHeadTableLabelName = 0;
            foreach (var headTable in voiceHeadTables)
            {
                if (headTable.PatchContentPair.IsPercussion)
                {
                    this._formatter.PrintDwVoiceMelodyTableAddress(voiceMelodyHeadTableLabelName++);
                }
            }
            this._formatter.PrintNewLine();

            this._formatter.PrintSeparator("Voice Melody File");

            // Head File
            voiceMelodyHeadTableLabelName = 0;
            // The same percussion filter and order as the address loop keep labels and addresses
            // aligned.
            foreach (var headTable in voiceHeadTables)
            {
                if (headTable.PatchContentPair.IsPercussion)
                {
                    this._formatter.PrintLabel(this._formatter.VoiceMelodyTableName(voiceMelodyHeadTableLabelName++));
                    this.VisitHeadTable(headTable);
                    incrementProgressHandler.ProgressChange(1);
                }
            }
            
        }

        /// <inheritdoc />
        /// <summary>
        /// 執行輸出音色表的樂器表
        /// </summary>
        /// <param name="instrument">The instrument. </param>
        public void VisitInstrument(AbstractInstrument<IxbeZoQMidiConfig> instrument)
        {
            this._formatter.PrintLineCommment($"{instrument.Id}", $"{instrument.Name}");
            
            string instrumentName = this._formatter.InstrumentName(instrument.Index, instrument.IsPercussion);
            this._formatter.PrintSeparator(instrumentName);
            
            this._formatter.PrintInstrumentTable(instrumentName);
        }

        public void VisitDrum(AbstractInstrument<IxbeZoQMidiConfig> instrument)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// 執行輸出音色表的樂器指標表
        /// </summary>
        /// <param name="patchTable">The patch table. </param>
        public void VisitPatchTable(AbstractPatchTable<IxbeZoQMidiConfig> patchTable)
        {
        }

        /// <summary>
        /// Emits one address line pointing at the patch's tail table and envelope index. Dummy
        /// entries leave out the label but keep the line, so a slot is filled without a second
        /// label of the same name. When the patch's envelope name is not in _envFileNameTable,
        /// FindIndex gives -1.
        /// </summary>
        void VisitSubPatchTable(AbstractPatchTable<IxbeZoQMidiConfig> patchTable, bool isDummy)
        {
            var subPatchTable = patchTable.PatchBase;

            // Output Patch table name.
            var patchTableName = this._formatter.PatchTableName(patchTable.Owner.Index, patchTable.Index, false);

            if (!isDummy)
            {
                this._formatter.PrintLabel(patchTableName);
            }

            // Ouput Address table.
            var labelTailTableName = this._formatter.AddressTableName(patchTable.TailTable.Index);
            var envTableIndex = this._envFileNameTable.FindIndex(x => x.Name == patchTable.PatchBase.EnvFileName);

            this._formatter.PrintDwSubPatchTableAddress(labelTailTableName, envTableIndex);
        }

        /// <inheritdoc />
        /// <summary>
        /// Visits the env table.
        /// </summary>
        /// <param name="envTable">The env table.</param>
        public void VisitEnvTable(IxbeZoEnvTable envTable)
        {
            // Size is 2 bytes times (3 per node after the first, plus 2); e.g. 4 nodes gives
            // ((3*3)+2)*2 = 22 and 1 node gives 4.
            var size = ((envTable.PatchContentPair.PatchContent.SynthesizeNodes.Count - 1) * 3 + 2) * 2;
            envTable.PatchContentPair.PatchContent.EnvlopeRomSizeinByte = size;
        }

        void VisitConvertEnvData(List<AmplitudeNode> inData, int envIndex)
        {
            // With zero or one node there is no segment to describe, so nothing is printed.
            if (inData.Count <= 1)
                return;

            // Read before ConvertEnvFormat, because that method rescales every node's Percentage
            // in place; this keeps the first node's original value.
            var time = inData.First().Percentage;
            var result = new List<EnvelopeData>();
            var total = this.ConvertEnvFormat(inData, ref result);
            this._formatter.EvFileTable(envIndex, total, (int)time, result);
        }
        /// <inheritdoc />
        /// <summary>
        /// 輸出音色表的樂器資料表
        /// </summary>
        /// <param name="headTable">The head table.</param>
        public void VisitHeadTable(IxbeZoHeadTable headTable)
        {
            SubPatchDataBase patchBase = headTable.PatchContentPair.PatchContent;
            // Only Single-mode heads are exported; for other modes only the caller's label is
            // printed.
            if (headTable.PatchContentPair.PatchContent.UsedWaveMode != SourceWaveMode.Single)
            {
                return;
            }

            string waveName = headTable.WavName;
            // Path is Inst_Lib, a backslash, the wave name and "_AD", plus the extension for the
            // file type; e.g. wave "Piano" gives Inst_Lib\Piano_AD with that extension.
            var Waveheadfilepath = IOUtils.CombineExtension(@"\" + waveName + "_AD", VoiceDataFileType);
                Waveheadfilepath = InstFolderName + Waveheadfilepath;

                // The head data is written through a provider that renames output to this path,
                // and the formatter prints an include line for the same path.
                headTable.Export(new ChangeNameOutputStreamProvider(Waveheadfilepath ?? "", this._outputStreamProvider));
                this._formatter.PrintIncludeDataFile(Waveheadfilepath, false, patchBase);
            }

        /// <inheritdoc />
        /// <summary>
        /// 輸出音色表的樂器資料表
        /// </summary>
        /// <param name="tailTable">The tail table.</param>
        public void VisitTailTable(IxbeZoTailTable tailTable)
        {
            SubPatchDataBase patchBase = tailTable.PatchContentPair.PatchContent;
            // The label is printed even when no file follows, so address entries naming this tail
            // table still resolve.
            this._formatter.PrintLabel(this._formatter.AddressTableName(tailTable.Index));

            // Only Segment-mode tails get a data file.
            if (tailTable.PatchContentPair.PatchContent.UsedWaveMode != SourceWaveMode.Segment)
            {
                return;
            }

            string waveName = tailTable.WavName;
            var Wavetailfilepath = IOUtils.CombineExtension(@"\" + waveName + "_SR", VoiceDataFileType);
            Wavetailfilepath = InstFolderName + Wavetailfilepath;

            tailTable.Export(new ChangeNameOutputStreamProvider(Wavetailfilepath ?? "", _outputStreamProvider));
            this._formatter.PrintIncludeDataFile(Wavetailfilepath, true, patchBase);
        }

        /// <inheritdoc />
        /// <summary>
        /// Visits the drum freq table.
        /// </summary>
        /// <param name="drumFreqTable">The gfreq table.</param>
        public void VisitDrumFreqTable(AbstractDrumFreqTable drumFreqTable)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Visits the freq table.
        /// </summary>
        /// <param name="freqTable">The freq table.</param>
        public void VisitFreqTable(AbstractFreqTable freqTable)
        {
        }

        /// <summary>
        /// Rewrites the nodes in place, then turns each neighbouring pair into envelope entries
        /// appended to result, and returns how many entries it added. Because the nodes are changed
        /// in place, a second call on the same nodes would rescale them again.
        /// </summary>
        int ConvertEnvFormat(List<AmplitudeNode> inData, ref List<EnvelopeData> result)
        {
            if (inData.Count == 0)
                return 0;

            int total = 0;

            foreach (var data in inData)
            {
                // Levels are mapped from 0–100 to 0–255: 100 or more becomes 255, and 50 becomes
                // (int)(50*2.55) = 127.
                if (data.Percentage >= 100)
                {
                    data.Percentage = 255;
                }
                else
                {
                    data.Percentage = (int)(data.Percentage * 2.55);
                }

                // Times are converted to service ticks by dividing by EnvelopeServiceTime and
                // truncating.
                data.Time = (int)((data.Time) / _midiConfig.EnvelopeServiceTime);
            }

            int addbit = 0;
            // If a node lands less than 2 ticks after the one before it, the shift grows by 2. The
            // accumulated shift moves that node and every later one; e.g. times 0, 1, 10 become 0,
            // 3, 12.
            for (int j = 0; j < inData.Count - 1; ++j)
            {
                AmplitudeNode node1 = inData[j];
                AmplitudeNode node2 = inData[j + 1];

                if ((node2.Time + addbit - node1.Time) < 2)
                {
                    addbit += 2;
                }
                node2.Time += addbit;

                var p = node2.Time - node1.Time;
                // x is the level change per tick between the two nodes; zero means a flat hold.
                var x = (node2.Percentage - node1.Percentage) / (node2.Time - node1.Time);

                // Flat holds are split into pieces of at most 255 ticks; e.g. a 600-tick hold
                // gives 255, 255 and 90, which is three entries.
                if (x == 0)
                {
                    var timeValue = p;
                    while (timeValue > 255)
                    {
                        result.Add(new EnvelopeData(0, 255, 256));
                        timeValue -= 255;
                        total++;
                    }
                    result.Add(new EnvelopeData(0, (int)timeValue, 256));
                    total++;
                }
                else
                {
                    // A sloped segment is one entry carrying the slope and the target level of the
                    // later node.
                    result.Add(new EnvelopeData(x, (int)inData[j + 1].Percentage, 256));
                    total++;
                }
            }

            return total;
        }

        public void Dispose()
        {
            // Setting the field to null after disposing makes a second Dispose do nothing.
            this._formatter?.Dispose();
            this._formatter = null;
        }
    }
}
