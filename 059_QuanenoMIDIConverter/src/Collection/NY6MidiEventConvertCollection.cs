/*
 * Builds a lookup from MIDI command codes to generators that turn NAudio MidiEvent objects into
 * converters from the NY6 namespace. Each generator's generic Create casts the conversion data and
 * config to NY6ConvertMidiEventData and NY6QMidiConfig, then calls the typed overload. That
 * overload casts the event to its NAudio class and constructs the NY6 converter. NoteOn events
 * branch on concrete type into note-on, note-off or null converters, and
 * CreateNullEventDataConvert always yields NY6.NullEventDataConvert.
 */
using Quaneno.MIDIConverter.Core;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Collection
{
    /// <summary>
    /// NY6のMidiEvent変換セット
    /// </summary>
    internal class NY6MidiEventConvertCollection
        : AbstractMidiEventConvertCollection
    {
        /// <summary>
        /// イベントデータ変換セットオブジェクトを初期化する
        /// </summary>
        internal NY6MidiEventConvertCollection()
            : base()
        {
            // Five codes are registered, and the constructor stores no generator for NoteOff or
            // any other code. Note-offs are handled here through the NoteOffEventSet branch of the
            // NoteOn generator.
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
            // Each call builds a new generator whose typed Create ignores midiEvent. Routing
            // through it still applies the NY6 casts to conversion and config.
            return new NullEvent_MidiEventConvertFunctionGenerator().Create(conversion, midiEvent, config);
        }

        /// <summary>
        /// NY6用のコンパイラ変換バイトコード生成オブジェクト クラス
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
                // A conversion or config of another target's type casts to null without an
                // exception, and that null is forwarded unchanged.
                var conv = conversion as NY6ConvertMidiEventData;
                var cof = config as NY6QMidiConfig;


                // Because conv and cof are statically NY6 types, the call binds to the abstract
                // typed overload. Each subclass therefore implements only that typed signature.
                return Create(conv, midiEvent, cof);
            }
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを生成する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal abstract IMidiEventConvertFunction Create(NY6ConvertMidiEventData conversion, MidiEvent midiEvent, NY6QMidiConfig config);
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
            internal override IMidiEventConvertFunction Create(NY6ConvertMidiEventData conversion, MidiEvent midiEvent, NY6QMidiConfig config)
            {
                // A midiEvent that is not a NoteOnEvent leaves info null, so both tests fail and
                // the null converter is returned.
                var info = midiEvent as NoteOnEvent;
                if (info is NoteOnEventInfo) return new NY6.NoteOnEventDataConvert(conversion, info, config);
                // Note-offs come in under the NoteOn code as NoteOffEventSet objects. Their
                // concrete type, checked after NoteOnEventInfo, decides which branch runs.
                if (info is NoteOffEventSet)
                {
                    var vinfo = info as NoteOffEventSet;
                    return new NY6.NoteOffEventDataConvert(conversion, vinfo, config);
                }

                // When neither type matches, the generator falls back to the null converter
                // instead of throwing.
                return new NY6.NullEventDataConvert(conversion, config);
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
            internal override IMidiEventConvertFunction Create(NY6ConvertMidiEventData conversion, MidiEvent midiEvent, NY6QMidiConfig config)
            {
                // The cast is not null-checked, so an event that is not a ControlChangeEvent is
                // passed on as null.
                var info = midiEvent as ControlChangeEvent;
                return new NY6.ControlChangeEventDataConvert(conversion, info, config);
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
            internal override IMidiEventConvertFunction Create(NY6ConvertMidiEventData conversion, MidiEvent midiEvent, NY6QMidiConfig config)
            {
                // If midiEvent is not a PatchChangeEvent, info is null and the converter receives
                // that null instead of an exception being raised here.
                var info = midiEvent as PatchChangeEvent;
                // Unlike IxbeZoV2, no channel argument is passed, so nothing reads from info
                // here.
                return new NY6.PatchChangeEventDataConvert(conversion, info, config);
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
            internal override IMidiEventConvertFunction Create(NY6ConvertMidiEventData conversion, MidiEvent midiEvent, NY6QMidiConfig config)
            {
                // A mismatched event is forwarded as null, just as in the other single-cast
                // generators.
                var info = midiEvent as PitchWheelChangeEvent;
                return new NY6.PitchWheelChangeEventDataConvert(conversion, info, config);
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
            internal override IMidiEventConvertFunction Create(NY6ConvertMidiEventData conversion, MidiEvent midiEvent, NY6QMidiConfig config)
            {
                // All NAudio meta messages share the MetaEvent command code, so this generator
                // handles every meta type.
                var info = midiEvent as MetaEvent;
                return new NY6.MetaEventDataConvert(conversion, info, config);
            }
        }

        /// <summary>
        /// NY6の変換しないMidiEventクラス
        /// </summary>
        private class NullEvent_MidiEventConvertFunctionGenerator
            : AbstractMidiEventConvertFunctionGenerator
        {
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを生成する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal override IMidiEventConvertFunction Create(NY6ConvertMidiEventData conversion, MidiEvent midiEvent, NY6QMidiConfig config)
            {
                // midiEvent is not used, and the converter is built from conversion and config
                // alone.
                return new NY6.NullEventDataConvert(conversion, config);
            }
        }
    }
}
