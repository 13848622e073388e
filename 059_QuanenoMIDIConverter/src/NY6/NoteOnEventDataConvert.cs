/*
 * Converts a MIDI note-on into NY6 conversion events. Execute first resolves the patch. A drum
 * note registers its drum patch through PatchChangeEventDataConvert.PatchChangeConvertInternal. A
 * melody note is matched by FindUsedPatchContent to the channel's latest program change and to the
 * sub-patch whose pitch range holds the note, and that sub-patch is copied into the shared
 * PatchTable entry. Execute then advances Conversion.TimeLine, appends a delta-time event and
 * records the note with its bar location, patch and tempo-adjusted length. An error from the patch
 * lookup stops the note before anything is recorded; a warning does not.
 */
using System;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using PhValueCalculator = Quaneno.MIDIConverter.Core.PhValueCalculator;

namespace Quaneno.MIDIConverter.NY6
{
    /// <summary>
    /// ノートオンをコンバートするクラスです。
    /// </summary>
    internal class NoteOnEventDataConvert : NY6MidiEventConvertFunctionBase
    {
        /// <summary>
        /// ノートオンイベントを取得します。
        /// </summary>
        private readonly NoteOnEvent _noteOnEvent;

        /// <summary>
        /// <see cref="NoteOnEventDataConvert"/>クラスのインスタンスを初期化します。 
        /// </summary>
        /// <param name="convertMidiData"></param>
        /// <param name="noteOn"></param>
        internal NoteOnEventDataConvert(NY6ConvertMidiEventData convertMidiData, NoteOnEvent noteOn, NY6QMidiConfig config)
            : base(convertMidiData, config)
        {
            _noteOnEvent = noteOn;
        }

        /// <summary>
        /// コンバート処理を実行する。
        /// </summary>
        /// <returns>０：成功／－１：失敗しました。</returns>
        public override MidiConvertResultCode Execute()
        {
            // A note-on with velocity zero, which MIDI uses as a note-off, records nothing and
            // still reports success.
            if (_noteOnEvent.Velocity != 0)
            {
                IdbFileV2Patch usedPatch;
                // ドラム音をコンバートする。

                if (MidiEventHelper.IsPercussionChannel(_noteOnEvent.Channel))
                {
                    // Drum notes use the note number itself as the patch id; usedPatch is what the
                    // recorded note carries.
                    usedPatch = Conversion.IdbFile.PercussionPatches.Find(x => x.Id == _noteOnEvent.NoteNumber) as IdbFileV2Patch;
                    #region 打楽器の音色を探します。
                    // A program change is built with the note number as program and run only
                    // through PatchChangeConvertInternal. The drum patch is added to PatchTable
                    // without moving the timeline or emitting an event, and an undefined drum
                    // patch aborts the note.
                    PatchChangeEvent patchChange = new PatchChangeEvent(_noteOnEvent.AbsoluteTime, _noteOnEvent.Channel, _noteOnEvent.NoteNumber);
                    PatchChangeEventDataConvert patchChangeConvert = new PatchChangeEventDataConvert(Conversion, patchChange, Config);
                    if (patchChangeConvert.PatchChangeConvertInternal() == MidiConvertResultCode.Error)
                    {
                        return MidiConvertResultCode.Error;
                    }
                    #endregion
                }
                // メロディーの音を変換する。
                else
                {
                    SubPatchDataBase patchContent;
                    #region メロディーの音色を見つける。
                    // Error aborts the note, while Warning (a ph value above 4095) falls through,
                    // so the note is still converted.
                    if (FindUsedPatchContent(_noteOnEvent.NoteNumber, out usedPatch, out patchContent)
                        == MidiConvertResultCode.Error)
                    {
                        return MidiConvertResultCode.Error;
                    }
                    // First throws unless PatchTable already holds a non-percussion entry with
                    // this id, which PatchChangeConvertInternal adds when a program change is
                    // converted.
                    IdbFileV2Patch tablePatch = Conversion.PatchTable.First(x => x.Id == usedPatch.Id && x.IsPercussion == false);
                    // The table entry collects only the sub-patches actually played; Contains
                    // keeps each one once and Sort keeps them ordered by MaxPitch.
                    if (!tablePatch.SubPatches.Contains(patchContent))
                    {
                        tablePatch.SubPatches.Add(patchContent);
                        tablePatch.SubPatches.Sort(SubPatchComparison);
                    }
                    #endregion
                }

                // The timeline must move to this tick before the delta-time event is appended,
                // because the delta is read from the updated timeline.
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _noteOnEvent.AbsoluteTime);
                if (MidiEventHelper.IsPercussionChannel(_noteOnEvent.Channel))
                {
                    // Repeated hits on the same drum emit one instrument change, since a change is
                    // recorded only when the drum note differs from the last one. It is placed
                    // before the delta-time event of the note.
                    if (_noteOnEvent.NoteNumber != Conversion.LastPercussionNumber)
                    {
                        Conversion.EventStates.Add(new PatchChangeEventData(
                            new PatchChangeEvent(_noteOnEvent.AbsoluteTime, _noteOnEvent.Channel, _noteOnEvent.NoteNumber),
                            MidiEventConvertType.ChangeInstrument));
                        Conversion.LastPercussionNumber = _noteOnEvent.NoteNumber;
                    }
                }
                Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                // Location is computed from the time signatures and ticks per quarter note. The
                // length is the span from the start tick to start plus NoteLength, passed through
                // SeparateTempoChange and cast to int.
                Conversion.EventStates.Add(new NoteOnEventData(
                        _noteOnEvent,
                        MidiEventConvertType.NoteOn,
                        MidiEventHelper.CalculateMidiLocation(
                            Conversion.MidiEventsInfo.TimeSignatures,
                            Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote,
                            0,
                            _noteOnEvent.AbsoluteTime),
                        usedPatch,
                        (int)Conversion.SeparateTempoChange(_noteOnEvent.AbsoluteTime, _noteOnEvent.AbsoluteTime + _noteOnEvent.NoteLength)
                        ));

            }
            // Reports Success even when FindUsedPatchContent warned, so the W0002 warning reaches
            // only the message output.
            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// 音色を見つける処理を実行する。
        /// </summary>
        /// <param name="pitch"></param>
        /// <param name="usedPatch"></param>
        /// <param name="patchContent"></param>
        /// <returns></returns>
        private MidiConvertResultCode FindUsedPatchContent(int pitch, out IdbFileV2Patch usedPatch, out SubPatchDataBase patchContent)
        {
            usedPatch = null;
            patchContent = null;
            bool isPatchChangeNumberHit = false;
            #region 音色を見つける。
            // Each program change on the note's channel at or before the note overwrites
            // usedPatch, so the last qualifying one in list order wins. For example, with program
            // 5 at tick 0 and program 7 at tick 960 on the same channel, a note at tick 480 gets 5
            // and a note at tick 1000 gets 7, if the list is in time order.
            foreach (PatchChangeEvent patch in Conversion.MidiEventsInfo.PatchChangeEvents)
            {
                // 同じチャネルのプログラムチェンジのパッチを探す。
                if (_noteOnEvent.Channel == patch.Channel && _noteOnEvent.AbsoluteTime >= patch.AbsoluteTime)
                {
                    // パッチ管理テーブルからパッチを取得する。
                    usedPatch = Conversion.IdbFile.InstrumentPatches.Find(x => x.Id == patch.Patch);
                    // A program number missing from the instrument definitions fails at once with
                    // E0001.
                    if (usedPatch == null)
                    {
                        Message(MidiErrorCode.E0001, _noteOnEvent, new object[] { "Instrument", patch.Patch });
                        return MidiConvertResultCode.Error;
                    }
                    // Reset for each qualifying program change, so only the ranges of the last
                    // matched patch decide whether the pitch is hit.
                    isPatchChangeNumberHit = false;
                    foreach (SubPatchDataBase pc in usedPatch.SubPatches)
                    {
                        // Ranges are inclusive at both ends; with no break, the last overlapping
                        // sub-patch in list order is chosen.
                        if (pitch >= pc.MinPitch && pitch <= pc.MaxPitch)
                        {
                            isPatchChangeNumberHit = true;
                            patchContent = pc;
                            if (!usedPatch.SubPatches.Contains(pc))
                            {
                                usedPatch.SubPatches.Add(pc);
                                usedPatch.SubPatches.Sort(SubPatchComparison);
                            }
                        }
                    }

                }
            }
            #endregion
            // プログラムチェンジイベントが取得できない時だけ「音色定義ファイルで定義してない」エラーとする。
            if (!isPatchChangeNumberHit)
            {
                // With no program change on this channel before the note the result is E0003; a
                // patch whose ranges all miss the pitch gives E0000 with its id.
                if (usedPatch == null)
                {
                    Message(MidiErrorCode.E0003, _noteOnEvent, new object[] { _noteOnEvent.Channel });
                    return MidiConvertResultCode.Error;
                }
                else
                {
                    Message(MidiErrorCode.E0000, _noteOnEvent, new object[] { usedPatch.Id, string.Empty });
                    return MidiConvertResultCode.Error;
                }
            }
            // ｐｈ値を超えてしまうサンプリングデータを使っているので警告を出す。
            int ph = PhValueCalculator.CalculatePhValue(pitch, patchContent.BasePitch, patchContent.SourceFileInfo.SampleRate, 6, 2000000, false);
            // The ph value comes from the note, the sub-patch's base pitch and its sample rate.
            // Above 4095 the note is reported with W0002 and Warning is returned instead of
            // Success.
            if (ph > 4095)
            {
                Message(MidiErrorCode.W0002, _noteOnEvent, new object[] { usedPatch.Id, patchContent.SourceFileInfo.Name });
                return MidiConvertResultCode.Warning;
            }
            return MidiConvertResultCode.Success;

        }
        /// <summary>
        /// Orders sub-patches by MaxPitch ascending; equal MaxPitch values compare equal, and
        /// List.Sort does not keep their prior order.
        /// </summary>
        private static int SubPatchComparison(SubPatchDataBase x, SubPatchDataBase y)
        {
            if (x.MaxPitch < y.MaxPitch) return -1;
            if (x.MaxPitch > y.MaxPitch) return 1;
            return 0;
        }
    }
}
