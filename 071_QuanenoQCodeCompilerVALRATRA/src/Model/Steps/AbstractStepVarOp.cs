/*
 * Base for variable-operation steps: the constructor marks the step as VAROP and stores its
 * location. collectInformation and validate hand each operand, in list order, to the
 * IOperandService taken from the provider.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    abstract class AbstractStepVarOp : Step
    {
        /// <summary>
        /// Filled by subclass constructors, which later index operands by their position in this
        /// list.
        /// </summary>
        protected List<Operand> Operands = new List<Operand>();
        public AbstractStepVarOp(ITextLocation loc)
        {
            this.Type = StepType.VAROP;
            this.Location = loc;
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            foreach (var op in Operands)
            {
                operandService.findOperand(op);
            }
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            for (int i = 0; i < Operands.Count; i++)
            {
                operandService.validateOperand(ec, Operands[i]);
            }
        }
    }
}
