/*
 * Models a tempo step with a single register operand. collectInformation registers the operand and
 * sets MIDI_TEMPO, but validate reports E501_WrongArglist for every instance, so any program that
 * uses this form fails validation.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionTempoRegister8 : StepSystemFunction
    {
        /// <summary>
        /// Assigned through Op. Only collectInformation reads it.
        /// </summary>
        private Operand op;
        public StepSystemFunctionTempoRegister8()
        {
        }

        public Operand Op
        {
            get
            {
                return op;
            }
            set
            {
                op = value;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var operService = provider.GetService<IOperandService>();
            var programConfig = provider.GetService<IProgramConfigService>();
            operService.FindOperand(op);
            // MIDI_TEMPO is recorded before validate runs, so the flag is present regardless of
            // the error validate adds.
            programConfig.Set(ConfigId.MIDI_TEMPO);
        }

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            err.Add(Location, QCodeErrorId.E501_WrongArglist);
        }
    }
}
