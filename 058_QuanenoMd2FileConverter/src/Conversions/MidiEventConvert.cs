/*
 * Abstract base for the per-event converters. Each subclass holds one MIDI event, and its Execute
 * turns that event into event codes through the shared EventCodeStateConversion. The base keeps
 * the conversion and the MIDI track index. It also offers Error and Warning, which report against
 * the Md2 file name and a location built from the track and the event.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using System.IO;
  using Audio.Midi;
  using NAudio.Midi;
  using Core;
  using Utils;
  using Util;
  using QFile;

  /// <summary>各 MIDI イベントの変換機能を提供する抽象基本クラスです。</summary>
  internal abstract class MidiEventConvert
  {
    /// <summary>変換処理を行うクラスのインスタンスです。</summary>
    protected EventCodeStateConversion Conversion;

    /// <summary>指定した MIDI イベントを IDB ファイル フォーマットの各イベントコードに変換します。</summary>
    /// <returns>実行結果を返します。</returns>
    public abstract Md2FileConverterResults Execute();

    /// <summary>特定の変換マネージャーを指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="eventCodeStateConversion">変換状態マネージャー クラスのインスタンスを指定します。</param>
    protected MidiEventConvert(EventCodeStateConversion eventCodeStateConversion)
    {
      this.Conversion = eventCodeStateConversion;
    }

    /// <summary>特定の変換マネージャーと変換チャンネルを指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="eventCodeStateConversion">変換マネージャー クラスのインスタンスを指定します。</param>
    /// <param name="track">変換チャンネルを指定します。</param>
    protected MidiEventConvert(EventCodeStateConversion eventCodeStateConversion, int track)
    {
      this.Conversion = eventCodeStateConversion;
      // With the other constructor Track stays 0, which AssignConversionChannel maps to channel 0,
      // the same as track 1.
      this.Track = track;
    }

    /// <summary>エラーハンドラーを取得します。</summary>
    protected ErrorHandler ErrorHandler => this.Conversion.ErrorHandler;

    /// <summary>指定した MIDI イベントに対してエラーが発生したことを報告します。</summary>
    /// <param name="midiEvent">MIDI イベントを指定します。</param>
    /// <param name="description">エラーの解説を指定します。</param>
    protected void Error(MidiEvent midiEvent, string description)
    {
      // The reported file name is the MIDI file's name with its extension swapped for the Md2 one.
      this.ErrorHandler.AddError(Path.ChangeExtension(this.Conversion.CurrentMidiFile.Name,
        Quaneno.Core.FileType.Md2.GetFileTypeExtension()), description,
        Md2MidiFile.CreateLocation(this.Conversion.Helper.CurrentMidFile, this.Track, midiEvent));
    }

    /// <summary>指定した MIDI イベントに対して警告が発生したことを報告します。</summary>
    /// <param name="midiEvent">MIDI イベント情報を指定します。</param>
    /// <param name="description">警告の解説を指定します。</param>
    protected void Warning(MidiEvent midiEvent, string description)
    {
      // Same as Error apart from the extra true argument to AddError, which is all that separates
      // a warning entry from an error entry here.
      this.ErrorHandler.AddError(Path.ChangeExtension(this.Conversion.CurrentMidiFile.Name,
        Quaneno.Core.FileType.Md2.GetFileTypeExtension()), description, true,
        Md2MidiFile.CreateLocation(this.Conversion.Helper.CurrentMidFile, this.Track, midiEvent));
    }

    /// <summary>変換に使用する MIDI トラックを取得します。</summary>
    public int Track { get; }
  }
}
