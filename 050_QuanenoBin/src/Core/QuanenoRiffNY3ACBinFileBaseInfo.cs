/*
 * Stores the AC variant's base info as 32-bit ranges, one per step table type and one per pin
 * type, in ChipSeriesFactory's order for the current ChipSeries. After those come the POP sentence
 * range and, from format version 3, a checksum-support byte. Load and Write iterate the same
 * factory lists, so changing either list's order changes the stored layout.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY3ACBinFileBaseInfo : AbstractQuanenoRiffNY3BinFileBaseInfo
    {
        public QuanenoRiffNY3ACBinFileBaseInfo(QuanenoRiffNY3ACBinFileInfo binFileInfo) : base(binFileInfo) { }
        public QuanenoRiffNY3ACBinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) { }

        protected override void Load(BinaryReader reader, RiffChunk infoChunk, int formatVersion)
        {
            foreach (var stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
                Range[stepTableType] = reader.ReadInt32();

            foreach (var pinTypes in ChipSeriesFactory.PinTypes(ChipSeries))
                Pin_Sentence[pinTypes].Range = reader.ReadInt32();

            POP_Sentence.Range = reader.ReadInt32();

            // Older format versions do not carry this byte, so the flag is left unchanged.
            if (formatVersion >= 3)
                BinFileBaseInfo.SupportReadCodeChecksum = reader.ReadByte() != 0;
        }

        /// <summary>
        /// Sums what the writer calls return, and always ends with the checksum flag byte, whatever
        /// the loaded version.
        /// </summary>
        protected override long Write(RiffFileWriter writer) =>
            ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(stepTableType =>
                    writer.WriteValue32(Range[stepTableType])) +
            ChipSeriesFactory.PinTypes(ChipSeries).Sum(pinTypes =>
                    writer.WriteValue32(Pin_Sentence[pinTypes].Range)) +
            writer.WriteValue32(POP_Sentence.Range) +
            writer.WriteValue8(BinFileBaseInfo.SupportReadCodeChecksum);

        /// <summary>
        /// Adds the step table, pin and POP ranges to the base class's list, but not the checksum
        /// flag.
        /// </summary>
        protected override object[] ErrorObject
        {
            get
            {
                var objs = new List<object>(base.ErrorObject);
                
                objs.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries)
                    .Select(stepTableType => Range[stepTableType]).Cast<object>());
                
                objs.AddRange(ChipSeriesFactory.PinTypes(ChipSeries)
                    .Select(pinType => Pin_Sentence[pinType].Range).Cast<object>());
                
                objs.AddRange(new object[] { POP_Sentence.Range });
                
                return objs.ToArray();
            }
        }
    }
}
