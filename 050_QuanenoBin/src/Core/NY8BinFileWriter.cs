/*
 * Microns-family writer for NY8 bin files. It supplies the NY8 form of the "xasi" info chunk, and
 * its extra-write hook does nothing.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.Bin.Core
{
  internal class NY8BinFileWriter : MicronsBinFileWriter
  {
    internal NY8BinFileWriter(Stream outStream, NY8BinFile binFile) : base(outStream, binFile) { }
    internal NY8BinFileWriter(string path, NY8BinFile binFile) : base(path, binFile) { }

    protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo) => new QuanenoRiffNY8BinFileInfo(nyasmBinFileInfo);

    protected override void TryMicronsWrite()
    {
    }
  }
}
