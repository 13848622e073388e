/*
 * Shared base of the per-event conversion steps. It holds the event converter and the config,
 * routes errors into the converter's ErrorHandler, and Message adds an error tagged with the
 * event's file, location and note number.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;

namespace Quaneno.MIDIConverter.Core;

/// <summary>
/// MidiイベントからMcbファイルに変換するためクラス
/// </summary>
internal abstract class AbstractToneEventConvertFunctionBase<T, V> : IMidiEventConvertFunction
    where T : AbstractConvertToneEventData<V>
    where V : AbstractToneConfig
{
    protected AbstractToneEventConvertFunctionBase(T convertMidiEventData, V config)
    {
        Conversion = convertMidiEventData;
        Config = config;
    }

    protected T Conversion { get; }
    protected V Config { get; }

    protected ErrorHandler ErrorHandler => Conversion.ErrorHandler;

    protected abstract ChipFamily ChipFamily { get; }

    /// <summary>
    /// ノート番号情報をもつエラーメッセージを追加する
    /// </summary>
    /// <param name="code">エラーコード</param>
    /// <param name="midiEvent">対象のMIDIイベント</param>
    /// <param name="parameter">メッセージのパラメーター</param>
    protected void Message(MidiErrorCode code, MidiEvent midiEvent, params object[] parameter)
    {
        // Events that are not notes report note number 0.
        var noteNumber = 0;

        if (midiEvent is NoteEvent noteEvent)
        {
            noteNumber = noteEvent.NoteNumber;
        }

        var data = Conversion.GetAbstractMidiEventsInfo;
        // The location comes from the current file's time signatures and tick resolution, so
        // MidiEventsInfo must already be set.
        var loc = MidiEventHelper.CalculateMidiLocation(data.TimeSignatures,
            data.DeltaTicksPerQuarterNote, midiEvent.Channel,
            midiEvent.AbsoluteTime);

        ErrorHandler.AddError(code, data.FilePath, loc, noteNumber, parameter);
    }

    public abstract MidiConvertResultCode Execute();
}
