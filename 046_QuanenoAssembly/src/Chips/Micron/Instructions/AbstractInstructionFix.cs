/*
 * Base decorator for RISC instructions: every member forwards to the wrapped Target. Subclasses
 * override the virtual Validate, CombineOpCode, GetRelocInfo or CheckCrossPage to add behaviour
 * around the wrapped call. Wrappers can wrap other wrappers, forming a chain that ends at the raw
 * instruction.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal class AbstractInstructionFix:IRiscInstImpl
  {
    protected IRiscInstImpl Target;

    public AbstractInstructionFix(IRiscInstImpl inst)
    {
      Target = inst;
    }

    public string Mnemonic
    {
      get
      {
        return Target.Mnemonic;
      }
    }

    public virtual bool Validate(params int[] parameters)
    {
      return Target.Validate(parameters);
    }

    public virtual byte[] CombineOpCode(params int[] parameters)
    {
      return Target.CombineOpCode(parameters);
    }

    public virtual IRelocInfo GetRelocInfo(int operandIndex)
    {
      return Target.GetRelocInfo(operandIndex);
    }

    public IcProfile Ic
    {
      get
      {
        return Target.Ic;
      }
      // Writes through to Target, so setting Ic on the outermost wrapper reaches the innermost
      // instruction when every layer forwards this way.
      set
      {
        Target.Ic = value;
      }
    }

    public virtual bool CheckCrossPage(int operandIdx)
    {
      return Target.CheckCrossPage(operandIdx);
    }

    public int GetWordLength()
    {
      return Target.GetWordLength();
    }

    public long GetOpcodeMask()
    {
      return Target.GetOpcodeMask();
    }

    public IList<Operand> GetOperands()
    {
      return Target.GetOperands();
    }

    public long Opcode
    {
      get
      {
        return Target.Opcode;
      }
    }
  }
}
