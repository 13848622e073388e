/*
 * Contract for building a ROM byte image from a list of memories, with checksum switches, a data
 * modifier and a high-bit scale checker.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
  interface IRomDataFormater
  {
    /// <summary>
    /// プログラムチェックサムの計算値を取得する
    /// </summary>
    uint ProgramChecksumValue { get; }
    bool CodeChecksum { get; set; }
    IRomDataModifier Modifier { get; set; }
    bool ProgramChecksum { get; set; }
    IRomHighBitScaleChecker ScaleChecker { get; set; }

    /// <summary>
    /// Problems go to ec, and the used ROM size comes back through the out parameter.
    /// </summary>
    byte[] GetData(IList<IMemory> memorys, ILinkerErrorCollect ec, out int used_rom_size);
  }
}
