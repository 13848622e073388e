/*
 * Converts each NY7 MIDI input into an M7XFile of event records and collects files, used patches
 * and errors into one Md3FileConvertToM7XFileResult. Convert sets GetMidiEventsInfo for each file
 * and then calls ConvertMidiEvent. That method rebuilds EventStates and a fresh TimeLine and runs
 * each MIDI event through a handler from NY7MidiConvertDataFactory, which receives this object.
 * After all files are done, each melodic patch's real pitch range is recomputed from the note-on
 * records produced.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb2.MetaData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    class NY7ConvertMidiEventData : absConvertMidiEventData
    {
        public NY7ConvertMidiEventData(IEnumerable<NY7MidiInfoProvider> midiFiles, IdbFileV2Format idbFile) :
            base(midiFiles, idbFile)
        {
        }

        public List<NY7MidiEventConvertDataBase> EventStates { get; private set; }

        public override Md3FileConvertToM7XFileResult Convert()
        {
            var result = new Md3FileConvertToM7XFileResult();
            var midiToM7XList = new List<KeyValuePair<NY7MidiInfoProvider, M7XFile>>();
            // A failed IDB check returns at once, before any file is converted.
            if (Idb2Verify(IDBFile, ref result) == false)
            {
                return result;
            }

            // MIDIEvent変換処理
            foreach (NY7MidiInfoProvider midiFile in Md3MidiFiles)
            {
                // ConvertMidiEvent and AppendEndCodeEvent read GetMidiEventsInfo, so it must be
                // set before the call.
                GetMidiEventsInfo = midiFile;

                Md3FileConverterResults converterResult = ConvertMidiEvent();
                // The channel warning is recorded even when the file then fails and is skipped.
                AddWarningOutOfMaxMidiChannel(midiFile, ConversionSettings.NY7ChannelCount);

                if (converterResult == Md3FileConverterResults.Error)
                {
                    continue;
                }

                // EventStates is replaced with a new list for the next file, so this file's list
                // is not reused.
                M7XFile m7xFile = new M7XFile(AssemblerDefect.RegenFileName(midiFile.Name), EventStates);
                midiToM7XList.Add(new KeyValuePair<NY7MidiInfoProvider, M7XFile>(midiFile, m7xFile));
            }
            foreach (var m7xFile in midiToM7XList)
            {
                result.AddM7XFile(m7xFile.Key, m7xFile.Value);
            }

            // 結果用PatchTable
            foreach (var usedPatch in PatchTable)
            {
                result.UsedPatches.Add(usedPatch);
            }

            // エラー情報
            foreach (var error in this.ErrorHandler.Errors)
            {
                result.Errors.Add(error);
            }

            // 結果用surPatchesでの再ピッチレンジ設定変更
            IPatchCollection usedPatches = result.UsedPatches;
            // This runs last because it reads the converted events of every file and updates the
            // patches already copied into the result.
            GetRealMidiUsedPitchRange(midiToM7XList, ref usedPatches);

            return result;
        }

        private Md3FileConverterResults ConvertMidiEvent()
        {
            EventStates = new List<NY7MidiEventConvertDataBase>();

            InsertInitialEvent();

            bool hasError = false;
            // Percussion tracking and the timeline restart for each file. The loop keeps going
            // after an error so every failing event of the file is reported.
            LastPercussionNumber = -1;

            this.TimeLine = new TimeLine();
            foreach (MidiEvent tempEvent in GetMidiEventsInfo.ConvertedMidiEvents)
            {
                var result = NY7MidiConvertDataFactory.Create(this, tempEvent).Execute();
                if (result == Md3FileConverterResults.Error)
                {
                    hasError = true;
                }
            }

            AppendEndCodeEvent(this.TimeLine.LastEventTime);

            return hasError == false ? Md3FileConverterResults.Success : Md3FileConverterResults.Error;
        }

        protected override void InsertInitialEvent()
        {
            // Both counts are ratios to TimeBase truncated to int. The tempo count and envelope
            // base events come first, at time 0.
            int timeBase = (int)(ConversionSettings.EnvelopeServiceTime / ConversionSettings.TimeBase);
            int firmwareTimeBase = (int)(FirmwareTimeBase / ConversionSettings.TimeBase);

            TempoCountEventData tempo = new TempoCountEventData(0, firmwareTimeBase, NY7MidiEventConvertType.SetTempoCount);
            EnvelopeBaseEventData envelopBase = new EnvelopeBaseEventData(0, timeBase, NY7MidiEventConvertType.SetEnvelopeBaseCount);

            EventStates.Add(tempo);
            EventStates.Add(envelopBase);
        }

        protected override void AppendEndCodeEvent(long lastEventTime)
        {
            int additionalEndCodeTime = AdditionalEndCodeTime();

            // The end time is the last event time passed through SeparateTempoChange, plus
            // AdditionalEndCodeTime.
            EndCodeEventData eedata = new EndCodeEventData(
                (int)SeparateTempoChange(lastEventTime, GetMidiEventsInfo.LastMidiEventTime) + additionalEndCodeTime,
                NY7MidiEventConvertType.EndCode);
            EventStates.Add(eedata);
        }

        internal void AppendLongDeltaTimeEvent(int longDeltaTime)
        {
            // Deltas up to 0xFFF add no record. 0x1000 and above append one LongDeltaTime event at
            // time 0 carrying the whole value.
            if (longDeltaTime <= 0xFFF)
            {
                return;
            }

            LongDeltaTimeEventData eedata = new LongDeltaTimeEventData(0, longDeltaTime, NY7MidiEventConvertType.LongDeltaTime);
            EventStates.Add(eedata);
        }

        protected void GetRealMidiUsedPitchRange(
            IEnumerable<KeyValuePair<NY7MidiInfoProvider, M7XFile>> midToM7XList,
            ref IPatchCollection usedPatches)
        {
            // Note-ons on the percussion channel are left out and percussion patches are skipped
            // below, so only melodic ranges change.
            List<NoteOnEventData> noteOnDataList = new List<NoteOnEventData>();
            foreach (var midToM7X in midToM7XList)
            {
                foreach (NY7MidiEventConvertDataBase eventData in midToM7X.Value.ConvertEventData)
                {
                    switch (eventData.MidiEventConvertType)
                    {
                        case NY7MidiEventConvertType.NoteOn:
                            var noteOn = eventData as NoteOnEventData;
                            if (noteOn.NoteOnEvent.Channel != Constants.PercussionChannel)
                            {
                                noteOnDataList.Add(noteOn);
                            }
                            break;
                    }

                }
            }

            foreach (var patch in usedPatches)
            {
                if (patch.IsPercussion != true)
                {
                    // Starting min at the maximum and max at the minimum lets the first matching
                    // note set both. A patch no note uses keeps min NY7MaxPitch and max
                    // NY7MinPitch.
                    int minRealPitch = Constants.NY7MaxPitch;
                    int maxRealPitch = Constants.NY7MinPitch;
                    foreach (var noteOn in noteOnDataList)
                    {
                        if (noteOn.UsedPatch.Id != patch.Id) continue;

                        if (noteOn.NoteOnEvent.NoteNumber < minRealPitch)
                        {
                            minRealPitch = noteOn.NoteOnEvent.NoteNumber;
                        }

                        if (noteOn.NoteOnEvent.NoteNumber > maxRealPitch)
                        {
                            maxRealPitch = noteOn.NoteOnEvent.NoteNumber;
                        }
                    }
                    patch.MidiUsedPitchRange = new MidiUsedPitch(minRealPitch, maxRealPitch);
                }
            }
        }
    }
}
