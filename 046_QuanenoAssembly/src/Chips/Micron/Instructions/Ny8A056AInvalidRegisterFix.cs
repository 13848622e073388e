/*
 * Unimplemented-register lists for A056A.
 */
using System.Diagnostics.CodeAnalysis;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal class Ny8A056AInvalidRegisterFix:AbstractNy8InvalidRegisterFix
  {
    public Ny8A056AInvalidRegisterFix(IRiscInstImpl inst) : base(inst)
    {
    }

    /// <summary>
    /// Null means sfun and sfunr get no register check: Validate returns true once the wrapped
    /// checks pass.
    /// </summary>
    protected override int[] GetInvalidSfunArg()
    {
      return null;
    }

    protected override int[] GetInvalidIostArg()
    {
      // Unlike the other chips here, 0x09 and 0x0E are absent from this list.
      return new[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x07, 0x08, 0x0B, 0x0D };
    }

    protected override int[] GetInvalidGprArg()
    {
      //#define _TOSH  7
      //#define _TOSL  13
      return new[] { 7,13};
    }
  }
}
