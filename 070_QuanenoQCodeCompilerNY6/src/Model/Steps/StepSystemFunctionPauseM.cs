/*
 * Emits the parameterless M_QCI_PauseM. collectInformation sets the PAUSEM flag. validate rejects
 * the step inside an interrupt and requires some PlayM flag to have been set. Both errors can be
 * reported for the same step, because validate does not stop after the first.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// M_QCI_PauseM
    /// </summary>
    class StepSystemFunctionPauseM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfigService>().Set(ConfigId.PAUSEM);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfigService>();

            // InInterrupt comes from the base step. Reporting here does not stop the PlayM check
            // below.
            if (this.InInterrupt)
            {
                ec.Add(this.Location, QCodeErrorId.InvalidStepInInterrupt, "PauseM");
            }

            if (!pc.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(this.Location, QCodeErrorId.FunctionRequiresActiveContext, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PauseM");
        }

        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.BG1, PathType.BG2, PathType.FG, PathType.SMFTrack, PathType.InterruptMEE, PathType.InterruptEMI, PathType.InterruptTimer };
            }
        }
    }
}
