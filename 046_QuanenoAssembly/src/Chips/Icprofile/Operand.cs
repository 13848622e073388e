/*
 * Describes one operand field of an instruction: its width, offset, type and optional checks, each
 * check off unless the profile XML sets it.
 */
using System;

namespace Quaneno.Assembly.Chips.Icprofile
{
  internal class Operand
  {
    /// <summary>
    /// NotCheckWidth is not set here, but it still starts false as a bool default.
    /// </summary>
    public Operand()
    {
      CheckAllSfrUnimp = false;
      CheckSomeSfrUnimp = false;
      CheckBitUnimp = false;
      CheckReadOnly = false;
      CheckWriteOnly = false;
      CheckCrossingPage = false;
    }
    public int Width { get; set; }

    public int Offset { get; set; }

    public OperandType Type { get; set; }

    public bool CheckAllSfrUnimp { get; set; }

    public bool CheckSomeSfrUnimp { get; set; }

    public bool CheckBitUnimp { get; set; }

    public bool CheckReadOnly { get; set; }

    public bool CheckWriteOnly { get; set; }

    public bool CheckCrossingPage { get; set; }

    public bool NotCheckWidth { get; set; }
  }
}
