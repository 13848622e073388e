/*
 * Microns-family writer for NY5 bin files. It supplies the NY5 form of the "xasi" info chunk, and
 * its extra-write hook does nothing.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.Bin.Core
{
  internal class NY5BinFileWriter : MicronsBinFileWriter
  {
    internal NY5BinFileWriter(Stream outStream, NY5BinFile binFile) : base(outStream, binFile) { }
    internal NY5BinFileWriter(string path, NY5BinFile binFile) : base(path, binFile) { }

    protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo) => new QuanenoRiffNY5BinFileInfo(nyasmBinFileInfo);

    protected override void TryMicronsWrite()
    {
    }
  }
}
