/*
 * Chooses the wrappers for each RISC instruction from the mask ROM's family and id.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal class RiscInstructionFixFactory
  {
    /// <summary>
    /// Ny8 chips get Ny8IntfFix first, and listed ids then add their register fix around it. The
    /// register fix is therefore outermost, and its Validate runs the inner checks before its own.
    /// Other ids return inst with at most the family wrapper. body must be non-null.
    /// </summary>
    public static IRiscInstImpl Wrapper(IMaskRom body, IRiscInstImpl inst)
    {
      if (body.Family == MaskRomFamily.Ny8)
      {
        inst = new Ny8IntfFix(inst);
      }
      switch (body.Id)
      {
      case MaskRomId.A051A:
      case MaskRomId.M53A051A:
      case MaskRomId.A051E:
        inst = new Ny8A051AInvalidRegisterFix(inst);
        break;
      case MaskRomId.A053A:
      case MaskRomId.M53A053A:
        inst = new Ny8A053AInvalidRegisterFix(inst);
        break;
      case MaskRomId.A053C:
        inst = new Ny8A053CInvalidRegisterFix(inst);
        break;
      case MaskRomId.A056A:
        inst = new Ny8A056AInvalidRegisterFix(inst);
        break;
      }
      return inst;
    }
  }
}
