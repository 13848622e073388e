/*
 * Checks and emits the mixer-control step from three or four channel amplitudes. validate first
 * requires the Numbat chip family, then limits the total amplitude. It then packs the channel
 * values into one hex-digit number and accepts only a fixed set of combinations, which differs
 * between the Sn20c04 group and the other groups. codegen maps each accepted combination to a
 * named MixCtrl command and throws for any other combination.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionMix : StepSystemFunction, IUsageRestrictedStep
    {
        /// <summary>
        /// -1 marks a channel that was not given. No combination accepted in either branch contains
        /// -1.
        /// </summary>
        private int ch0 = -1;
        private int ch1 = -1;
        private int ch2 = -1;
        private int ch3 = -1;

        public StepSystemFunctionMix()
            : base()
        {
        }

        public int CH0
        {
            get { return ch0; }
            set { ch0 = value; }
        }

        public int CH1
        {
            get { return ch1; }
            set { ch1 = value; }
        }

        public int CH2
        {
            get { return ch2; }
            set { ch2 = value; }
        }

        public int CH3
        {
            get { return ch3; }
            set { ch3 = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {

        }

        /// <summary>
        /// This method is not stateful; it adds errors to ec, and for an unsupported three-channel
        /// combination it returns right after that error.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            if (optionService.ChipFamily != ChipFamily.Numbat)
            {
                ec.Add(Location, QCodeErrorId.FuctionCanOnlyAppearInSaturn);
            }
            // On Sn20c04 both sums are tested, so the first three channels alone may not exceed 4.
            // With ch3 left at -1, the four-channel sum is one less than the three-channel sum.
            if ((optionService.ChipGroup == ChipGroup.Sn20c04 && (ch0 + ch1 + ch2) > 4) ||
                (ch0 + ch1 + ch2 + ch3) > 4)
            {
                ec.Add(Location, QCodeErrorId.TotalAmplitudeOverflow);
            }

            // The Sn20c04 group takes only three channels, so giving CH3 is an error of its own,
            // separate from the combination check below.
            if (optionService.ChipGroup == ChipGroup.Sn20c04)
            {
                if (ch3 != -1)
                {
                    ec.Add(Location, QCodeErrorId.MixWithFourParameterNotSupported);
                }
                // Each channel fills one 4-bit digit. For example, ch0=1, ch1=1, ch2=2 gives 0x100
                // + 0x10 + 0x2 = 0x112, which is in the accepted list.
                long ch = (ch0 << 8) + (ch1 << 4) + (ch2 << 0);// hex digits
                if (ch == 0x002 || ch == 0x004 || ch == 0x112 || // 0_0_2 0_0_4 1_1_2
                    ch == 0x202 || ch == 0x220 || ch == 0x400 || ch == 0x110) // 2_0_2 2_2_0 4_0_0 1_1_0
                {
                    // empty by purpose
                }
                else
                {
                    ec.Add(Location, QCodeErrorId.MixParameterNotSupported);
                    return;
                }
            }
            else
            {
                // This uses the same packing as above, with four digits: ch0 is the highest digit
                // and ch3 the lowest. The result is compared against a fixed list of accepted
                // values.
                long ch = (ch0 << 12) + (ch1 << 8) + (ch2 << 4) + (ch3 << 0);// hex digits

                if (ch != 8224 && ch != 8209 &&
                    ch != 4384 && ch != 4369 &&
                    ch != 16384 && ch != 8704 &&
                    ch != 64 && ch != 34)
                {
                    ec.Add(Location, QCodeErrorId.MixParameterNotSupported);
                }
            }
        }

        /// <summary>
        /// The branch is chosen by chip group, just as in validate, and each accepted combination
        /// yields exactly one MixCtrl command whose name spells the channel values.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            if (optionService.ChipGroup == ChipGroup.Sn20c04)
            {
                if (ch0 == 2 && ch1 == 2 && ch2 == 0)
                {
                    return new NyasmCommand("MixCtrl_2_2_0");
                }
                else if (ch0 == 1 && ch1 == 1 && ch2 == 2)
                {
                    return new NyasmCommand("MixCtrl_1_1_2");
                }
                else if (ch0 == 0 && ch1 == 0 && ch2 == 4)
                {
                    return new NyasmCommand("MixCtrl_0_0_4");
                }
                else if (ch0 == 0 && ch1 == 0 && ch2 == 2)
                {
                    return new NyasmCommand("MixCtrl_0_0_2");
                }
                else if (ch0 == 1 && ch1 == 1 && ch2 == 0)
                {
                    return new NyasmCommand("MixCtrl_1_1_0");
                }
                else if (ch0 == 4 && ch1 == 0 && ch2 == 0)
                {
                    return new NyasmCommand("MixCtrl_4_0_0");
                }
                else if (ch0 == 2 && ch1 == 0 && ch2 == 2)
                {
                    return new NyasmCommand("MixCtrl_2_0_2");
                }
            }
            else
            {
                if (ch0 == 2 && ch1 == 0 && ch2 == 2 && ch3 == 0)
                {
                    return new NyasmCommand("MixCtrl_2_0_2_0");
                }
                else if (ch0 == 2 && ch1 == 0 && ch2 == 1 && ch3 == 1)
                {
                    return new NyasmCommand("MixCtrl_2_0_1_1");
                }
                else if (ch0 == 1 && ch1 == 1 && ch2 == 2 && ch3 == 0)
                {
                    return new NyasmCommand("MixCtrl_1_1_2_0");
                }
                else if (ch0 == 1 && ch1 == 1 && ch2 == 1 && ch3 == 1)
                {
                    return new NyasmCommand("MixCtrl_1_1_1_1");
                }
                else if (ch0 == 4 && ch1 == 0 && ch2 == 0 && ch3 == 0)
                {
                    return new NyasmCommand("MixCtrl_4_0_0_0");
                }
                else if (ch0 == 2 && ch1 == 2 && ch2 == 0 && ch3 == 0)
                {
                    return new NyasmCommand("MixCtrl_2_2_0_0");
                }
                else if (ch0 == 0 && ch1 == 0 && ch2 == 4 && ch3 == 0)
                {
                    return new NyasmCommand("MixCtrl_0_0_4_0");
                }
                else if (ch0 == 0 && ch1 == 0 && ch2 == 2 && ch3 == 2)
                {
                    return new NyasmCommand("MixCtrl_0_0_2_2");
                }
            }

            // A combination that matches no branch ends here, so codegen relies on validate having
            // rejected it earlier.
            throw new ArgumentException("should not reach here");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.Subroutine, PathType.Template };
            }
        }
    }
}
