using System;
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    internal class NX1InstrumentTableVisitor : IInstrumentTableVisitor<NX1HeadTable, NX1TailTable, NX1EnvTable, NX1QMidiConfig>,
        IDisposable
    {
        /// <summary>
        /// Passed to both address hooks. The base hooks ignore it, and the SPI flash variant prints
        /// it in its header.
        /// </summary>
        private const byte Version = 1;

        /// <summary>
        /// Current output target. Dispose sets it to null, so it must be reassigned before anything
        /// else is printed.
        /// </summary>
        protected INX1InstrumentTableOutputFormatter Formatter { get; set; }

        protected Quaneno.Core.IOutputStreamProvider OutputStreamProvider { get; private set; }

        protected AbstractQMidiConfig Config { get; private set; }

        /// <summary>
        /// Records every envelope variable name printed in this run. VisitEnvTable uses Add, so a
        /// second envelope with the same name throws ArgumentException.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, string>
            EnvFileNameTable { get; } = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// Maps a uLaw wave variable name to the first tail table that printed it, so tail tables
        /// sharing that sample can copy its address.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, NX1TailTable>
            TailFileNameTable { get; } = new System.Collections.Generic.Dictionary<string, NX1TailTable>();

        /// <summary>
        /// Maps a PCM wave variable name to the first head table that printed it, so head tables
        /// sharing that sample can copy its address.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, NX1HeadTable>
            HeadFileNameTable { get; } = new System.Collections.Generic.Dictionary<string, NX1HeadTable>();

        /// <summary>
        /// Holds one entry per subpatch in instrument order, rebuilt at the start of each
        /// VisitInstrumentTable. Lookups use Find on SubpatchName, which returns the first match,
        /// so subpatches with equal names resolve to the same entry.
        /// </summary>
        private readonly System.Collections.Generic.List<NxVariableName>
            _replaceInstNameList = new System.Collections.Generic.List<NxVariableName>();

        /// <summary>
        /// The formatter is created through a virtual factory from the base constructor, so an
        /// override runs before the derived constructor body. The shown overrides only use their
        /// arguments.
        /// </summary>
        internal NX1InstrumentTableVisitor(IOutputStreamProvider outputStreamProvider, Stream stream,
            AbstractQMidiConfig config)
        {
            Initialization(outputStreamProvider, stream, config);
        }

        private void Initialization(IOutputStreamProvider outputStreamProvider, Stream stream,
            AbstractQMidiConfig config)
        {
            this.Config = config;
            OutputStreamProvider = outputStreamProvider;
            Formatter = InstrumentTableOutputFormatter(stream, config);
        }

        /// <summary>
        /// Chooses the formatter for the constructor's stream and for each later output file.
        /// DeclareExternVariable bypasses it and always builds the plain formatter for the header.
        /// </summary>
        protected virtual INX1InstrumentTableOutputFormatter InstrumentTableOutputFormatter(Stream stream,
            AbstractQMidiConfig config)
        {
            return new NX1InstrumentTableOutputFormatter(stream, config);
        }

        /// <summary>
        /// Stage order matters: names first, then the header, tables and index arrays, then
        /// samples, envelopes, the second address pass and the ROM size rewrite. Progress reports
        /// 1, 2 and 3 after the first stages, spreads 3 to 97 over the sample tables, then reports
        /// 98, 99 and 100. A null handler skips the direct progress reports.
        /// </summary>
        public void VisitInstrumentTable(AbstractInstrumentTable<NX1QMidiConfig
                > instTable,
            IProgressHandler handler)
        {
            // Clears the previous run's results so lookups see only this table's subpatches and
            // samples.
            EnvFileNameTable.Clear();
            TailFileNameTable.Clear();
            HeadFileNameTable.Clear();
            _replaceInstNameList.Clear();
            // Keyed by sample file name without extension; each value is the first subpatch stored
            // under that key.
            var dataTable = new System.Collections.Generic.Dictionary<string,
                Quaneno.Audio.Idb2.SubPatchDataBase>();
            // Work out which subpatches can share one sample. A later subpatch reuses an earlier
            // entry only when the file name, head and tail encoding, loop range and source nodes all
            // match.
            foreach (var subpatch in instTable.Instruments
                         .SelectMany(inst => inst.PatchTables, (inst, subpatch) => subpatch.PatchBase).ToList())
            {
                string needCheckedName = subpatch.Name;
                string subPatchName = System.IO.Path.GetFileNameWithoutExtension(subpatch.SourceFileInfo.Name);
                var headEncode = subpatch.HeadAudioSourceEncodeMode;
                // Tail-mode subpatches use 0 and half the source file length instead of the loop
                // range. For a 1000-byte source that is 0..500, compared against the stored
                // subpatch's own LoopRange.
                int startIndex =
                    subpatch.UsedWaveMode == Quaneno.Audio.Idb2.SourceWaveMode.TailMode
                        ? 0
                        : subpatch.LoopRange.StartIndex;
                int endIndex =
                    subpatch.UsedWaveMode == Quaneno.Audio.Idb2.SourceWaveMode.TailMode
                        ? subpatch.SourceFileInfo.Length / 2
                        : subpatch.LoopRange.EndIndex;
                var sourceNodes = subpatch.SourceNodes;

                NxVariableName variableName;
                // Matching only checks the bare file-name key, so an entry stored under a renamed
                // key such as piano_1 is never matched here.
                if (dataTable.ContainsKey(subPatchName)
                    && dataTable[subPatchName].HeadAudioSourceEncodeMode == headEncode
                    && dataTable[subPatchName].TailAudioSourceEncodeMode == subpatch.TailAudioSourceEncodeMode
                    && dataTable[subPatchName].LoopRange.StartIndex == startIndex
                    && dataTable[subPatchName].LoopRange.EndIndex == endIndex
                    && Utils.Services.CompareSourceNode(dataTable[subPatchName].SourceNodes, sourceNodes))
                {
                    // The entry is built from the stored subpatch rather than this one. Later
                    // steps treat an entry whose PcmFileName differs from the subpatch's own as
                    // shared, and do not print its sample again.
                    variableName = new NxVariableName(needCheckedName, dataTable[subPatchName]);
                }
                else
                {
                    // Appends _1 until the key is free, so the names grow piano, piano_1,
                    // piano_1_1 as more distinct subpatches use piano.wav.
                    while (dataTable.ContainsKey(subPatchName))
                        subPatchName += "_1";
                    dataTable.Add(subPatchName, subpatch);
                    variableName = new NxVariableName(needCheckedName, subpatch);
                }

                // Every subpatch gets an entry, shared or not, so later lookups by subpatch name
                // find it.
                _replaceInstNameList.Add(variableName);
            }

            if (handler != null)
            {
                handler.ProgressChange(1);
            }

            // Collect all extern variable information for generating header file.
            DeclareExternVariable(instTable);
            // Relocatable table.
            long timbreTableArrayAddress = 0;
            long timbreIndexArrayAddress = 0;
            // On this first pass both addresses are still 0. The base hook ignores them, and the
            // returned table-array address is kept for the second pass.
            timbreTableArrayAddress = VisitInstrumentTableUnknownAddress(instTable, timbreTableArrayAddress,
                timbreIndexArrayAddress, Version);
            if (handler != null)
            {
                handler.ProgressChange(2);
            }

            // The index arrays follow the tables in the same output, and the returned address goes
            // to the second pass.
            timbreIndexArrayAddress = InstrumentIndexTable(instTable);
            if (handler != null)
            {
                handler.ProgressChange(3);
            }

            // In the base class, samples and envelopes move to the TimberTab output from here on,
            // apart from the tables.
            ChangeExternResourceFileOutputTarget();
            // Uses a 3 to 97 range sized to the number of head plus tail tables; each visited
            // table advances it by one step.
            var progress =
                new IncrementProgressHandler(new RangeProgressHandler(handler, 3, 97),
                    instTable.HeadTables.OfType<NX1HeadTable>().Count() +
                    instTable.TailTables.OfType<NX1TailTable>().Count());
            // Convert sampling audio file.
            foreach (var headTable in instTable.HeadTables.OfType<NX1HeadTable>())
            {
                // A head table that shares a sample copies the owner's address only if the owner
                // was visited earlier in this loop.
                VisitHeadTable(headTable);
                progress.ProgressChange(1);
            }

            foreach (var tailTable in instTable.TailTables.OfType<NX1TailTable>())
            {
                VisitTailTable(tailTable);
                progress.ProgressChange(1);
            }

            // The base hook does nothing, so envelopes follow the samples into the same output;
            // the decryption variant switches to EnvTab here.
            ChangeExterneEnvelopeFileOutputTarget();
            // Export envelope files.
            foreach (var envTable in instTable.EnvTables.OfType<NX1EnvTable>())
            {
                VisitEnvTable(envTable);
            }

            if (handler != null)
            {
                handler.ProgressChange(98);
            }

            // Concrete table
            VisitInstrumentTableConcreteAddress(instTable, timbreTableArrayAddress, timbreIndexArrayAddress, Version);
            if (handler != null)
            {
                handler.ProgressChange(99);
            }

            // Runs after every print and export, so the output written in this run does not see
            // the rewritten sizes.
            RomSizeRevise(instTable);
            if (handler != null)
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Rewrites head and tail ROM byte sizes on each subpatch according to its wave mode and
        /// codec. Sizes that end below zero are clamped to 0.
        /// </summary>
        private static void RomSizeRevise(AbstractInstrumentTable<NX1QMidiConfig
            > instTable)
        {
            foreach (var inst in instTable.Instruments)
            {
                foreach (var subpatch in inst.PatchTables)
                {
                    // Subpatches with both sizes 0 are left unchanged.
                    if (subpatch.PatchBase.HeadWaveRomSizeByte != 0 ||
                        subpatch.PatchBase.TailWaveRomSizeByte != 0)
                    {
                        switch (subpatch.PatchBase.UsedWaveMode)
                        {
                            case Quaneno.Audio.Idb2.SourceWaveMode.TailMode:
                            {
                                // Moves the tail size into head, for example head 0 and tail 500
                                // become head 500 and tail 0. If tail is 0, head keeps its own
                                // value and tail stays 0.
                                if (subpatch.PatchBase.TailWaveRomSizeByte != 0)
                                {
                                    subpatch.PatchBase.HeadWaveRomSizeByte =
                                        subpatch.PatchBase.TailWaveRomSizeByte;
                                }

                                subpatch.PatchBase.TailWaveRomSizeByte = 0;
                                break;
                            }
                            case Quaneno.Audio.Idb2.SourceWaveMode.HeadMode:
                            {
                                // Mirrors tail mode: head 300 and tail 0 become head 0 and tail
                                // 300.
                                if (subpatch.PatchBase.HeadWaveRomSizeByte != 0)
                                {
                                    subpatch.PatchBase.TailWaveRomSizeByte =
                                        subpatch.PatchBase.HeadWaveRomSizeByte;
                                }

                                subpatch.PatchBase.HeadWaveRomSizeByte = 0;
                                break;
                            }
                            case Quaneno.Audio.Idb2.SourceWaveMode.HeadAndTailMode:
                            {
                                var codec = new NX1SubPatchTable(subpatch.PatchBase, inst.IsPercussion);
                                // Codec values not listed below leave both sizes as they were.
                                switch (codec.Nx1Codec)
                                {
                                    case NX1Codec.PCM:
                                    case NX1Codec.ADPCM:
                                    case NX1Codec.uLAW:
                                    case NX1Codec.PCM8:
                                    {
                                        bool isPcmCodec =
                                            codec.Nx1Codec == NX1Codec.PCM || codec.Nx1Codec == NX1Codec.PCM8;
                                        // PCM codecs take the total from the head size minus 2,
                                        // and the others take it from the tail size minus 1. The
                                        // same amount is added back to the tail afterwards.
                                        int totalRomSizeByte =
                                            (isPcmCodec
                                                ? subpatch.PatchBase.HeadWaveRomSizeByte
                                                : subpatch.PatchBase.TailWaveRomSizeByte) -
                                            (isPcmCodec ? 2 : 1);
                                        // The head share is loop start over loop end plus 1. For
                                        // PCM with head 1002 and loop 100..399, the total is 1000
                                        // and the share is 100/400 = 0.25, giving head 250 and
                                        // tail 1000-250+2 = 752.
                                        double staticRomSizePercent =
                                            subpatch.PatchBase.LoopRange.StartIndex /
                                            (double)(subpatch.PatchBase.LoopRange.EndIndex + 1);
                                        // AwayFromZero rounds a half up in size, so 12.5 becomes
                                        // 13.
                                        subpatch.PatchBase.HeadWaveRomSizeByte =
                                            Convert.ToInt32(Math.Round(totalRomSizeByte * staticRomSizePercent,
                                                MidpointRounding.AwayFromZero));
                                        subpatch.PatchBase.TailWaveRomSizeByte = totalRomSizeByte -
                                                                                 subpatch.PatchBase
                                                                                     .HeadWaveRomSizeByte +
                                                                                 (isPcmCodec ? 2 : 1);
                                        break;
                                    }
                                    case NX1Codec.ADPCM_PCM:
                                    case NX1Codec.uLaw_PCM:
                                    {
                                        // Mixed codecs only swap the head and tail sizes.
                                        int tempByte = subpatch.PatchBase.HeadWaveRomSizeByte;
                                        subpatch.PatchBase.HeadWaveRomSizeByte =
                                            subpatch.PatchBase.TailWaveRomSizeByte;
                                        subpatch.PatchBase.TailWaveRomSizeByte = tempByte;
                                        break;
                                    }
                                }

                                break;
                            }
                        }

                        // Covers a negative total. With PCM head 0 and share 0.5, the total is -2,
                        // head becomes -1 and is clamped to 0, and tail is -2+1+2 = 1.
                        if (subpatch.PatchBase.HeadWaveRomSizeByte < 0)
                            subpatch.PatchBase.HeadWaveRomSizeByte = 0;
                        if (subpatch.PatchBase.TailWaveRomSizeByte < 0)
                            subpatch.PatchBase.TailWaveRomSizeByte = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the formatter that wrote the tables, then opens the TimberTab C output through
        /// the provider and builds the new formatter with the factory.
        /// </summary>
        protected virtual void ChangeExternResourceFileOutputTarget()
        {
            Dispose();
            Formatter = InstrumentTableOutputFormatter(
                OutputStreamProvider.Open(IOUtils.CombineExtension("TimberTab", FileType.C)), Config);
        }

        /// <summary>
        /// Does nothing in the base class, so envelopes keep the current output.
        /// </summary>
        protected virtual void ChangeExterneEnvelopeFileOutputTarget()
        {
        }

        /// <summary>
        /// Prints one table per melodic instrument that has patch tables, then one combined
        /// percussion table, then the timbre table array. Returns the timbre table array's address.
        /// </summary>
        protected long InstrumentTable(AbstractInstrumentTable<NX1QMidiConfig
            > instTable)
        {
            Formatter.PrintLineCommment("--------------------Instrument Table--------------------");
            foreach (var instrument in instTable.Instruments.OfType<NX1Instrument>())
            {
                // Instruments without any NX1PatchTable are skipped here and in every later table.
                if (!instrument.IsPercussion && instrument.PatchTables.OfType<NX1PatchTable>().Any())
                    VisitInstrument(instrument);
            }

            Formatter.PrintLineCommment("--------------------Percussion Table--------------------");
            VisitDrum(instTable.Instruments.OfType<NX1Instrument>().Where(instrument =>
                instrument.IsPercussion && instrument.PatchTables.OfType<NX1PatchTable>().Any()).ToList());
            Formatter.PrintNewLine(false);
            return VisitTimbreTableArray(instTable);
        }

        /// <summary>
        /// Same shape as InstrumentTable, but for the pitch index arrays. Returns the timbre index
        /// array's address.
        /// </summary>
        protected long InstrumentIndexTable(AbstractInstrumentTable<NX1QMidiConfig
            > instTable)
        {
            Formatter.PrintLineCommment("--------------------Instrument Array--------------------");
            foreach (var instrument in instTable.Instruments.OfType<NX1Instrument>())
            {
                if (!instrument.IsPercussion && instrument.PatchTables.OfType<NX1PatchTable>().Any())
                    VisitInstrumentArray(instrument);
            }

            Formatter.PrintLineCommment("--------------------Percussion Array--------------------");
            VisitDrumArray(instTable.Instruments.OfType<NX1Instrument>().Where(instrument =>
                instrument.IsPercussion && instrument.PatchTables.OfType<NX1PatchTable>().Any()).ToList());
            Formatter.PrintNewLine(false);
            return VisitTimbreIndexArray(instTable);
        }

        /// <summary>
        /// Writes the TimberTab.h guard, include and extern declarations through a temporary plain
        /// formatter, then restores the previous one. Wave declarations appear only for subpatches
        /// that own their sample, so shared samples are declared once.
        /// </summary>
        protected virtual void DeclareExternVariable(AbstractInstrumentTable<NX1QMidiConfig
            > instTable)
        {
            // Kept because Dispose below disposes and nulls whatever Formatter is current, which
            // must be the header formatter, not this one.
            var oldFormatter = Formatter;
            Formatter = new NX1InstrumentTableOutputFormatter(
                OutputStreamProvider.Open("TimberTab.h"), Config);
            Formatter.PrintDefine("ifndef TIMBERTAB_H");
            Formatter.PrintDefine("define TIMBERTAB_H");
            Formatter.PrintIncludeFile("MidiTabBuild.h");
            Formatter.PrintNewLine(false);
            Formatter.PrintLineCommment("--------------------Instrument--------------------");
            // Instrument
            foreach (var instrument in instTable.Instruments)
            {
                if (!instrument.IsPercussion && instrument.PatchTables.OfType<NX1PatchTable
                    >().Any())
                {
                    Formatter.PrintLineCommment(String.Format("{0}({1:D3})", instrument.Name, instrument.Id));
                    foreach (var subPatch in instrument.PatchTables.OfType<NX1PatchTable>())
                    {
                        var nx1SubPatch = new NX1SubPatchTable(subPatch.PatchBase, false);
                        var variableName =
                            _replaceInstNameList.Find(
                                x => x.SubpatchName == subPatch.PatchBase.Name);
                        // Each subpatch gets an envelope declaration. Wave declarations need the
                        // entry's PcmFileName to equal the subpatch's own, meaning it was not
                        // matched to an earlier subpatch.
                        PrintEnvInitialVariable(nx1SubPatch.NxVariableName.EnvFileName);
                        if (variableName.PcmFileName == nx1SubPatch.NxVariableName.PcmFileName)
                            PrintInitialVariable(nx1SubPatch.HasPcmData, nx1SubPatch.HasuLawData, variableName);
                    }
                }
            }

            Formatter.PrintNewLine(false);
            // Percussion
            Formatter.PrintLineCommment("--------------------Percussion--------------------");
            foreach (var instrument in instTable.Instruments)
            {
                if (instrument.IsPercussion && instrument.PatchTables.OfType<NX1PatchTable
                    >().Any())
                {
                    Formatter.PrintLineCommment(String.Format("{0}({1:D3})", instrument.Name, instrument.Id));
                    // Percussion uses only its first patch table, matching VisitDrum and
                    // VisitDrumArray.
                    var subPatch = instrument.PatchTables.OfType<NX1PatchTable
                        >().First().PatchBase;
                    var nx1SubPatch = new NX1SubPatchTable(subPatch, false);
                    var variableName =
                        _replaceInstNameList.Find(x => x.SubpatchName == subPatch.Name);
                    PrintEnvInitialVariable(nx1SubPatch.NxVariableName.EnvFileName);
                    if (variableName.PcmFileName == nx1SubPatch.NxVariableName.PcmFileName)
                        PrintInitialVariable(nx1SubPatch.HasPcmData, nx1SubPatch.HasuLawData, variableName);
                }
            }

            Formatter.PrintDefine("endif");
            // Closes the header output before the table formatter is put back.
            Dispose();
            Formatter = oldFormatter;
        }

        /// <summary>
        /// The base version includes the generated header, then prints the tables. Both addresses
        /// and the version are ignored.
        /// </summary>
        protected virtual long VisitInstrumentTableUnknownAddress(AbstractInstrumentTable<NX1QMidiConfig
                > instTable,
            long timbreTableArrayAddress, long timbreIndexArrayAddress, byte version)
        {
            // Import external table.
            Formatter.PrintIncludeFile("TimberTab.h");
            Formatter.PrintNewLine(false);
            return InstrumentTable(instTable);
        }

        /// <summary>
        /// Does nothing in the base class, and the SPI flash variant uses it for its second pass.
        /// </summary>
        protected virtual void VisitInstrumentTableConcreteAddress(AbstractInstrumentTable<NX1QMidiConfig
                > instTable,
            long timbreTableArrayAddress, long timbreIndexArrayAddress, byte version)
        {
        }

        /// <summary>
        /// Prints the timbre array name, then one info row per patch table using that subpatch's
        /// name entry. Each patch table is stamped with the instrument label.
        /// </summary>
        public void VisitInstrument(AbstractInstrument<NX1QMidiConfig
            > instrument)
        {
            string instrumentLabel = Formatter.TimbreName(instrument.Id, instrument.IsPercussion);
            Formatter.PrintTimbreArrayName(instrumentLabel);
            foreach (NX1PatchTable subPatch in instrument.PatchTables.OfType<NX1PatchTable>())
            {
                var variableName =
                    _replaceInstNameList.Find(x => x.SubpatchName == subPatch.PatchBase.Name);
                Formatter.SubPatchInfoTable(subPatch, variableName, false);
                subPatch.Label = instrumentLabel;
            }

            Formatter.PrintNewLine(true);
        }

        /// <summary>
        /// Builds a 128-slot array from MIDI pitch to the position of the subpatch covering it.
        /// Slots left at 0x80 are pitches no subpatch covers.
        /// </summary>
        private void VisitInstrumentArray(NX1Instrument instrument)
        {
            string instrumentLabel = Formatter.TimbreIndex(instrument.Id, instrument.IsPercussion);
            byte[] indexArray = new byte[128];
            for (int i = 0; i < indexArray.Length; ++i)
            {
                indexArray[i] = 0x80;
            }

            byte subPatchPointer = 0;
            foreach (var subPatch in instrument.PatchTables.OfType<NX1PatchTable>())
            {
                try
                {
                    // Later subpatches overwrite earlier ones where ranges overlap. For subpatch 0
                    // on 0–59 and subpatch 1 on 60–127, slots 0..59 hold 0 and 60..127 hold 1. If
                    // MinPitch is above MaxPitch, nothing is written but the position still
                    // advances.
                    for (int pitch = subPatch.PatchBase.MinPitch; pitch <= subPatch.PatchBase.MaxPitch; ++pitch)
                    {
                        indexArray[pitch] = subPatchPointer;
                    }
                }
                catch (Exception exc)
                {
                    // A pitch outside 0..127 raises IndexOutOfRangeException, which is rethrown
                    // with the range in the message.
                    throw new Exception(
                        string.Format("Instrument pitch range ({0}~{1}) array fail.{2}",
                            subPatch.PatchBase.MinPitch,
                            subPatch.PatchBase.MaxPitch,
                            exc.Message));
                }

                ++subPatchPointer;
            }

            instrument.Label = instrumentLabel;
            // The index array's address is stored on the instrument.
            instrument.Address = Formatter.PrintTimbreIndexArray(instrumentLabel, indexArray);
        }

        /// <summary>
        /// All percussion instruments share one table, labelled with TimbreName(0, true), and each
        /// contributes only its first patch table.
        /// </summary>
        private void VisitDrum(System.Collections.Generic.ICollection<NX1Instrument> drumList
        )
        {
            if (drumList.Count == 0)
                return;
            var drumLabel = Formatter.TimbreName(0, true);
            Formatter.PrintTimbreArrayName(drumLabel);
            foreach (NX1Instrument drum in drumList)
            {
                NX1PatchTable subPatch = drum.PatchTables.OfType<NX1PatchTable>().FirstOrDefault();
                if (subPatch != null)
                {
                    var variableName =
                        _replaceInstNameList.Find(x => x.SubpatchName == subPatch.Name);
                    Formatter.SubPatchInfoTable(subPatch, variableName, true);
                    subPatch.Label = drumLabel;
                }
            }

            Formatter.PrintNewLine(true);
        }

        /// <summary>
        /// Builds one shared 128-slot array keyed by each drum's BasePitch, holding the drum's
        /// position in the list. A drum sharing a base pitch with an earlier one overwrites its
        /// slot.
        /// </summary>
        private void VisitDrumArray(System.Collections.Generic.ICollection<NX1Instrument> drumList
        )
        {
            if (drumList.Count == 0)
                return;
            string drumName = Formatter.TimbreIndex(0, true);
            byte[] indexArray = new byte[128];
            for (int i = 0; i < indexArray.Length; ++i)
            {
                indexArray[i] = 0x80;
            }

            byte subPatchPointer = 0;
            foreach (NX1Instrument drum in drumList)
            {
                var subPatch = drum.PatchTables.OfType<NX1PatchTable>().First().PatchBase;
                try
                {
                    indexArray[subPatch.BasePitch] = subPatchPointer;
                }
                catch (Exception exc)
                {
                    throw new Exception(string.Format("Drum base pitch ({0}) array fail.{1}",
                        subPatch.BasePitch, exc.Message));
                }

                ++subPatchPointer;
            }

            long indexArrayAddress = Formatter.PrintTimbreIndexArray(drumName, indexArray);
            // All drums get the same address and label because they share the single index array.
            foreach (NX1Instrument drum in drumList)
            {
                drum.Address = indexArrayAddress;
                drum.Label = drumName;
            }
        }

        /// <summary>
        /// Collects the first patch table of each melodic instrument, keyed by instrument Id, plus
        /// the first percussion patch found. The formatter prints them as the timbre table array.
        /// </summary>
        private long VisitTimbreTableArray(AbstractInstrumentTable<NX1QMidiConfig
            > instTable)
        {
            System.Collections.Generic.Dictionary<int, NX1PatchTable> table
                = new System.Collections.Generic.Dictionary<int, NX1PatchTable>();
            NX1PatchTable drumPatch = null;
            foreach (AbstractInstrument<NX1QMidiConfig> instrument in instTable.Instruments)
            {
                if (instrument.PatchTables.OfType<NX1PatchTable>().Any())
                {
                    if (instrument.IsPercussion)
                    {
                        if (drumPatch == null)
                        {
                            var subPatch = instrument.PatchTables.OfType<NX1PatchTable>().FirstOrDefault();
                            if (subPatch != null)
                            {
                                drumPatch = subPatch;
                            }
                        }
                    }
                    else
                    {
                        var subPatch = instrument.PatchTables.OfType<NX1PatchTable>().FirstOrDefault();
                        if (subPatch != null)
                        {
                            // Add throws ArgumentException if two melodic instruments with patch
                            // tables share an Id.
                            table.Add(instrument.Id, subPatch);
                        }
                    }
                }
            }

            long timbreTableArrayAddress = Formatter.PrintTimbreTableArray(table, drumPatch);
            Formatter.PrintNewLine(false);
            return timbreTableArrayAddress;
        }

        /// <summary>
        /// Same shape as VisitTimbreTableArray, but for instruments. The first percussion
        /// instrument represents all drums, since every drum carries the shared drum index address.
        /// </summary>
        private long VisitTimbreIndexArray(AbstractInstrumentTable<NX1QMidiConfig
            > instTable)
        {
            System.Collections.Generic.Dictionary<int, NX1Instrument> timberIndexTable
                = new System.Collections.Generic.Dictionary<int, NX1Instrument>();
            NX1Instrument drumTimber = null;
            foreach (NX1Instrument instrument in instTable.Instruments.OfType<NX1Instrument>())
            {
                if (instrument.PatchTables.OfType<NX1PatchTable>().Any())
                {
                    if (instrument.IsPercussion)
                    {
                        if (drumTimber == null)
                            drumTimber = instrument;
                    }
                    else
                    {
                        timberIndexTable.Add(instrument.Id, instrument);
                    }
                }
            }

            long timbreIndexArrayAddress = Formatter.PrintTimbreIndexArray(timberIndexTable, drumTimber);
            Formatter.PrintNewLine(false);
            return timbreIndexArrayAddress;
        }

        public void VisitEnvTable(NX1EnvTable envTable)
        {
            // Exports the envelope into an in-memory stream under the name Inst_Lib\<name>.enn.
            // The formatter then prints it, and the returned address is stored as uint.
            var nx1Subpatch = new NX1SubPatchTable(envTable.PatchContentPair.PatchContent, false);
            string variableName = nx1Subpatch.NxVariableName.EnvFileName;
            string externEnvPath = "Inst_Lib\\" + variableName + ".enn";
            var outputStream = new OutputStream();
            envTable.Export(new ChangeNameOutputStreamProvider(externEnvPath ?? "", outputStream));
            envTable.Address =
                (uint)Formatter.PrintEnvArray(outputStream, variableName, externEnvPath, OutputStreamProvider);
            EnvFileNameTable.Add(variableName, String.Empty);
        }

        /// <summary>
        /// An owner prints its PCM array and records itself under the wave name. A sharer copies
        /// the owner's address only if the owner was already recorded; otherwise its address is
        /// left unchanged.
        /// </summary>
        public void VisitHeadTable(NX1HeadTable headTable)
        {
            var subPatch = headTable.PatchContentPair.PatchContent;
            var nx1SubPatch = new NX1SubPatchTable(headTable.PatchContentPair.PatchContent, false);
            var variableName = _replaceInstNameList.Find(x => x.SubpatchName == subPatch.Name);
            if (variableName.PcmFileName == nx1SubPatch.NxVariableName.PcmFileName)
            {
                if (nx1SubPatch.HasPcmData)
                {
                    string waveVariableName = nx1SubPatch.NxVariableName.PcmFileName;
                    string externWavePath = IOUtils.CombineExtension("Inst_Lib\\" + waveVariableName,
                        Quaneno.Core.FileType.八比特单通道无损);
                    var encodeRes =
                        headTable.Export(new ChangeNameOutputStreamProvider(externWavePath, new OutputStream()));
                    headTable.Address =
                        (uint)Formatter.PrintHeadArray(encodeRes, waveVariableName, externWavePath,
                            OutputStreamProvider);
                    if (!HeadFileNameTable.ContainsKey(waveVariableName))
                    {
                        HeadFileNameTable.Add(waveVariableName, headTable);
                    }
                }
            }
            else if (nx1SubPatch.HasPcmData)
            {
                if (HeadFileNameTable.ContainsKey(variableName.PcmFileName))
                {
                    headTable.Address = HeadFileNameTable[variableName.PcmFileName].Address;
                }
            }
        }

        /// <summary>
        /// Mirrors VisitHeadTable for uLaw data. Ownership is still decided by comparing
        /// PcmFileName, while recording and lookup use UlawFileName, and the data is printed
        /// through PrintHeadArray.
        /// </summary>
        public void VisitTailTable(NX1TailTable tailTable)
        {
            var subPatch = tailTable.PatchContentPair.PatchContent;
            var nx1SubPatch = new NX1SubPatchTable(subPatch, false);
            var variableName = _replaceInstNameList.Find(x => x.SubpatchName == subPatch.Name);
            if (variableName.PcmFileName == nx1SubPatch.NxVariableName.PcmFileName)
            {
                if (nx1SubPatch.HasuLawData)
                {
                    string waveVariableName = nx1SubPatch.NxVariableName.UlawFileName;
                    string externWavePath =
                        IOUtils.CombineExtension("Inst_Lib\\" + waveVariableName,
                            Quaneno.Core.FileType.八比特单通道无损);
                    var encodeRes =
                        tailTable.Export(new ChangeNameOutputStreamProvider(externWavePath, new OutputStream()));

                    tailTable.Address =
                        (uint)Formatter.PrintHeadArray(encodeRes, waveVariableName, externWavePath,
                            OutputStreamProvider);

                    if (!TailFileNameTable.ContainsKey(waveVariableName))
                    {
                        TailFileNameTable.Add(waveVariableName, tailTable);
                    }
                }
            }
            else if (nx1SubPatch.HasuLawData)
            {
                if (TailFileNameTable.ContainsKey(variableName.UlawFileName))
                {
                    tailTable.Address = TailFileNameTable[variableName.UlawFileName].Address;
                }
            }
        }

        /// <summary>
        /// Required by the visitor interface; these three do nothing here because patches are
        /// printed through VisitInstrument.
        /// </summary>
        public void VisitPatchTable(AbstractPatchTable<NX1QMidiConfig
            > patchTable)
        {
        }

        public void VisitDrumFreqTable(AbstractDrumFreqTable drumFreqTable)
        {
        }

        public void VisitFreqTable(AbstractFreqTable freqTable)
        {
        }

        /// <summary>
        /// PCM samples are declared as INT16 and uLaw samples as INT8, followed by a blank line.
        /// </summary>
        private void PrintInitialVariable(bool hasPcm, bool hasuLaw, NxVariableName variableName)
        {
            if (hasPcm)
            {
                Formatter.PrintDeclareVariable("INT16", variableName.PcmFileName, true, true, true);
            }

            if (hasuLaw)
            {
                Formatter.PrintDeclareVariable("INT8", variableName.UlawFileName, true, true, true);
            }

            Formatter.PrintNewLine(false);
        }

        private void PrintEnvInitialVariable(string envVariableName)
        {
            Formatter.PrintDeclareVariable("EnvParameter", envVariableName, true, true,
                true);
        }

        /// <summary>
        /// Also used internally to close one output before switching to another, so Formatter is
        /// null until the next assignment.
        /// </summary>
        public void Dispose()
        {
            if (Formatter != null)
                Formatter.Dispose();
            Formatter = null;
        }
    }
}
