/*
 * Converts each NY6 MIDI file into a list of chip events. Convert first verifies the instrument
 * database and returns early, with its messages, if any of them is not a warning. For each file it
 * then sets MidiEventsInfo, reports over-limit channels and channels beyond 6, and runs
 * ConvertMidiEvent to fill EventStates. It measures the output size by replaying the events into
 * RawDataLength and stores an MXXFile. Finally it copies the used patches and the accumulated
 * errors into the result. Progress moves from 0 to 30, spreads 30 to 99 across the files, and ends
 * at 100.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY6;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    class NY6ConvertMidiEventData : AbstractConvertMidiEventData<NY6QMidiConfig>
    {
        internal NY6ConvertMidiEventData(IEnumerable<NY6MidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat idbFile, NY6QMidiConfig config)
            : base(midiFiles, idbFile, config)
        {
        }

        /// <summary>
        /// A new list is created for each file, so the list handed to a stored MXXFile is not
        /// reused by later files.
        /// </summary>
        internal List<NY6MidiEventConvertDataBase> EventStates { get; private set; }

        public override MessageMidiConvertFullResult Convert(IProgressHandler handler)
        {
            handler.ProgressChange(0);
            M6XFileResult midiConvertFullResult = new M6XFileResult
            {
                ConvertedTable = new Dictionary<NY6MidiInfoProvider, MXXFile<NY6QMidiConfig>>()
            };
            // Warnings alone do not stop conversion; they are kept as messages on the result.
            var checkIdbErrors = Idb2Verify(IdbFile);
            if (checkIdbErrors.Count > 0)
            {
                bool isException = false;
                foreach (var error in checkIdbErrors)
                {
                    midiConvertFullResult.AddMessage(error);
                    if (!error.IsWarning)
                        isException = true;
                }
                if (isException)
                    return midiConvertFullResult;
            }
            handler.ProgressChange(30);
            // The 30 to 99 range is split evenly by file count; with 3 files, each converted file
            // advances about 23.
            var singleFileProgress = new IncrementProgressHandler(new RangeProgressHandler(handler, 30, 99), MidiFiles.OfType<NY6MidiInfoProvider>().Count());
            foreach (NY6MidiInfoProvider midiFile in MidiFiles.OfType<NY6MidiInfoProvider>())
            {
                // MidiEventsInfo is shared state read by ConvertMidiEvent and AppendEndCodeEvent,
                // so it must be set before either runs.
                MidiEventsInfo = midiFile;
                foreach (int overLimitedRealChannel in midiFile.OverLimitedRealChannelNoteList)
                {
                    ErrorHandler.AddError(MidiErrorCode.W0005, midiFile.Name + ".mid", null, 0, new object[] { overLimitedRealChannel });
                }
                AddWarningOutOfMaxMidiChannel(midiFile, 6);
                // Files whose conversion returns Error, or that are already in the table, are not
                // stored, and the per-file progress is not advanced for them.
                if (ConvertMidiEvent() != MidiConvertResultCode.Error && !midiConvertFullResult.ConvertedTable.ContainsKey(midiFile))
                {
                    // RawDataLength only counts bytes. It follows the same serial-flash or chip
                    // branch as the exporter, so the recorded length matches that output form.
                    using (var printData = new RawDataLength())
                    {
                        foreach (NY6MidiEventConvertDataBase item in EventStates)
                        {
                            if (Config.IsSPIFlash)
                            {
                                item.ConvertToSPIChip(printData, IdbFile.InstrumentPatches, IdbFile.PercussionPatches, Config);
                            }
                            else
                            {
                                item.ConvertToChip(printData, IdbFile.InstrumentPatches, IdbFile.PercussionPatches, Config);
                            }
                        }
                        // The stored name is regenerated from the MIDI name, which is also kept as
                        // the source file name.
                        midiConvertFullResult.ConvertedTable.Add(midiFile, new MXXFile<NY6QMidiConfig>(midiFile.Name.RegenFileName(), midiFile.Name, EventStates, printData.Length));
                    }
                    singleFileProgress.ProgressChange(1);
                }
            }
            // PatchTable holds the patches gathered across all files, not just the last one.
            foreach (IdbFileV2Patch patch in PatchTable)
            {
                midiConvertFullResult.UsedPatches.Add(patch);
            }
            // Conversion errors are appended after any database messages added earlier.
            foreach (MidiConverterError err in ErrorHandler.Errors)
            {
                midiConvertFullResult.AddMessage(err);
            }
            handler.ProgressChange(100);
            return midiConvertFullResult;
        }

        /// <summary>
        /// This resets the per-file state and runs every event, even after one fails, so that all
        /// errors are reported. The end code is appended whether or not an error occurred.
        /// </summary>
        private MidiConvertResultCode ConvertMidiEvent()
        {
            EventStates = new List<NY6MidiEventConvertDataBase>();

            InsertInitialEvent();

            var hasError = false;
            // -1 marks that no percussion note has been seen yet in this file.
            LastPercussionNumber = -1;
            TimeLine = new TimeLine();
            foreach (MidiEvent midiEvent in MidiEventsInfo.ConvertedMidiEvents)
            {
                // The factory picks a handler for each event. The handler works through this
                // instance and appends to EventStates.
                if (MidiEventServices.MidiEventCreate<NY6ConvertMidiEventData, NY6QMidiConfig>(this, midiEvent, Config).Execute()
                    == MidiConvertResultCode.Error)
                {
                    hasError = true;
                }
            }
            AppendEndCodeEvent(TimeLine.LastEventTime);
            if (!hasError)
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
            // The extra time is the gap from the last converted event to the file's last MIDI
            // event, adjusted by SeparateTempoChange, plus AdditionalEndCodeTime's result.
            int notesTime = AdditionalEndCodeTime(0x3c);
            var addingDeltaTime = (int)SeparateTempoChange(lastEventTime, MidiEventsInfo.LastMidiEventTime);

            var noteOffEventData = new EndCodeEventData(MidiEventConvertType.EndCode);

            AppendDeltaTimeEvent(addingDeltaTime + notesTime);
            EventStates.Add(noteOffEventData);
        }

        /// <summary>
        /// Zero emits nothing. A value up to 63, or up to 15 for serial flash, becomes one
        /// DeltaTime event. Larger values become LongDeltaTime events of at most 2047 each. For
        /// example, 5000 gives 2047, 2047 and 906, and 40 on serial flash gives a single
        /// LongDeltaTime of 40.
        /// </summary>
        internal void AppendDeltaTimeEvent(int deltaTime)
        {
            int maxDeltaTime = 63;
            if (Config.IsSPIFlash)
            {
                maxDeltaTime = 15;
            }
            if (deltaTime == 0)
            {
                return;
            }
            if (deltaTime <= maxDeltaTime)
            {
                var noteOnEventData = new DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTime);
                EventStates.Add(noteOnEventData);
                return;
            }
            while (deltaTime > 2047)
            {
                EventStates.Add(new LongDeltaTimeEventData(2047, MidiEventConvertType.LongDeltaTime));
                deltaTime -= 2047;
            }
            EventStates.Add(new LongDeltaTimeEventData(deltaTime, MidiEventConvertType.LongDeltaTime));
        }
    }
}
