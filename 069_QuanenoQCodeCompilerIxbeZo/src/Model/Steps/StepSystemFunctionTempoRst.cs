/*
 * Compiles a command that resets the MIDI tempo. collectInformation marks MIDI_TEMPO as used,
 * validate requires the PLAYM configuration, and codegen emits M_QCI_TempoRst with no arguments.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionTempoRst : StepSystemFunction
    {
        //constructor
        public StepSystemFunctionTempoRst()
            : base()
        {
        }

        public int Data
        {
            get;
            set;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfigService>().Set(ConfigId.MIDI_TEMPO);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect m_svcError = provider.GetService<IErrorCollect>();
            IProgramConfigService m_svcPgmCfg = provider.GetService<IProgramConfigService>();

            // The reset is reported as unused unless some step has set the PLAYM composite
            // configuration.
            if (!m_svcPgmCfg.IsAnySet(CompositeConfigId.PLAYM))
            {
                m_svcError.Add(this.Location, QCodeErrorId.CommandNotUsed, "PlayM");
            }
        }

        /*
        callasm	M_QCI_TempoRst
         */
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // An empty expression array gives the macro an empty argument list.
            return new NyasmCommand("M_QCI_TempoRst", new INyasmExpression[0]);
        }

        // Property ForbiddenInPaths
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // The step is forbidden in the same end-of-play and interrupt paths as the other
                // tempo commands.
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
