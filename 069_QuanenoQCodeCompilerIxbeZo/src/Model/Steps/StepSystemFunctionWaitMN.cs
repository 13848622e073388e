/*
 * Compiles a wait command tied to music playback. collectInformation marks the WAITMN
 * configuration as used, validate requires PLAYM, and codegen emits M_QCI_WaitMN with the step's
 * FBG expression as its only argument.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionWaitMN : StepSystemFunction
    {
        //constructor
        public StepSystemFunctionWaitMN()
            : base()
        {
        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            // WAITMN is set during collection so that later passes see the wait as used.
            serviceProvider.GetService<IProgramConfigService>().Set(ConfigId.WAITMN);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect m_svcError = provider.GetService<IErrorCollect>();
            IProgramConfigService m_svcPgmCfg = provider.GetService<IProgramConfigService>();

            // The wait is reported as unused unless the PLAYM composite configuration has been
            // set.
            if (!m_svcPgmCfg.IsAnySet(CompositeConfigId.PLAYM))
            {
                m_svcError.Add(this.Location, QCodeErrorId.CommandNotUsed, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // FBG is the only argument the wait receives; no pin or path parameters are attached.
            return new NyasmCommand("M_QCI_WaitMN",
                this.FBG);
        }

        // Property ForbiddenInPaths
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // The step is not allowed in the four end-of-play paths or the five interrupt
                // paths.
                return new PathType[]
                {
                    PathType.EndOfPlayFG, PathType.EndOfPlayBG1, PathType.EndOfPlayBG2, PathType.EndOfPlayBG3,
                    PathType.InterruptTimer0, PathType.InterruptTimer1, PathType.InterruptTimer2,
                    PathType.InterruptRtc, PathType.InterruptWakeUp
                };
            }
        }
    }
}
