/*
 * Specializes MicronsBinFileWriter for NY8E output. It takes an NY8FBinFile with a stream or a
 * path and wraps the NYASM info in the NY8E RIFF info type.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    class NY8EBinFileWriter : MicronsBinFileWriter
    {
        internal NY8EBinFileWriter(Stream outStream, NY8FBinFile binFile)
            : base(outStream, binFile) { }

        internal NY8EBinFileWriter(string path, NY8FBinFile binFile)
            : base(path, binFile) { }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo)
        {
            return new QuanenoRiffNY8EBinFileInfo(nyasmBinFileInfo);
        }

        /// <summary>
        /// Empty, so nothing is added at this step.
        /// </summary>
        protected override void TryMicronsWrite() { }
    }
}
