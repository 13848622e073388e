/*
 * Holds a chip's loaded profile: its register map, instruction set, instruction-group name and
 * mask ROM, with Body and Name derived from the mask ROM.
 */
using Quaneno.Assembly.Chips.Micron.Instructions;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Assembly.Chips.Icprofile
{
  internal class IcProfile: IChip //Micron微控制器特有屬性
  {
    private IInstructionSet _instructionSet;

    public MemGroup Sfrs { get; internal set; }

    public IInstructionSet InstructionSet { get; set; }

    public IMicronMaskRom MaskRom { get; set; }

    /// <summary>
    /// Returns -1 cast to MaskRomId when no mask ROM is set, rather than throwing.
    /// </summary>
    public MaskRomId Body {
      get
      {
        if (MaskRom == null)
        {
          return (MaskRomId)(-1);
        }
          
        return MaskRom.Id;
      }
    }

    public string InstGroup { get; set; }

    
    public bool Deprecated
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Unlike Body, this reads MaskRom without a null check, so MaskRom must be set before Name is
    /// read.
    /// </summary>
    public string Name
    {
      get
      {
        return MaskRom.Id.GetDescription();
      }
    }
  }
}
