/*
 * Reuses the A053A sfun and general-register lists and replaces only the iost list, which omits
 * 0x0D compared with A053A.
 */
namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal class Ny8A053CInvalidRegisterFix:Ny8A053AInvalidRegisterFix
  {
    public Ny8A053CInvalidRegisterFix(IRiscInstImpl inst) : base(inst)
    {
    }

    protected override int[] GetInvalidIostArg()
    {
      return new[] {0x00,0x01,0x02,0x03,0x04,0x07,0x08,0x09,0x0B,0x0E};  
    }
  }
}
