/*
 * Turns the EV bytes of a microns word bin file into 16-bit words and analyses them into the
 * view's options and pins in a fixed order, then applies tool settings, subclass settings,
 * frequency and checksum. Helper methods let subclasses refuse files by throwing BIN_FILE_OLD.
 * GetToolVersion parses the tool name into a version. PackageTest checks package-test mode and
 * adds a program checksum option. ChipResetProbing compares a reset code against the raw EV data.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Factory;
    using Quaneno.Configure.Core;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;
    using System.IO;
    using System.Linq;
    using Quaneno.Tools;

    internal abstract class MicronsWordBinFileReader : MicronsBinFileReader
    {
        internal ushort[] WordEvData { get; private set; }

        /// <summary>
        /// One instance per reader, thrown in place of any failure other than a FaultException
        /// during option analysis.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno microns word bin file format.");
        protected MicronsWordBinFileReader(string fileName) : base(fileName) { }
        protected MicronsWordBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        private void ReadWordEvData()
        {
            // Buffer.BlockCopy copies bytes in platform byte order; an odd trailing EV byte is not
            // copied.
            this.WordEvData = new ushort[this.EvData.Length / 2];
            Buffer.BlockCopy(this.EvData, 0, this.WordEvData, 0, this.WordEvData.Length * 2);
        }
        protected override void AnalysisAllOption()
        {
            try
            {
                // The words must exist before AnalysisOption and AnalysisPinsOption, and the pins
                // before PinsCountFilter trims them.
                this.ReadWordEvData();
                this.AnalysisOption(WordEvData);
                this.AnalysisPinsOption(WordEvData);
                this.PinsCountFilter();
                this.ExternalToolOptionSetting();
                this.SpecialOptionSetting();
                this.SetFrequencyOption();
                this.ReadFileChecksum();
            }
            catch (FaultException<BinFileErrorCode> se)
            {
                // Rethrown as a new exception carrying only the error code.
                throw new FaultException<BinFileErrorCode>(se.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
        }
        /// <summary>
        /// Does nothing unless BinFile is a BaseViewBinFile; the analysed options replace the
        /// view's existing Option.
        /// </summary>
        protected virtual void AnalysisOption(ushort[] datas)
        {
            if (this.BinFile is BaseViewBinFile view_bin_file)
            {
                view_bin_file.Option = OptionFactory.AnalysisOption(this.BinFileInfo.ChipSeries, datas, this.OptionRegister);
            }
        }
        protected virtual void AnalysisPinsOption(ushort[] datas)
        {
            if (this.BinFile is BaseViewBinFile view_bin_file)
            {
                view_bin_file.Pins = OptionFactory.AnalysisPinsOption(this.BinFileInfo.ChipSeries, datas, this.PinsOptionRegister);
            }
        }

        protected ProductVersion GetToolVersion()
        {
            INyasmBinFile nyasm = this.GetObject<INyasmBinFile>(this.BinFile);
            string tool_name = nyasm?.NyasmBinFileInfo?.ToolName;
            // A null tool name gives null; a tool name that is not empty but does not parse as a
            // version is refused as an old file.
            ProductVersion result = tool_name == null ? null : ParseFactory.ParseVersionString(tool_name);
            if (!string.IsNullOrEmpty(nyasm?.NyasmBinFileInfo?.ToolName) && result == null)
            {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }
            return result;
        }
        protected void PackageTest(ProductVersion version)
        {
            // 檢查訊芯包是否開啟package test模式.
            bool package_test = this.BinFile.TryGetOption(OptionItem.PackageTest, out Option<SwitchType> option)
                && option.Value == SwitchType.Enabled;
            // A NYASMRUN file at tool version 3.11 or lower with package test enabled is refused;
            // a null version skips this check.
            if (version != null && ((INyasmBinFile)this.BinFile).NyasmBinFileInfo.ToolType == ToolId.NYASMRUN && version.CompareTo(3, 11) <= 0 && package_test)
            {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }

            // 如果package test啟用則依當ToolVersion判斷是否提供ProgramChecksum寫在QUANENO的BIN格式檔案內.
            if (package_test)
            {
                string check_sum = (this.BinFile as INyasmBinFile)?.NyasmBinFileInfo.ProgramChecksum;
                // The stored checksum is hex text. It is used when the file's own version is above
                // 2.26 or the chip is neither NX1 nor RX3, and its value is masked to 16 bits, so
                // "12AB" gives 0x12AB.
                if(!string.IsNullOrEmpty(check_sum) && StringUtils.TryParseInteger($"0x{check_sum}", out int program_checksum))
                {
                    if(((ProductVersion)this.Info.Version).CompareTo(2,26) > 0 || 
                        ! new[] { ChipFamily.NX1, ChipFamily.RX3 }.Any(family => family == this.BinFile.Chip.ChipFamily))
                    {
                        this.BaseViewBinFile.Option.Add(OptionItem.ProgramChecksum, $"{program_checksum:X4}", (ushort)(program_checksum & 0xFFFF));
                        return;
                    }
                }

                // Otherwise UsedRom serves as a word index. The checksum is word pc ORed with word
                // pc+1 shifted left by 8, so words 0x34 and 0x12 give 0x1234. It is added only
                // when both words exist.
                int pc = ((INyasmBinFile)this.BinFile).NyasmBinFileInfo.UsedRom;

                if (pc >= 0 && this.WordEvData.Length > pc + 1)
                {
                    ushort sum = (ushort)((this.WordEvData[pc] | (this.WordEvData[pc + 1] << 8)) & 0xFFFF);
                    this.BaseViewBinFile.Option.Add(OptionItem.ProgramChecksum, $"{sum:X4}", sum);
                }
            }
        }

        /// <summary>
        /// Chip-probing check of the tool version, beside PackageTest. No tool version is known to
        /// be refused for it, so it changes nothing.
        /// </summary>
        protected void ChipProbing(ProductVersion version)
        {
        }

        /// <summary>
        /// Only for CFGPRO021RUN at exactly version 2.16. It throws when the raw EV data cannot be
        /// read, when the data is shorter than address plus the code length, or when every byte of
        /// resetCode matches the data at address; an empty resetCode also counts as matching.
        /// </summary>
        protected void ChipResetProbing(int address, byte[] resetCode)
        {
            if (this.BinFile.ApplicationName == ToolId.CFGPRO021RUN.GetDescription() && this.BinFile.ApplicationVersion.CompareTo(2, 16) == 0)
            {
                BinBufferResult result = this.BinFile.GetRawData(RawDataType.Ev);
                if (!result.Ok || result.Buffer.Length < address + resetCode.Length
                    || !resetCode.Where((code, index) => result.Buffer[index + address] != code).Any())
                {
                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                }
            }
        }
    }
}
