/*
 * Builds the PauseA command for an optional action channel. The channel is validated only when one
 * is given, and the step is barred from Interrupt and Functions paths.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.CodeGen;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepPauseA : StepSystemFunction , IUsageRestrictedStep
    {
     
        public StepPauseA() { }
        public Operand Channel { get; set; }

        /// <summary>
        /// 必要な指定回数を集計をします。このメソッドは、すべてのオペランドが取得された後に呼ばれます。
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // An omitted channel is allowed and skips the channel rule entirely.
            if (this.Channel!= null)
            {
                ParameterRules.Apply(
                    ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel),
                    new Operand[] { this.Channel }).PopulateTo(ec);
            }
           }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The single argument is the channel number, or 0 when no channel operand was given.
            return new NyasmCommand(
                "PauseA",
                new INyasmExpression[] {
                    this.Channel == null
                    ? CodegenHelper.AsExpression(0)
                    : CodegenHelper.AsExpression(this.Channel.NumberValue)
                }
            );
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                // These restrictions take effect only through Step.IsForbiddenIn, which ignores
                // path types the current option body does not support.
                return new PathType[]{
               
                    PathType.Interrupt,
                    PathType.Functions,
                };
            }
        }
    }
}
