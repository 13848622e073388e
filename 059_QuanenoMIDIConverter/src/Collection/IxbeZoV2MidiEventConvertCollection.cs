/*
 * Maps MIDI command codes to generators that turn NAudio MidiEvent objects into IxbeZoV2 event
 * converters. The constructor stores one generator per supported command code through the base
 * collection's indexer. Each generator's public generic Create narrows the shared conversion data
 * and config to their IxbeZoV2 types and passes them to a typed Create. That typed Create casts
 * the event to its NAudio class and builds the matching IxbeZoV2 converter. NoteOn events of
 * neither recognised type, and every request through CreateNullEventDataConvert, yield a
 * NullEventDataConvert.
 */
using Quaneno.MIDIConverter.Core;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.Collection
{
    /// <summary>
    /// IxbeZoV2のMidiEvent変換セット
    /// </summary>
    internal class IxbeZoV2MidiEventConvertCollection
        : AbstractMidiEventConvertCollection
    {
        /// <summary>
        /// イベントデータ変換セットオブジェクトを初期化する
        /// </summary>
        internal IxbeZoV2MidiEventConvertCollection()
            : base()
        {
            // This constructor registers only these five command codes, so NoteOff and other codes
            // get no generator here. Note-offs are handled through the NoteOffEventSet branch of
            // the NoteOn generator instead.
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
            // A new generator is built on each call. Its typed Create ignores midiEvent and
            // returns a converter built only from conversion and config, after the same IxbeZoV2
            // casts that the registered generators apply.
            return new NullEvent_MidiEventConvertFunctionGenerator().Create(conversion, midiEvent, config);
        }

        /// <summary>
        /// IxbeZoV2用のコンパイラ変換バイトコード生成オブジェクト クラス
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
                // When the caller passes data or config of another target's type, the as cast
                // gives null rather than throwing. That null is then passed unchanged into the
                // typed Create.
                var conv = conversion as IxbeZoV2ConvertMidiEventData;
                var cof = config as IxbeZoQMidiConfig;


                // This resolves to the abstract non-generic overload, because conv and cof have
                // the concrete IxbeZoV2 types.
                return Create(conv, midiEvent, cof);
            }
            /// <summary>
            /// コンパイラ変換バイトコード出力オブジェクトを生成する
            /// </summary>
            /// <param name="conversion"></param>
            /// <param name="midiEvent"></param>
            /// <param name="config"></param>
            /// <returns></returns>
            internal abstract IMidiEventConvertFunction Create(IxbeZoV2ConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config);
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
            internal override IMidiEventConvertFunction Create(IxbeZoV2ConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // If midiEvent is not a NoteOnEvent, info is null, both type tests below are
                // false, and the null converter is returned.
                var info = midiEvent as NoteOnEvent;
                if (info is NoteOnEventInfo) return new IxbeZoV2.NoteOnEventDataConvert(conversion, info, config);
                // Note-offs arrive under the NoteOn code as NoteOffEventSet objects. Only their
                // concrete type tells them apart from note-ons, and that type is tested after
                // NoteOnEventInfo.
                if (info is NoteOffEventSet)
                {
                    var vinfo = info as NoteOffEventSet;
                    return new IxbeZoV2.NoteOffEventDataConvert(conversion, vinfo, config);
                }

                // A NoteOnEvent of neither type falls back to the null converter instead of
                // throwing.
                return new IxbeZoV2.NullEventDataConvert(conversion, config);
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
            internal override IMidiEventConvertFunction Create(IxbeZoV2ConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // The cast result is not checked, so an event that is not a ControlChangeEvent
                // reaches the converter as null.
                var info = midiEvent as ControlChangeEvent;
                return new IxbeZoV2.ControlChangeEventDataConvert(conversion, info, config);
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
            internal override IMidiEventConvertFunction Create(IxbeZoV2ConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                var info = midiEvent as PatchChangeEvent;
                // Unlike the other generators, this one reads from info here and passes its
                // Channel as a separate argument. midiEvent must therefore be a PatchChangeEvent,
                // because a failed cast leaves info null and this access would throw a
                // NullReferenceException.
                return new IxbeZoV2.PatchChangeEventDataConvert(conversion, info, config, info.Channel);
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
            internal override IMidiEventConvertFunction Create(IxbeZoV2ConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // As with the other single-cast generators, an event of another type reaches the
                // converter as null.
                var info = midiEvent as PitchWheelChangeEvent;
                return new IxbeZoV2.PitchWheelChangeEventDataConvert(conversion, info, config);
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
            internal override IMidiEventConvertFunction Create(IxbeZoV2ConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // In NAudio every meta message shares the MetaEvent command code, so tempo, text
                // and all other meta types come through this one converter.
                var info = midiEvent as MetaEvent;
                return new IxbeZoV2.MetaEventDataConvert(conversion, info, config);
            }
        }

        /// <summary>
        /// NYU5PlusV2の変換しないMidiEventクラス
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
            internal override IMidiEventConvertFunction Create(IxbeZoV2ConvertMidiEventData conversion, MidiEvent midiEvent, IxbeZoQMidiConfig config)
            {
                // Both midiEvent and its data are discarded, and only conversion and config reach
                // the converter.
                return new IxbeZoV2.NullEventDataConvert(conversion, config);
            }
        }
    }
}
