/*
 * Specializes MicronsBinFileWriter for NY8LA bin files. It wraps the nyasm bin info in the NY8LA
 * RIFF info type and writes nothing extra in the Microns-specific step.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class TELTENIXBinFileWriter : MicronsBinFileWriter
    {
        internal TELTENIXBinFileWriter(Stream outStream, NY8LABinFile binFile) : base(outStream, binFile) { }

        internal TELTENIXBinFileWriter(string path, NY8LABinFile binFile) : base(path, binFile) { }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo)
        {
            return new QuanenoRiffNY8LABinFileInfo(nyasmBinFileInfo);
        }

        protected override void TryMicronsWrite()
        {
        }
    }
}
