/*
 * Serves as the converter for MIDI events that produce no output: Execute touches no conversion
 * state and always returns Success.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using Audio.Midi;

  /// <summary>変換不要な MIDI イベントを処理するクラスです。</summary>
  internal class NullEventConvert : MidiEventConvert
  {
    /// <summary>特定の変換マネージャーと MIDI イベント型を指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="conversion">変換マネージャー クラスのインスタンスを指定します。</param>
    public NullEventConvert(EventCodeStateConversion conversion)
      : base(conversion)
    {
    }

    /// <summary>変換を実行します。</summary>
    public override Md2FileConverterResults Execute()
    {
      return Md2FileConverterResults.Success;
    }
  }
}
