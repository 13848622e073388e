/*
 * Contract for a receiver of MidiConverterError entries.
 */
namespace Quaneno.MIDIConverter.Core {
    internal interface IMessage {
        //変換中のエラー
        void AddMessage(MidiConverterError message);
    }
}
