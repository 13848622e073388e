/*
 * A WAV resource used as an instrument source. Equals rejects any other type before base equality,
 * and its own hash constant keeps its hash apart from plain WAV resources.
 */
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    internal class SingleWavInstrumentSource : Compiler.Resources.SingleWavResource {
        public SingleWavInstrumentSource(string filename):base(filename)
        {
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 0x5D_66_47_11);
        }

        public override bool Equals(object obj)
        {
            if(!(obj is SingleWavInstrumentSource)) return false;
            return base.Equals(obj);
        }
    }
}
