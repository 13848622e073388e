/*
 * Defines the HOLDA and PauseA system-function steps, each with an optional channel operand. Each
 * step records configuration flags in collectInformation, checks itself in validate and emits code
 * in codegen. Validation rejects either step unless IProgramConfig has one of the FG_PLAYA,
 * BG1_PLAYA or BG2_PLAYA flags set, so those flags must already be recorded by the time validation
 * runs. Code generation emits one command whose argument is the channel number, or 0 when no
 * channel was given.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepHoldA : StepSystemFunction
    {
        public NY9TOperand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            // Records HOLDA in the program configuration whether or not a channel was given.
            provider.GetService<IProgramConfig>().Set(ConfigId.HOLDA);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var svcConfigService = provider.GetService<IProgramConfig>();
            // With no PlayA configuration in the foreground or either background, the step is
            // rejected and the channel check is skipped.
            if (!svcConfigService.IsSet(ConfigId.FG_PLAYA) &&
                !svcConfigService.IsSet(ConfigId.BG1_PLAYA) &&
                !svcConfigService.IsSet(ConfigId.BG2_PLAYA))
            {
                ec.Add(Location, QCodeErrorId.EC0503_STEPX_OP_REQ_AIO, "PlayA");
                return;
            }

            if (Channel != null)
            {
                // Channel must be 1 to 8. The text "1 ~ 8" is the range shown in the error
                // message.
                ParameterRules.Apply(NY9TParameterRules.IsChannel(Enumerable.Range(1, 8), "1 ~ 8"), Channel)
                    .PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A missing channel is encoded as 0. For example, Channel 3 emits HOLDA 3, and no
            // channel emits HOLDA 0.
            return new NyasmCommand("HOLDA", (Channel == null) ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(Channel.NumberValue));
        }
    }

    class StepPauseA : StepSystemFunction
    {
        public StepPauseA()
        {
        }

        public NY9TOperand Channel
        {
            get;
            set;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var svc = provider.GetService<IProgramConfig>();

            if (Channel != null)
            {
                // Sets the action-mark flag for channels 1 to 8 only. Any other number sets
                // nothing here and is left for validate to report.
                switch (Channel.NumberValue)
                {
                    case 1: svc.Set(ConfigId.ACTION_MARK_CH1); break;
                    case 2: svc.Set(ConfigId.ACTION_MARK_CH2); break;
                    case 3: svc.Set(ConfigId.ACTION_MARK_CH3); break;
                    case 4: svc.Set(ConfigId.ACTION_MARK_CH4); break;
                    case 5: svc.Set(ConfigId.ACTION_MARK_CH5); break;
                    case 6: svc.Set(ConfigId.ACTION_MARK_CH6); break;
                    case 7: svc.Set(ConfigId.ACTION_MARK_CH7); break;
                    case 8: svc.Set(ConfigId.ACTION_MARK_CH8); break;
                }
            }
        }


        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var svcConfigService = provider.GetService<IProgramConfig>();
            if (!svcConfigService.IsSet(ConfigId.FG_PLAYA) &&
                !svcConfigService.IsSet(ConfigId.BG1_PLAYA) &&
                !svcConfigService.IsSet(ConfigId.BG2_PLAYA))
            {
                ec.Add(Location, QCodeErrorId.EC0503_STEPX_OP_REQ_AIO, "PlayA");
                return;
            }

            if (Channel != null)
            {
                // Same 1 to 8 rule as HOLDA, but the error message shows the range as "Ch1 ~ Ch8".
                ParameterRules.Apply(NY9TParameterRules.IsChannel(Enumerable.Range(1, 8), "Ch1 ~ Ch8")
                        , Channel)
                    .PopulateTo(ec);
            }

            // Checked after the channel rule, so a bad channel and use inside an interrupt are
            // both reported.
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.EC0203_NOT_ALLOW_IN_INTERRUPT, "PauseA");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // As with HOLDA, the argument is 0 without a channel, or the channel number otherwise.
            return new NyasmCommand("PauseA", (Channel == null) ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(Channel.NumberValue));
        }

        /// <summary>
        /// Condition true-path kinds that this step gives to its base class as forbidden.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.TruePath_NotPlaying,
                    PathType.TruePath_Playing,
                    PathType.TruePath_Waiting,
                    PathType.TruePath_IsPausing,                    
                    PathType.TruePath_IsSinglePlaying,
                };
            }
        }
    }
}
