/*
 * Builds an SPIViewBinFile from the "xspi" chunk and adds the maximum ROM size as an option shown
 * in Mb. Frequency is fixed at 0.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
  /// <summary>
  /// Reader for SPI bin files of the TELTENIX series, built from the "xspi" chunk of a RIFF container.
  /// </summary>
  internal class NY8LSPIBinFileReader : AbstractSPIBinFileReader
  {
    public NY8LSPIBinFileReader(string fileName) : base(fileName) { }
    public NY8LSPIBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

    protected override double Frequency => 0;

    protected override void InitializationInformation()
    {
      RiffChunk chunk;
      // Without an "xspi" chunk, BinFile is not set here. A chunk not marked as the end chunk is
      // read before it is converted.
      if (Chunks.TryGetChunk("xspi", out chunk))
      {
        if (!chunk.EndChunk)
          ReadChunk(chunk);

        BinFile = new SPIViewBinFile(this);
        GetObject<SPIViewBinFile>(BinFile)?.Convert(new QuanenoRiffSPINY8LBinFileInfo(BinaryReader, chunk, BinFileInfo.ChipSeries));
      }
    }

    protected override void SpecialOptionSetting()
    {
      base.SpecialOptionSetting();

      if (BinFile is SPIViewBinFile file)
      {
        // MaxRomSize is passed as both option values, so a size of 8 displays as "8 Mb".
        file.Option.Add(OptionItem.DAP_RESERVED0, new Option<ushort>(file.SPIBinFIleInfo.MaxRomSize, file.SPIBinFIleInfo.MaxRomSize, format: "{0} Mb"));
      }
    }
  }
}
