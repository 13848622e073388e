/*
 * Writes NY8LA bin files through the Microns writer, supplying the NY8LA Nyasm info record and
 * leaving the Microns-specific write step empty.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class NY8LABinFileWriter : MicronsBinFileWriter
    {
        internal NY8LABinFileWriter(Stream outStream, NY8LABinFile binFile) : base(outStream, binFile) { }

        internal NY8LABinFileWriter(string path, NY8LABinFile binFile) : base(path, binFile) { }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo) =>
            new QuanenoRiffNY8LABinFileInfo(nyasmBinFileInfo);

        protected override void TryMicronsWrite() { }
    }
}
