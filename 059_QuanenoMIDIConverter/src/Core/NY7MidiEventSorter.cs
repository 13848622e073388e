/*
 * Supplies a comparison that gives simultaneous MIDI events a fixed order. Events are ordered by
 * time, then by descending command code, then note-off before note-on, then by channel. After
 * that, type-specific keys apply for notes, control changes and meta events, and anything still
 * tied compares as 0.
 */
using System;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// New YMZ7 MDIファイル用イベントコンパレータ
    /// </summary>
    public class NY7MidiEventSorter : MidiEventSorterBase
    {
        /// <summary>
        /// MDIファイル用イベントコンパレータ
        /// </summary>
        /// <returns>ソート比較</returns>
        public override Comparison<MidiEvent> GetComparison()
        {
            Comparison<MidiEvent> sortVALRATRA = new Comparison<MidiEvent>((x, y) =>
            {
                //時刻
                int comp = x.AbsoluteTime.CompareTo(y.AbsoluteTime);
                // If the times differ, that decides the order. Otherwise the command-code
                // comparison swaps its arguments, so higher codes come first: at one tick, 0xE0
                // sorts before 0x90.
                if (comp != 0) return comp;
                //コマンド(デュレーション：1 ＞ ボリューム :7 ＞ ！ノートオン　＞　ピッチベンド：E　＞ソング名：FF=03 ＞ インサートコード ：FF=06)
                comp = y.CommandCode.CompareTo(x.CommandCode);
                // When the codes are equal, a note-off goes before a note-on, and then channels
                // are compared in ascending order.
                if (comp != 0) return comp;
                //ノートオフの前にノートオンがあった場合はnoteOffを優先する
                if (x is NoteOffEventSet && y is NoteOnEventInfo) return -1;
                else if (x is NoteOnEventInfo && y is NoteOffEventSet) return 1;
                //チャンネル(0-15)
                comp = x.Channel.CompareTo(y.Channel);
                if (comp != 0) return comp;
                //拡張テーブル
                NoteOnEventInfo noteOnX = x as NoteOnEventInfo;
                // Pairs of note-ons, and pairs of note-offs below, are ordered by ascending note
                // number, then velocity, then length.
                NoteOnEventInfo noteOnY = y as NoteOnEventInfo;
                //ノートオンの時は、ノートNo >ベロシティ>　デュレーションの優先度でソート
                if (noteOnX != null && noteOnY != null)
                {
                    comp = noteOnX.NoteNumber.CompareTo(noteOnY.NoteNumber);
                    if (comp != 0) return comp;
                    comp = noteOnX.Velocity.CompareTo(noteOnY.Velocity);
                    if (comp != 0) return comp;
                    comp = noteOnX.NoteLength.CompareTo(noteOnY.NoteLength);
                    if (comp != 0) return comp;
                }
                //ノートオフの時は、ノートNo >ベロシティ>　デュレーションの優先度でソート
                NoteOffEventSet noteOffX = x as NoteOffEventSet;
                NoteOffEventSet noteOffY = y as NoteOffEventSet;
                if (noteOffX != null && noteOffY != null)
                {
                    comp = noteOffX.NoteNumber.CompareTo(noteOffY.NoteNumber);
                    if (comp != 0) return comp;
                    comp = noteOffX.Velocity.CompareTo(noteOffY.Velocity);
                    if (comp != 0) return comp;
                    comp = noteOffX.NoteLength.CompareTo(noteOffY.NoteLength);
                    if (comp != 0) return comp;
                }
                //C-ON
                ControlChangeEvent ccEventX = x as ControlChangeEvent;
                ControlChangeEvent ccEventY = y as ControlChangeEvent;
                if (ccEventX != null && ccEventY != null)
                {
                    comp = ccEventX.Controller.CompareTo(ccEventY.Controller);
                    // For events with the same controller number, main-volume changes put the
                    // smaller value first; other controllers stay tied.
                    if (comp != 0) return comp;
                    //ボリュームの時は、ControllerおよびControllerValueの順で比較する
                    if (ccEventX.Controller == MidiController.MainVolume && ccEventY.Controller == MidiController.MainVolume)
                    {
                        //値の小さいものを優先する
                        comp = ccEventX.ControllerValue.CompareTo(ccEventY.ControllerValue);
                        if (comp != 0) return comp;
                    }
                }
                //メタイベント
                MetaEvent metaEventX = x as MetaEvent;
                MetaEvent metaEventY = y as MetaEvent;
                // Meta events compare with swapped arguments, so the larger meta type comes first.
                // Text events whose texts both parse as insert markers are then ordered by
                // ascending marker number; unparsable text leaves them tied.
                if (metaEventX != null && metaEventY != null)
                {
                    //メタイベントコードの大きい方が優先
                    comp = metaEventY.MetaEventType.CompareTo(metaEventX.MetaEventType);
                    if (comp != 0) return comp;
                    //インサートコードの時は、マーカー番号の昇順
                    TextEvent textEventX = metaEventX as TextEvent;
                    TextEvent textEventY = metaEventY as TextEvent;
                    if (
                        textEventX != null && textEventY != null &&
                        InsertMarker.TryParse(textEventX.Text, out InsertMarker m1) &&
                        InsertMarker.TryParse(textEventY.Text, out InsertMarker m2)
                        )
                    {
                        comp = m1.Number.CompareTo(m2.Number);
                        if (comp != 0) return comp;
                    }
                }
                // Ties return 0, so their final order depends on the sort algorithm that uses this
                // comparison.
                return 0;
            });
            return sortVALRATRA;
        }
    }
}
