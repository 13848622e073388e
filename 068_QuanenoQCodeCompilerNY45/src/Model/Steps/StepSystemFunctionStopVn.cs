/*
 * Records which StopV channels a program uses, checks the optional channel operand and emits a
 * StopV command. collectInformation writes flags into the shared IProgramConfig. validate reports
 * channel problems through the error collector. codegen reads the chip options to choose between
 * an operand-less StopV and one carrying a channel number.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionStopVn : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionStopVn()
        {

        }

        /// <summary>
        /// Optional. When null, collectInformation sets all four hasStopVn flags and codegen emits
        /// 4 as the operand.
        /// </summary>
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var pconfig = provider.GetService<IProgramConfig>();
            pconfig.hasStopV = true;

            // With no channel, all four hasStopVn flags are set but none of the Ch0Used to Ch3Used
            // flags.
            if (Channel == null)
            {
                pconfig.hasStopVn1 = true;
                pconfig.hasStopVn2 = true;
                pconfig.hasStopVn3 = true;
                pconfig.hasStopVn4 = true;
                return;
            }

            // Channel values outside 0 to 3 match no case, so only hasStopV ends up set; on other
            // chips validate's range rule reports such values.
            switch (Channel.NumberValue)
            {
                case 0:
                    pconfig.hasStopVn1 = true;
                    pconfig.Ch0Used = true;
                    break;
                case 1:
                    pconfig.hasStopVn2 = true;
                    pconfig.Ch1Used = true;
                    break;
                case 2:
                    pconfig.hasStopVn3 = true;
                    pconfig.Ch2Used = true;
                    break;
                case 3:
                    pconfig.hasStopVn4 = true;
                    pconfig.Ch3Used = true;
                    break;
            }

        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var oconfig = provider.GetService<IOptionService>();

            if ( Channel != null )
            {
                // A channel operand on these chips is an error of its own. Returning here skips
                // the range check, so only one error is added for the step.
                if ( oconfig.ChipFamily == ChipFamily.Tspoon2 || oconfig.ChipGroup == ChipGroup.N64 )
                {
                    ec.Add(Location,QCodeErrorId.E_POON2_NOTSUPPORT_CHANNEL_FOR_STOPV);
                    return;
                }

                var r = ParameterRules.Apply(
                     ParameterRules.IsChannel(new int[] { 0, 1, 2, 3 } ,"0 ~ 3")
                     , Channel);

                r.PopulateTo(ec);
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var oconfig = provider.GetService<IOptionService>();

            if ( oconfig.ChipFamily == ChipFamily.Tspoon2 || oconfig.ChipGroup == ChipGroup.N64 )
            {
                // These chips take StopV with no operand, and any Channel given is dropped.
                return new NyasmCommand("StopV");
            }

            // Example: with no Channel the result is StopV 4, and with Channel 2 it is StopV 2.
            int channel = 4;
            if ( Channel != null )
                channel = Channel.NumberValue;

            return new NyasmCommand("StopV", CodegenHelper.AsExpression(channel));
        }


        protected override IEnumerable<PathType> ForbiddenPaths
        {
            // Bg1 and Bg2 are the paths this step reports as forbidden.
            get { return new PathType[] { PathType.Bg1, PathType.Bg2 }; }
        }
    }
}
