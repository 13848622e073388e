/*
 * Extends the plain RISC encoding by telling the bin file generator about ret, fgoto, fcall and
 * sleep instructions. Both the instruction hook and CombineAbsolute set the tag first and then
 * defer to the base class, which does the actual encoding.
 */
using System;
using Quaneno.Assembly.Chips;
using Quaneno.Core;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    class InstructionServiceNY8 : InstructionServiceRisc
    {
        private IBinFileGenerator binGenerator;

        public InstructionServiceNY8(IBinFileGenerator binGenerator)
        {
            this.binGenerator = binGenerator;
        }

        public override void AddInstHook(IRiscInstruction inst, int[] args, bool hasRelocation)
        {
            // The tag is set before the base call, so it is already in place when the base hook
            // runs.
            this.SetInstTag(inst);
            base.AddInstHook(inst, args, hasRelocation);
        }

        public override byte[] CombineAbsolute(IServiceProvider provider, IInstructionSet isa, IRiscInstruction inst, int[] args, ISymbol? symbol)
        {
            this.SetInstTag(inst);
            return base.CombineAbsolute(provider, isa, inst, args, symbol);
        }

        private void SetInstTag(IRiscInstruction inst)
        {
            // Comparisons are case-insensitive; any other mnemonic sets no tag.
            if (inst.Mnemonic.Equals("ret", StringComparison.OrdinalIgnoreCase))
            {
                this.binGenerator.SetTagForNextInst(NyasmLineNumberTag.RetInst);
            }
            else if (inst.Mnemonic.Equals("fgoto", StringComparison.OrdinalIgnoreCase)
                || inst.Mnemonic.Equals("fcall", StringComparison.OrdinalIgnoreCase))
            {
                this.binGenerator.SetTagForNextInst(NyasmLineNumberTag.FCall);
            }
            else if (inst.Mnemonic.Equals("sleep", StringComparison.OrdinalIgnoreCase))
            {
                this.binGenerator.SetTagForNextInst(NyasmLineNumberTag.Sleep);
            }
        }
    }
}
