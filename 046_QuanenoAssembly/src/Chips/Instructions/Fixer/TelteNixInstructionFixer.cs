/*
 * Replaces an implied-mode BRK instruction with a wrapper that is two bytes long and encodes as
 * the BRK opcode byte followed by 0xEA; any other instruction passes through unchanged. The
 * wrapper forwards addressing mode, mnemonic, opcode, relocation info and validation to the
 * instruction it wraps.
 */
namespace Quaneno.Assembly.Chips.Instructions.Fixer
{
	internal class TelteNixInstructionFixer
	{
		public ITelteNixInstruction Fix(ITelteNixInstruction inst)
		{
			// The mnemonic test is case-sensitive, so only exactly "BRK" is wrapped.
			if (inst is TelteNixImpliedInstruction && inst.Mnemonic == "BRK")
			{
				return FixBrk(inst);
			}
			return inst;
		}

		private ITelteNixInstruction FixBrk(ITelteNixInstruction inst)
		{
			return new TelteNixBrkAppendNOP(inst);
		}
	}

	internal class TelteNixBrkAppendNOP : ITelteNixInstruction
	{
		private readonly ITelteNixInstruction target;

		public TelteNixBrkAppendNOP(ITelteNixInstruction target)
		{
			this.target = target;
		}

		#region ITelteNixInstruction 成员

		public TelteNixAddressingMode AddressingMode
		{
			get { return target.AddressingMode; }
		}

		public int InstructionLength
		{
			get { return 2; }
		}

		#endregion

		#region IInstruction 成员

		public string Mnemonic
		{
			get { return target.Mnemonic; }
		}

		public int OpCode
		{
			get { return target.OpCode; }
		}

		public byte[] CombineOpCode(params int[] parameters)
		{
			// Parameters are ignored, and only the low byte of the opcode is kept.
			return new byte[] { (byte)OpCode, 0xEA };
		}

		public IRelocInfo GetRelocInfo(int operandIndex)
		{
			return target.GetRelocInfo(operandIndex);
		}

		public bool Validate(IErrorCollect ec, Quaneno.Assembly.Asm.ISrcLoc loc, int[] parameters, bool hasRelocation)
		{
			return target.Validate(ec, loc, parameters, hasRelocation);
		}

		#endregion
	}
}
