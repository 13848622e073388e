/*
 * Microns-family writer for NY4 bin files. It supplies the NY4 form of the "xasi" info chunk, and
 * its extra-write hook does nothing.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.Bin.Core
{
  internal class NY4BinFileWriter : MicronsBinFileWriter
  {
    internal NY4BinFileWriter(Stream outStream, NY4BinFile binFile) : base(outStream, binFile) { }
    internal NY4BinFileWriter(string path, NY4BinFile binFile) : base(path, binFile) { }

    protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo) => new QuanenoRiffNY4BinFileInfo(nyasmBinFileInfo);

    protected override void TryMicronsWrite()
    {
    }
  }
}
