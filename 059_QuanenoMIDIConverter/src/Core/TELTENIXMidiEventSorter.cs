/*
 * Supplies a MIDI event comparison that orders events by ascending time, then descending command
 * code, then ascending channel. Events equal on all three compare as 0, so their relative order is
 * left to the sort that uses it.
 */
using System;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// New YMZ7 MDIファイル用イベントコンパレータ
    /// </summary>
    public class TELTENIXMidiEventSorter : MidiEventSorterBase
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
                // The command-code comparison swaps its arguments, so higher codes come first at
                // the same tick.
                if (comp != 0) return comp;
                //コマンド(KeyOffEvent ＞　KyOnEvent = ToneEvent ＞ PitchBendEvent ＞ ControlChangeEvent　＞　メタイベント）
                comp = y.CommandCode.CompareTo(x.CommandCode);
                if (comp != 0) return comp;
                //NY8はチャンネルごとのイベント出力のため、p13
                //チャンネルでソート(iC-4の仕様上問題ない)
                comp = x.Channel.CompareTo(y.Channel);
                if (comp != 0) return comp;
                return 0;
            });
            return sortVALRATRA;
        }
    }
}
