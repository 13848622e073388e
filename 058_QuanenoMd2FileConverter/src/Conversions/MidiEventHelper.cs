/*
 * Static helpers shared by the converters: note-off detection, the percussion channel test, and
 * MIDI time to output offset.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using Audio.Midi;
  using NAudio.Midi;

  /// <summary>MIDIイベントに関する便利機能を提供します。</summary>
  internal class MidiEventHelper
  {
    /// <summary>ノートオフかどうかを判定します。</summary>
    /// <param name="midiEvent">MIDI イベント情報を指定します。</param>
    /// <returns>ノートオフの場合は <c>true</c> を返します。</returns>
    public static bool IsNoteOff(NoteOnEvent midiEvent)
    {
      // Velocity zero with no paired off event counts as an off; a zero-velocity event whose
      // OffEvent is set does not.
      return midiEvent.Velocity == 0 && midiEvent.OffEvent == null;
    }

    /// <summary>指定したチャンネルの番号がパーカッションチャンネルかどうかを判定します。</summary>
    /// <param name="midiChannel">MIDI チャンネルを指定します。</param>
    /// <returns>パーカッションチャンネルの場合は <c>true</c> を返します。</returns>
    public static bool IsPercussionChannel(int midiChannel)
    {
      // NAudio channels are 1-based, so these are MIDI channels 10 and 16.
      return midiChannel == 10 || midiChannel == 16;
    }

    /// <summary>指定した時間を、変換したオフセット値に変換します。</summary>
    /// <param name="time">変換対象の時間を指定します。</param>
    /// <returns>変換した値を返します。</returns>
    public static long ConvertTimeToOffset(long time)
    {
      // Scales by TickRate and adds 0.5 before truncating, which rounds half up for non-negative
      // times: a product of 3.6 gives 4, and 3.4 gives 3.
      return (long)( ( time * ConversionSettings.TickRate ) + 0.5 );
    }
  }
}
