/*
 * Plain mutable value type pairing an unsigned Sample with a signed Slope.
 */
namespace Quaneno.MIDIConverter.Core {
    //Envelopeの内容
    internal struct EnvParameterInt {
        public uint Sample;    //AdvanceValue
        public int Slope;       //Step
    }
}
