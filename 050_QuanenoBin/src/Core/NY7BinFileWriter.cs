using Quaneno.Core;
using System.IO;

namespace Quaneno.Bin.Core
{
  /// <summary>
  /// VALRATRA writer. It only supplies the VALRATRA form of the "xasi" info chunk.
  /// </summary>
  internal class NY7BinFileWriter : MicronsBinFileWriter
  {
    internal NY7BinFileWriter(Stream outStream, NY7BinFile binFile) : base(outStream, binFile) { }
    internal NY7BinFileWriter(string path, NY7BinFile binFile) : base(path, binFile) { }

    protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo) => new QuanenoRiffNY7BinFileInfo(nyasmBinFileInfo);

    protected override void TryMicronsWrite()
    {
    }
  }
}
