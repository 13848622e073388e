/*
 * Specializes MicronsBinFileWriter for NY4PlusBinFile. The constructors pass a stream or a path to
 * the base, and the override below picks the NY4Plus RIFF info type.
 */
using System.IO;

namespace Quaneno.Bin.Core
{
    class NY4PlusBinFileWriter : MicronsBinFileWriter
    {
        internal NY4PlusBinFileWriter(Stream outStream, NY4PlusBinFile binFile)
            : base(outStream, binFile) { }

        internal NY4PlusBinFileWriter(string path, NY4PlusBinFile binFile)
            : base(path, binFile) { }

        protected override absQuanenoRiffNyasmBinFileInfo QuanenoRiffNyasmBinFile(NyasmBinFileInfo nyasmBinFileInfo)
        {
            return new QuanenoRiffNY4PlusBinFileInfo(nyasmBinFileInfo);
        }

        /// <summary>
        /// Left empty, so this writer adds no work at this step.
        /// </summary>
        protected override void TryMicronsWrite() { }
    }
}
