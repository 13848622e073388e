/*
 * Microns-family writer for NX1 bin files. It supplies the NX1 form of the "xasi" info chunk, and
 * its extra-write hook does nothing.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.Bin.Core
{
  internal class NX1BinFileWriter : MicronsBinFileWriter
  {
    internal NX1BinFileWriter(Stream outStream, NX1BinFile binFile) : base(outStream, binFile) { }
    internal NX1BinFileWriter(string path, NX1BinFile binFile) : base(path, binFile) { }

    protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo) => new QuanenoRiffNX1BinFileInfo(nyasmBinFileInfo);

    protected override void TryMicronsWrite()
    {
    }
  }
}
