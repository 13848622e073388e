/*
 * One TelteNix instruction in absolute indirect mode: an opcode byte followed by a 16-bit address.
 */
using Quaneno.Assembly.Chips.Icprofile;
using Quaneno.Util;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal class TelteNixAbsoluteIndirectInstruction : ITelteNixInstruction
  {
    private readonly string mnemonic;
    private readonly int opcode;

    internal TelteNixAbsoluteIndirectInstruction(string mnemonic, int opcode)
    {
      this.mnemonic = mnemonic;
      this.opcode = opcode;
    }

    public string Mnemonic
    {
      get { return mnemonic; }
    }

    public TelteNixAddressingMode AddressingMode
    {
      get { return TelteNixAddressingMode.ABSOLUTE_INDIRECT; }
    }

    public int InstructionLength
    {
      // One opcode byte plus two address bytes, matching the three bytes that CombineOpCode
      // returns.
      get { return 1 + 2; }
    }

    public bool Validate(params int[] parameters)
    {
      // Accepts any operands; no range check is made.
      return true;
    }

    /// <summary>
    /// The address is written low byte first, and any bits above 16 are dropped: address 0x1234
    /// gives the opcode byte, then 0x34, then 0x12. The opcode also keeps only its low 8 bits.
    /// </summary>
    public byte[] CombineOpCode(params int[] parameters)
    {
      return new[]
             {
               (byte)opcode,
               (byte)(parameters[0] & 0xFF),
               (byte)((parameters[0] >> 8) & 0xFF),
             };
    }

    /// <summary>
    /// Returns the same reloc info, built with 2, for every operandIndex.
    /// </summary>
    public IRelocInfo GetRelocInfo(int operandIndex)
    {
      return new TelteNixRelocInfo(2);
    }

    public int OpCode
    {
      get { return opcode; }
    }
  }
}
