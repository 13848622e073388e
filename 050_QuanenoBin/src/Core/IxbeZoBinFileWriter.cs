/*
 * Microns-family writer for IxbeZo bin files. Its only specific part is the IxbeZo serializer for
 * the "xasi" info chunk, and its extra-write hook does nothing.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.Bin.Core
{
  internal class IxbeZoBinFileWriter : MicronsBinFileWriter
  {
    internal IxbeZoBinFileWriter(Stream outStream, IxbeZoBinFile binFile) : base(outStream, binFile) { }
    internal IxbeZoBinFileWriter(string path, IxbeZoBinFile binFile) : base(path, binFile) { }

    protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo) => new QuanenoRiffIxbeZoBinFileInfo(nyasmBinFileInfo);

    protected override void TryMicronsWrite()
    {
    }
  }
}
