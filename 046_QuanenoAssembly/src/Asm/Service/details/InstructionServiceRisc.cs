/*
 * Default encoder that builds each instruction's bytes straight from its arguments, with no page
 * handling. The instruction hook and CombineAbsolute are virtual so subclasses can add behavior
 * around encoding.
 */
using System;
using Quaneno.Assembly.Chips;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    class InstructionServiceRisc : IRiscInstructionService
    {
        public virtual void AddInstHook(IRiscInstruction inst, int[] args, bool hasRelocation)
        {
        }

        public void BeginPass(AsmPass pass)
        {
        }

        public virtual byte[] CombineAbsolute(IServiceProvider provider, IInstructionSet isa, IRiscInstruction inst, int[] args, ISymbol? symbol)
        {
            return inst.CombineOpCode(args);
        }
    }
}
