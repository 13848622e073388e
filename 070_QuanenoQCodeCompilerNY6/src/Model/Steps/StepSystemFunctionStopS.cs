/*
 * Stops a feature thread. validate checks the thread operand only when one is given, and codegen
 * emits M_QCI_StopS with FBG followed by the thread number, or FeatureThread.Default's value when
 * Thread is null. Unlike ResumeS, no pause or other configuration flag is required.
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
    class StepSystemFunctionStopS : StepSystemFunction
    {
        /// <summary>
        /// Optional thread operand; null means the default thread.
        /// </summary>
        public Operand Thread { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // An absent thread is not an error; IsThread applies only to a given operand.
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
            return new NyasmCommand(
                "M_QCI_StopS",
                new INyasmExpression[] {
                    FBG,
                    Thread == null ? CodegenHelper.AsExpression((int)FeatureThread.Default) : 
                        CodegenHelper.AsExpression(Thread.NumberValue), });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // Eight path types including Sentence, the same set as in the other thread steps.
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
