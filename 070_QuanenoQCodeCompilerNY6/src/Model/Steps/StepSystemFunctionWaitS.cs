
/*
 * Waits on a feature thread. validate applies the thread rule to the optional Thread operand, and
 * codegen emits M_QCI_WaitSN with FBG and the thread number, using FeatureThread.Default when
 * Thread is null. No configuration flag is read or written, so this step validates whether or not
 * any thread was paused or stopped.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionWaitS : StepSystemFunction
    {
        public Operand Thread { get; set; }

        /// <summary>
        /// Nothing to collect; the thread operand is not resolved through the operand service.
        /// </summary>
        public override void collectInformation(IServiceProvider serviceProvider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            if (Thread != null)
            {
                ParameterRules.Apply(
                    ParameterRules.IsThread(),
                    Thread)
                    .PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // Casting FeatureThread.Default to int lets both branches produce a number expression
            // through the same helper.
            return new NyasmCommand(
                "M_QCI_WaitSN",
                new INyasmExpression[] {
                    FBG,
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
                    PathType.Sentence,
                };
            }
        }
    }
}
