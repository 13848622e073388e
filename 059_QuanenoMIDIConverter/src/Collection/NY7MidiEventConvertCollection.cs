using Quaneno.MIDIConverter.Core;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Collection
{
    /// <summary>
    /// NY7のMidiEvent変換セット
    /// </summary>
    internal class NY7MidiEventConvertCollection
        : AbstractMidiEventConvertCollection
    {
        /// <summary>
        /// イベントデータ変換セットオブジェクトを初期化する
        /// </summary>
        internal NY7MidiEventConvertCollection()
            : base()
        {
            // This registers the same five command codes. Other codes go through
            // CreateNullEventDataConvert.
            this[MidiCommandCode.NoteOn] = new NoteOn_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.ControlChange] = new ControlChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.PatchChange] = new PatchChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.PitchWheelChange] = new PitchWheelChange_MidiEventConvertFunctionGenerator();
            this[MidiCommandCode.MetaEvent] = new MetaEvent_MidiEventConvertFunctionGenerator();
        }

        /// <summary>
        /// Null用のイベント情報変換オブジェクト群を生成する
        /// </summary>
        /// <param name="midiEvent"></param>
        /// <param name="conversion"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        internal override IMidiEventConvertFunction CreateNullEventDataConvert<T, V>(V conversion, MidiEvent midiEvent, T config)
        {
            // A new, stateless generator is created on every call.
            return new NullEvent_MidiEventConvertFunctionGenerator().Create(conversion, midiEvent, config);
        }

        /// <summary>
        /// NY7用のコンパイラ変換バイトコード生成オブジェクト クラス
        /// </summary>
        private abstract class AbstractMidiEventConvertFunctionGenerator
            : IMidiEventConvertFunctionGenerator
        {
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを取得する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            public IMidiEventConvertFunction Create<T, V>(V conversion, MidiEvent midiEvent, T config)
                where T : AbstractQMidiConfig
                where V : AbstractConvertMidiEventData<T>
            {
                // "as" casts give null for objects that are not VALRATRA types instead of throwing.
                var conv = conversion as NY7ConvertMidiEventData;
                var cof = config as NY7QMidiConfig;


                // This dispatches to the VALRATRA-typed abstract overload.
                return Create(conv, midiEvent, cof);
            }
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを生成する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal abstract IMidiEventConvertFunction Create(NY7ConvertMidiEventData conversion, MidiEvent midiEvent, NY7QMidiConfig config);
        }

        /// <summary>
        /// NoteOn イベント生成クラス
        /// </summary>
        private class NoteOn_MidiEventConvertFunctionGenerator
            : AbstractMidiEventConvertFunctionGenerator
        {
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを生成する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal override IMidiEventConvertFunction Create(NY7ConvertMidiEventData conversion, MidiEvent midiEvent, NY7QMidiConfig config)
            {
                var info = midiEvent as NoteOnEvent;
                // VALRATRA has no note-off branch. Only NoteOnEventInfo is converted, and a
                // NoteOffEventSet under the NoteOn code falls to the converter that outputs
                // nothing.
                if (info is NoteOnEventInfo) return new VALRATRA.NoteOnEventDataConvert(conversion, info, config);
                // This covers note-off sets, other NoteOn-coded events, and null after a failed
                // cast.
                return new VALRATRA.NullEventDataConvert(conversion, config);
            }
        }

        /// <summary>
        /// ControlChange イベント生成オブジェクト
        /// </summary>
        private class ControlChange_MidiEventConvertFunctionGenerator
            : AbstractMidiEventConvertFunctionGenerator
        {
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを生成する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal override IMidiEventConvertFunction Create(NY7ConvertMidiEventData conversion, MidiEvent midiEvent, NY7QMidiConfig config)
            {
                var info = midiEvent as ControlChangeEvent;
                return new VALRATRA.ControlChangeEventDataConvert(conversion, info, config);
            }
        }

        /// <summary>
        /// PatchChange イベント生成クラス
        /// </summary>
        private class PatchChange_MidiEventConvertFunctionGenerator
            : AbstractMidiEventConvertFunctionGenerator
        {
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを生成する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal override IMidiEventConvertFunction Create(NY7ConvertMidiEventData conversion, MidiEvent midiEvent, NY7QMidiConfig config)
            {
                var info = midiEvent as PatchChangeEvent;
                // No channel argument is passed, the same as NY6.
                return new VALRATRA.PatchChangeEventDataConvert(conversion, info, config);
            }
        }

        /// <summary>
        /// PitchWheelChange イベント生成クラス
        /// </summary>
        private class PitchWheelChange_MidiEventConvertFunctionGenerator
            : AbstractMidiEventConvertFunctionGenerator
        {
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを生成する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal override IMidiEventConvertFunction Create(NY7ConvertMidiEventData conversion, MidiEvent midiEvent, NY7QMidiConfig config)
            {
                var info = midiEvent as PitchWheelChangeEvent;
                return new VALRATRA.PitchWheelChangeEventDataConvert(conversion, info, config);
            }
        }

        /// <summary>
        /// Meta イベント生成オブジェクト
        /// </summary>
        private class MetaEvent_MidiEventConvertFunctionGenerator
            : AbstractMidiEventConvertFunctionGenerator
        {
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを生成する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal override IMidiEventConvertFunction Create(NY7ConvertMidiEventData conversion, MidiEvent midiEvent, NY7QMidiConfig config)
            {
                var info = midiEvent as MetaEvent;
                return new VALRATRA.MetaEventDataConvert(conversion, info, config);
            }
        }

        /// <summary>
        /// NYU7の変換しないMidiEventクラス
        /// </summary>
        private class NullEvent_MidiEventConvertFunctionGenerator
            : AbstractMidiEventConvertFunctionGenerator
        {
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを取得する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal override IMidiEventConvertFunction Create(NY7ConvertMidiEventData conversion, MidiEvent midiEvent, NY7QMidiConfig config)
            {
                // The event is ignored, and only the conversion object and config reach the
                // converter.
                return new VALRATRA.NullEventDataConvert(conversion, config);
            }
        }
    }
}
