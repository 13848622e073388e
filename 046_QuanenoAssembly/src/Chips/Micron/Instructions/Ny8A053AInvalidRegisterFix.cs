/*
 * Unimplemented-register lists for A053A and M53A053A; A053C derives from this class and changes
 * only the iost list.
 */
using System.Diagnostics.CodeAnalysis;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal class Ny8A053AInvalidRegisterFix:AbstractNy8InvalidRegisterFix
  {
    public Ny8A053AInvalidRegisterFix(IRiscInstImpl inst) : base(inst)
    {
    }

    /// <summary>
    /// The same sfun/sfunr list as the A051A fix.
    /// </summary>
    protected override int[] GetInvalidSfunArg()
    {
      return new[] { 9, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E };
    }

    protected override int[] GetInvalidIostArg()
    {
      return new[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x07, 0x08, 0x09, 0x0B, 0x0D, 0x0E };
    }

    protected override int[] GetInvalidGprArg()
    {
      // #define _TOSH  7
      //#define _TOSL  13
      return new[] { 7, 13 };
    }
  }
}
