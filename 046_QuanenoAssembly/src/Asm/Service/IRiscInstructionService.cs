/*
 * RISC instruction service used per assembler pass: BeginPass is told which pass starts,
 * CombineAbsolute turns an instruction and integer arguments into bytes, and AddInstHook sees
 * added instructions.
 */
namespace Quaneno.Assembly.Asm.Service
{
    using System;
    using Statements;
    using Chips;
    internal interface IRiscInstructionService
    {
        void BeginPass(AsmPass pass);

        byte[] CombineAbsolute(IServiceProvider provider, IInstructionSet isa, IRiscInstruction inst, int[] args, ISymbol symbol);

        void AddInstHook(IRiscInstruction inst, int[] args, bool hasRelocation);
    }
}
