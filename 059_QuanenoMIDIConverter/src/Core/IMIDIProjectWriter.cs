/*
 * Writer contract with a project output and a define output, both taking the conversion result, a
 * stream provider and a config of type T.
 */
using Quaneno.Core;
namespace Quaneno.MIDIConverter.Core {
    internal interface IMIDIProjectWriter<T> where T : AbstractQMidiConfig {
        //Midiを定義情報とともにfile化
        //具体的なプロジェクトファイルやソースファイルを出力する段階
        void WriteMIDI_Project(IMidiConvertFullResult result, IOutputStreamProvider otputStreamProvider, T config);
        void WriteMIDI_Define(IMidiConvertFullResult result, IOutputStreamProvider otputStreamProvider, T config);
    }
}
