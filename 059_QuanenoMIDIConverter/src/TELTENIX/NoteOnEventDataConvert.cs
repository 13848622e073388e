/*
 * Turns one note event of the TELTENIX tone conversion into events appended to
 * Conversion.EventStates: beat events covering the time since the previous event, then either a
 * voice-melody event for a note-on on track 3 or a tone-pitch event for any other track.
 * Conversion.LastTick and LastNoteTrack carry state between calls, so each call measures its gap
 * from the event handled before it. Problems are recorded on Conversion.ErrorHandler, mostly
 * through AddErrorMessage, which merges repeats of one message into a single error with several
 * detail lines, and Execute still returns Success.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System;
using System.IO;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    /// For NY-8L
    /// </summary>
    internal class NoteOnEventDataConvert : TELTENIXMidiEventConvertFunctionBase
    {
        private readonly TELTENIXNoteOnEvent _noteOnEvent;
        /// <summary>
        /// The chip's voice clock; dividing it by a sample's rate gives the divider that the pitch
        /// value below is built from.
        /// </summary>
        private const double _voiceSampleRateClockFrequency = 1000000; //voice sample rate = 1 MHz


        public NoteOnEventDataConvert(TELTENIXConvertToneEventData convertMidiEventData, TELTENIXNoteOnEvent noteOn, TELTENIXToneConfig config) : base(convertMidiEventData, config)
        {
            _noteOnEvent = noteOn;
        }

        /// <summary>
        /// Execute for Conversion
        /// </summary>
        public override MidiConvertResultCode Execute()
        {
            // Ticks since the previously handled event; LastTick is updated at the end of every
            // call that gets past the next check.
            long delta = _noteOnEvent.AbsoluteTime - Conversion.LastTick;
            // An event that is not a note-on, at the same tick and on the same track as the last
            // one, produces no events and leaves the shared state as it is.
            if (_noteOnEvent.IsNoteOnEvent == false && delta == 0 && _noteOnEvent.Track == Conversion.LastNoteTrack) return MidiConvertResultCode.Success;

            //Make beat event before sound
            if (delta != 0)
            {
                //BeatEventData
                TempoEvent tempo = Conversion.FindTempoEvent(_noteOnEvent.AbsoluteTime);

                // The real-time gap is rounded away from zero and made positive by Math.Abs, so a
                // negative tick delta still yields a positive count.
                int realTimeFromLastNote = (int)Math.Abs(Math.Round(Conversion.CalculateRealTimeForTimeBase(delta, tempo.Tempo), MidpointRounding.AwayFromZero));

                // Gaps over 255 are split into 255-unit beat events built with false, and the
                // remainder gets one event built with true: 600 gives 255, 255 and then 90.
                while (realTimeFromLastNote > 255)
                {
                    BeatEventData be = new BeatEventData(MidiEventConvertType.Beat, false, 255, _noteOnEvent.Track);
                    Conversion.EventStates.Add(be);

                    realTimeFromLastNote -= 255;
                }

                BeatEventData bed = new BeatEventData(MidiEventConvertType.Beat, true, realTimeFromLastNote, _noteOnEvent.Track);
                Conversion.EventStates.Add(bed);
            }

            //melody
            // The voice track's note-off adds no event, so the sample is not played again.
            if (_noteOnEvent.Track == 3 && _noteOnEvent.IsNoteOnEvent)
            {
                // The voice index must point into a loaded instrument file list; otherwise the
                // else branch below records an error and no melody event is added.
                if (Config.InstrumentFiles != null && 0 <= Conversion.VoiceMelodyIndex && Conversion.VoiceMelodyIndex < Config.InstrumentFiles.Count)
                {
                    TelteNixInstrumentFile instrumentFile = Config.InstrumentFiles[Conversion.VoiceMelodyIndex];

                    // A missing file only adds an error here; the read below is still attempted.
                    if (File.Exists(instrumentFile.FilePath) == false)
                    {
                        string description = Path.GetFileName(instrumentFile.FilePath) + " is not found.";
                        Conversion.ErrorHandler.AddError(new MidiConverterError(description, false));
                    }
                    AudioSourceResult rc = AudioManager.Read(instrumentFile.FilePath, new AudioReadConfigure() { IsReadFormat = true, FileType = FileType.Wav });
                    if (rc.IsReadOk && rc.AudioSource is WavFile wavFile)
                    {
                        //Sample rate calculation
                        double sampleRate = wavFile.Format.SamplesPerSecond;

                        double targetFreqency = Conversion.PitchFreqencyTable.GetFreqencyByPitch(_noteOnEvent.NoteNumber);
                        double sourceFreqency = Conversion.PitchFreqencyTable.GetFreqencyByPitch(instrumentFile.BasePitch);

                        // For a 16000 Hz sample, 1000000 / 16000 - 1 = 61.5; a target frequency
                        // twice the source frequency doubles that to 123.
                        double voiceSampleRateClock = (_voiceSampleRateClockFrequency / sampleRate) - 1;
                        double multiplyRatio = targetFreqency / sourceFreqency;

                        // The cast truncates toward zero, so 61.5 becomes 61.
                        int result = (int)(voiceSampleRateClock * multiplyRatio);

                        // Values outside 49 to 250 are clamped to the nearest bound and an
                        // over-range error is recorded; the melody event below is still added with
                        // the clamped value.
                        if (result < 49 || result > 250)
                        {
                            if (result < 49) result = 49;
                            else result = 250;

                            MidiLocation midiLocation = MidiEventHelper.CalculateMidiLocation(Conversion.MidiEventsInfo.TimeSignatures, Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote,
                                _noteOnEvent.Channel, _noteOnEvent.AbsoluteTime);

                            string pitch = PitchTable.GetPitchStringByInt(_noteOnEvent.NoteNumber);
                            string file = Path.GetFileName(Conversion.MidiEventsInfo.FilePath);
                            MidiConverterError err = new MidiConverterError("Over supported pitch range in " + file, true);
                            // The detail line labels the channel as Track; AddErrorMessage
                            // collects such lines under one shared description.
                            string detail = "Track = " + _noteOnEvent.Channel.ToString() + ", Pitch = " + pitch + "(" + _noteOnEvent.NoteNumber.ToString() + "), Location[M:B:T] = " + midiLocation.Measure.ToString() + ":" + midiLocation.Beat.ToString() + ":" + midiLocation.Tick.ToString();
                            err.Descriptions.Add(detail);

                            AddErrorMessage(err);
                        }

                        Conversion.EventStates.Add(new VoiceMelodyEventData(MidiEventConvertType.VoiceMelody, Conversion.VoiceMelodyIndex, result, _noteOnEvent.NoteNumber));
                    }
                    else
                    {
                        string err = Path.GetFileName(instrumentFile.FilePath) + " open fail.";
                        Conversion.ErrorHandler.AddError(new MidiConverterError(err, false));
                    }
                }
                else
                {
                    // No melody event is added on this path, but the beat events above and the
                    // state update below still take effect.
                    MidiLocation midiLocation = MidiEventHelper.CalculateMidiLocation(Conversion.MidiEventsInfo.TimeSignatures, Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote,
                                _noteOnEvent.Channel, _noteOnEvent.AbsoluteTime);

                    string pitch = PitchTable.GetPitchStringByInt(_noteOnEvent.NoteNumber);
                    string file = Path.GetFileName(Conversion.MidiEventsInfo.FilePath);
                    MidiConverterError err = new MidiConverterError("There is no instrument files or instrument index = " + Conversion.VoiceMelodyIndex.ToString() + " is invalid  in " + file, false);
                    string detail = "Track = " + _noteOnEvent.Channel.ToString() + ", Pitch = " + pitch + "(" + _noteOnEvent.NoteNumber.ToString() + "), Location[M:B:T] = " + midiLocation.Measure.ToString() + ":" + midiLocation.Beat.ToString() + ":" + midiLocation.Tick.ToString();
                    err.Descriptions.Add(detail);

                    AddErrorMessage(err);
                }
            }
            else if (_noteOnEvent.Track != 3)
            {
                //Pitch check
                bool isPass = true;
                // Tracks 1 and 2 are checked against their own pitch tables, and any other track
                // besides 3 passes without a check; IsNoteOnEvent is not tested here, so note-offs
                // on these tracks also become tone-pitch events.
                if (_noteOnEvent.Track == 1) isPass = Conversion.Tone1PitchFreqencyTable.ContainsPitch(_noteOnEvent.NoteNumber);
                else if (_noteOnEvent.Track == 2) isPass = Conversion.Tone2PitchFreqencyTable.ContainsPitch(_noteOnEvent.NoteNumber);

                // The location here is calculated with channel 0, while the error paths pass the
                // event's channel.
                if (isPass) Conversion.EventStates.Add(new TonePitchEventData(MidiEventConvertType.TonePitch, _noteOnEvent, MidiEventHelper.CalculateMidiLocation(Conversion.MidiEventsInfo.TimeSignatures, Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote, 0, _noteOnEvent.AbsoluteTime)));
                else
                {
                    MidiLocation midiLocation = MidiEventHelper.CalculateMidiLocation(Conversion.MidiEventsInfo.TimeSignatures, Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote,
                                _noteOnEvent.Channel, _noteOnEvent.AbsoluteTime);

                    string pitch = PitchTable.GetPitchStringByInt(_noteOnEvent.NoteNumber);
                    string file = Path.GetFileName(Conversion.MidiEventsInfo.FilePath);
                    MidiConverterError err = new MidiConverterError("Over supported pitch range in " + file, false);
                    string detail = "Track = " + _noteOnEvent.Channel.ToString() + ", Pitch = " + pitch + "(" + _noteOnEvent.NoteNumber.ToString() + "), Location[M:B:T] = " + midiLocation.Measure.ToString() + ":" + midiLocation.Beat.ToString() + ":" + midiLocation.Tick.ToString();
                    err.Descriptions.Add(detail);

                    AddErrorMessage(err);
                }
            }

            // Updated on every path past the early return, error paths included, so the next
            // event's delta starts from this tick.
            Conversion.LastTick = _noteOnEvent.AbsoluteTime;
            Conversion.LastNoteTrack = _noteOnEvent.Track;

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Adds an error unless one with the same Description already exists; then only the detail
        /// lines that one lacks are appended, so two out-of-range notes in one file give one error
        /// with two details. A null argument is ignored.
        /// </summary>
        private void AddErrorMessage(MidiConverterError midiConverterError)
        {
            if (midiConverterError != null)
            {
                bool isSameMessage = false;
                foreach (MidiConverterError errMessage in Conversion.ErrorHandler.Errors)
                {
                    //Same error message
                    if (errMessage.Description == midiConverterError.Description)
                    {
                        isSameMessage = true;
                        //Add Detail message
                        foreach (string detail in midiConverterError.Descriptions)
                        {
                            bool isDuplicate = false;
                            foreach (string dup in errMessage.Descriptions)
                            {
                                if (dup == detail)
                                {
                                    isDuplicate = true;
                                    break;
                                }
                            }

                            if (isDuplicate == false) errMessage.Descriptions.Add(detail);
                        }
                        // Only the first error with a matching description receives the details.
                        break;
                    }
                }

                // Errors added directly through ErrorHandler.AddError elsewhere in Execute bypass
                // this merging.
                if (isSameMessage == false) Conversion.ErrorHandler.AddError(midiConverterError);
            }
        }
    }
}
