/*
 * Models a stopa step that emits a single StopA command with a channel operand. It collects no
 * program information, and validation only checks a written channel against the supported action
 * channels, using the number-or-channel text for messages.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// @stopa
    /// </summary>
    class StepStopA : StepSystemFunction, IUsageRestrictedStep
    {
        public Operand Channel { get; set; }
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if(Channel != null)
            {
                ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel).Apply(Channel).PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // With no channel written the operand is 0; otherwise the channel's NumberValue is
            // emitted.
            return new NyasmCommand("StopA", Channel == null ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(Channel.NumberValue));
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new[] {  PathType.Action, PathType.Picture };
    }
}
