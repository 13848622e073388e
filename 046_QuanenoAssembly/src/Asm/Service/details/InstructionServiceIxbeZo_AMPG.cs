/*
 * Encodes IxbeZo instructions whose first operand has a RAM bank field by splitting the first
 * argument into bank bits and the remaining address bits. With config.IxbeZo_InsertMPG set, a
 * nonzero bank becomes an AMPG instruction emitted before the instruction; otherwise the bank bits
 * are simply cleared. No state is kept between calls, so the pass and label hooks have nothing to
 * do.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using Quaneno.Assembly.Asm.Configs;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    /// <summary>
    /// IxbeZo核心的AMPG处理机制
    /// 即直接复制原代码的机制，AMPG在ram bank不为0的时候才插入
    /// </summary>
    class InstructionServiceIxbeZo_AMPG : IRiscInstructionService, IAddLabelHook
	{
		/// <summary>
		/// The bank field is bits 6–8 of the first argument (0x1C0); shifting right by bankOffset
		/// gives a bank from 0 to 7.
		/// </summary>
		private const int bankMask = 0b0000000111000000;
		private const int bankOffset = 6;
		private readonly AsmConfigImp config;

		public InstructionServiceIxbeZo_AMPG(AsmConfigImp config)
        {
			this.config = config;
		}

		public void AddInstHook(IRiscInstruction inst, int[] args, bool hasRelocation)
		{
		}

		public void BeginPass(AsmPass pass)
		{
		}

		public byte[] CombineAbsolute(IServiceProvider provider, IInstructionSet isa, IRiscInstruction inst, int[] args, ISymbol? symbol)
		{
			List<Operand> operandList = inst.GetOperands();
			// 处理rambank下指令机器码合成
			if (operandList.Count >= 1 &&
				args.Length >= 1 &&
				operandList[0].BankWidth > 0)
			{
				if (config.IxbeZo_InsertMPG)
				{
					return AppendAMPG(isa, inst, operandList[0], args);
				}
				else
                {
					return MaskBankBit(inst, operandList[0], args);
				}
			}
			else
			{
				return inst.CombineOpCode(args);
			}
		}

		public void LabelAddedHook(ISrcLoc srcLoc, string labelName)
		{
		}

		public void LabelAddingHook(string labelName)
		{
		}

		private byte[] AppendAMPG(IInstructionSet isa, IRiscInstruction inst, Operand operand1, int[] args)
		{
			IRiscInstruction AMPG = isa.GetRiscInst("AMPG");
			int restBits = args[0] & ~bankMask;
			// Example: args[0] = 0xA5 gives restBits 0x25 and bankValue 2, so AMPG 2 is placed
			// before the instruction.
			int bankValue = (args[0] & bankMask) >> bankOffset;

			byte[] postOpcode;
			// The instruction is re-encoded from restBits plus, when present, the second argument
			// only.
			if (args.Length == 1)
            {
				 postOpcode = inst.CombineOpCode(new int[] { restBits });
			}
			else
			{
				postOpcode = inst.CombineOpCode(new int[] { restBits, args[1] });
			}

			if (bankValue == 0)
			{
				return postOpcode;
			}

			byte[] ampgOpcode = AMPG.CombineOpCode(new int[] { bankValue });
			byte[] final = new byte[ampgOpcode.Length + postOpcode.Length];
			ampgOpcode.CopyTo(final, 0);
			postOpcode.CopyTo(final, ampgOpcode.Length);

			return final;
		}

		/// <summary>
		/// Clears the fixed bits 6–8 regardless of the operand's own field widths.
		/// </summary>
		private byte[] MaskBankBit(IRiscInstruction inst, Operand operand1, int[] args)
		{
			int restBits = args[0] & ~bankMask;
			byte[] final;
			if (args.Length == 1)
			{
				final = inst.CombineOpCode(new int[] { restBits });
			}
			else
			{
				final = inst.CombineOpCode(new int[] { restBits, args[1] });
			}
			return final;
		}
	}
}
