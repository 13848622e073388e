/*
 * Conversion entry contract: one overload takes a QCodeMidiConfig, and the other takes any
 * AbstractQMidiConfig plus a file-output flag.
 */
namespace Quaneno.MIDIConverter.Core {
    internal interface IMidiConverter {
        //接着剤になっているモジュール
        MessageMidiConvertFullResult Convert(QCodeMidiConfig config);
        MessageMidiConvertFullResult Convert(AbstractQMidiConfig config, bool isOutputFile);
    }
}
