/*
 * Turns a set of IxbeZo MIDI providers and an instrument database into converted chip data plus a
 * list of messages. Convert checks the database first and stops only on a non-warning error. For
 * each provider it then sets MidiEventsInfo, reports channels dropped for exceeding four, and
 * rebuilds EventStates through ConvertMidiEvent; unless that reports an error, it writes the
 * states into a raw data counter and stores them per provider. Afterwards it lists the used
 * patches, flags long sample loops and copies the gathered errors. Progress runs 0, then 30, then
 * 30 to 99 across the files, then 100.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.IxbeZoV2;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    internal class IxbeZoV2ConvertMidiEventData : AbstractConvertMidiEventData<IxbeZoQMidiConfig>
    {
        // NOTE_VELOCITYの切り替え時にMidiConvert自体が走るので、変わることはないフラグ。
        internal bool NoteVelocitySame { get; } = true;

        internal IxbeZoV2ConvertMidiEventData(IEnumerable<IxbeZoMidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat idbFile, IxbeZoQMidiConfig config) : base(midiFiles, idbFile, config)
        {
            // The constructor replaces the initializer's true with a value computed from all the
            // given files.
            this.NoteVelocitySame = Services.GetNoteVelocitySame(midiFiles);
        }

        /// <summary>
        /// Replaced by a fresh list on each ConvertMidiEvent call, so each converted file stored
        /// below keeps its own list.
        /// </summary>
        internal List<IxbeZoV2MidiEventConvertDataBase> EventStates { get; private set; }

        public override MessageMidiConvertFullResult Convert(IProgressHandler handler)
        {
            handler.ProgressChange(0);

            M5DXFileResult messageMidiConvertFullResult = new M5DXFileResult() { ConvertedTable = new Dictionary<IxbeZoMidiInfoProvider, MXXFile<IxbeZoQMidiConfig>>() };

            // Idb2の基本的なエラー
            var basicErrors = this.Idb2Verify(this.IdbFile);
            if (basicErrors.Count != 0)
            {
                // Set when any error is not a warning. All messages are added first, and only then
                // does conversion stop.
                bool result = false;

                foreach (MidiConverterError error in basicErrors)
                {
                    messageMidiConvertFullResult.AddMessage(error);

                    if (!error.IsWarning)
                    {
                        result = true;
                    }
                }

                if (result)
                {
                    return messageMidiConvertFullResult;
                }
            }

            handler.ProgressChange(30);

            // Splits the 30 to 99 range into one step per provider. A step is taken only when a
            // file's conversion does not return Error.
            IncrementProgressHandler incrementProgressHandler = new IncrementProgressHandler(new RangeProgressHandler(handler, 30, 99), this.MidiFiles.OfType<IxbeZoMidiInfoProvider>().Count());
            foreach (IxbeZoMidiInfoProvider midiEventsInfo in this.MidiFiles.OfType<IxbeZoMidiInfoProvider>())
            {
                // Shared state read by ConvertMidiEvent and AppendEndCodeEvent, so it must be set
                // before either runs.
                this.MidiEventsInfo = midiEventsInfo;

                // Adds one W0005 per original channel whose notes were dropped for being
                // renumbered above 4.
                foreach (int overLimitedRealChannel in midiEventsInfo.OverLimitedRealChannelNoteList)
                {
                    // チャンネルチェック
                    this.ErrorHandler.AddError(MidiErrorCode.W0005, midiEventsInfo.Name + ".mid", null, 0, overLimitedRealChannel);
                }

                this.AddWarningOutOfMaxMidiChannel(midiEventsInfo, 4);

                if (this.ConvertMidiEvent() != MidiConvertResultCode.Error)
                {
                    // A provider that appears twice is stored only once, and the first result is
                    // kept.
                    if (messageMidiConvertFullResult.ConvertedTable.ContainsKey(midiEventsInfo))
                    {
                        continue;
                    }

                    using (RawDataLength midiRawData = new RawDataLength())
                    {
                        // SPIフラッシュ向けかで出力を切り替える
                        foreach (IxbeZoV2MidiEventConvertDataBase midiEvent in this.EventStates)
                        {
                            // Each state is written either as chip data or as SPI chip data,
                            // depending on IsSPIFlash.
                            if (!this.Config.IsSPIFlash)
                            {
                                midiEvent.ConvertToChip(midiRawData, this.IdbFile.InstrumentPatches, this.IdbFile.PercussionPatches, this.Config);
                                continue;
                            }

                            midiEvent.ConvertToSPIChip(midiRawData, this.IdbFile.InstrumentPatches, this.IdbFile.PercussionPatches, this.Config);
                        }

                        // The recorded length is the total written by all states of this file.
                        messageMidiConvertFullResult.ConvertedTable.Add(midiEventsInfo, new MXXFile<IxbeZoQMidiConfig>(Services.RegenFileName(midiEventsInfo.Name), midiEventsInfo.Name, this.EventStates, midiRawData.Length));
                    }

                    incrementProgressHandler.ProgressChange(1);
                }
            }

            // MidiConvertで問題が起きなかったものから、使用しているものを取り出す
            foreach (IdbFileV2Patch patch in this.PatchTable)
            {
                messageMidiConvertFullResult.UsedPatches.Add(patch);

                // サンプリング長チェック
                foreach (SubPatchDataBase wave in patch.SubPatches)
                {
                    // Only looped, non-SndMode waves whose inclusive loop length exceeds 460 are
                    // reported. For example, start 0 and end 460 give 461 and are reported, while
                    // end 459 gives 460 and is not.
                    if (wave.LoopRange == null || wave.UsedWaveMode == SourceWaveMode.SndMode || (wave.LoopRange.EndIndex - wave.LoopRange.StartIndex + 1) <= 460)
                    {
                        continue;
                    }

                    var msg = patch.IsPercussion ?
                        string.Format(MessageServices.GetMaessage(MidiErrorCode.E0034, 460, patch.Id)) :
                        string.Format(MessageServices.GetMaessage(MidiErrorCode.E0033, 460, patch.Id, wave.SourceFileInfo.Name));

                    // Added as an error, not a warning. The detail message names a percussion
                    // patch by id alone, and an instrument by id and source file name.
                    messageMidiConvertFullResult.AddMessage(new MidiConverterError(MessageServices.GetMaessage(MidiErrorCode.E0032, 460), false), msg);
                }
            }

            // 他の場所で出たエラー
            foreach (MidiConverterError error in this.ErrorHandler.Errors)
            {
                // The errors collected during per-file conversion, including W0005, come after the
                // loop-length messages.
                messageMidiConvertFullResult.AddMessage(error);
            }

            handler.ProgressChange(100);
            return messageMidiConvertFullResult;
        }

        private MidiConvertResultCode ConvertMidiEvent()
        {
            // Every file starts fresh: states, velocity map, last percussion number and time line
            // are all reset.
            this.EventStates = new List<IxbeZoV2MidiEventConvertDataBase>();
            this.InsertInitialEvent();

            var finalResult = false;

            this.CurrentVelocity = new Dictionary<int, int>();

            // パーカッションのフラグを保存しておく
            this.LastPercussionNumber = -1;

            this.TimeLine = new TimeLine();

            foreach (MidiEvent midiEvent in this.MidiEventsInfo.ConvertedMidiEvents)
            {
                // Each event is handled by its own converter object. An error does not stop the
                // loop, so later events still convert and report.
                var result = MidiEventServices.IxbeZoV2MidiEventCreate<IxbeZoV2ConvertMidiEventData, IxbeZoQMidiConfig>(this, midiEvent, this.Config).Execute();
                if (result == MidiConvertResultCode.Error)
                {
                    finalResult = true;
                }
            }

            // The end code is appended even when an event failed.
            this.AppendEndCodeEvent(this.TimeLine.LastEventTime);

            if (!finalResult)
            {
                return MidiConvertResultCode.Success;
            }

            return MidiConvertResultCode.Error;
        }

        protected override void InsertInitialEvent()
        {
        }

        protected override void AppendEndCodeEvent(long lastEventTime)
        {
            var additionalEndCodeTime = this.AdditionalEndCodeTime(60);

            var lastEvent = this.SeparateTempoChange(lastEventTime, this.MidiEventsInfo.LastMidiEventTime);

            var endCodeEvent = new EndCodeEventData(MidiEventConvertType.EndCode);

            // The delta written before the end code is the value from SeparateTempoChange plus
            // AdditionalEndCodeTime(60).
            this.AppendDeltaTimeEvent((int)lastEvent + additionalEndCodeTime);

            this.EventStates.Add(endCodeEvent);
        }

        /// <summary>
        /// Splits a delta into Low and optional High states. Zero writes nothing, and 1 to 63
        /// writes a single Low state. Larger values first peel off fixed 0x3f/0x7ff pairs while
        /// 2048 or more remains, then write a Low and High pair carrying the same remaining value.
        /// </summary>
        internal void AppendDeltaTimeEvent(int deltaTime)
        {
            if (deltaTime == 0)
            {
                return;
            }

            if (deltaTime > 63)
            {
                while (deltaTime >= 0x800)
                {
                    this.EventStates.Add(new DeltaTimeEventData(0x3f, MidiEventConvertType.DeltaTimeLow));
                    this.EventStates.Add(new DeltaTimeEventData(0x7ff, MidiEventConvertType.DeltaTimeHigh));

                    // Each full pair accounts for 0x7ff ticks. For example, 5000 takes two pairs
                    // and leaves 906, written as Low 906 and High 906. 2110 takes one pair and
                    // leaves 63, written as one Low state.
                    deltaTime -= 0x7ff;
                }

                if (deltaTime > 63)
                {
                    this.EventStates.Add(new DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTimeLow));
                    this.EventStates.Add(new DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTimeHigh));
                }
                else
                {
                    this.EventStates.Add(new DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTimeLow));
                }
            }
            else
            {
                DeltaTimeEventData deltaTimeEvent = new DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTimeLow);

                this.EventStates.Add(deltaTimeEvent);
            }
        }
    }
}
