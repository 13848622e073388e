using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.VALRATRA
{
    /// <summary>
    /// Fixes the chip family to VALRATRA so every derived converter looks up VALRATRA event type codes.
    /// </summary>
    abstract class NY7MidiEventConvertFunctionBase : AbstractMidiEventConvertFunctionBase<NY7QMidiConfig, NY7ConvertMidiEventData>
    {

        protected override ChipFamily ChipFamily { get; } = ChipFamily.VALRATRA;

        /// <summary>
        /// ベースタイプのコンストラクタ。
        /// </summary>
        /// <param name="convertMidiEventData">Midiイベント変換用データ。</param>
        /// <param name="config">コンバートキュー変換時の付属情報。</param>
        protected NY7MidiEventConvertFunctionBase(NY7ConvertMidiEventData convertMidiEventData, NY7QMidiConfig config)
            : base(convertMidiEventData, config)
        {
        }
    }
}
