/*
 * When the program has an SPI file and a converted SPI result exists, produces the SPI outputs
 * beside the bin file and records their sizes. For bin "app.bin" it writes app_SPI_NY.bin (a copy
 * of the converted image), app_Pack.bin (bin and SPI combined), app_SPI.bin (raw SPI data) and
 * app_SPI_NY.htm (a report on the copy). The steps run in that order because each later step reads
 * a file written earlier. An SpiFlashBuildingResult is then injected into the build result.
 */
using System;
using System.IO;
using System.Threading;
using Quaneno.Bin;
using Quaneno.Bin.Html;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    class ProcessSpiFlashFile : IProcessor
    {
        public int ProgressFactor
        {
            get { return 5; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
           
            QCodeProgram program = provider.GetService<QCodeProgram>();

            // Either missing piece ends the step with no files written and no SPI result injected.
            if (program.SpiFile == null)
                return;

            IConvertedSpiInfo info = provider.GetService<IConvertedResultService>().GetSpiInfo();

            if (info == null)
                return;

            var fileService = provider.GetService<IFileIoService>();
            string nyFilePath = fileService.BinFileName;

            string newSpiFile = Path.Combine(Path.GetDirectoryName(nyFilePath), Path.GetFileNameWithoutExtension(nyFilePath) + "_SPI_NY.bin");
            // File.Copy without overwrite throws IOException if the target exists, so any file
            // left from an earlier build is removed first.
            if (File.Exists(newSpiFile))
                File.Delete(newSpiFile);

            // Copy Converted SPI file to QCode output folder 
            File.Copy(info.TargetFileName, newSpiFile);

            // Generate report
            string reportFile = Path.ChangeExtension(newSpiFile, ".htm");

            // Built from the bin path the same way as the SPI copy: out/app.bin gives
            // out/app_Pack.bin.
            string ny_pac_file = Path.Combine(Path.GetDirectoryName(nyFilePath), Path.GetFileNameWithoutExtension(nyFilePath) + "_Pack.bin");

            // ".bin" file and SPI file --> "Pack.bin" file
            BinFileManager.BinFileSPIDataChange(nyFilePath, newSpiFile, ny_pac_file);

            string rawdataFile = Path.Combine(Path.GetDirectoryName(nyFilePath), Path.GetFileNameWithoutExtension(nyFilePath) + "_SPI.bin");
            // This export must exist before the used size is read from it.
            BinFileManager.ExportRawDataSPIBinFile(newSpiFile, rawdataFile);

            CheckListConfig check = new CheckListConfig(null, Quaneno.Tools.ToolId.None);

            HtmlManager.GenerateHtml(newSpiFile, reportFile, check);

            // The used size is the length of the raw _SPI.bin export, not of the _SPI_NY copy. The
            // maximum comes from the converted info when non-zero, and otherwise
            // SpiFlashBuildingResult.CalcMax works it out from the used size.
            SpiFlashBuildingResult spiResult = new SpiFlashBuildingResult();

            // New Spi File Size
            spiResult.UsedSpiSizeInByte = (int)new FileInfo(rawdataFile).Length;

            // Max Spi Flash Size
            if (info.MaxSpiFlashSize != 0)
                spiResult.MaxSpiSizeInByte = (int)info.MaxSpiFlashSize;
            else
                spiResult.MaxSpiSizeInByte = SpiFlashBuildingResult.CalcMax(spiResult.UsedSpiSizeInByte);

            // Registered under the interface type, so consumers look it up as
            // ISpiFlashBuildingResult.
            result.Inject(typeof(ISpiFlashBuildingResult)
                , spiResult);


        }

    }

}
