/*
 * Wraps another instruction implementation and forwards every member to it, so a subclass can
 * override only CheckCrossPage, CombineOpCode, GetRelocInfo or Validate and inherit everything
 * else from the wrapped one. Wrappers can be stacked, because the target may itself be another
 * wrapper.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Assembly.Chips
{
    class AbstractRiscInstructionFix : IRiscInstImpl
    {
        /// <summary>
        /// The wrapped instruction. Subclasses use it directly to read operands, and setting Ic on
        /// the wrapper writes it through to this object.
        /// </summary>
        protected IRiscInstImpl Target;

        public AbstractRiscInstructionFix(IRiscInstImpl inst)
        {
            Target = inst;
        }

        public IcProfile Ic
        {
            get => Target.Ic;
            set => Target.Ic = value;
        }

        public bool IsSkip => Target.IsSkip;

        public string Mnemonic => Target.Mnemonic;

        public long Opcode => Target.Opcode;

        public virtual bool CheckCrossPage(int operandIdx)
        {
            return Target.CheckCrossPage(operandIdx);
        }

        public virtual byte[] CombineOpCode(params int[] parameters)
        {
            return Target.CombineOpCode(parameters);
        }

        public long GetOpcodeMask()
        {
            return Target.GetOpcodeMask();
        }

        public List<Operand> GetOperands()
        {
            return Target.GetOperands();
        }

        public virtual IRelocInfo GetRelocInfo(int operandIndex)
        {
            return Target.GetRelocInfo(operandIndex);
        }

        public int GetWordLength()
        {
            return Target.GetWordLength();
        }

        public virtual bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return Target.Validate(ec, loc, parameters, hasRelocation);
        }
    }
}
