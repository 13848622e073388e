/*
 * One instruction definition read from XML by LoadInstruction: its mnemonic, opcode, length in
 * words and operand layouts; Operand starts as an empty list.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Chips.Icprofile
{
  internal class Instruction
  {
    public Instruction()
    {
      Operand = new List<Operand>();
    }

    public string Name { get; set; }

    public long Opcode { get; set; }

    public int WordLength { get; set; }

    public List<Operand> Operand { get; set; }
  }
}
