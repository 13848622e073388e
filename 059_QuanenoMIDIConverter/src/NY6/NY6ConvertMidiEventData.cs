/*
 * Converts each MIDI input into a list of NY6 event objects and gathers the results. Convert first
 * checks the IDB file, then handles each input in turn: it sets GetMidiEventsInfo, and
 * ConvertMidiEvent builds a fresh EventStates list from converters made by the factory. Each input
 * without errors is wrapped as an M6XFile. The patch table and all errors are then copied into the
 * result. Last, each non-percussion patch gets its used note range from the note-on events of
 * those files. EventStates, GetMidiEventsInfo, TimeLine and LastPercussionNumber are shared
 * per-input state that the factory's converters reach through the object passed to them.
 */
namespace Quaneno.MIDIConverter.NY6
{
    using NAudio.Midi;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Quaneno.Audio.Idb2;

    internal class NY6ConvertMidiEventData : absConvertMidiEventData
    {
        /// <summary>
        /// Initializes a new instance of the NY6ConvertMidiEventData.
        /// </summary>
        /// <param name="midiFiles">MIDI files</param>
        /// <param name="idbFile">IDB file</param>
        public NY6ConvertMidiEventData(IEnumerable<MidiInfoProvider> midiFiles, IdbFileV2Format idbFile)
            : base(midiFiles, idbFile)
        {
        }

        public List<NY6MidiEventConvertDataBase> EventStates { get; private set; }

        public override Md3FileConvertToM7XFileResult Convert()
        {
            var result = new Md3FileConvertToM7XFileResult();
            var m6XFiles = new List<KeyValuePair<NY6MidiInfoProvider, M6XFile>>();
            var forUsedPitchMidiFiles = new List<M6XFile>();

            // If verification fails, the result returns with no files converted.
            if (!Idb2Verify(IDBFile, ref result))
            {
                return result;
            }

            // Each item is cast to NY6MidiInfoProvider by the foreach, so other provider types
            // throw InvalidCastException here.
            foreach (NY6MidiInfoProvider md3File in Md3MidiFiles)
            {
                // This must be set before ConvertMidiEvent, which reads the current input's events
                // and last event time from it.
                GetMidiEventsInfo = md3File;


                // make channel warning
                AddWarningOutOfMaxMidiChannel(md3File, ConversionSettings.NY6ChannelCount);

                // Convert MidiEvent to NY6 data.
                var convRet = ConvertMidiEvent();

                // A failed input produces no file, but its errors still reach the result through
                // ErrorHandler below.
                if (convRet != Md3FileConverterResults.Error)
                {
                    var m6x = new M6XFile(AssemblerDefect.RegenFileName(md3File.Name), EventStates);
                    m6XFiles.Add(new KeyValuePair<NY6MidiInfoProvider, M6XFile>(md3File, m6x));
                    forUsedPitchMidiFiles.Add(m6x);
                }
            }

            // Reflect m6x files to result value
            foreach (var m7x in m6XFiles)
            {
                result.AddM6XFile(m7x.Key, m7x.Value);
            }

            // Reflect used patch to result value.
            foreach (var usedPatch in PatchTable)
            {
                result.UsedPatches.Add(usedPatch);
            }

            // Reflect convert errors.
            foreach (var err in ErrorHandler.Errors)
            {
                result.Errors.Add(err);
            }

            // Get used pitch to use play
            var usedPatches = result.UsedPatches;
            // Runs after UsedPatches is filled, because it sets ranges on those patch objects.
            GetRealMidiUsedPitchRange(forUsedPitchMidiFiles, ref usedPatches);

            return result;
        }

        /// <summary>
        /// Convert MidiEvent to NY6 codes.
        /// </summary>
        /// <returns>Convert results</returns>
        private Md3FileConverterResults ConvertMidiEvent()
        {
            // A new list for each input keeps the previous M6XFile's events separate from this
            // input's.
            this.EventStates = new List<NY6MidiEventConvertDataBase>();

            // Insert initial event.
            InsertInitialEvent();


            // Determining parameters
            var errDetected = false;
            // The percussion tracking and the timeline are reset so that no state carries over
            // from the previous input.
            LastPercussionNumber = -1;
            TimeLine = new TimeLine();
            // Convert midi event data.
            foreach (var midiEvent in GetMidiEventsInfo.ConvertedMidiEvents)
            {
                // Conversion continues after an error, so every failing event reports its error in
                // one pass.
                if (NY6MidiConvertDataFactory.Create(this, midiEvent).Execute() == Md3FileConverterResults.Error)
                {
                    errDetected = true;
                }

            }

            // The end code is appended even when errors occurred; Convert then discards the list.
            AppendEndCodeEvent(this.TimeLine.LastEventTime);

            // Error detected in conversion.
            if (errDetected)
            {
                return Md3FileConverterResults.Error;
            }


            return Md3FileConverterResults.Success;
        }

        protected override void InsertInitialEvent()
        {
        }

        protected override void AppendEndCodeEvent(long lastEventTime)
        {
            var additionalEndCodeTime = AdditionalEndCodeTime();
            // The gap is measured from the last converted event to the file's last MIDI event,
            // through SeparateTempoChange, and truncated to int. It is then lengthened by
            // AdditionalEndCodeTime.
            var deltaTime = (int)SeparateTempoChange(lastEventTime, GetMidiEventsInfo.LastMidiEventTime);

            var endCodeEvent = new EndCodeEventData(NY6MidiEventConvertType.EndCode);

            // The delay goes in before the end code, and a total of zero adds no delta event.
            AppendDeltaTimeEvent(deltaTime + additionalEndCodeTime);
            this.EventStates.Add(endCodeEvent);
        }

        /// <summary>
        /// Append delta time event to NY6 fileData
        /// </summary>
        /// <param name="deltaTime">Delta time</param>
        internal void AppendDeltaTimeEvent(int deltaTime)
        {
            // A zero delay emits nothing, because events at the same time need no spacer.
            if (deltaTime == 0)
            {
            }
            else if (deltaTime <= 63 // 0x3f
                )
            {
                // Delays up to 63 fit the 6-bit short delta field.
                var deltaTimeEvent =
                    new DeltaTimeEventData(deltaTime, NY6MidiEventConvertType.DeltaTime);
                this.EventStates.Add(deltaTimeEvent);
            }
            else
            {
                // workaround Long delta time bug.
                while (deltaTime > 2047)
                {
                    // 0x7ff
                    this.EventStates.Add(new LongDeltaTimeEventData(2047, NY6MidiEventConvertType.LongDeltaTime));
                    // 2047 is the largest value that fits the 11 bits of a long delta, so a delay
                    // of 5000 becomes chunks of 2047, 2047 and 906.
                    deltaTime = deltaTime - 2047;
                }
                this.EventStates.Add(new LongDeltaTimeEventData(deltaTime, NY6MidiEventConvertType.LongDeltaTime));
            }
        }

        /// <summary>
        /// Get used pitch.
        /// </summary>
        /// <param name="m6XFiles">m6x files</param>
        /// <param name="usedPatches">Used patches</param>
        private void GetRealMidiUsedPitchRange(IEnumerable<M6XFile> m6XFiles, ref IPatchCollection usedPatches)
        {
            // Only non-percussion note-ons are collected, and percussion is judged by the real
            // channel.
            var noteOnEventList = new List<NoteOnEventData>();
            foreach (var m6x in m6XFiles)
            {
                foreach (var eventData in m6x.ConvertEventData)
                {
                    var convertType = eventData.MidiEventConvertType;
                    if (convertType == NY6MidiEventConvertType.NoteOn)
                    {
                        // The as-cast relies on every NoteOn-typed event being a NoteOnEventData;
                        // any other object would give null and then throw at the channel check.
                        var convertedEventData = eventData as NoteOnEventData;
                        if (convertedEventData.NoteOnEvent.Channel != Constants.PercussionChannel)
                        {
                            noteOnEventList.Add(convertedEventData);
                        }
                    }
                }
            }
            //append to Instruments with notOnEventdata

            foreach (var patch in usedPatches)
            {
                if (!patch.IsPercussion)
                {
                    // The minimum starts high and the maximum starts low, so notes 48, 60 and 55
                    // give a range of 48 to 60. A patch with no notes keeps the range from
                    // NY7MaxPitch to NY7MinPitch.
                    var minNote = Constants.NY7MaxPitch;
                    var maxNote = Constants.NY7MinPitch;

                    foreach (var noteOnEventData in noteOnEventList)
                    {
                        if (noteOnEventData.UsedPatch.Id == patch.Id)
                        {
                            if (noteOnEventData.NoteOnEvent.NoteNumber < minNote)
                            {
                                minNote = noteOnEventData.NoteOnEvent.NoteNumber;
                            }
                            if (noteOnEventData.NoteOnEvent.NoteNumber > maxNote)
                            {
                                maxNote = noteOnEventData.NoteOnEvent.NoteNumber;
                            }
                        }
                    }
                    patch.MidiUsedPitchRange = new MidiUsedPitch(minNote, maxNote);
                }
            }
        }
    }
}
