/*
 * Emits M_QCI_ResumePWM with no arguments. It validates only if some PWMOUT configuration flag was
 * set beforehand; it sets no flag itself, so it relies on another step having set one before
 * validation.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionResumePWM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            // One flag from the PWMOUT group is enough to pass. Otherwise a FunctionNotUsed error
            // naming PWMOut is added.
            if (!config.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(Location, QCodeErrorId.FunctionNotUsed, "PWMOut");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_ResumePWM",
                new INyasmExpression[] { });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Seven path types; unlike in the thread steps, Sentence is not among them.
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
