/*
 * Derives each output path of a conversion from the source file name once, at construction;
 * callers set the Working paths themselves.
 */
using System;
using System.IO;

namespace Quaneno.QFan.Converter.Services.impl
{
    internal class FileService : IFileService
    {
        /// <summary>
        /// Example for source demo.qfan: demo.bin and demo.htm, demo_Pack.bin and demo_Pack.htm, a
        /// folder "SPI Resources" beside the source, demo.spiprj, demo_SPI_NY.bin, demo_SPI.bin and
        /// demo_SPI.htm. When the name has no directory part, Path.Combine keeps just the file
        /// name.
        /// </summary>
        public FileService(string workingDirectory, string sourceFileName)
        {
            WorkingDirectory = workingDirectory;
            TargetBinFileName = Path.ChangeExtension(sourceFileName, ".bin");
            TargetHtmlFileName = Path.ChangeExtension(sourceFileName, ".htm");
            // The pack names come from the .bin name, so they keep the source's directory.
            TargetPackBinFileName = Path.Combine(Path.GetDirectoryName(TargetBinFileName), Path.GetFileNameWithoutExtension(TargetBinFileName) + "_Pack.bin");
            TargetPackHtmlFileName = Path.ChangeExtension(TargetPackBinFileName, ".htm");
            TargetSpiDirectory = Path.Combine(Path.GetDirectoryName(sourceFileName), "SPI Resources");
            // ChangeExtension adds the dot itself, so this gives a .spiprj extension.
            TargetSpiProjectFileName = Path.ChangeExtension(sourceFileName, "spiprj");
            TargetSpiBinFileName = Path.Combine(Path.GetDirectoryName(sourceFileName), Path.GetFileNameWithoutExtension(sourceFileName) + "_SPI_NY.bin");
            TargetSpiRawFileName = Path.Combine(Path.GetDirectoryName(sourceFileName), Path.GetFileNameWithoutExtension(sourceFileName) + "_SPI.bin");
            TargetSpiHtmlFileName = Path.Combine(Path.GetDirectoryName(sourceFileName), Path.GetFileNameWithoutExtension(sourceFileName) + "_SPI.htm");
        }

        public string WorkingDirectory { get; private set; }
        public string TargetBinFileName { get; private set; }
        public string TargetPackBinFileName { get; private set; }
        public string TargetHtmlFileName { get; private set; }
        public string TargetPackHtmlFileName { get; private set; }
        public string TargetSpiDirectory { get; private set; }
        public string TargetSpiProjectFileName { get; private set; }
        public string TargetSpiBinFileName { get; private set; }
        public string TargetSpiRawFileName { get; private set; }
        public string TargetSpiHtmlFileName { get; private set; }
        public string WorkingBinFileName { get; set; }
        public string WorkingPackBinFileName { get; set; }
        public string WorkingSpiBinFileName { get; set; }
        public string WorkingSpiRawFileName { get; set; }
        public string WorkingHtmlFileName { get; set; }
        public string WorkingPackHtmlFileName { get; set; }
        public string WorkingSpiHtmlFileName { get; set; }
    }
}
