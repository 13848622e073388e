/*
 * Microns-family writer for NY6 bin files. It supplies the NY6 form of the "xasi" info chunk, and
 * its extra-write hook does nothing.
 */
using System.IO;

using Quaneno.Core;

namespace Quaneno.Bin.Core
{

  internal class NY6BinFileWriter : MicronsBinFileWriter
  {
    internal NY6BinFileWriter(Stream outStream, NY6BinFile binFile) : base(outStream, binFile) { }
    internal NY6BinFileWriter(string path, NY6BinFile binFile) : base(path, binFile) { }

    protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo) => new QuanenoRiffNY6BinFileInfo(nyasmBinFileInfo);

    protected override void TryMicronsWrite()
    {
    }
  }
}
