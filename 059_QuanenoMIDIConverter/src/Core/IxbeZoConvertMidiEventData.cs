/*
 * Turns each MIDI info provider into a list of IxbeZo event states, measures their encoded size,
 * and gathers warnings and errors into one result. Convert first checks the instrument database
 * with Idb2Verify. If any message is not a warning, it returns before converting any file.
 * Otherwise, for each file it sets MidiEventsInfo and calls ConvertMidiEvent to rebuild
 * EventStates. It then feeds every state through a RawDataLength writer, unless the conversion
 * reported an error or the file is already in the table. ConvertMidiEvent resets the shared
 * per-file state, executes one command per converted MIDI event, and ends with AppendEndCodeEvent,
 * which uses AppendDeltaTimeEvent to split long gaps.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// IxbeZo Ric変換クラスのフィールド
    /// </summary>
    internal class IxbeZoConvertMidiEventData : AbstractConvertMidiEventData<IxbeZoQMidiConfig>
    {
        internal IxbeZoConvertMidiEventData(IEnumerable<IxbeZoMidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat idbFile, IxbeZoQMidiConfig config)
            : base(midiFiles, idbFile, config)
        {
        }

        /// <summary>
        /// A new list is created at the start of every ConvertMidiEvent call, so each MXXFile built
        /// in Convert is given the states of its own file only.
        /// </summary>
        internal List<IxbeZoMidiEventConvertDataBase> EventStates { get; private set; }

        public override MessageMidiConvertFullResult Convert(IProgressHandler handler)
        {
            handler.ProgressChange(0);

            var result = new M5DXFileResult
            {
                ConvertedTable = []
            };
            var warningList = Idb2Verify(IdbFile);
            // Every database message is added to the result first; a single item with IsWarning
            // false then stops the whole conversion, so no file is converted and progress stays at
            // 0.
            if (warningList.Count != 0)
            {
                var necessary = false;
                foreach (var item in warningList)
                {
                    result.AddMessage(item);
                    if (item.IsWarning == false)
                    {
                        necessary = true;
                    }
                }
                if (necessary)
                {
                    return result;
                }
            }


            handler.ProgressChange(30);
            // The 30–99 range is stepped once per provider, but a file skipped by the continue
            // below never advances it.
            var rangecounter = new IncrementProgressHandler(new RangeProgressHandler(handler, 30, 99), MidiFiles.OfType<IxbeZoMidiInfoProvider>().Count());

            foreach (IxbeZoMidiInfoProvider midiInfo in MidiFiles.OfType<IxbeZoMidiInfoProvider>())
            {
                // Must be set before ConvertMidiEvent, which reads ConvertedMidiEvents and
                // LastMidiEventTime from it.
                MidiEventsInfo = midiInfo;
                foreach (var item in midiInfo.OverLimitedRealChannelNoteList)
                {
                    ErrorHandler.AddError(Collection.MidiErrorCode.W0005, midiInfo.Name + ".mid", null, 0, item);
                }
                AddWarningOutOfMaxMidiChannel(midiInfo, 4);

                // ConvertMidiEvent is evaluated first, so a duplicate provider is still converted
                // but its states are discarded; errors it raised remain in ErrorHandler and are
                // reported at the end.
                if (ConvertMidiEvent() == MidiConvertResultCode.Error
                    || result.ConvertedTable.ContainsKey(midiInfo))
                {
                    continue;
                }

                // The writer is disposed at the end of each iteration, and only its Length after
                // all states is kept as the file size.
                using var writer = new RawDataLength();
                foreach (var state in EventStates)
                {
                    var ixbeZoMidiState = state as IxbeZoMidiEventConvertDataBase;
                    // The base class's ConvertToSPIChip writes nothing, so in SPI mode the size
                    // depends on which states override it.
                    if (Config.IsSPIFlash)
                    {
                        ixbeZoMidiState.ConvertToSPIChip(writer, IdbFile.InstrumentPatches, IdbFile.PercussionPatches, Config);
                    }
                    else
                    {
                        ixbeZoMidiState.ConvertToChip(writer, IdbFile.InstrumentPatches, IdbFile.PercussionPatches, Config);
                    }
                }
                result.ConvertedTable.Add(midiInfo, new MXXFile<IxbeZoQMidiConfig>(Utils.Services.RegenFileName(midiInfo.Name), midiInfo.Name, EventStates, writer.Length));
                rangecounter.ProgressChange(1);
            }

            // PatchTable accumulates patches over all files, so this check runs once after every
            // file has been converted.
            foreach (var item in PatchTable)
            {
                result.UsedPatches.Add(item);
                foreach (var subpatch in item.SubPatches)
                {
                    //waveを使用し、ループがあり、１２０分割数が必要なサイズを超えている場合、音が欠ける。WARNINGを表示する
                    if (subpatch.LoopRange != null
                        && subpatch.UsedWaveMode != SourceWaveMode.NotUsed
                        && subpatch.LoopRange.EndIndex - subpatch.LoopRange.StartIndex + 1 > 460)
                    {
                        // Reached when the inclusive loop length EndIndex − StartIndex + 1 exceeds
                        // 460: start 0 and end 460 give 461 and warn, while end 459 gives 460 and
                        // does not. Percussion patches report only their id, and melodic ones also
                        // report the source file name.
                        var warning = item.IsPercussion ? string.Format(Utils.MessageServices.GetMaessage(Collection.MidiErrorCode.E0034, 460, item.Id)) : string.Format(Utils.MessageServices.GetMaessage(Collection.MidiErrorCode.E0033, 460, item.Id, subpatch.SourceFileInfo.Name));
                        result.AddMessage(new MidiConverterError(Utils.MessageServices.GetMaessage(Collection.MidiErrorCode.E0032, 460), false), warning);
                    }
                }
            }
            // Errors collected from all files are appended last, after the patch messages.
            foreach (var error in ErrorHandler.Errors)
            {
                result.AddMessage(error);
            }

            handler.ProgressChange(100);
            return result;
        }

        private MidiConvertResultCode ConvertMidiEvent()
        {
            // Clearing the states, the last percussion number and the TimeLine keeps timing and
            // state from leaking between files.
            EventStates = [];
            InsertInitialEvent();

            var hasError = false;
            LastPercussionNumber = -1;
            TimeLine = new TimeLine();

            foreach (var midiEvent in MidiEventsInfo.ConvertedMidiEvents)
            {
                var cmd = Utils.MidiEventServices.MidiEventCreate(this, midiEvent, Config);
                // An error from one event does not stop the loop; the remaining events are still
                // converted, and only the return value carries the failure.
                if (cmd.Execute() == MidiConvertResultCode.Error)
                {
                    hasError = true;
                }
            }
            // The end code is appended even when an event failed.
            AppendEndCodeEvent(TimeLine.LastEventTime);

            return hasError ? MidiConvertResultCode.Error : MidiConvertResultCode.Success;
        }

        protected override void InsertInitialEvent()
        {
        }


        protected override void AppendEndCodeEvent(long lastEventTime)
        {
            // The extra time is added on top of the gap to the file's last MIDI event time.
            var additional = AdditionalEndCodeTime(60); // 末尾に余計なdeltaTimeを追加する
            var delta = SeparateTempoChange(lastEventTime, MidiEventsInfo.LastMidiEventTime);

            var evend = new IxbeZo.EndCodeEventData(MidiEventConvertType.EndCode);
            // If delta plus the extra time is zero, AppendDeltaTimeEvent adds nothing and the end
            // code follows directly.
            AppendDeltaTimeEvent((int)delta + additional);
            EventStates.Add(evend);
        }

        /// <summary>
        /// Gaps up to the step (63, or 15 in SPI mode) become one short delta event. Larger gaps
        /// become long delta events of at most 2047 each. Zero adds nothing.
        /// </summary>
        internal void AppendDeltaTimeEvent(int deltaTime)
        {

            var step = 0x3f;
            if (Config.IsSPIFlash)
            {
                step = 0x0f;
            }
            if (deltaTime == 0)
            {
                return;
            }

            if (deltaTime <= step)
            {
                var deltad = new IxbeZo.DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTime);
                EventStates.Add(deltad);
                return;
            }

            // Example: 5000 gives 2047, 2047 and 906. In SPI mode, 20 exceeds 15 and gives a
            // single long event of 20.
            while (deltaTime > 2047) // マージン
            {
                EventStates.Add(new IxbeZo.LongDeltaTimeEventData(2047, MidiEventConvertType.LongDeltaTime));
                deltaTime -= 2047;
            }

            EventStates.Add(new IxbeZo.LongDeltaTimeEventData(deltaTime, MidiEventConvertType.LongDeltaTime));
        }
    }
}
