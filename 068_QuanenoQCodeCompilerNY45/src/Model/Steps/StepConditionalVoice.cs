/*
 * Conditional step that jumps on the voice condition through the Voice_E_Label body and then
 * appends the false path. It is forbidden in both background paths and adds nothing during
 * information collection. An optional channel operand selects the audio channel to check, and
 * Micron05 chips and the Rx group take no channel argument.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepConditionalVoice : StepConditionalBase, IUsageRestrictedStep
    {
        public StepConditionalVoice() { }

        public Operand Channel { get; set; }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optSvc = provider.GetService<IOptionService>();

            var result = new NyasmCodeCollection();

            // On these chips no channel argument is passed even when one was given, and validation
            // reports a given channel as unsupported.
            if (optSvc.ChipFamily == ChipFamily.Micron05 || optSvc.ChipGroup == ChipGroup.Rx)
            {
                result.AddCode(
                        codegenBody(provider, "Voice_E_Label", false)
                    );
            }
            else
            {
                // Without a channel, the firmware's all-channel constant is passed; otherwise the
                // channel's number is passed.
                if (Channel == null)
                {
                    result.AddCode(
                        codegenBody(provider, "Voice_E_Label", false, FirmwareApi.AllAudioChannel)
                        );
                }
                else
                {
                    result.AddCode(
                        codegenBody(provider, "Voice_E_Label", false, Channel.NumberValue.AsExpression())
                        );
                }
            }
            result.AddCode(
                 codegenFalsePath(provider)
             );

            return result;
        }

        /// <summary>
        /// Left empty, so the base collection is not run for this step.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.Bg1, PathType.Bg2 };
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var optSvc = provider.GetService<IOptionService>();

            // On chips that support a channel, it must be in the range 0 to 3.
            if (Channel != null)
            {
                if (optSvc.ChipGroup == ChipGroup.Rx || optSvc.ChipFamily == ChipFamily.Micron05)
                {
                    ec.Add(Location, QCodeErrorId.ChipNotSupported, $"voice({Channel.NumberValue})");
                }
                else
                {
                    ParameterRules.Apply(
                    ParameterRules.IsChannel(Enumerable.Range(0, 4), "0 ~ 3"),
                    Channel
                    ).PopulateTo(ec);
                }
            }
        }
    }
}
