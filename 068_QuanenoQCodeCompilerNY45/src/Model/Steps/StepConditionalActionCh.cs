/*
 * Models a conditional step that emits a body labelled Action_E_CH_LABEL, with a channel operand,
 * followed by the shared false path. Validation runs the base checks, requires the VIO service to
 * report at least one VIO file, and checks any written channel against the supported action
 * channels.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    using static ParameterRules;

    /// <summary>
    /// Represents `@action_e_ch`.
    /// </summary>
    class StepConditionalActionCh : StepConditionalBase, IUsageRestrictedStep
    {
        /// <summary>
        /// Gets or sets the channel of this system function.
        /// </summary>
        /// <value>
        /// The channel of this system function.
        /// </value>
        public Operand Channel { get; set; }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // With no channel written the operand defaults to 0; otherwise the channel's
            // NumberValue is emitted, so a channel whose NumberValue is 2 emits 2.
            return new NyasmCodeCollection()
                .AddCode(codegenBody(provider, "Action_E_CH_LABEL", false,
                Channel == null ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(Channel.NumberValue)))
                .AddCode(codegenFalsePath(provider));
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new PathType[] { PathType.Action, PathType.Picture };

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // An empty VIO file list adds NoParamVioFile at this step's location, even when the
            // channel itself is valid, so both checks can report on the same step.
            if (!(provider.GetService<IVioFileService>().AllVioFiles).Any()) ec.Add(Location, QCodeErrorId.NoParamVioFile);
            if (Channel != null)
            {
                IsChannel(Info.SupportedActionChannels).Apply(Channel).PopulateTo(ec);
            }
        }
    }
}
