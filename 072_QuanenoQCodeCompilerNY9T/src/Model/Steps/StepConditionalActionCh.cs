/*
 * A conditional step built on StepConditionalBase that tests an action channel given by an
 * optional operand. collectInformation and validate run the base logic first, then resolve and
 * check the channel through IOperandService. Validation also requires a PlayA configuration and at
 * least one action file. codegen emits the base body for the Action_E_CH_LABEL instruction with
 * the channel number (0 when absent), then appends the false path.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepConditionalActionCh : StepConditionalBase
    {
        public StepConditionalActionCh()
        {
        }

        public NY9TOperand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            // The base collection runs before the channel is resolved.
            base.collectInformation(provider);    
            var svcOperand = provider.GetService<IOperandService>();
            // Resolves the channel operand during collection. This is skipped when no channel was
            // given.
            if (Channel != null)
                svcOperand.findOperand(Channel);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Base validation runs first, so its errors are kept even when the PlayA check below
            // returns early.
            base.validate(ec, provider);

            var svcConfigService = provider.GetService<IProgramConfig>();
            if (!svcConfigService.IsSet(ConfigId.FG_PLAYA) &&
                !svcConfigService.IsSet(ConfigId.BG1_PLAYA) &&
                !svcConfigService.IsSet(ConfigId.BG2_PLAYA))
            {
                ec.Add(Location, QCodeErrorId.EC0503_STEPX_OP_REQ_AIO, "PlayA");
                return;
            }

            var svcVio = provider.GetService<IVioFileService>();
            // An empty action-file list is reported without returning, so the channel checks still
            // run.
            if (!svcVio.AllVioFiles.Any()) // no vio files
            {
                ec.Add(Location, QCodeErrorId.EC0133_NO_VIO_FILES);
            }

            if (Channel != null)
            {
                var svcOperand = provider.GetService<IOperandService>();
                // Checks the operand itself, then requires a channel from 1 to 8.
                svcOperand.validateOperand(ec, Channel);
                ParameterRules.Apply(NY9TParameterRules.IsChannel(Enumerable.Range(1, 8), "1 ~ 8"),
                                     Channel)
                              .PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // codegenBody combines the instruction name and the channel argument, for example
            // Channel 5 gives argument 5 and no channel gives 0.
            INyasmCodeCollection ret = new NyasmCodeCollection()
                .AddCode(
                    codegenBody(provider,
                        "Action_E_CH_LABEL",
                        (Channel == null) ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(Channel.NumberValue)
                        )
                );
            // The false-path code goes into the same collection, after the body.
            codegenFalsePath(ret, provider);
            return ret;
        }

        /// <summary>
        /// Conditional true-path kinds that this step gives to its base class as forbidden.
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
