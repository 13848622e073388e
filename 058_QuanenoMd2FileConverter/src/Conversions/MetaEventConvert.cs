/*
 * Turns two kinds of MIDI meta event into event codes. Marker text that parses as an InsertMarker
 * becomes an InsertMarkerEventCode, and a tempo change becomes a SetTempoEventCode when tempo
 * messages are enabled. Both are passed to Conversion.SetControl at the event's converted offset.
 * Every other meta event type produces nothing, and Execute reports Success in all cases.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using Audio.Midi;
  using NAudio.Midi;
  using Collection;

  /// <summary>各メタイベントの変換機能を提供します。</summary>
  internal class MetaEventConvert : MidiEventConvert
  {
    private readonly MetaEvent metaEvent;

    /// <summary>特定のMIDIイベントと変換チャンネルを指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="conversion">変換マネージャー クラスのインスタンスを指定します。</param>
    /// <param name="midiEvent">変換する MIDI イベントを指定します。</param>
    public MetaEventConvert(EventCodeStateConversion conversion, MetaEvent midiEvent) : base(conversion)
    {
      this.metaEvent = midiEvent;
    }

    /// <summary>特定のMidiEventを指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="conversion">イベントコード状態を変換するクラスのインスタンスを指定します。</param>
    /// <param name="track">トラックを指定します。</param>
    /// <param name="midiEvent">変換する MIDI イベントを指定します。</param>
    public MetaEventConvert(EventCodeStateConversion conversion, int track, MetaEvent midiEvent) : base(conversion, track)
    {
      this.metaEvent = midiEvent;
    }

    /// <summary>変換プロセスを実行します。</summary>
    public override Md2FileConverterResults Execute()
    {
      if (this.metaEvent.MetaEventType == MetaEventType.Marker) {
        if (metaEvent is TextEvent textEvent && InsertMarker.TryParse(textEvent.Text, out var marker)) {
          var offset1 = MidiEventHelper.ConvertTimeToOffset(this.metaEvent.AbsoluteTime);

          // The marker's own track, not the converter's Track, chooses the channel, so a marker
          // can target any channel.
          var channel = this.Conversion.Helper.AssignConversionChannel(marker.Track, offset1);
          // Markers for channels past the output count are dropped without a message.
          if (channel < this.Conversion.Helper.OutputChannel && marker.Number >= 1 && marker.Number <= 255) {
            var insertMarkerCode = new InsertMarkerEventCode(channel, MidiEventHelper.ConvertTimeToOffset(this.metaEvent.AbsoluteTime), marker.Number);
            this.Conversion.SetControl(insertMarkerCode);
          }
        }
      }

      if (this.metaEvent.MetaEventType == MetaEventType.SetTempo && Conversion.Helper.EnableTempoMessage) {
        var offset = MidiEventHelper.ConvertTimeToOffset( metaEvent.AbsoluteTime );
        var channel = Conversion.Helper.AssignConversionChannel( Track, offset );

        var tempoEvent = this.metaEvent as TempoEvent;
        // A tempo equal to CurrentTempo emits no code.
        if (Conversion.Helper.CurrentTempo != tempoEvent.Tempo) {
          // Rounds the BPM, takes the milliseconds per beat, divides by 24 and by TimeBase, then
          // rounds again. For 120 BPM: 60000/120 = 500, 500/24 ≈ 20.83, and 20.83/2.048 ≈ 10.17,
          // so the code is 10.
          var setTempo = (int)( ( 60000.0d / (int)( tempoEvent.Tempo + 0.5 ) ) / 24.0d / this.Conversion.Helper.TimeBase + 0.5 );
          var eventCode = new SetTempoEventCode( channel,  MidiEventHelper.ConvertTimeToOffset(metaEvent.AbsoluteTime), setTempo  );
          this.Conversion.SetControl( eventCode );
        }
      }
      return Md2FileConverterResults.Success;
    }
  }
}
