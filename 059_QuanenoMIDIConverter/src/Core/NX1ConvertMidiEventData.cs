/*
 * Converts each NX1 MIDI file into a list of chip event objects, writes them into raw data, and
 * gathers the output, messages and used patches into an MNXFileResult. Convert first verifies the
 * instrument database. For each file it then measures CPU loading, sets MidiEventsInfo and
 * FirstTempoEvent, and calls ConvertMidiEvent, which rebuilds EventStates from InsertInitialEvent,
 * one converter per MIDI event, and AppendEndCodeEvent. Both hooks read MidiEventsInfo and
 * FirstTempoEvent, so those must be set before every ConvertMidiEvent call. Optional pitch-shifted
 * variants are converted afterwards only to record their CPU loading and errors.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.NX1;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// NX1QZ向けMIDIイベントのコンバート処理を記載する。
    /// </summary>
    internal class NX1ConvertMidiEventData : AbstractConvertMidiEventData<NX1QMidiConfig>
    {
        #region プロパティ
        /// <summary>
        /// コンバートしたMIDIイベント情報を格納したリスト
        /// </summary>
        internal List<NX1MidiEventConvertDataBase> EventStates { get; private set; }
        protected override double FirmwareTimeBase { get { return 4.0d; } }
        /// <summary>
        /// The default is one million microseconds per quarter note at time 0, which is 60 BPM.
        /// Convert replaces it with each file's first tempo event before converting that file.
        /// </summary>
        internal TempoEvent FirstTempoEvent { get; private set; } = new TempoEvent(1000 * 1000, 0);
        /// <summary>
        /// This is true only while Convert converts pitch-shifted variants, and it is reset to
        /// false when they are done.
        /// </summary>
        internal bool PitchShiftEnable { get; private set; }

        #endregion
        #region コンストラクタ
        /// <summary>
        /// ファイルを読込
        /// </summary>
        /// <param name="midiFiles">一つ以上のMIDIファイル</param>
        /// <param name="idbFile">patファイル</param>
        /// <param name="config">変換時の設定ファイル</param>
        internal NX1ConvertMidiEventData(IEnumerable<NX1MidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat idbFile, NX1QMidiConfig config)
            : base(midiFiles, idbFile, config) { }
        #endregion

        public override MessageMidiConvertFullResult Convert(IProgressHandler handler)
        {
            handler.ProgressChange(0);
            //返り値のためのデータストア
            var retValue = new MNXFileResult
            {
                PitchBendFixedFactor = Config.PitchBendFixedFactor,
                ConvertedTable = new Dictionary<NX1MidiInfoProvider, MXXFile<NX1QMidiConfig>>()
            };
            // Every verification message is copied into the result. If at least one is not a
            // warning, conversion stops here, so the result holds only those messages and progress
            // is left at 0.
            var idbVerify = Idb2Verify(this.IdbFile);
            if (idbVerify.Count != 0)
            {
                bool retry = false;
                foreach (MidiConverterError v in idbVerify)
                {
                    retValue.AddMessage(v);
                    if (!v.IsWarning) retry = true;
                }
                if (retry) return retValue;
            }

            // Verification takes the first 30 percent. The files share 30 to 99 equally and
            // advance one step per successfully converted file, so with 3 files each success adds
            // about 23 points.
            handler.ProgressChange(30);
            //インクリメンタルな進捗状況通知ハンドラーを構築する
            var progress = new IncrementProgressHandler(new RangeProgressHandler(handler, 30, 99), MidiFiles.OfType<NX1MidiInfoProvider>().Count());
            //カウントフレームのため、わざわざインデックスをカウントしている。
            int index = 0;
            // index grows only when a file enters the table, so the table names stay consecutive
            // (MIDI0_EVENTS, MIDI1_EVENTS, …) even when a file fails.
            foreach (NX1MidiInfoProvider midiFile in MidiFiles.OfType<NX1MidiInfoProvider>())
            {
                var cpuLoading = NX1CpuLoading.GetCpuLoading(midiFile, midiFile.NoteOnEventsByChannel, this.IdbFile, Config);
                // The unshifted file's CPU loading is stored under key 0, and shifted variants
                // later use their semitone offset as the key. Loading above 100 percent only adds
                // warning W0016, flagged as a CPU-loading message, so conversion continues.
                midiFile.CpuLoading.Add(0, cpuLoading);
                if (cpuLoading.MaxCpuLoading > 100d)
                {
                    this.ErrorHandler.AddError(MidiErrorCode.W0016, $"{midiFile.Name}.mid");
                    this.ErrorHandler.Errors.Last().IsCpuLoading = true;
                }
                // These two assignments must come before ConvertMidiEvent, because
                // InsertInitialEvent and AppendEndCodeEvent read them.
                MidiEventsInfo = midiFile;
                FirstTempoEvent = midiFile.TempoEvents.First();
                var result = ConvertMidiEvent(MidiEventsInfo.ConvertedMidiEvents);
                this.AddWarningOutOfMaxMidiChannel(midiFile, Config.MIDIChannel);
                // A file is written out only if its conversion had no error and it is not already
                // in the table. The resulting raw data length is stored with its MXXFile.
                if (
                    result != MidiConvertResultCode.Error &&
                    !retValue.ConvertedTable.ContainsKey(midiFile)
                )
                {
                    using (RawDataLength rawData = new RawDataLength())
                    {
                        foreach (NX1MidiEventConvertDataBase eventState in this.EventStates)
                        {
                            // IsSPIFlash selects the SPI path. The NX1 base implementation of that
                            // path forwards to ConvertToChip.
                            if (Config.IsSPIFlash)
                                eventState.ConvertToSPIChip(rawData, IdbFile.InstrumentPatches, IdbFile.PercussionPatches, Config);
                            else
                                eventState.ConvertToChip(rawData, IdbFile.InstrumentPatches, IdbFile.PercussionPatches, Config);
                        }
                        retValue.ConvertedTable.Add(midiFile, new MXXFile<NX1QMidiConfig>($"MIDI{index++}_EVENTS", midiFile.Name, this.EventStates, rawData.Length));
                    }
                    progress.ProgressChange(1);
                }
            }
            //エラーが無ければピッチシフトを行う
            bool error = false;
            // Pitch shifting runs only if no non-warning error was recorded, including errors from
            // the file conversions above.
            foreach (var w in ErrorHandler.Errors)
            {
                if (!w.IsWarning) { error = true; break; }
            }
            if (Config.PitchShift != 0 && !error)
            {
                this.PitchShiftEnable = true;
                foreach (NX1MidiInfoProvider midiFile in MidiFiles.OfType<NX1MidiInfoProvider>())
                {
                    // For a PitchShift of 2 this visits -2, -1, 1 and 2. Offset 0 is skipped
                    // because the unshifted file was already handled, and a negative PitchShift
                    // gives an empty range.
                    for (int pitchShiftInSemitone = -Config.PitchShift; pitchShiftInSemitone <= Config.PitchShift; pitchShiftInSemitone++)
                    {
                        if (pitchShiftInSemitone == 0) continue;
                        var keyDictByTrack = new Dictionary<int, int>();
                        // Track 0 gets no entry, so the key shift applies from track 1 on, and
                        // percussion is excluded by ExcludePercussion.
                        for (int j = 1; j < midiFile.Tracks; j++)
                        {
                            keyDictByTrack.Add(j, pitchShiftInSemitone);
                        }
                        IMidiModify midiModifyType = new KeyAdjustment(keyDictByTrack)
                        {
                            ExcludePercussion = true
                        };
                        var shifftedMidiFile = midiFile.MidiModify(new List<IMidiModify>() { midiModifyType });
                        var shifftedMidiCpuLoading = NX1CpuLoading.GetCpuLoading(shifftedMidiFile, shifftedMidiFile.NoteOnEventsByChannel, this.IdbFile, Config);
                        midiFile.CpuLoading.Add(pitchShiftInSemitone, shifftedMidiCpuLoading);
                        if (shifftedMidiCpuLoading.MaxCpuLoading > 100d)
                        {
                            this.ErrorHandler.AddError(MidiErrorCode.W0016, $"{midiFile.Name}.mid");
                            this.ErrorHandler.Errors.Last().IsCpuLoading = true;
                        }
                        // The shifted variant's EventStates are built but never written or added
                        // to the table. ConvertMidiEvent assigns a fresh list, so lists already
                        // passed to an MXXFile are not changed. The first error stops the
                        // remaining offsets for this file only.
                        MidiEventsInfo = shifftedMidiFile;
                        // The first tempo is still taken from the unshifted file.
                        FirstTempoEvent = midiFile.TempoEvents.First();
                        if (ConvertMidiEvent(MidiEventsInfo.ConvertedMidiEvents) == MidiConvertResultCode.Error) break;
                    }
                }
                this.PitchShiftEnable = false;
            }

            // With ConvertAllTimbre, every instrument patch and then every percussion patch is
            // reported as used. Otherwise the patches in the base class's PatchTable are reported.
            if (Config.ConvertAllTimbre)
            {
                foreach (IdbFileV2Patch instPatch in IdbFile.InstrumentPatches)
                {
                    retValue.UsedPatches.Add(instPatch);
                }
                foreach (IdbFileV2Patch percPatch in IdbFile.PercussionPatches)
                {
                    retValue.UsedPatches.Add(percPatch);
                }
            }
            else
            {
                foreach (IdbFileV2Patch patch in this.PatchTable)
                {
                    retValue.UsedPatches.Add(patch);
                }
            }

            // All errors and warnings collected during conversion, including the CPU-loading
            // warnings, are appended after any verification messages.
            foreach (var error1 in ErrorHandler.Errors)
            {
                retValue.AddMessage(error1);
            }
            handler.ProgressChange(100);
            return retValue;
        }

        /// <summary>
        /// Every event is converted even after a failure, so one pass reports all problems. A null
        /// converter from MidiEventServices counts as an error. The list always starts with the
        /// initial events and ends with the end code.
        /// </summary>
        private MidiConvertResultCode ConvertMidiEvent(IEnumerable<MidiEvent> convertMidiEvents)
        {
            this.EventStates = new List<NX1MidiEventConvertDataBase>();
            bool hasError = false;
            //最初に挿入する必要のあるイベントを挿入。
            InsertInitialEvent();
            //変換済みのMIDIイベント一つずつに対して、どんな処理をすれば良いかの「関数オブジェクト」を作る
            foreach (MidiEvent midiEvent in convertMidiEvents)
            {
                IMidiEventConvertFunction mcfd = MidiEventServices.MidiEventCreate<NX1ConvertMidiEventData, NX1QMidiConfig>(this, midiEvent, Config);
                //ConvertCommand実行
                if (mcfd == null || mcfd.Execute() == MidiConvertResultCode.Error) hasError = true;
            }
            //エンドコードイベントを追加
            AppendEndCodeEvent(0);
            if (!hasError) return MidiConvertResultCode.Success;
            else return MidiConvertResultCode.Error;
        }
        /// <summary>
        /// Initial data and the first tempo are always placed at time 0. The patch change with
        /// arguments 10 and 128 is added only when the file uses drums.
        /// </summary>
        protected override void InsertInitialEvent()
        {
            var initialEventData = new InitialEventData(MidiEventConvertType.InitialData, 0);
            this.EventStates.Add(initialEventData);
            var initialTempoEvent = new TempoEventData(MidiEventConvertType.CurrentTempo, 0, this.FirstTempoEvent, true);
            this.EventStates.Add(initialTempoEvent);
            if (this.MidiEventsInfo.IsDrumUse)
            {
                var initialPatchEvent = new PatchChangeEventData(MidiEventConvertType.ChangeInstrument, 0, 10, 128);
                this.EventStates.Add(initialPatchEvent);
            }
        }
        /// <summary>
        /// The lastEventTime argument is not read. The end time is the file's LastMidiEventTime,
        /// converted with only the first tempo passed in, so later tempo changes do not affect it.
        /// </summary>
        protected override void AppendEndCodeEvent(long lastEventTime)
        {
            int diffTime = 0;
            int reducedTime = (int)CalculateRealTimeForTimeBase(this.MidiEventsInfo.LastMidiEventTime, this.FirstTempoEvent.Tempo) + diffTime;
            var endCodeEvent = new EndCodeEventData(MidiEventConvertType.EndCode, reducedTime);
            this.EventStates.Add(endCodeEvent);
        }
    }
}
