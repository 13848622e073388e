/*
 * Minimal result contract made of a success flag and a read-only message list.
 */
using System.Collections.ObjectModel;
namespace Quaneno.MIDIConverter.Core {
    public interface IMidiConvertResult {
        bool IsConvertOK { get; }
        //警告・エラーリスト
        ReadOnlyCollection<MidiConverterError> Message { get; }
    }
}
