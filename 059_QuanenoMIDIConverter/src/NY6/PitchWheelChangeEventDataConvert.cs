using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY6
{
    /// <summary>
    /// ピッチベンドチェンジイベントをコンバートするクラスです。
    /// </summary>
    internal class PitchWheelChangeEventDataConvert : NY6MidiEventConvertFunctionBase
    {
        /// <summary>
        /// ピッチベンドチェンジイベントを取得します。
        /// </summary>
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;

        /// <summary>
        /// <see cref="PitchWheelChangeEventDataConvert"/> クラスのインスタンスを初期化します。 
        /// </summary>
        /// <param name="convertMidiEventData"></param>
        /// <param name="pitchWheelChangeEvent"></param>
        public PitchWheelChangeEventDataConvert(
            NY6ConvertMidiEventData convertMidiEventData,
            PitchWheelChangeEvent pitchWheelChangeEvent,
            NY6QMidiConfig config)
            : base(convertMidiEventData, config)
        {
            _pitchWheelChangeEvent = pitchWheelChangeEvent;
        }

        /// <summary>
        /// コンバート処理を実行する。
        /// </summary>
        /// <returns>０：成功／－１：失敗しました。</returns>
        public override MidiConvertResultCode Execute()
        {
            if (_pitchWheelChangeEvent != null)
            {
                // The default bend range is 2 semitones when no range setting at or before this
                // event's tick is on its channel.
                int semitoneNumber = 2;

                foreach (PitchWheelRangeSetting pitchWheelRangeSetting in Conversion.MidiEventsInfo.PitchWheelRangeSettings)
                {
                    // A range setting at the same tick as the bend applies to it too; the last
                    // such setting in list order wins.
                    if (_pitchWheelChangeEvent.AbsoluteTime >= pitchWheelRangeSetting.AbsoluteTime)
                    {
                        if (_pitchWheelChangeEvent.Channel == pitchWheelRangeSetting.Channel)
                        {
                            semitoneNumber = pitchWheelRangeSetting.SemitoneNumber;
                        }
                    }
                }

                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _pitchWheelChangeEvent.AbsoluteTime);
                // The delta time must be appended before the bend event so that it sounds at its
                // tick.
                Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                Conversion.EventStates.Add(
                    new PitchBendEventData(
                        _pitchWheelChangeEvent,
                        semitoneNumber,
                        MidiEventConvertType.PitchBend));

            }
            return MidiConvertResultCode.Success;
        }
    }
}
