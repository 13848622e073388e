/*
 * Checks and emits a frequency step for one of four channels. validate rejects the G82JNS8872 chip
 * group and the F_841AB family, then requires channel Ch0 to Ch3 and a frequency from 4 to 44.1.
 * When the frequency is in range it marks the channel as used in the shared program config.
 * codegen converts the value into a FREQ0 to FREQ3 command and throws for any other channel, which
 * validate reports unless the chip check fired first.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionFreq : StepSystemFunction, IUsageRestrictedStep
    {
        public QCode.Channel Channel { get; set; }
        /// <summary>
        /// codegen multiplies this by 1000 before conversion, so 16 becomes 16000; validate accepts
        /// 4 to 44.1 inclusive.
        /// </summary>
        public Single Freq { get; set; }
        public override void collectInformation(IServiceProvider provider)
        {
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IProgramConfig pconfig = provider.GetService<IProgramConfig>();
            IOptionService optt = provider.GetService<IOptionService>();
            if (optt.ChipGroup == ChipGroup.G82JNS8872 ||
                    optt.ChipFamily == ChipFamily.F_841AB)
            {
                ec.Add(Location, QCodeErrorId.ERROR_GENERATE_ONLY_FOR_822NS_882C);
            }
            else if (Channel != QCode.Channel.Ch0 &&
                Channel != QCode.Channel.Ch1 &&
                Channel != QCode.Channel.Ch2 &&
                Channel != QCode.Channel.Ch3)
            {
                ec.Add(Location, QCodeErrorId.INVALID_CHANNEL_SELECT);
            }
            // A chip or channel error does not stop this check. An out-of-range value returns
            // here, so the channel below is not recorded as used.
            if (Freq > 44.1F || Freq < 4F)
            {
                ec.Add(Location, QCodeErrorId.FREQ_OUT_OF_RANGE);
                return;
            }
            // Only the four valid channels set a Used flag; any other value falls through without
            // marking anything.
            switch (this.Channel)
            {
                case QCode.Channel.Ch0:
                    pconfig.Ch0Used = true;
                    break;
                case QCode.Channel.Ch1:
                    pconfig.Ch1Used = true;
                    break;
                case QCode.Channel.Ch2:
                    pconfig.Ch2Used = true;
                    break;
                case QCode.Channel.Ch3:
                    pconfig.Ch3Used = true;
                    break;
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optt = provider.GetService<IOptionService>();
            // Example: Freq 16 passes 16000 to Utility.convertSampleRate, and the result is the
            // command's only argument.
            int word = Utility.convertSampleRate(Freq * 1000);
            if (optt.ChipFamily == ChipFamily.F_841AB)
            {
                word = Utility.convertSampleRate(Freq * 1000);
            }
            switch (Channel)
            {
                case QCode.Channel.Ch0:
                    return new NyasmCommand("FREQ0", word.AsExpression());
                case QCode.Channel.Ch1:
                    return new NyasmCommand("FREQ1", word.AsExpression());
                case QCode.Channel.Ch2:
                    return new NyasmCommand("FREQ2", word.AsExpression());
                case QCode.Channel.Ch3:
                    return new NyasmCommand("FREQ3", word.AsExpression());
                default:
                    // Channels outside Ch0 to Ch3 end here; validate reports them as
                    // INVALID_CHANNEL_SELECT only when the chip check passed, since that test is
                    // an else branch.
                    throw new ArgumentException("should not reach here");
            }
        }

        /// <summary>
        /// Interrupt and IQ are the path types listed as forbidden for this step; a new array is
        /// built on every read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[] { PathType.Interrupt, PathType.IQ };
            }
        }
    }
}
