/*
 * Entry point for Micron chips that passes each request straight to XmlChipLoader; GetChip returns
 * null for an unknown chip, as Load does.
 */
using Quaneno.Core;
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron
{
  internal static class MicronChipManager
  {
    public static MaskRomId[] GetAvailableChips(bool enableNotOpen)
    {
      return XmlChipLoader.GetAvailableChips(enableNotOpen);
    }

    public static IcProfile GetChip(MaskRomId body)
    {
      return XmlChipLoader.Load(body);
    }

    public static IcProfile GetChip(string bodyName)
    {
      return XmlChipLoader.Load(bodyName);
    }
  }
}
