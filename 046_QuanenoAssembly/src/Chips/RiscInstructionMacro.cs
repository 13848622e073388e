/*
 * Presents an InstructionMacro of two machine instructions as one assembler instruction. For a
 * split macro its single operand is divided between the two words: CombineOpCode splits it,
 * IsMatch joins it back, GetOpcodeMask leaves room for both parts and Validate checks its width.
 * Ic must be set before encoding or masking, because the ROM bus width comes from it. Setting Ic
 * also passes that width to the relocation entries.
 */
using Quaneno.Assembly.Asm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.Assembly.Chips
{
	internal class RiscInstructionMacro : IRiscInstImpl
	{
		private IcProfile ic;
		private readonly List<RiscRelocInfo> relocInfos = new List<RiscRelocInfo>();
		private InstructionMacro macro;

		public RiscInstructionMacro(InstructionMacro macro)
		{
			this.macro = macro;
			// Only fgoto and fcall, in any case, get a relocation entry: index 0, for the macro's
			// first operand, over two words. Other macros have none, so GetRelocInfo has no index
			// to return for them.
			if (macro.Name.Equals("fgoto", StringComparison.OrdinalIgnoreCase) ||
				macro.Name.Equals("fcall", StringComparison.OrdinalIgnoreCase))
			{
				var reloc = new RiscRelocInfo(macro.Operand[0], 2)
				{
					Width = 0xFFFFFF,
					RelType = RelocType.NY8_FGOTO
				};
				relocInfos.Add(reloc);
			}
		}

		public IcProfile Ic
		{
			get { return ic; }
			set
			{
				ic = value;
				foreach (var reloc in relocInfos)
				{
					reloc.InstBusWidth = Ic.MaskRom.RomBusWidth;
				}
			}
		}

		#region IRiscInstruction 成员

		public bool IsSkip
		{
			get { return macro.InstList[0].IsSkip; }
		}

		public string Mnemonic
		{
			get { return macro.Name; }
		}

		public bool IsMatch(byte[] data, int offset, out int arg1)
		{
			arg1 = 0;
			// Reads two little-endian 16-bit words. E.g. with operand widths 3 and 11, major
			// 0x1005 against opcode 0x1000 and minor 0x2123 against 0x2000 both match, giving arg1
			// = 5 << 11 | 0x123 = 0x2923. The shift is 11 whatever the second width is.
			ushort major = BitConverter.ToUInt16(data, offset);
			int mask1 = (1 << macro.InstList[0].Operand[0].Width) - 1;
			if ((major & ~mask1) != macro.InstList[0].Opcode)
			{
				return false;
			}
			ushort minor = BitConverter.ToUInt16(data, offset + 2);
			int mask2 = (1 << macro.InstList[1].Operand[0].Width) - 1;
			if ((minor & ~mask2) != macro.InstList[1].Opcode)
			{
				return false;
			}
			arg1 = (major & mask1) << 11;
			arg1 |= minor & mask2;
			return true;
		}

		public long Opcode
		{
			get { return macro.InstList.Last().Opcode; }
		}

		public bool CheckCrossPage(int operandIdx)
		{
			if (operandIdx >= macro.InstList[0].Operand.Count)
			{
				return false;
			}
			return macro.InstList[0].Operand[operandIdx].CheckCrossingPage;
		}

		public byte[] CombineOpCode(params int[] parameters)
		{
			var lst = new List<byte>();
			if (macro.SplitOperand &&
				parameters.Length == macro.InstList[0].Operand.Count
				&& parameters.Length == 1
				&& macro.InstList.Count == 2)
			{
				// 按照控制器的一条指令的最大长度计算合并
				int arg1 = parameters[0] >> macro.InstList[1].Operand[0].Width;
				int arg2 = parameters[0];

				lst.AddRange(CombineOpCodeWithArg1(macro.InstList[0], arg1));
				lst.AddRange(CombineOpCodeWithArg1(macro.InstList[1], arg2));
			}
			else
			{
				// Other shapes emit both opcodes as 4-byte little-endian ints, 8 bytes in all,
				// with no operand.
				lst.AddRange(BitConverter.GetBytes((int)macro.InstList[0].Opcode));
				lst.AddRange(BitConverter.GetBytes((int)macro.InstList[1].Opcode));
			}

			return lst.ToArray();
		}

		public long GetOpcodeMask()
		{
			if (macro.SplitOperand && macro.InstList.Count == 2
			   && macro.InstList[0].Operand.Count == 1)
			{
				var op1 = macro.InstList[0].Operand[0];
				var op2 = macro.InstList[1].Operand[0];
				// 先把Arg1的位置留出来，再留出行数
				int rom_width = Ic.MaskRom.RomBusWidth;
				// E.g. with first width 3, bus width 16 and second width 11, the cleared bits are
				// 0x000707FF.
				return ~((((1 << op1.Width) - 1) << rom_width) | ((1 << op2.Width) - 1));
			}
			return 0xFFFFFFFFL;
		}

		public List<Operand> GetOperands()
		{
			return macro.Operand;
		}

		public IRelocInfo GetRelocInfo(int operandIndex)
		{
			return relocInfos[operandIndex];
		}

		public int GetWordLength()
		{
			return macro.InstList.Count;
		}

		public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
		{
			// Only a split two-instruction macro whose first instruction has one operand, given
			// exactly one parameter, passes. The width check is skipped when the value comes from
			// a relocation.
			if (macro.SplitOperand && macro.InstList.Count == 2
				&& macro.InstList[0].Operand.Count == 1)
			{
				if (parameters.Length != 1)
				{
					ec.AddMessage(loc, MessageCode.E11236, "1", parameters.Length.ToString());
					return false;
				}

				if (!hasRelocation)
				{
					CheckOperandWidth(ec, loc, 0, macro.Operand[0], parameters[0]);
				}
				return true;
			}
			ec.AddMessage(loc, MessageCode.E11105);
			return false;
		}

		#endregion

		private void CheckOperandWidth(IErrorCollect ec, ISrcLoc loc, int index, Operand operand, int param)
		{
			if (operand.NotCheckWidth)
			{
				return;
			}
			int mask = (1 << operand.Width) - 1;
			if ((param & ~mask) > 0)
			{
				ec.AddMessage(loc, MessageCode.W20017, string.Format("{0}", index + 1), string.Format("0x{0:X}", param), operand.Width.ToString());
			}
		}

		private byte[] CombineOpCodeWithArg1(Instruction inst, int arg1)
		{
			var opcode = inst.Opcode;
			opcode |= GetOperand(inst.Operand[0], arg1);
			int length = inst.WordLength * 2;
			int mask = (1 << Ic.MaskRom.RomBusWidth) - 1;

			byte[] result = new byte[length];
			// Writes the words most significant first, each as two little-endian bytes. E.g. with
			// two words, opcode >> bus width goes to bytes 0-1 and the low word to bytes 2-3.
			for (int i = inst.WordLength - 1; i >= 0; i--)
			{
				var offset = BitConverter.GetBytes((ushort)(((ushort)(opcode >> (i * Ic.MaskRom.RomBusWidth))) & mask));
				result[length - i * 2 - 2] = offset[0];
				result[length - i * 2 - 1] = offset[1];
			}
			return result;
		}

		private long GetOperand(Operand operand, int value)
		{
			int mask = (1 << operand.Width) - 1;
			return (long)(value & mask) << operand.Offset;
		}
	}
}
