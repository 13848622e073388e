/*
 * Compiles a command that lowers the MIDI tempo by the amount in Data. collectInformation marks
 * MIDI_TEMPO as used. validate checks Data's range and requires the PLAYM configuration. codegen
 * emits M_QCI_TempoDn with Data's number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionTempoDownData : StepSystemFunction
    {
        //constructor
        public StepSystemFunctionTempoDownData()
            : base()
        {
        }

        // Property Data
        public Operand Data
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

            // Validation skips a null Data, but codegen reads Data.NumberValue directly, so any
            // step that reaches codegen must have Data set.
            if (Data != null)
            {
                // Data must be a single simple number between 0 and 50, so 50 passes and 51 is
                // reported.
                ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.ExactOne(
                            ParameterRules.OfType(SymbolType.SimpleNumber))
                        , 0, 50, ""), Data).PopulateTo(m_svcError);
            }

            // Lowering the tempo is only meaningful when PlayM is configured somewhere in the
            // program.
            if (!m_svcPgmCfg.IsAnySet(CompositeConfigId.PLAYM))
            {
                m_svcError.Add(this.Location, QCodeErrorId.CommandNotUsed, "PlayM");
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            /*
            	callasm	M_QCI_TempoDn $Data
            */
            return new NyasmCommand("M_QCI_TempoDn",
                CodegenHelper.AsExpression(Data.NumberValue));
        }

        // Property ForbiddenInPaths
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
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
