using System;
using System.IO;
using System.Reflection;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Configure;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters
{
    /// <summary>
    /// Writes the NX1 bin of the compiled program, with the config block, and joins SPI data to
    /// it.
    /// </summary>
    class Nx1BinFileWriter
    {
        public bool Write(IServiceProvider provider, BinFileWriterArg arg)
        {
            var maskRom = MaskRomManager.GetBody(arg.IcBody) as IMicronMaskRom;
            var info = new BinFileInfo(arg.IcBody.ToString(), string.Empty, maskRom != null ? maskRom.NewSeries : ChipSeries.Unknown, arg.ClientName);
            var binFile = new NX1BinFile(info, new AssemblyProductAttribute(arg.HostToolName));
            binFile.EvData = arg.RomData;
            binFile.NyasmBinFileInfo.ToolName = arg.HostToolName;
            binFile.NyasmBinFileInfo.UsedRom = arg.RomData.Length;
            if (!BinFileManager.Write(arg.OutputFilename, binFile))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(arg.CbFileName) && File.Exists(arg.CbFileName))
            {
                var cb = ConfigureFileManager.Read(arg.CbFileName);
                return cb.ConfigureFile != null && BinFileManager.BinFileConfigurationChange(arg.OutputFilename, arg.OutputFilename, cb.ConfigureFile.Data);
            }
            return true;
        }

        /// <summary>
        /// Writes the bin with the SPI bin's data joined into it as packBinFileName.
        /// </summary>
        public bool BinFileSPIDataChange(string binFileName, string spiBinFileName, string packBinFileName)
        {
            return BinFileManager.BinFileSPIDataChange(binFileName, spiBinFileName, packBinFileName);
        }
    }
}
