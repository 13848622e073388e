/*
 * Reads the older NY5 bin layout through MicronsPastBinFileReader, using the NY5 register maps and
 * a NY5ViewBinFile. The path constructor opens the file with File.OpenRead and passes no limit
 * information. The only special setting is NYASM. The QCode voice output option comes from the
 * byte three positions before the end of the stream.
 */
using System;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY5PastBinFileReader
    /// </summary>
    internal sealed class NY5PastBinFileReader : MicronsPastBinFileReader
    {
        /// <summary>
        /// Frequency
        /// </summary>
        protected override double Frequency => 7812.5;
		/// <summary>
		/// 信息文件聲明
		/// </summary>
		/// <param name="fileName">bin檔的路徑</param>
		internal NY5PastBinFileReader(string fileName) : this(File.OpenRead(fileName), null) { }
        /// <summary>
        /// 信息文件聲明-1
        /// </summary>
        /// <param name="inStream">嵌入來的Bin檔</param>
        /// <param name="information">Bin檔的</param>
        internal NY5PastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null) : base(inStream, information) { }
        /// <summary>
        /// GetIBinFile
        /// </summary>
        protected override IBinFile GetIBinFile => new Core.NY5ViewBinFile(this);
        /// <summary>
        /// SpecialOptionSetting
        /// </summary>
        protected override void SpecialOptionSetting() => NYASMOptionSetting();
        /// <summary>
        /// QCodeOptionSetting
        /// </summary>
        protected override void QCodeOptionSetting()
        {
            // The position is saved so the read near the end doesn't move where later parsing
            // continues.
            long pos = BinaryReader.BaseStream.Position;
            // A stream shorter than 3 bytes gives a negative position here, which the stream
            // rejects with an exception.
            BinaryReader.BaseStream.Position = BinaryReader.BaseStream.Length - 3;
            byte value = BinaryReader.ReadByte();
            // Byte values 16, 17 and 18 map to Pwm_Dac, Pwm and Dac, and Pwm_Dac is given as the
            // default.
            Register<Options.VoiceOutputType> register = new Register<Options.VoiceOutputType>(Options.VoiceOutputType.Pwm_Dac,
                new System.Collections.Generic.Dictionary<int, Options.VoiceOutputType>
                {
                    {16, Options.VoiceOutputType.Pwm_Dac},
                    {17, Options.VoiceOutputType.Pwm},
                    {18, Options.VoiceOutputType.Dac}
                }, 0, 0, 8);
            // The byte is wrapped in a one-element array so the register decodes it for the chip
            // series.
            BaseViewBinFile.Option.Add(OptionItem.QCode_VoiceOutput, register, new byte[] { value }, BinFileInfo.ChipSeries);
            BinaryReader.BaseStream.Position = pos;

            // Every file read this way is marked as a QCode 8-bit application.
            BaseViewBinFile.ApplicationIds.Add(ToolId.QCode8bitApplication);
        }
        /// <summary>
        /// OptionRegister
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_NY5_OptionRegister();
        /// <summary>
        /// PinsOptionRegister
        /// </summary>
        protected override System.Collections.Generic.Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map.Map_NY5_PinsOptionRegister();
    }
}
