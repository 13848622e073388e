/*
 * Unimplemented-register lists for the A051A-class chips, which RiscInstructionFixFactory also
 * applies to M53A051A and A051E.
 */
using System.Diagnostics.CodeAnalysis;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal class Ny8A051AInvalidRegisterFix:AbstractNy8InvalidRegisterFix
  {
    public Ny8A051AInvalidRegisterFix(IRiscInstImpl inst) : base(inst)
    {
    }

    protected override int[] GetInvalidSfunArg()
    {
      return new[] { 9, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E };
    }

    protected override int[] GetInvalidIostArg()
    {
      // Compared with the A053A list, this iost list also includes 0x05.
      return new[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x07, 0x08, 0x09, 0x0B, 0x0D, 0x0E };
    }

    /// <summary>
    /// Also lists 5, which the A053A general-register list lacks.
    /// </summary>
    protected override int[] GetInvalidGprArg()
    {
      // #define _RSTAT 5
      // #define _TOSH  7
      // #define _TOSL  13
      return new[] { 5, 7, 13 };
    }
  }
}
