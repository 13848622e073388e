/*
 * Copies the user-defined embedded flash data out of a bin file's Ev raw data and writes it as an
 * updateable-resources app bin at the output path. Execute reads the bin file and checks that it
 * has the start address, length and checksum options and is not a mask chip. It then slices the Ev
 * buffer and builds the AppBin with the truncated checksum and the bodies from the config. The
 * AppBin is written to a temp file that then replaces the output. A failed check returns false
 * with a message, and an exception during writing returns false after the temp file is removed.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class ExportEmbeddedFlashUpdateableResourcesAppBinFile : IBinFileAction<Tuple<bool, string>>
    {
        protected string BinFilePath { get; }

        protected string OutBinFilePath { get; }

        protected ExportAppBinFileConfig Config { get; }

        #region constructor
        internal ExportEmbeddedFlashUpdateableResourcesAppBinFile(string binFilePath, string outBinFilePath, ExportAppBinFileConfig config)
        {
            BinFilePath = binFilePath;
            OutBinFilePath = outBinFilePath;
            Config = config;
        }
        #endregion

        #region Public 成員函式
        /// <summary>
        /// 執行 Action
        /// </summary>
        /// <returns></returns>
        public Tuple<bool, string> Execute()
        {
            var readResult = BinFileManager.Read(this.BinFilePath);
            if (!readResult.IsReadOk)
            {
                return Tuple.Create(readResult.IsReadOk, readResult.Message);
            }

            Option<uint> startAddressOption, lengthOption;
            Option<string> checksumOption;
            // Every one of these cases maps to the same not-supported message: a missing option, a
            // checksum that does not parse once "0x" is prepended (so "1A2B" is read as 0x1A2B),
            // or a mask chip.
            if (!readResult.BinFile.TryGetOption(OptionItem.EmbeddedFlashUserDefinedDataStartAddress, out startAddressOption) ||
                !readResult.BinFile.TryGetOption(OptionItem.EmbeddedFlashUserDefinedDataLength, out lengthOption) ||
                !readResult.BinFile.TryGetOption(OptionItem.ProgramChecksum, out checksumOption) ||
                !Quaneno.Core.StringUtils.TryParseInteger($"0x{checksumOption.Value}", out int checksum) ||
                readResult.BinFile.Chip.IsMaskChip)
            {
                return Tuple.Create(false, new BinBufferResult(BinBufferErrorCode.BIN_NOT_SUPPORT_EMBEDDED_FLASH_USER_DEFINED_DATA_TRANSFER).Message.Description);
            }

            BinBufferResult evResult = readResult.BinFile.GetRawData(RawDataType.Ev);
            if (!evResult.Ok)
            {
                return Tuple.Create(evResult.Ok, evResult.Message.Description);
            }

            byte[] buffer = new byte[lengthOption.Value];
            // The range comes straight from the options; for example, start 0x1000 and length
            // 0x200 copy Ev bytes 0x1000 through 0x11FF into buffer.
            Buffer.BlockCopy(evResult.Buffer.ToArray(), (int)startAddressOption.Value, buffer, 0, buffer.Length);

            var tempFilePath = TempFileManager.RequestTempFilePath(EnumEx.GetFileTypeExtension(FileType.AppBin));
            try
            {
                // Only the low 16 bits of the parsed checksum are kept, so 0x12345 becomes 0x2345.
                AppBin appBin = new AppBin(
                    new AppBinFileInfo(EnumEx.GetDescription(readResult.BinFile.Chip.OtpPN), AppBinFileType.EmbeddedFlashUpdateableResources)
                    {
                        ProgramChecksum = (ushort)(checksum & 0xFFFF),
                    },
                    buffer);
                foreach (Otp body in OtpManager.GetBodies(Config.Body))
                {
                    // Each body returned by OtpManager.GetBodies for the configured body is added,
                    // paired with -1.
                    appBin.AppBinFileInfo.BodyList.Add(Tuple.Create(body, -1));
                }
                // The app bin is completed in a temp file first, so the existing output is deleted
                // and replaced only after a full write.
                new AppBinFileWriter(tempFilePath, appBin).Close();

                if (File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }
                File.Move(tempFilePath, this.OutBinFilePath);
                return Tuple.Create(true, new BinBufferErrorMessage(BinBufferErrorCode.NO_ERROR).Description);
            }
            catch
            {
                // The temp file is removed on failure so no partial app bin is left behind; the
                // output path is untouched unless the failure came during the delete or move.
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
                return Tuple.Create(false, new BinBufferErrorMessage(BinBufferErrorCode.UNKNOWN_ERROR).Description);
            }
        }
        #endregion
    }
}
