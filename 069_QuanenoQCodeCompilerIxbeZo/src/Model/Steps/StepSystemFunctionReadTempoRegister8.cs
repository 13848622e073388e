/*
 * Compiles a command that reads the current MIDI tempo into the register named by Op, as a high
 * part and a low part. collectInformation looks up the operand and marks MIDI_TEMPO as used.
 * validate requires Op to be a Register16 symbol and requires PlayM on FG, BG1 or BG2. codegen
 * emits M_QCI_TempoRead with two register names derived from Op.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionReadTempoRegister8 : StepSystemFunction
    {
        //constructor
        public StepSystemFunctionReadTempoRegister8()
            : base()
        {
        }

        //property Op
        private Operand op;

        /// <summary>
        /// Op has no null checks in any of the three passes, so it must be set before
        /// collectInformation runs.
        /// </summary>
        public Operand Op
        {
            get { return op; }
            set { op = value; }
        }



        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService m_svcOperand = provider.GetService<IOperandService>();
            IProgramConfigService m_svcPgmCfg = provider.GetService<IProgramConfigService>();

            m_svcOperand.FindOperand(op);
            m_svcPgmCfg.Set(ConfigId.MIDI_TEMPO);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect m_svcError = provider.GetService<IErrorCollect>();
            IProgramConfigService m_svcPgmCfg = provider.GetService<IProgramConfigService>();

            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.Register16)
                , op).PopulateTo(m_svcError);

            // Only the FG, BG1 and BG2 PlayM configurations are tested one by one here; if any one
            // of them is set, no error is reported.
            if (!m_svcPgmCfg.IsAnySet(ConfigId.FG_PLAYM) &&
                !m_svcPgmCfg.IsAnySet(ConfigId.BG1_PLAYM) && !m_svcPgmCfg.IsAnySet(ConfigId.BG2_PLAYM))
            {
                m_svcError.Add(this.Location, QCodeErrorId.CommandNotUsed, "PlayM");
            }
        }

        /*
        	callasm	M_QCI_TempoRead $Op.h $Op.l
         * */
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService m_svcReg = provider.GetService<IRegisterService>();

            // The register text gets "h" and "l" appended, so a register value R4 yields the
            // arguments R4h and R4l, which are the high and low halves that receive the tempo.
            return new NyasmCommand("M_QCI_TempoRead",
                CodegenHelper.AsExpression(op.RegisterValue + "h"),
                CodegenHelper.AsExpression(op.RegisterValue + "l"));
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
