/*
 * A plain pair of integer bounds, Start and End, with no ordering check.
 */
namespace Quaneno.Assembly.Chips.Icprofile
{
  internal class RomSegment
  {
    public int Start { get; set; }

    public int End { get; set; }
  }
}
