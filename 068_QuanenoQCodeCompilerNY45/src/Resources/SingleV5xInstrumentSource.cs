/*
 * A V5x resource used as an instrument source. Equals requires this exact subtype before defering
 * to SingleV5xResource, and its own hash constant keeps its hash apart from plain V5x resources.
 */
using Quaneno.QCode.Compiler.Resources;
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    internal class SingleV5xInstrumentSource : SingleV5xResource
    {
        public SingleV5xInstrumentSource(String filename) : base(filename)
        {
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SingleV5xInstrumentSource))
            {
                return false;
            }
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), 0x1_FC_40_7E_ADL);
        }
    }
}
