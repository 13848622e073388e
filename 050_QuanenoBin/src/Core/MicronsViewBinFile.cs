/*
 * Builds a viewable bin file from a reader by filling RawDatas and Option from the data the reader
 * holds. One constructor takes the past reader and copies its info, limits, Nyasm info, version
 * and EV data. The other adds EV data plus any OTP, SPI and EEPROM data, checks the SPI data as a
 * nested bin file and records which optional blocks exist. Convert attaches Nyasm info afterwards,
 * and this view lists no sections or sentences.
 */
using System;
using Quaneno.Core;
using Quaneno.Util;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Core
{
    internal abstract class MicronsViewBinFile : BaseViewBinFile, INyasmBinFile
    {
        public NyasmBinFileInfo NyasmBinFileInfo { get; private set; }

        [CLSCompliant(false)]
        protected MicronsViewBinFile(MicronsPastBinFileReader binFileReader) : base(binFileReader)
        {
            BinFileInfo = binFileReader.BinFileInfo;
            LimitInfo = binFileReader.LimitInfo;

            NyasmBinFileInfo = binFileReader.NyasmBinFileInfo;

            ApplicationVersion = binFileReader.ProductVersion;

            RawDatas.Add(RawDataType.Ev, new WordBuffer(binFileReader.EvData));
        }

        [CLSCompliant(false)]
        protected MicronsViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            RawDatas.Add(RawDataType.Ev, new WordBuffer(binFileReader.EvData));

            if (binFileReader.OtpData != null)
            {
                RawDatas.Add(RawDataType.Otp, new WordBuffer(binFileReader.OtpData));
            }

            if (binFileReader.SPIData != null)
            {
                RawDatas.Add(RawDataType.SPI, new ByteBuffer(binFileReader.SPIData));

                // The SPI data is itself read as a bin file. A failed read throws with that read's
                // error code. SetSPIFlashInformation runs only when the nested file passes both
                // checks.
                using (var memory = new MemoryStream(binFileReader.SPIData))
                {
                    var result = BinFileManager.Read(memory, true);

                    if (!result.IsReadOk)
                    {
                        throw new FaultException<BinFileErrorCode>(result.BinFileErrorCode);
                    }

                    // A missing IsPastBinFileFormat option counts as old, so the nested file is
                    // accepted only when it carries the option set to false.
                    if (!result.BinFile.TryGetOption(OptionItem.IsPastBinFileFormat, out Option<bool> option) || option.Value)
                    {
                        throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                    }

                    SetSPIFlashInformation(result.BinFile);                    
                }
            }

            if (binFileReader.EEPROMData != null)
            {
                RawDatas.Add(RawDataType.EEPROM, new ByteBuffer(binFileReader.EEPROMData));
            }

            // Presence is recorded both as a bool and as digital 1 or 0. For example, SPI data
            // without EEPROM data gives Dynamic_SPI true/1 and Dynamic_EEPROM false/0.
            Option.Add(OptionItem.Dynamic_SPI, value: binFileReader.SPIData != null, digital: binFileReader.SPIData == null ? 0 : 1);
            Option.Add(OptionItem.Dynamic_EEPROM, value: binFileReader.EEPROMData != null, digital: binFileReader.EEPROMData == null ? 0 : 1);

            // EEPROM_TEST is added only when the chip's mask ROM body is a MicronMaskRomBase with
            // a nonzero EEPROM size. Any other body counts as size 0.
            if (((MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip) as MicronMaskRomBase)?.EEPROMSizeInByte ?? 0) != 0)
            {
                Option.Add(OptionItem.EEPROM_TEST, binFileReader.EEPROMData != null ? SwitchType.Enabled : SwitchType.Disabled, digital: binFileReader.EEPROMData == null ? 0 : 1);
            }
        }

        protected virtual void SetSPIFlashInformation(IBinFile binFile) { }

        [CLSCompliant(false)]
        internal bool Convert(absQuanenoRiffNyasmBinFileInfo nyasmInfo)
        {
            try
            {
                // This check stops Nyasm from being added twice when Convert runs again. Any
                // exception makes Convert return false.
                if (!ApplicationIds.Contains(ToolId.Nyasm))
                {
                    ApplicationIds.Add(ToolId.Nyasm);
                }

                NyasmBinFileInfo = nyasmInfo.NyasmBinFileInfo;

                return true;
            }
            catch
            {
                return false;
            }
        }

        protected override ToolId MainToolTool => ToolId.Nyasm;

        public override IEnumerable<T> GetSections<T>() => new List<T>();
        public override Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> GetSentences<T>() => new Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>>();
    }
}
