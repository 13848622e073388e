/*
 * Converts each MIDI file into a list of chip events and gathers the files, used patches and
 * messages into one M7X result. Convert first checks the instrument database and stops only on a
 * non-warning message. For each file, ConvertMidiEvent rebuilds EventStates and resets velocity,
 * percussion and timeline state. It then runs one handler per MIDI event and closes with a delta
 * time and an end code. Each event then computes its chip form against a RawDataLength, whose
 * total is stored with the file.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.NY7V2;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QFile;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Converter for the VALRATRA V2 event format. It turns each MIDI file into a list of chip events,
    /// EventStates, that is rebuilt for every file.
    /// </summary>
    internal class NY7V2ConvertMidiEventData : AbstractConvertMidiEventData<NY7QMidiConfig>
    {
        #region Constructors     

        internal NY7V2ConvertMidiEventData(IEnumerable<NY7MidiInfoProvider> midiFiles, InstrumentDatabaseFileFormat idbFile, NY7QMidiConfig config)
            : base(midiFiles, idbFile, config)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// A new list is assigned for each file rather than cleared, so a list already handed to an
        /// earlier MXXFile is not touched by later files.
        /// </summary>
        internal List<NY7V2MidiEventConvertDataBase> EventStates { get; private set; }

        #endregion

        #region Methods

        public override MessageMidiConvertFullResult Convert(IProgressHandler handler)
        {

            handler.ProgressChange(0);
            var result = new M7XFileResult()
            {
                ConvertedTable = new Dictionary<NY7MidiInfoProvider, MXXFile<NY7QMidiConfig>>()
            };

            var idbResult = this.Idb2Verify(this.IdbFile);

            // Warnings are recorded and conversion goes on; any non-warning message returns the
            // result with no files converted.
            if (idbResult.Count != 0)
            {
                bool isFatal = false;
                foreach(var r in idbResult)
                {
                    result.AddMessage(r);
                    if (r.IsWarning == false)
                    {
                        isFatal = true;
                    }
                }

                if (isFatal) return result;
            }

            handler.ProgressChange(30);

            // Each VALRATRA file takes one equal step of the 30 to 99 range. With 7 files, each step is
            // about 10 percent.
            var progress = new IncrementProgressHandler(new RangeProgressHandler(handler, 30, 99), this.MidiFiles.OfType<NY7MidiInfoProvider>().Count());
            foreach (var midiFile in this.MidiFiles.OfType<NY7MidiInfoProvider>())
            {
                // ConvertMidiEvent and AppendEndCodeEvent read MidiEventsInfo, so it must be set
                // before the call.
                this.MidiEventsInfo = midiFile;
                var rt =this.ConvertMidiEvent();

                // The channel warning is added even when this file's conversion failed.
                this.AddWarningOutOfMaxMidiChannel(midiFile, 8);
                // A failed file gets no entry and no progress step, so progress may stop short of
                // 99 before the final 100.
                if (rt == MidiConvertResultCode.Error) continue;

                // If a provider appears twice, it is converted again but only its first result is
                // kept.
                if (!result.ConvertedTable.ContainsKey(midiFile))
                {
                    // One length counter is shared by all events of this file, and its total is
                    // read before it is disposed.
                    using (RawDataLength length = new RawDataLength())
                    {
                        foreach (var eventState in this.EventStates)
                        {
                            eventState.ConvertToChip(length, this.IdbFile.InstrumentPatches, this.IdbFile.PercussionPatches, Config);
                        }
                        result.ConvertedTable.Add(
                            midiFile,
                            new MXXFile<NY7QMidiConfig>(
                                Services.RegenFileName(midiFile.Name),
                                midiFile.Name,
                                this.EventStates,
                                length.Length));
                    }
                    progress.ProgressChange(1);
                }
            }

            // PatchTable gathers patches across all files, so used patches are reported once for
            // the whole run.
            foreach (var patch in PatchTable)
            {
                result.UsedPatches.Add(patch);
            }
            foreach (var error in this.ErrorHandler.Errors)
            {
                result.AddMessage(error);
            }
            
            handler.ProgressChange(100);

            return result;
        }

        /// <summary>
        /// A failing event does not stop the rest. The file is reported as Error if any one of its
        /// events failed.
        /// </summary>
        private MidiConvertResultCode ConvertMidiEvent()
        {
            EventStates = new List<NY7V2MidiEventConvertDataBase>();

            // Tempo and envelope setup events come before any converted MIDI event.
            this.InsertInitialEvent();

            bool hasError = false;

            // Per-file state is reset here, so velocities and the last percussion number do not
            // carry over from the previous file.
            this.CurrentVelocity = new Dictionary<int, int>();
            this.LastPercussionNumber = -1;
            this.TimeLine = new TimeLine();
            foreach (var midiEvent in MidiEventsInfo.ConvertedMidiEvents)
            {
                var rt = MidiEventServices.NY7V2MidiEventCreate<NY7V2ConvertMidiEventData, NY7QMidiConfig>(this, midiEvent, Config).Execute();
                if (rt == MidiConvertResultCode.Error) hasError = true;
            }
            
            // The end code is placed after the last time the timeline recorded.
            this.AppendEndCodeEvent(this.TimeLine.LastEventTime);

            if (!hasError)
                return MidiConvertResultCode.Success;
            else
                return MidiConvertResultCode.Error;
        }

        protected override void InsertInitialEvent()
        {
            // The cast truncates. For example, 5.12 / 0.64 gives 8, and 5.12 / 1.0 gives 5.
            var convertTime = (int)(Config.EnvelopeServiceTime / Config.TimeBase);
            var tempo = new TempoCountEventData((int)(FirmwareTimeBase / Config.TimeBase), MidiEventConvertType.SetTempoCount);
            var envelope = new EnvelopeBaseEventData(convertTime, MidiEventConvertType.SetEnvelopeBaseCount);
            this.EventStates.Add(tempo);
            this.EventStates.Add(envelope);
        }

        protected override void AppendEndCodeEvent(long lastEventTime)
        {
            // The extra time from AdditionalEndCodeTime is added to the remaining delta, and both
            // go out as one delta before the end code.
            var additionalEndTime = AdditionalEndCodeTime(60);
            var deltaTime = SeparateTempoChange(lastEventTime, MidiEventsInfo.LastMidiEventTime);
            var endCode = new EndCodeEventData(MidiEventConvertType.EndCode);
            AppendDeltaTimeEvent((int)deltaTime + additionalEndTime);
            EventStates.Add(endCode);
        }

        /// <summary>
        /// A delta of zero emits nothing, and a delta up to 255 becomes a single low event. Larger
        /// values above 0xFFF are taken off in 0xFFF chunks, each written as a low/high pair. For
        /// example, 5000 leaves 905 after one chunk, and that 905 is then written as a low/high
        /// pair as well.
        /// </summary>
        internal void AppendDeltaTimeEvent(int deltaTime)
        {
            if (deltaTime == 0) return;
            if (deltaTime <= 255)
            {
                var dataLow = new DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTimeLow);
                this.EventStates.Add(dataLow);
                return;
            }
            else
            {
                while (deltaTime > 0xFFF)
                {
                    this.EventStates.Add(new DeltaTimeEventData(255, MidiEventConvertType.DeltaTimeLow));
                    this.EventStates.Add(new DeltaTimeEventData(0xFFF, MidiEventConvertType.DeltaTimeHigh));
                    deltaTime -= 0xFFF;
                }
                if (deltaTime <= 255)
                {
                    this.EventStates.Add(new DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTimeLow));
                }
                else
                {
                    this.EventStates.Add(new DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTimeLow));
                    this.EventStates.Add(new DeltaTimeEventData(deltaTime, MidiEventConvertType.DeltaTimeHigh));
                }
                return;
            }
        }
        #endregion
    }
}
