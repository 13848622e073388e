/*
 * Chooses the bin-file wrapper for a loaded file by its chip family and passes the source IBinFile
 * and path to that wrapper's constructor. Every rejected input, and any family not listed, yields
 * an UnknownBinFile, so the method never returns null.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.QWriter.Core.Factory
{
    /// <summary>
    /// 主要功能: 檔案工廠
    /// 備註說明: none
    /// 時間: 2012/11/13 AM 10:27:00
    /// </summary>
    public static class BinFileFactory
    {
        public static absBinFile GetBinFile(IBinFile binFile, string filePath)
        {
            // A null file, a null or empty path, or a debug file is rejected before the chip is
            // read. This way binFile.Chip is only touched when binFile is non-null.
            if ((binFile == null) || string.IsNullOrEmpty(filePath) || binFile.IsDebugFile) { return new UnknownBinFile(); }
            // A part number that casts to OtpId.Unknown is rejected even when its chip family is
            // listed below.
            if ((OtpId)binFile.Chip.OtpPN == OtpId.Unknown) { return new UnknownBinFile(); }
            ChipFamily chipFamily = binFile.Chip.ChipFamily;
            switch (chipFamily)
            {
                case ChipFamily.NY1: return new NY1BinFile(binFile, filePath);
                case ChipFamily.NY2: return new NY2BinFile(binFile, filePath);
                case ChipFamily.NY3PB: return new NY3PBBinFile(binFile, filePath);
                case ChipFamily.NY3L: return new NY3LBinFile(binFile, filePath);
                case ChipFamily.NY3M: return new NY3MBinFile(binFile, filePath);
                case ChipFamily.NY3W: return new NY3WBinFile(binFile, filePath);
                case ChipFamily.NY4: return new NY4BinFile(binFile, filePath);
                case ChipFamily.IxbeZoVirtual: return new IxbeZoVirtualBinFile(binFile, filePath);
                case ChipFamily.NY5: return new NY5BinFile(binFile, filePath);
                case ChipFamily.IxbeZo: return new IxbeZoBinFile(binFile, filePath);
                case ChipFamily.NY6: return new NY6BinFile(binFile, filePath);
                case ChipFamily.VALRATRA: return new NY7BinFile(binFile, filePath);
                // NY8 and NY8A share one wrapper, and VALRATRA maps to NY7BinFile. For example, a
                // chip whose family is NY8A yields an NY8BinFile.
                case ChipFamily.NY8:
                case ChipFamily.NY8A: return new NY8BinFile(binFile, filePath);
                case ChipFamily.TELTENIX: return new TELTENIXBinFile(binFile, filePath);
                case ChipFamily.NY9T: return new NY9TBinFile(binFile, filePath);
                case ChipFamily.NY9U: return new NY9UBinFile(binFile, filePath);
                case ChipFamily.NX1: return new NX1BinFile(binFile, filePath);
                case ChipFamily.NX1F: return new NX1FBinFile(binFile, filePath);
                case ChipFamily.SPI: return new SPIBinFile(binFile, filePath);
            }
            return new UnknownBinFile();
        }
    }
}
