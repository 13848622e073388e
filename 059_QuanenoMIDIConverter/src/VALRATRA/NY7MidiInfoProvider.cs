/*
 * Loads a MIDI file through the base provider and, during construction, filters its events into
 * ConvertedMidiEvents plus side lists of markers, tempos, drum patch numbers and pitch-bend
 * ranges. MidiEventFilter walks each track with its own state and dispatches on command code.
 * Notes are paired with the patch that should sound them; volume and modulation controllers,
 * markers and tempo changes are kept; pitch bends are thinned against a threshold set by RPN data
 * entry. Only after the filter has run does the constructor call FindMaxUsedPitchBendSemitone and
 * then RemoveEventAfterMaxNoteOff.
 */
using System;
using System.Linq;

using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.VALRATRA
{
    public class NY7MidiInfoProvider : MidiInfoProvider
    {
        private const int ICMaxChannelNum = 8;

        /// <summary>
        /// Gives the highest non-percussion channel among the kept events, or 0 when there is none;
        /// events on channels 1, 3 and the percussion channel give 3.
        /// </summary>
        public int UsedMIDIMaxChannel
        {
            get 
            {
                int max = -1;
                foreach (MidiEvent ev in ConvertedMidiEvents)
                {
                    if (ev.Channel != Constants.PercussionChannel && ev.Channel > max)
                    {
                        max = ev.Channel;
                    }
                }

                if (max != -1)
                    return max;
                
                return 0;
            }
        }
        public bool IsVibratoUse { get; private set; }

        public NY7MidiInfoProvider(string midiFile)
            : base(midiFile)
        {
            IsVibratoUse = false;
            // Cleared before filtering so the list holds only the ranges the filter adds from this
            // file's data entries.
            PitchWheelRangeSettings.Clear();
            MidiEventFilter();
            FindMaxUsedPitchBendSemitone();
            RemoveEventAfterMaxNoteOff();
        }

        #region MIDIデータフィルタ

        /// <summary>
        /// MIDIデータ調整
        /// </summary>
        protected void MidiEventFilter()
        {
            int numTracks = ConvertMidiFile.Events.Tracks;

            for (int track = 0; track < numTracks; track++)
            {
                // Per-track state: the last kept bend value and time, the threshold base, and
                // whether an RPN was selected. The starting values int.MaxValue and -1 make the
                // first bend of each track pass the checks below.
                int pitch = int.MaxValue;
                long befWheelTime = -1;

                // 8192/2 = 4096 serves as the threshold base until a data entry on this track sets
                // a range.
                long pitchRange = 8192 / 2;
                bool isRpn = false;

                foreach (MidiEvent ev in ConvertMidiFile.Events.GetTrackEvents(track))
                {
                    switch (ev.CommandCode)
                    {
                        case MidiCommandCode.NoteOn:
                            {
                                NoteOnEvent noteOnEvent = ev as NoteOnEvent;

                                NoteOnProcess(noteOnEvent);
                            }
                            break;
                        case MidiCommandCode.ControlChange:
                            {
                                ControlChangeEvent controlChange = ev as ControlChangeEvent;

                                // Only modulation and volume controllers reach the output; the RPN
                                // and data-entry handling below changes filter state and range
                                // settings only.
                                switch (controlChange.Controller)
                                {
                                    // ビブラート
                                    case MidiController.ModulationWheel:
                                        ConvertedMidiEvents.Add(controlChange);
                                        IsVibratoUse = true;
                                        break;
                                    case MidiController.Volume:
                                        ConvertedMidiEvents.Add(controlChange);

                                        break;
                                }

                                // Either RPN select controller arms the next data-entry MSB,
                                // whatever parameter number was chosen.
                                if (controlChange.Controller == MidiController.RegisteredParameterNumberLSB || controlChange.Controller == MidiController.RegisteredParameterNumberMSB)
                                {
                                    isRpn = true;
                                }

                                // RPN No.6 DataEntry MSB
                                if (controlChange.Controller == MidiController.DataEntryMsb && isRpn)
                                {
                                    // The value is clamped to 1-12 inside the event itself, and
                                    // the lower bound keeps the division below from dividing by
                                    // zero.
                                    if (controlChange.ControllerValue == 0)
                                    {
                                        controlChange.ControllerValue = 1;
                                    }

                                    if (controlChange.ControllerValue > 12)
                                    {
                                        controlChange.ControllerValue = 12;
                                    }

                                    PitchWheelRangeSettings.Add(new PitchWheelRangeSetting(controlChange.Channel, controlChange.AbsoluteTime, controlChange.ControllerValue));

                                    // Integer division of PitchWheelZeroValue by the range: a
                                    // range of 2 halves it, and a range of 12 gives one twelfth.
                                    pitchRange = ConversionSettings.PitchWheelZeroValue / controlChange.ControllerValue;

                                    // Disarmed so that a later data entry counts only after a
                                    // fresh RPN select.
                                    isRpn = false;
                                }
                            }
                            break;
                        case MidiCommandCode.PatchChange:
                            {
                                PatchChangeEvent patchChangeEvent = ev as PatchChangeEvent;
                                PatchChangeEventProcess(patchChangeEvent);
                            }
                            break;
                        case MidiCommandCode.PitchWheelChange:
                            {
                                PitchWheelChangeEvent pwChangeEvent = ev as PitchWheelChangeEvent;

                                // A bend is kept when it moved at least pitchRange/SemitoneScale
                                // from the last kept value (or the last kept value was centre) and
                                // falls at a new time. A bend to the centre value is kept
                                // regardless of both tests.
                                bool consecutive = Math.Abs(pwChangeEvent.Pitch - pitch) >= (pitchRange / ConversionSettings.SemitoneScale) || pitch == ConversionSettings.PitchWheelZeroValue;
                                bool differentTime = pwChangeEvent.AbsoluteTime != befWheelTime;
                                bool emptyFlag = pwChangeEvent.Pitch == ConversionSettings.PitchWheelZeroValue;

                                if ((consecutive && differentTime) || emptyFlag)
                                {
                                    ConvertedMidiEvents.Add(ev);
                                    // Only kept bends update the reference, so small steps add up
                                    // until their total passes the threshold.
                                    pitch = pwChangeEvent.Pitch;
                                    befWheelTime = pwChangeEvent.AbsoluteTime;

                                    HasPitchBendEvent = true;
                                }
                            }
                            break;
                        case MidiCommandCode.MetaEvent:
                            MetaEvent metaEvent = ev as MetaEvent;
                            MetaEventProcess(metaEvent);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// ノートイベントのフィルタ
        /// </summary>
        /// <param name="noteOnEvent"></param>
        private void NoteOnProcess(NoteOnEvent noteOnEvent)
        {
            // Velocity-0 note-ons and zero-length notes are dropped.
            if (noteOnEvent.Velocity != 0 && noteOnEvent.NoteLength != 0)
            {
                NoteOnEventSet noteOnEventSet = null;

                long deltaTime = noteOnEvent.AbsoluteTime;
                int channel = noteOnEvent.Channel;

                // ドラム
                if (MidiEventHelper.IsPercussionChannel(noteOnEvent.Channel))
                {
                    // HKPlus特有ので、パッチチェンジを使用する
                    PercussionNoteTickProcess(noteOnEvent);
                    // A drum note gets a synthetic patch change whose patch number is the note
                    // number, so each drum sound is addressed as its own patch.
                    noteOnEventSet = new NoteOnEventSet(noteOnEvent, new PatchChangeEvent(deltaTime, channel, noteOnEvent.NoteNumber));

                    IsDrumUse = true;

                    // Each drum note number is recorded once, however often it plays.
                    if (!PercussionPatchList.Contains(noteOnEvent.NoteNumber))
                    {
                        PercussionPatchList.Add(noteOnEvent.NoteNumber);
                    }
                }
                else
                {
                    // もっともそのチャンネルで最後にパッチチェンジした番号でNoteOnを送る
                    foreach (var item in PatchChangeEvents)
                    {
                        // Every entry is scanned and each match overwrites the previous one, so
                        // the last entry in list order on this channel at or before the note wins.
                        if (channel == item.Channel)
                        {
                            if (deltaTime >= item.AbsoluteTime)
                            {
                                noteOnEventSet = new NoteOnEventSet(noteOnEvent, new PatchChangeEvent(deltaTime, channel, item.Patch));
                            }
                        }
                    }
                }

                // パッチチェンジイベントがない場合はデフォルトのパッチ番号でノートオンイベントを送る
                if (noteOnEventSet == null)
                {
                    noteOnEventSet = new NoteOnEventSet(noteOnEvent, new PatchChangeEvent(deltaTime, channel, 1));
                }

                OverMaxChannelList(noteOnEvent, ICMaxChannelNum);

                // The note is added paired with its patch change, in place of the plain
                // NoteOnEvent.
                ConvertedMidiEvents.Add(noteOnEventSet);
            }
        }

        /// <summary>
        /// メタイベント
        /// </summary>
        /// <param name="metaEvent"></param>
        private void MetaEventProcess(MetaEvent metaEvent)
        {
            // Markers, end-of-track and tempo meta events are handled; all other meta types are
            // dropped.
            switch (metaEvent.MetaEventType)
            {
                case MetaEventType.Marker:
                    TextEvent textEvent = metaEvent as TextEvent;

                    // A marker that is not a TextEvent fails the as-cast and is skipped.
                    if (textEvent != null)
                    {
                        MarkerEvents.Add(textEvent);
                        ConvertedMidiEvents.Add(textEvent);
                    }
                    break;

                case MetaEventType.EndTrack:
                {
                    // 最大終端時間を取得
                    if (metaEvent.AbsoluteTime > MaxEndTrackTime)
                    {
                        // Ends as the latest end-of-track time over all tracks; the end-of-track
                        // events themselves are not kept.
                        MaxEndTrackTime = metaEvent.AbsoluteTime;
                    }
                    break;
                }

                case MetaEventType.SetTempo:
                    TempoEvent tempoEvent = metaEvent as TempoEvent;

                    if (tempoEvent != null)
                    {
                        // Tempo changes go both to TempoEventList and to the converted events.
                        TempoEventList.Add(tempoEvent);
                        ConvertedMidiEvents.Add(tempoEvent);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// パッチチェンジイベント
        /// </summary>
        /// <param name="patchChangeEvent"></param>
        private void PatchChangeEventProcess(PatchChangeEvent patchChangeEvent)
        {
            // Percussion-channel patch changes are dropped because drum notes carry their own
            // synthetic patch change, built in NoteOnProcess.
            if (!MidiEventHelper.IsPercussionChannel(patchChangeEvent.Channel))
            {
                ConvertedMidiEvents.Add(patchChangeEvent);
            }
        }

        #endregion
    }
}
