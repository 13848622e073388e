/*
 * Parses a microns bin file from fixed header offsets and from a 40-byte trailer at the end of the
 * stream. The constructor drives the whole read in a fixed order. It reads the product version
 * first, then the chip id and client code, then the tool name and used ROM, which depend on both
 * of those. It then reads the raw EV bytes and puts the stream position back. After that it builds
 * the view through the subclass's GetIBinFile, fills options and pins from the 16-bit EV words,
 * drops pins the chip's mask ROM does not list, and applies the subclass settings and the
 * checksum.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using Quaneno.Tools;

    internal abstract class MicronsPastBinFileReader : PastBaseBinFileReader, IRiffBinFile, INyasmBinFile
    {
        #region Microns Abstract Property.
        /// <summary>
        /// Supplied by each chip subclass; nothing in this class reads it.
        /// </summary>
        protected abstract double Frequency { get; }
        #endregion

        #region Public Property.
        internal ProductVersion ProductVersion { get; private set; }
        /// <summary>
        /// EV bytes paired into little-endian 16-bit words by ReadEvData; the option and pin
        /// analysis in the constructor works on these words.
        /// </summary>
        internal ushort[] WordEvData { get; private set; }
        #endregion

        #region Method.
        /// <summary>
        /// Opens the file for reading and passes no extra information, so file size, limit info and
        /// checksum fall back to their defaults.
        /// </summary>
        protected MicronsPastBinFileReader(string fileName) : this(File.OpenRead(fileName), null) { }
        /// <summary>
        /// information holds limit info (Item1), an expected checksum (Item2) and a file size
        /// (Item3). Without it, the current FileSize is kept, limit info is null and the checksum
        /// argument is uint.MaxValue.
        /// </summary>
        protected MicronsPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null) : base(inStream)
        {
            // Saved so the position can be restored after the reads below, which seek around the
            // stream.
            long base_position = this.BinaryReader.BaseStream.Position;

            // Paired with EncryptEvDataBlock after ReadEvData, so the two calls bracket every
            // header and EV read.
            this.DecryptEvDataBlock();
            this.FileSize = information?.Item3 ?? this.FileSize;
            // Must be set before ReadBinFileInfo, which marks the file as limited from this value.
            this.LimitInfo = information?.Item1 ?? null;
            // ReadQuanenoInfo runs before ReadNyasmBinFileInfo because the used ROM read depends
            // on ProductVersion.
            this.ReadQuanenoInfo();
            // Must precede ReadNyasmBinFileInfo, which strips the client code found here from the
            // same section.
            this.ReadBinFileInfo();
            this.ReadNyasmBinFileInfo();
            this.ReadEvData();
            this.EncryptEvDataBlock();
            this.BinaryReader.BaseStream.Position = base_position;

            // The view must exist before the option, pin and special settings, which all work on
            // it.
            this.BinFile = this.GetIBinFile;
            this.AnalysisOption(WordEvData);
            this.AnalysisPinsOption(WordEvData);
            this.PinsCountFilter();
            this.SpecialOptionSetting();
            this.RunQCodeOptionSetting();
            this.ReadFileChecksum(information?.Item2 ?? uint.MaxValue);
        }

        public BinFileLimitInfo LimitInfo { get; private set; }
        public QuanenoRiffFileInfo QuanenoInfo { get; private set; }
        public BinFileInfo BinFileInfo { get; private set; }
        
        #region 讀取通用資訊.
        private void ReadBinFileInfo()
        {
            const int CHIP_NAME_LENGTH = 32;
            // Reads the chip id bytes (3 when there is an information block shift, else 2), then
            // forces the buffer to exactly 4 bytes so BitConverter.ToUInt32 can run on it.
            byte[] buffer = this.ReadHiByte(0x0200, this.InformationBlockShift == 0 ? 2 : 3);
            if (buffer.Length < 4)
            {
                List<byte> paddedBytes = buffer.ToList();
                for (int i = 0; i < 4 - buffer.Length; i++)
                {
                    paddedBytes.Add(0x00);
                }
                buffer = paddedBytes.ToArray();
            }
            else if (buffer.Length > 4)
            {
                buffer = buffer.ToList().GetRange(0, 4).ToArray();
            }
            // Keeps the low 24 bits as six hex digits; e.g. bytes 34 12 are padded to 34 12 00 00,
            // read as 0x1234 on a little-endian platform, and give "001234".
            string chip_id = $"{(BitConverter.ToUInt32(buffer, 0x00) & 0xFFFFFF):X6}";
            string section = ReadNY4579String(0x0228 + this.InformationBlockShift, CHIP_NAME_LENGTH, true);
            // The client code is the trimmed text before the first '|' of the section at 0x0228
            // plus the shift, or empty when there is no '|'.
            string client_code = section.Trim().IndexOf('|') != -1 ? section.Trim().Substring(0, section.Trim().IndexOf('|')).Trim() : string.Empty;
            this.BinFileInfo = new BinFileInfo(this.ChipName, chip_id, this.ChipSeries, client_code);
            if(!string.IsNullOrEmpty(this.LimitInfo?.FileId))
            {
                this.BinFileInfo.Limit = true;
            }
        }
        private void ReadQuanenoInfo()
        {
            this.ProductVersion = this.ReadProductVersion;
            this.QuanenoInfo = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.MicronsOption), true, 1, 1);
        }
        private void ReadNyasmBinFileInfo()
        {
            string section = ReadNY4579String(0x0228 + this.InformationBlockShift, 32, true).Trim();
            if (!string.IsNullOrEmpty(this.BinFileInfo.Client))
            {
                section = section.Replace(this.BinFileInfo.Client + "|", string.Empty);
                section = "|" + section;
            }
            // Both branches leave one leading separator: with a client, its "client|" prefix is
            // replaced by "|"; Substring(1) then drops that single character.
            section = section.Substring(1);
            // The tool name is the trimmed text before the first NUL; with no NUL it is empty, so
            // no ToolId matches.
            string tool = section.IndexOf('\0') != -1 ? section.Substring(0, section.IndexOf('\0')).Trim() : string.Empty;
            ToolId? tool_id = null;
            // Every ToolId whose description occurs in the tool name, ignoring case, is visited,
            // and the last one in enum order wins.
            foreach (ToolId id in Enum.GetValues(typeof(ToolId)).Cast<ToolId>().Where(id => tool.ToUpper().IndexOf(id.GetDescription().ToUpper(), StringComparison.Ordinal) != -1))
            {
                tool_id = id;
            }
            int usedRom = 0;
            // Used ROM sits at byte 13 of the 40-byte trailer and is read only when ProductVersion
            // compares at or above 1, 60; older files keep 0.
            if (this.ProductVersion.CompareTo(1, 60) >= 0)
            {
                usedRom = this.ReadInt32(this.BinaryReader.BaseStream.Length - 40 + 13, 4);
            }
            this.NyasmBinFileInfo = new NyasmBinFileInfo() { ToolType = tool_id, ToolName = tool, UsedRom = usedRom };
        }
        private ProductVersion ReadProductVersion
        {
            get
            {
                int value = BitConverter.ToInt32(this.ReadHiByte(0x02B8 + this.InformationBlockShift, 4), 0x00);
                // The major part is the ten-thousands digit. The minor part is the hundreds digit
                // followed by the ones digit, so 10600 gives "1" and "60"; the thousands and tens
                // digits are not used.
                return new ProductVersion($"{value / 10000 % 10}", $"{(value - value % 10) / 100 % 10}{value % 10}", "0", "00");
            }
        }
        private void ReadEvData()
        {
            long offset = this.BinaryReader.BaseStream.Position;
            // The EV length sits at byte 8 of the trailer; a negative length or one past the
            // stream end is rejected.
            int ev_length = this.ReadInt32(this.BinaryReader.BaseStream.Length - 40 + 8, 4);
            if (ev_length < 0 || ev_length > this.BinaryReader.BaseStream.Length)
            {
                throw new FormatException("not a Quaneno microns bin file format.");
            }
            this.EvData = new byte[ev_length];
            // EV data is read from offset 0 of the stream.
            this.BinaryReader.BaseStream.Position = 0;
            this.BinaryReader.BaseStream.Read(this.EvData, 0, this.EvData.Length);
            this.WordEvData = new ushort[this.EvData.Length / 2];
            // Bytes pair little-endian, so 34 12 becomes 0x1234; an odd trailing byte is left out.
            for(int i = 0; i + 1 < this.EvData.Length; i += 2)
            {
                this.WordEvData[i / 2] = (ushort)(this.EvData[i] | (this.EvData[i + 1] << 8));
            }
            this.BinaryReader.BaseStream.Position = offset;
        }
        /// <summary>
        /// Keeps in the view only the pins whose PinType option text equals the Port and Feet text
        /// of some pin of this chip's mask ROM, and removes the rest. A pin matched more than once
        /// causes no harm, because removing a value that is already gone from the list does
        /// nothing.
        /// </summary>
        protected void PinsCountFilter()
        {
            List<PinType> pin_base = this.BaseViewBinFile.Pins.Select(pin => pin.Key).ToList();
            var pin_select = from D in this.Pins
                             from P in this.BaseViewBinFile.Pins
                             where P.Value.GetOption<PinType>(OptionItem.PinType).Text == $"{D.Port}{D.Feet}"
                             select P;
            foreach (var item in pin_select)
            {
                pin_base.Remove(item.Key);
            }
            foreach (PinType pin in pin_base)
            {
                this.BaseViewBinFile.Pins.Remove(pin);
            }
        }
        /// <summary>
        /// Looked up on each access from the mask ROM body for the chip read by ReadBinFileInfo, so
        /// it can only be used after that read.
        /// </summary>
        protected ReadOnlyCollection<MicronPin> Pins { get => ((IMicronMaskRom)MaskRomManager.GetBody(this.BinFileInfo.Chip)).Pins; }
        public NyasmBinFileInfo NyasmBinFileInfo { get; private set; }
        #endregion

        #region Configure option setting.
        /// <summary>
        /// Runs the QCode settings only for a detected tool whose ToolId value is 0, 1, 18 or 19;
        /// when no tool was detected, nothing happens.
        /// </summary>
        protected void RunQCodeOptionSetting()
        {
            ToolId? tool_type = this.NyasmBinFileInfo.ToolType;
            if (tool_type.HasValue)
            {
                int tool = (int)tool_type.Value;
                if (tool == 0 || tool == 1 || tool == 18 || tool == 19)
                {
                    this.QCodeOptionSetting();
                }
            }
        }
        /// <summary>
        /// Acts only when BinFile is a MicronsViewBinFile; missing NYASM info gives a used ROM of 0
        /// and an empty tool name.
        /// </summary>
        internal void NYASMOptionSetting(bool settingUsedRom = true)
        {
            MicronsViewBinFile view_bin_file = this.BinFile as MicronsViewBinFile;
            if (settingUsedRom)
            {
                view_bin_file?.Option.Add<long>(OptionItem.UsedRom, view_bin_file.NyasmBinFileInfo?.UsedRom ?? 0, view_bin_file.NyasmBinFileInfo?.UsedRom ?? 0);
            }
            view_bin_file?.Option.Add(OptionItem.ToolName, view_bin_file.NyasmBinFileInfo?.ToolName ?? string.Empty);
        }
        #endregion

        protected abstract void SpecialOptionSetting();
        protected abstract void QCodeOptionSetting();
        protected abstract IBinFile GetIBinFile { get; }
        #endregion
    }
}
