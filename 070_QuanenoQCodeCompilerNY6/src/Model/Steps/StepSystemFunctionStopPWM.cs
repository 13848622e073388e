/*
 * Emits M_QCI_StopPWM with FBG as its only argument. validate reports FunctionNotUsed unless some
 * PWMOUT configuration flag was set earlier, since this step records nothing in
 * collectInformation.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionStopPWM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // This is the same PWMOUT check as in ResumePWM and WaitPN, with the same PWMOut error
            // text.
            if (!config.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(Location, QCodeErrorId.FunctionNotUsed, "PWMOut");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Unlike ResumePWM, which passes no arguments, the stop command carries FBG.
            return new NyasmCommand(
                "M_QCI_StopPWM",
                new INyasmExpression[] { FBG, });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Seven path types with Sentence excluded, as in the other PWM steps.
                return new[] { 
                    PathType.Agent,
                    PathType.Person, 
                    PathType.AgentOrPerson, 
                    PathType.AudioRecording,
                    PathType.REMarker,
                    PathType.NormalPath,
                    PathType.Step,
                };
            }
        }
    }
}
