/*
 * Conditional PauseA step built on StepConditionalBase with an optional channel operand. It
 * follows the same order as the other conditional steps: the base logic first, then resolution and
 * checking of the channel operand through IOperandService. Unlike the channel action conditional,
 * it does not require action files, and it states its channel rule as an explicit number-type and
 * range check. Code generation emits one PauseA_E_LABEL command whose two arguments are the
 * channel (0 when absent) and the true-path label, then appends the false path.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepConditionalPauseA : StepConditionalBase
    {
        public StepConditionalPauseA()
        {
        }

        public NY9TOperand Channel { get; set; }

        public override void collectInformation(System.IServiceProvider provider)
        {
            base.collectInformation(provider);
            var svcOperand = provider.GetService<IOperandService>();
            // Resolves the channel operand only when one was given.
            if (Channel != null)
                svcOperand.findOperand(Channel);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // Base validation runs first, so its errors stay even if the PlayA check below returns
            // early.
            base.validate(ec, provider);

            var svcConfigService = provider.GetService<IProgramConfig>();
            if (!svcConfigService.IsSet(ConfigId.FG_PLAYA) &&
                !svcConfigService.IsSet(ConfigId.BG1_PLAYA) &&
                !svcConfigService.IsSet(ConfigId.BG2_PLAYA))
            {
                // Without any PlayA configuration, the channel checks are skipped.
                ec.Add(Location, QCodeErrorId.EC0503_STEPX_OP_REQ_AIO, "PlayA");
                return;
            }

            var svcOperand = provider.GetService<IOperandService>();
            if (Channel != null)
            {
                svcOperand.validateOperand(ec, Channel);
                // Requires exactly one operand of NY9T NUMBER type whose value is 1 to 8. For
                // example, Channel 9 fails the range and reports "Ch1 ~ Ch8".
                ParameterRules.Apply(ParameterRules.Range(
                                        ParameterRules.ExactOne(
                                            NY9TParameterRules.OfNY9TType(
                                                NY9TSymbolType.NUMBER
                                                )
                                            )
                                        , 1, 8, "Ch1 ~ Ch8")
                                    , Channel)
                                .PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // Arguments are ordered channel first, then the branch label. For example, Channel 2
            // emits PauseA_E_LABEL 2 followed by the true-path label.
            INyasmCodeCollection ret = new NyasmCodeCollection()
                .AddCode(
                    new NyasmCommand("PauseA_E_LABEL", new NyasmExpressionCollection()
                                                                        .Add((Channel == null) ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(Channel.NumberValue))
                                                                        .Add(TruePathLabel(provider, TruePath.Text))));
            // The false-path code is appended after the command in the same collection.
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
