/*
 * Reads NY4 bin files of the past format through the Microns past reader, producing an
 * NY4ViewBinFile. Special options come only from the NYASM settings. QCode handling decodes each
 * pin's output-initial level from bytes at the end of the stream.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal sealed class NY4PastBinFileReader : MicronsPastBinFileReader
    {
        protected override double Frequency { get { return 7812.5; } }
        /// <summary>
        /// Opens the file for reading and passes the stream on without limit information.
        /// </summary>
        internal NY4PastBinFileReader(String fileName) :
            this(File.OpenRead(fileName))
        {

        }
        internal NY4PastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, UInt32, Int64> information = null)
            : base(inStream, information)
        {
        }
        protected override IBinFile GetIBinFile { get { return new NY4ViewBinFile(this); } }
        protected override void SpecialOptionSetting()
        {
            NYASMOptionSetting();
        }
        protected override void QCodeOptionSetting()
        {
            var index = 0;
            foreach (var pin in BaseViewBinFile.Pins)
            {
                // Four pins share one byte, counting backward from four bytes before the end. Pins
                // 0–3 read Length-4, and pins 4–7 read Length-5.
                BinaryReader.BaseStream.Position = BinaryReader.BaseStream.Length - 4 - Convert.ToInt32((Math.Floor(index / 4.0)));
                var outputInitialRange = BinaryReader.ReadByte();
                // Each pin uses the 2-bit field at bit index%4*2, so pin 5 uses bits 2–3. Field
                // value 0 maps to High and 1 to Low, and Low is passed as the default.
                var register = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<Int32, OutputInitialType> {
                        {0, OutputInitialType.High},
                        {1, OutputInitialType.Low},
                }, 0, index % 4 * 2, 2);
                ((Pin)pin.Value).Option.Add(OptionItem.QCode_OutputInitial, register, new[] { outputInitialRange }, BinFileInfo.ChipSeries);
                index++;
            }
            // The QCode tool id is recorded once, after every pin has been decoded.
            BaseViewBinFile.ApplicationIds.Add(ToolId.QCode工具);
        }
        protected override BaseOptionRegister OptionRegister { get { return new Map_NY4_OptionRegister(); } }
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister { get { return new Map_NY4_PinsOptionRegister(); } }
    }
}
