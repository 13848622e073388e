/*
 * Microns-family writer for IxbeZoVirtual bin files. It supplies the IxbeZoVirtual form of the
 * "xasi" info chunk and adds no further chunks, because its extra-write hook is empty.
 */
using System.IO;

using Quaneno.Core;

namespace Quaneno.Bin.Core
{


  internal class IxbeZoVirtualBinFileWriter : MicronsBinFileWriter
  {

    internal IxbeZoVirtualBinFileWriter(Stream outStream, IxbeZoVirtualBinFile binFile) : base(outStream, binFile) { }
    internal IxbeZoVirtualBinFileWriter(string path, IxbeZoVirtualBinFile binFile) : base(path, binFile) { }

    protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo) => new QuanenoRiffIxbeZoVirtualBinFileInfo(nyasmBinFileInfo);

    protected override void TryMicronsWrite()
    {
    }
  }
}
