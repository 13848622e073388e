/*
 * Turns one control change into queued chip events: main volume becomes a channel-volume entry,
 * and modulation becomes a vibrato entry. Any other controller adds nothing and still reports
 * success. For each handled controller, the shared timeline is first updated to the event's
 * absolute time. The entry is then built from the updated timeline's delta time, and that same
 * delta is passed to AppendLongDeltaTimeEvent.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.VALRATRA
{
    class ControlChangeEventDataConvert : NY7MidiEventConvertFunctionBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        /// <summary>
        /// コントロールチェンジ変換用コンストラクタ。
        /// </summary>
        /// <param name="convertMidiEventData">Midiイベント変換用データ。</param>
        /// <param name="controlChange">Midiイベント。</param>
        /// <param name="config">コンバートキュー変換時の付属情報。</param>
        public ControlChangeEventDataConvert(NY7ConvertMidiEventData convertMidiEventData,
            ControlChangeEvent controlChange, NY7QMidiConfig config) : base(convertMidiEventData, config)
        {
            _controlChangeEvent = controlChange;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_controlChangeEvent.Controller == MidiController.MainVolume)
            {
                // The update must come before the entry is built, because the entry copies
                // TimeLine.DeltaTime when it is constructed.
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _controlChangeEvent.AbsoluteTime);
                Conversion.EventStates.Add(new ChannelVolumeEventData((int)Conversion.TimeLine.DeltaTime,
                    _controlChangeEvent, MidiEventConvertType.ChannelVolume));
                // Receives the same delta value that the new entry has just stored.
                Conversion.AppendLongDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
            }
            // This is a separate if rather than else, but a controller cannot equal both values,
            // so at most one entry is added per event.
            if (_controlChangeEvent.Controller == MidiController.Modulation)
            {
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _controlChangeEvent.AbsoluteTime);
                Conversion.EventStates.Add(new VibratoEventData((int)Conversion.TimeLine.DeltaTime,
                     _controlChangeEvent, MidiEventConvertType.Vibrato));
                Conversion.AppendLongDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
            }
            return MidiConvertResultCode.Success;
        }
    }
}
