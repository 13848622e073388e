/*
 * Models a tempo step with a high and a low register operand, exposed as Op1 and Op2. During
 * collectInformation it registers both operands and sets MIDI_TEMPO. validate adds
 * E501_WrongArglist on every instance, so the step never passes validation.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionTempoRegisterPair : StepSystemFunction
    {
        private Operand opH;
        private Operand opL;

        public StepSystemFunctionTempoRegisterPair()
        {
        }

        /// <summary>
        /// Op1 reads and writes opH, and Op2 reads and writes opL. The read step exposes the same
        /// pair as OpH and OpL.
        /// </summary>
        public Operand Op1
        {
            get
            {
                return opH;
            }
            set
            {
                opH = value;
            }
        }

        public Operand Op2
        {
            get
            {
                return opL;
            }
            set
            {
                opL = value;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var operService = provider.GetService<IOperandService>();
            var programConfig = provider.GetService<IProgramConfigService>();
            operService.FindOperand(opH);
            operService.FindOperand(opL);
            // Recorded before validation, so MIDI_TEMPO is present even though validate rejects
            // this step.
            programConfig.Set(ConfigId.MIDI_TEMPO);
        }

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            err.Add(Location, QCodeErrorId.E501_WrongArglist);
        }
    }
}
