/*
 * Removes MPG page selects that would repeat a bank already selected, by tracking the known RAM
 * bank across consecutive instructions. Every CombineAbsolute call appends an entry to
 * instTypeHistory and advances a serial number. Instructions with a bank operand go through
 * AppendAMPG, and a single-argument jmp or call is checked for a negative address relative to its
 * symbol. Labels, CALL, a page select right after a skip, SwitchToMPG and each new pass all drop
 * the tracked bank. Serial numbers recorded in useAmpgSerierNumber carry into later passes, so a
 * decision made in one pass turns the MPG at that instruction into AMPG in the next.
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
    /// IxbeZo核心的MPG处理机制 (主要为新指令BC/BNC设计)
    /// MPG设置ram bank后，BC/BNC不具备修改ram bank的能力
    /// 而BC/BNC本质是 mpgi xx + jmp xx
    /// 此处默认mpgi xx已经被程序员分配，故需要替换+插入 mpg过去
    /// </summary>
    class InstructionServiceIxbeZo_MPG : IRiscInstructionService, IAddLabelHook
	{
		/// <summary>
		/// Kinds of entry in instTypeHistory: CheckBankMayModify adds Normal or Skip, and
		/// AppendAMPG then overwrites the last entry with AccessRam or AccessRamWithMPG.
		/// </summary>
		private enum InstType
        {
			Normal,
			Skip,
			AccessRamWithMPG,
			AccessRam,
		}

		private const int bankMask = 0b0000000111000000;
		private const int bankOffset = 6;
		/// <summary>
		/// -1 never equals a bank from 0 to 7, so while the bank is unknown the next banked access
		/// always gets a prefix.
		/// </summary>
		private const int UNKNOWN_BANK = -1;

		private readonly AsmConfigImp config;
		private readonly IErrorCollect ec;
		private AsmPass currentPass;
		/// <summary>
		/// Counts CombineAbsolute calls since BeginPass, so an instruction gets the same number in
		/// every pass as long as the instruction stream stays the same.
		/// </summary>
		private int currentSerierNumber;
		private List<InstType> instTypeHistory = new List<InstType>();
		private int knownRamBank = UNKNOWN_BANK;
		private HashSet<int> useAmpgSerierNumber = new HashSet<int>();

		public InstructionServiceIxbeZo_MPG(AsmConfigImp config, IErrorCollect ec)
        {
			this.ec = ec;
			this.config = config;
		}

		private bool ProcessRamBank
		{
			get
			{
				return config.IxbeZo_InsertMPG;
			}
		}

		public void AddInstHook(IRiscInstruction inst, int[] args, bool hasRelocation)
		{
		}

		/// <summary>
		/// The AMPG marks are cleared only on these passes; any other pass keeps the marks made in
		/// the pass before it, so they take effect.
		/// </summary>
		public void BeginPass(AsmPass pass)
		{
			currentPass = pass;
			if (pass == AsmPass.Pass1 ||
				pass == AsmPass.PreScanJumpLabel ||
				pass == AsmPass.None)
			{
				useAmpgSerierNumber.Clear();
			}

			currentSerierNumber = 0;
			ClearState();
		}

		public void ClearState()
		{
			knownRamBank = UNKNOWN_BANK;
			instTypeHistory.Clear();
		}

		public byte[] CombineAbsolute(IServiceProvider provider, IInstructionSet isa, IRiscInstruction inst, int[] args, ISymbol? symbol)
		{
			List<Operand> operandList = inst.GetOperands();
			// Runs before the serial number advances and adds this instruction's history entry,
			// which AppendAMPG later overwrites as the last entry.
			CheckBankMayModify(provider, inst, args);
			currentSerierNumber++;
			if (IsOperandConstainsBank(operandList, args))
			{
				if (ProcessRamBank)
				{
					return AppendAMPG(isa, inst, operandList[0], args);
				}
				else
                {
					return MaskBankBit(inst, operandList[0], args);
				}
			}
			else if (IsJumpWithAddress(inst, args))//call pgx label
			{
				AnalyzeJump(args[0], symbol);
				return inst.CombineOpCode(args);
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
			ClearState();
		}

		private void AnalyzeJump(int address, ISymbol? relativeSymbol)
        {
			// Example: address 0x40 with a symbol that evaluates to 0x80 gives -0x40 and raises
			// E11282. A symbol that fails to evaluate leaves the address unchanged.
			int firstSymbolAddr = 0;
			if (relativeSymbol != null)
            {
				var evalRet = relativeSymbol.Evaluate();
				if (evalRet.EvalOk)
				{
					firstSymbolAddr = evalRet.ResultAsNumber!.Number;
					// 转换为相对的待jmp的机器码
					// relative address = dw jmp address - address
					// (address <= relative address)
					address = address - firstSymbolAddr;
				}
			}

			if (address < 0)
			{
				ec.AddMessage(MessageCode.E11282);
			}
		}

		private byte[] AppendAMPG(IInstructionSet isa, IRiscInstruction inst, Operand operand1, int[] args)
		{
			IRiscInstruction MPG = isa.GetRiscInst("MPG");
			int restBits = args[0] & ~bankMask;
			int bankValue = (args[0] & bankMask) >> bankOffset;
			// Cloned so the caller's argument array keeps its bank bits.
			int[] args2 = (int[])args.Clone();
			args2[0] = restBits;
			byte[] postOpcode = inst.CombineOpCode(args2);

			
			// The bank is already selected, so no prefix is needed and the entry is marked as a
			// plain access.
			if (this.knownRamBank == bankValue)
			{
				instTypeHistory[instTypeHistory.Count - 1] = InstType.AccessRam;
				return postOpcode;
			}

			// Bank 0 is requested while another bank is known. If an earlier access used MPG with
			// no plain access after it, that access's serial number is marked so the next pass
			// emits AMPG there. That AMPG is treated as leaving bank 0 selected, so this access is
			// emitted without a prefix.
			if (
				this.knownRamBank != UNKNOWN_BANK &&
				bankValue == 0 &&
				this.FindPreviousAccessRamWithMPG(out var preAccessInst)
			)
            {
				this.useAmpgSerierNumber.Add(preAccessInst);
				this.knownRamBank = 0;
				return postOpcode;
			}

			if (this.useAmpgSerierNumber.Contains(this.currentSerierNumber))
			{
				MPG = isa.GetRiscInst("AMPG");
			}
			byte[] ampgOpcode = MPG.CombineOpCode(new int[] { bankValue });
			byte[] final = new byte[ampgOpcode.Length + postOpcode.Length];
			ampgOpcode.CopyTo(final, 0);
			postOpcode.CopyTo(final, ampgOpcode.Length);


			// After a skip instruction the bank is no longer tracked, and the history is cleared
			// as well, which is why the write below checks the count first.
			if (this.PreviousInstIsSkip())
			{
				this.SetBankUnknown();
			}
			else if(this.useAmpgSerierNumber.Contains(this.currentSerierNumber))
            {
				this.knownRamBank = 0;
			}
			else
            {
				this.knownRamBank = bankValue;
			}

			if (this.instTypeHistory.Count > 0)
			{
				this.instTypeHistory[this.instTypeHistory.Count - 1] = InstType.AccessRamWithMPG;
			}
			return final;
		}

		/// <summary>
		/// A CALL makes the bank unknown, and an MPG with one argument sets the bank directly.
		/// These mnemonic checks are case-sensitive, unlike IsJumpWithAddress.
		/// </summary>
		private void CheckBankMayModify(IServiceProvider provider, IRiscInstruction inst, int[] args)
		{
			if (inst.Mnemonic == "CALL")
			{
				 SetBankUnknown();
			}
			else if (inst.Mnemonic == "MPG")
			{
				if (args.Length == 1)
				{
					knownRamBank = args[0];
				}
			}

			if (inst.IsSkip)
			{
				instTypeHistory.Add(InstType.Skip);
			}
			else
			{
				instTypeHistory.Add(InstType.Normal);
			}
		}

		/// <summary>
		/// 寻找有使用MPG访问Ram过的代码
		/// </summary>
		/// <returns>True则找到AccessRamWithMPG，False则找到AccessRam</returns>
		private bool FindPreviousAccessRamWithMPG(out int serierNumber)
        {
			// Walks back from the entry before the current one, keeping serierNumber in step with
			// the index. Example: with history [Normal, AccessRamWithMPG, Normal, current] and
			// currentSerierNumber 10, it checks serial 9, then returns true with 8.
			serierNumber = currentSerierNumber - 1;
			for (int i = instTypeHistory.Count - 2; i >= 0; i--)
			{
				if (instTypeHistory[i] == InstType.AccessRamWithMPG)
				{
					return true;
				}
				else if (instTypeHistory[i] == InstType.AccessRam)
                {
					return false;
                }
				serierNumber--;
            }
			return false;
		}

		private bool IsJumpWithAddress(IRiscInstruction inst, int[] args)
        {
			return
				(inst.Mnemonic.Equals("jmp", StringComparison.OrdinalIgnoreCase) ||
				inst.Mnemonic.Equals("call", StringComparison.OrdinalIgnoreCase)) &&
				(args.Length == 1);
        }

		private bool IsOperandConstainsBank(List<Operand> operandList, int[] args)
		{
			return operandList.Count >= 1 &&
					args.Length >= 1 &&
					operandList[0].BankWidth > 0;
		}

		/// <summary>
		/// 不处理rambank，即只添加一个mask去清理前面9位操作数中的bank
		/// 类似
		/// 9 000000 000  <----> 指令机器码 <------>
		/// 帮用户把原本非法的操作数合法化，不处理rambank
		/// 注意ram访问在禁mpg选项情况下，指令原型里的ram_bank_width应该为0
		/// 这样避免前9位被重复置位1
		/// </summary>
		private byte[] MaskBankBit(IRiscInstruction inst, Operand operand1, int[] args)
		{
			// Example: BankWidth 3 and Width 6 give a mask of 0x1C0, because subtraction binds
			// tighter than the shift. No bank state is updated on this path.
			int mask = (1 << operand1.BankWidth) - 1 << operand1.Width;
			int maskedValue = args[0] & (~mask);
			int[] args2 = (int[])args.Clone();
			args2[0] = maskedValue;

			return inst.CombineOpCode(args2);
		}

		private bool PreviousInstIsSkip()
		{
			// Looks at the entry just before the current instruction's entry.
			if (instTypeHistory.Count < 2)
			{
				return false;
			}
			else
			{
				return instTypeHistory[instTypeHistory.Count - 2] == InstType.Skip;
			}
		}

		private void SetBankUnknown()
        {
			// Same effect as ClearState.
			knownRamBank = UNKNOWN_BANK;
			instTypeHistory.Clear();
		}
	}

}
