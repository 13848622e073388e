/*
 * Converts a note-on into queued NoteOnEventData and, along the way, records in
 * Conversion.PatchTable which patches and key zones the song needs. Zero-velocity notes are
 * skipped. A percussion note registers the percussion patch whose Id equals its note number
 * through a synthetic patch change. A melodic note resolves its instrument and key zone from
 * earlier patch changes on the channel with FindUsedPatchContent, adds that zone to the table
 * entry and runs CheckPitchbendUsing for sample-rate warnings. Finally the delta time is appended
 * and the event type is chosen from the channel's last written velocity.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.IxbeZo;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class NoteOnEventDataConvert : IxbeZoV2MidiEventConvertFunctionBase
    {
        private readonly NoteOnEvent _noteOnEvent;

        internal NoteOnEventDataConvert(IxbeZoV2ConvertMidiEventData convertMidiData, NoteOnEvent noteOn, IxbeZoQMidiConfig config)
            : base(convertMidiData, config)
        {
            _noteOnEvent = noteOn;
        }

        public override MidiConvertResultCode Execute()
        {
            // ベロシティが0の場合は、NoteOFF 処理に任せる
            if (_noteOnEvent.Velocity == 0)
            {
                return MidiConvertResultCode.Success;
            }

            // Integer division halves the MIDI velocity: 127 gives 63, 100 gives 50, and 1 gives
            // 0.
            var velocity = _noteOnEvent.Velocity / 2; // Velocity is converted to master volume 0-64
            var channel = _noteOnEvent.Channel;
            var isPercussion = MidiEventHelper.IsPercussionChannel(channel);
            var trackNumber = 0;

            // Only events that carry a serial number supply a track number; all others use track 0
            // for the percussion patch change.
            if (_noteOnEvent is INoteSerialNumber noteSN)
            {
                trackNumber = noteSN.TrackNumber;
            }

            IdbFileV2Patch usedPatch;
            SubPatchDataBase patchContent;

            if (isPercussion)
            {
                // 打楽器チャンネルであり、かつIDBテーブルに存在していなければ変換中止
                usedPatch = Conversion.IdbFile.PercussionPatches.Find(x => x.Id == _noteOnEvent.NoteNumber);

                // 仮想パッチを作成し、使用する打楽器パッチをPCMに埋め込む
                var patchChange = new PatchChangeEvent(_noteOnEvent.AbsoluteTime, _noteOnEvent.Channel, _noteOnEvent.NoteNumber);
                // The synthetic patch change uses the note number as the program number, so
                // PatchChangeConvertInternal looks it up in the percussion table and adds it to
                // PatchTable if it is absent. No patch change event is queued here, because
                // Execute is not called.
                var pcmEmbedder = new PatchChangeEventDataConvert(Conversion, patchChange, Config, trackNumber);
                
                if (pcmEmbedder.PatchChangeConvertInternal() == MidiConvertResultCode.Error)
                {
                    return MidiConvertResultCode.Error;
                }
            }
            else
            {
                // A Warning from FindUsedPatchContent is not an Error, so the note is still
                // converted with the chosen zone.
                if (FindUsedPatchContent(_noteOnEvent.NoteNumber, out usedPatch, out patchContent) == MidiConvertResultCode.Error)
                {
                    return MidiConvertResultCode.Error;
                }

                // First throws if PatchTable has no non-percussion entry with this Id; such
                // entries are added when the instrument's patch change is converted.
                var instrument = Conversion.PatchTable.First(x => x.Id == usedPatch.Id && !x.IsPercussion);

                // Each distinct key zone is added once, and the list is re-sorted by MaxPitch
                // after each addition.
                if (!instrument.SubPatches.Contains(patchContent))
                {
                    instrument.SubPatches.Add(patchContent);
                    instrument.SubPatches.Sort(SubPatchComparison);
                }

                // Only the message raised inside matters here; the returned code does not stop the
                // note.
                CheckPitchbendUsing(_noteOnEvent, patchContent, usedPatch.Id);
            }

            #region [ メッセージリストに格納 ]
            // ネームテーブルより、発声したいパッチの名称を探し、格納する
            Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _noteOnEvent.AbsoluteTime);
            Conversion.AppendDeltaTimeEvent((int)(Conversion.TimeLine.DeltaTime));

            MidiEventConvertType convertType = MidiEventConvertType.NoteOn;

            // With NoteVelocitySame set, every note uses the form without velocity. Otherwise the
            // channel's last written velocity decides: halved velocities 50, 50, 45 on one channel
            // produce NoteOn, NoteOnWithoutVelocity, NoteOn, with the Drum variant on percussion
            // channels.
            if (Conversion.NoteVelocitySame)
            {
                convertType = isPercussion ? MidiEventConvertType.DrumNoteOnWithoutVelocity : MidiEventConvertType.NoteOnWithoutVelocity;
            }
            else
            {
                if (!Conversion.CurrentVelocity.ContainsKey(channel))
                {
                    // The first note on a channel keeps the full NoteOn and records its velocity.
                    Conversion.CurrentVelocity.Add(channel, velocity);
                }
                else
                {
                    if (Conversion.CurrentVelocity[channel] != velocity)
                    {
                        convertType = MidiEventConvertType.NoteOn;
                        Conversion.CurrentVelocity[channel] = velocity;
                    }
                    else
                    {
                        convertType = isPercussion ? MidiEventConvertType.DrumNoteOnWithoutVelocity : MidiEventConvertType.NoteOnWithoutVelocity; // W/OVELL
                    }
                }
            }

            // The note's musical position is derived from the song's time signatures and ticks per
            // quarter note.
            var eventData = new NoteOnEventData(_noteOnEvent, convertType, MidiEventHelper.CalculateMidiLocation(Conversion.MidiEventsInfo.TimeSignatures, Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote, 0, _noteOnEvent.AbsoluteTime), usedPatch);

            Conversion.EventStates.Add(eventData);
            #endregion

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// 取得できるパッチの一覧から、指定したピッチのパッチを返す
        /// </summary>
        private MidiConvertResultCode FindUsedPatchContent(int pitch, out IdbFileV2Patch usedPatch, out SubPatchDataBase patchContent)
        {
            usedPatch = null;
            patchContent = null;

            var patchSelected = false;

            // Every patch change on the note's channel at or before the note overwrites the
            // result, so the last such event in list order decides the instrument.
            foreach (var patch in Conversion.MidiEventsInfo.PatchChangeEvents)
            {
                if (_noteOnEvent.Channel == patch.Channel && _noteOnEvent.AbsoluteTime >= patch.AbsoluteTime)
                {
                    // A program number missing from the instrument table fails at once with E0001.
                    usedPatch = Conversion.IdbFile.InstrumentPatches.Find(x => x.Id == patch.Patch);

                    if (usedPatch == null)
                    {
                        Message(MidiErrorCode.E0001, _noteOnEvent, "Instrument", patch.Patch);
                        return MidiConvertResultCode.Error;
                    }

                    // patchSelected is reset for each qualifying patch change, so it only reports
                    // whether the final instrument has a zone covering the pitch.
                    patchSelected = false;

                    // 合致Key-Zoneがあったらパッチの候補として格納する
                    foreach (var subPatch in usedPatch.SubPatches)
                    {
                        // Zone bounds are inclusive. If several zones cover the pitch, the last
                        // one in SubPatches wins.
                        if (pitch >= subPatch.MinPitch && pitch <= subPatch.MaxPitch)
                        {
                            patchSelected = true;
                            patchContent = subPatch;

                            if (!usedPatch.SubPatches.Contains(subPatch))
                            {
                                usedPatch.SubPatches.Add(subPatch);
                                usedPatch.SubPatches.Sort(SubPatchComparison);
                            }
                        }
                    }
                }
            }

            // No qualifying patch change at all gives E0003, and an instrument without a matching
            // zone gives E0000.
            if (!patchSelected)
            {
                if (usedPatch == null)
                {
                    Message(MidiErrorCode.E0003, _noteOnEvent, _noteOnEvent.Channel);
                    return MidiConvertResultCode.Error;
                }

                Message(MidiErrorCode.E0000, _noteOnEvent, usedPatch.Id, string.Empty);
                return MidiConvertResultCode.Error;
            }

            // The resample rate and timer source are computed for the chosen zone's base pitch and
            // this note's pitch.
            var resampleRate = Services.GetResampleRate(patchContent, ChipFamily);
            var timerSourceInfo = TimerSourceCalculator.CalculateTimerSource(pitch, patchContent.BasePitch, resampleRate, false, true);

            // Exceeding the rate at the note's own pitch only warns with W0002 and skips the
            // pitch-shift test. Otherwise a nonzero PitchShift also checks pitch ± shift, so note
            // 60 with shift 2 checks 62 and 58, and failing either one is error E0042.
            if (timerSourceInfo.OverPlaySampleRate)
            {
                Message(MidiErrorCode.W0002, _noteOnEvent, usedPatch.Id, patchContent.SourceFileInfo.Name);
                return MidiConvertResultCode.Warning;
            }
            else if (Config.PitchShift != 0)
            {
                // PitchShiftを使う場合は再生周波数オーバーをエラー扱いとする
                if (TimerSourceCalculator.CalculateTimerSource(pitch + Config.PitchShift, patchContent.BasePitch, resampleRate, false, true).OverPlaySampleRate
                    || TimerSourceCalculator.CalculateTimerSource(pitch - Config.PitchShift, patchContent.BasePitch, resampleRate, false, true).OverPlaySampleRate)
                {
                    Message(MidiErrorCode.E0042, _noteOnEvent, usedPatch.Id, string.Format("(Pitch Shift ±{0})", Config.PitchShift));
                    return MidiConvertResultCode.Error;
                }
            }
            
            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// 直前のピッチベンドの使用状況によって警告を出す。
        /// 再生周波数62.5kHz以上が近辺にあると警告を出す
        /// </summary>
        private MidiConvertResultCode CheckPitchbendUsing(NoteOnEvent noteOnEvent, SubPatchDataBase subPatchData, int patchId)
        {
            if (!Conversion.MidiEventsInfo.HasPitchBendEvent)
            {
                return MidiConvertResultCode.Success;
            }

            var pitch = noteOnEvent.NoteNumber;
            var resampleRate = Services.GetResampleRate(subPatchData, ChipFamily);

            // The check window ends at the note-off tick, which is the start time plus the note
            // length.
            var noteOffPosition = noteOnEvent.AbsoluteTime + noteOnEvent.NoteLength;
            PitchWheelChangeEvent prevValue = null;
            var betweenValues = new List<PitchWheelChangeEvent>();

            // Bends on the same channel are gathered in two groups: the last one at or before the
            // note start, which is still in force when the note begins, and every one after the
            // start up to the note-off tick. The loop stops at the first same-channel bend past
            // the note-off.
            foreach (var pitchWheelEvent in Conversion.MidiEventsInfo.PitchWheelEvents)
            {
                if (pitchWheelEvent.Channel == noteOnEvent.Channel)
                {
                    if (pitchWheelEvent.AbsoluteTime > noteOffPosition)
                    {
                        break;
                    }

                    if (pitchWheelEvent.AbsoluteTime <= noteOnEvent.AbsoluteTime)
                    {
                        prevValue = pitchWheelEvent;
                    }

                    if (pitchWheelEvent.AbsoluteTime > noteOnEvent.AbsoluteTime && pitchWheelEvent.AbsoluteTime <= noteOffPosition)
                    {
                        betweenValues.Add(pitchWheelEvent);
                    }
                }
            }

            if (prevValue != null)
            {
                // The bend already in force at note start is checked first.
                betweenValues.Insert(0, prevValue);
            }

            var resultRate = Services.SampleRateConvert(pitch, subPatchData.BasePitch, resampleRate);

            foreach (var value in betweenValues)
            {
                // Only upward bends, above the 8192 center, are checked.
                if (value.Pitch > 8192)
                {
                    var ret = PitchWheelChangeEventDataConvert.ConvertPitchWheelValueToIndex(value, Conversion.MidiEventsInfo.PitchWheelRangeSettings);

                    if (ret.Item1)
                    {
                        // ret.Item2 counts quarter semitones; it is capped at 16 (four semitones)
                        // and made zero-based for PitchBendFactorList. With range 2, a bend value
                        // of 12288 gives 4, so entry 3 is used, 1.059463, one semitone up.
                        var semitoneIndex = (ret.Item2 > 16 ? 16 : ret.Item2) - 1;
                        double pitchBendCoefficient;

                        try
                        {
                            pitchBendCoefficient = PitchBendFactorList[semitoneIndex];
                        }
                        catch (System.Exception)
                        {
                            pitchBendCoefficient = 1;
                        }

                        // If the bent rate exceeds 62500, W0017 is raised and checking stops at
                        // the first offending bend.
                        if (resultRate * pitchBendCoefficient > 62500)
                        {
                            Message(MidiErrorCode.W0017, _noteOnEvent, patchId, subPatchData.SourceFileInfo.Name);
                            return MidiConvertResultCode.Warning;
                        }
                    }
                }
            }

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Orders zones by MaxPitch ascending; an equal MaxPitch compares as equal.
        /// </summary>
        private static int SubPatchComparison(SubPatchDataBase x, SubPatchDataBase y)
        {
            // MinPitch and MaxPitch are always same.
            if (x.MaxPitch < y.MaxPitch)
            {
                return -1;
            }
            else if (x.MaxPitch > y.MaxPitch)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Sixteen frequency ratios, one per quarter semitone of upward bend. Entry k is
        /// 2^((k+1)/48), running from 1.014545 up to 1.25992 at four semitones.
        /// </summary>
        readonly List<double> PitchBendFactorList = new List<double>() { 1.014545, 1.029302, 1.04427, 1.059463, 1.074873, 1.090507, 1.10637, 1.122461, 1.13879, 1.155352, 1.17216, 1.189206, 1.206504, 1.224053, 1.24186, 1.25992, };
    }
}
