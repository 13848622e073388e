/*
 * Two step types that hold a frequency (the first one also holds a channel). Neither registers any
 * configuration when information is collected. On every validation each adds the
 * PlayFreqOnlySupportInBg2 error at the step's location, so any program containing either step
 * fails validation.
 */
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionFreq : StepSystemFunction
    {
        Channel channel;
        float freq;

        public Channel Channel { get { return this.channel; } set { this.channel = value; } }
        public float Freq { get { return this.freq; } set { this.freq = value; } }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The error is added whatever channel or frequency was set.
            ec.Add(Location, QCodeErrorId.PlayFreqOnlySupportInBg2);
        }
    }

    class StepSystemFunctionFreq5A : StepSystemFunction
    {
        float freq;

        public float Freq { get { return this.freq; } set { this.freq = value; } }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // This is the same unconditional error as the channel variant, with no channel
            // involved.
            ec.Add(Location, QCodeErrorId.PlayFreqOnlySupportInBg2);
        }
    }
}
