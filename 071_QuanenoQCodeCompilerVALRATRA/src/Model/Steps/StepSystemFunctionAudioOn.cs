/*
 * Models the AudioOn() call as a step with no arguments. It records no program config, reports no
 * errors and emits a single M_QCI_AudioOn command. Like the other system functions here, it is
 * barred from CFG, Fxx, Axx, Dxx, PL and MAC paths.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// AudioOn()
    /// </summary>
    internal class StepSystemFunctionAudioOn : StepSystemFunction
    {
        public StepSystemFunctionAudioOn()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_AudioOn");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC }; }
        }
    }
}
