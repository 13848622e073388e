/*
 * Pauses a feature thread. collectInformation records the PAUSES flag in the program
 * configuration, validate checks an optional thread operand, and codegen emits M_QCI_PauseS with a
 * single thread number. PAUSES is one of the flags the ResumeS step looks for, so a resume
 * validates only once a pause has been collected.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionPauseS : StepSystemFunction
    {
        /// <summary>
        /// Optional; when this is null, codegen falls back to FeatureThread.Default.
        /// </summary>
        public Operand Thread { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();

            // The flag is set unconditionally, whatever thread operand was given.
            config.Set(ConfigId.PAUSES);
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
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Unlike StopS and WaitS, no FBG argument is passed; the only argument is the thread
            // number, or FeatureThread.Default's value when Thread is null.
            return new NyasmCommand(
                "M_QCI_PauseS",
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
