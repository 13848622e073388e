/*
 * Gives reset vector modifiers access to the NY45 assembling context. Their errors go to the
 * context's message list, opcode bytes and relocations go to its bin file generator, and label
 * lookups go to its scope.
 */
using System.Linq;
using Quaneno.Assembly.Asm.NY45;
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using Quaneno.ElfFormat.Core.Exprs;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    class NY45ResetVectorModAsmService : IResetVectorModAsmService
    {
        private readonly NY45AssemblingContext context;

        public NY45ResetVectorModAsmService(NY45AssemblingContext context)
        {
            this.context = context;
        }

        public void AddError(MessageCode errorCode)
        {
            this.context.AddMessage(errorCode);
        }

        public void AddOpCode(params byte[] opcodes)
        {
            this.context.BinfileGenerator.AddOpcode(null, opcodes.ToArray());
        }

        public void AddRelocation(string labelName)
        {
            SymbolExpr symbol = new SymbolExpr(this.context.BinfileGenerator.GetSymbolIndex(labelName));
            // Uses the relocation info of JMP's first operand, so the bytes just added are patched
            // the way a JMP target would be.
            IRelocInfo relocInfo = this.context.InstructionProcessor.GetInstruction("JMP").GetRelocInfo(0);
            this.context.BinfileGenerator.AddReloc(symbol, relocInfo);
        }

        public int GetAddressOfLabel(string labelName)
        {
            // A missing symbol, or one that is not a label, adds E00202 and yields address 0.
            var symbol = this.context.Scope.FindSymbol(labelName);
            if (symbol is Asm.Symbols.Label)
            {
                return symbol.Evaluate().ResultAsNumber!.Number;
            }
            else
            {
                this.AddError(MessageCode.E00202);
                return 0;
            }
        }
    }
}
