/*
 * Internal contract declaring EncodeFinally over an NY2MidiSection, byte buffers, source samples,
 * tempo, timing and keyed output-signal messages.
 */
using Quaneno.MIDIConverter.NY2;
using System.Collections.Generic;

namespace Quaneno.QTone.Core.Rules
{
    interface IMidiEncodeRule
    {
        void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffe, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true);
    }

}
