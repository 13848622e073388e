/*
 * Emits M_QCI_WaitPN with FBG as its sole argument, after validate has confirmed that some PWMOUT
 * configuration flag was set. collectInformation does nothing, so that flag must come from other
 * steps collected before validation.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionWaitPN : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // If the program has no PWM output, a FunctionNotUsed error naming PWMOut is added.
            if (!config.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(Location, QCodeErrorId.FunctionNotUsed, "PWMOut");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_WaitPN",
                new INyasmExpression[] { FBG, });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Seven path types; Sentence is not forbidden here.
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
