/*
 * Writes the SPI raw data of an NTXIC-family bin file to the output path as plain bytes. Execute
 * returns false for any other chip family, for a failed SPI extraction, or for any exception
 * thrown while reading or writing.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class ExportRawDataSPIBinFileAction : IBinFileAction<bool>
    {
        protected string BinFilePath { get; }

        protected string OutBinFilePath { get; }

        #region constructor
        internal ExportRawDataSPIBinFileAction(string binFilePath, string outBinFilePath)
        {
            this.BinFilePath = binFilePath;
            this.OutBinFilePath= outBinFilePath;
        }
        #endregion

        #region Public 成員函式
        /// <summary>
        /// 執行 Action
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            try
            {
                var readResult = BinFileManager.Read(this.BinFilePath);
                if (readResult.BinFile.Chip.ChipFamily != ChipFamily.NTXIC)
                {
                    return false;
                }

                var spiResult = readResult.BinFile.GetRawData(RawDataType.SPI);
                if (!spiResult.Ok)
                {
                    return false;
                }

                // WriteAllBytes creates or overwrites the output file directly, with no temp file,
                // so a failed write can leave a partial file.
                File.WriteAllBytes(this.OutBinFilePath, spiResult.Buffer.ToArray());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
