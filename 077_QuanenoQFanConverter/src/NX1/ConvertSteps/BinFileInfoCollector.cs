/*
 * Records the ROM and SPI sizes of the built output in the shared result. It reads the plain bin
 * file if one exists, and otherwise the pack bin file. If neither exists, the result is left
 * unchanged and the step still returns true.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class BinFileInfoCollector : IConvertStep
    {
        public int ProgressFactor { get { return 1; } }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            var fileService = ServiceProviderHelper.GetService<IFileService>(provider);

            if (File.Exists(fileService.TargetBinFileName))
            {
                long romSize = BinFileManager.Read(fileService.TargetBinFileName).BinFile.GetRawData(RawDataType.ROM).Buffer.Length;
                result.TotalRomSize = (int)romSize;

                if (File.Exists(fileService.TargetSpiRawFileName))
                {
                    // Adds the raw SPI file's byte length to the SPI total rather than overwriting
                    // it.
                    result.TotalSpiSizeInByte += (int)new FileInfo(fileService.TargetSpiRawFileName).Length;
                }
            }
            else if (File.Exists(fileService.TargetPackBinFileName))
            {
                var packbin = BinFileManager.Read(fileService.TargetPackBinFileName);
                long romSize = packbin.BinFile.GetRawData(RawDataType.ROM).Buffer.Length;
                byte[] spibinData = packbin.BinFile.GetRawData(RawDataType.FIRMWARE).Buffer.ToArray();
                // The pack's firmware raw data is itself a bin image: it is parsed from memory,
                // and its FirmwareSize option becomes the SPI size.
                long spiSize = BinFileManager.Read(new MemoryStream(spibinData), true).BinFile.GetOption<long>(Quaneno.Bin.Core.OptionItem.FirmwareSize).Value;

                result.TotalRomSize = (int)romSize;
                result.TotalSpiSizeInByte = (int)spiSize;
            }
            
            return true;
        }
    }
}
