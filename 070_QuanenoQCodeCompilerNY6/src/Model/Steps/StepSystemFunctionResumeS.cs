/*
 * Resumes a feature thread that was paused earlier. validate checks the optional thread operand
 * and requires that one of the pause flags was set, such as PAUSES from a PauseS step's
 * collectInformation, so collection must run over the whole program before this validation.
 * codegen emits M_QCI_ResumeS with the thread number, or FeatureThread.Default when none is given.
 */
using System;
using System.Collections.Generic;
using Quaneno;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionResumeS : StepSystemFunction
    {
        public Operand Thread { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (Thread != null)
            {
                ParameterRules.Apply(
                    ParameterRules.IsThread(),
                    Thread)
                    .PopulateTo(ec);
            }

            var config = provider.GetService<IProgramConfigService>();
            // Any one of the four flags is enough, so a program with a PauseS in one context and
            // this resume in another still passes.
            if (!config.IsAnySet(
                ConfigId.PAUSES,
                ConfigId.PAUSE_FG,
                ConfigId.PAUSE_BG1,
                ConfigId.PAUSE_BG2))
            {
                ec.Add(Location, QCodeErrorId.FunctionNotUsed, "PauseS / Pause");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // No FBG argument is passed, as in PauseS; the thread number is the only argument.
            return new NyasmCommand(
                "M_QCI_ResumeS",
                new INyasmExpression[] {
                        Thread == null ? CodegenHelper.AsExpression((int)FeatureThread.Default) : 
                            CodegenHelper.AsExpression(Thread.NumberValue), });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { 
                    PathType.Agent, 
                    PathType.Person, 
                    PathType.AgentOrPerson, 
                    PathType.AudioRecording,
                    PathType.REMarker,
                    PathType.NormalPath,
                    PathType.Step,
                    PathType.Sentence, };
            }
        }
    }
}
