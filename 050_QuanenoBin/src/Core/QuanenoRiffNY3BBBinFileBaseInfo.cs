/*
 * Stores the BB variant's base info: 32-bit ranges per step table type and per pin type in
 * ChipSeriesFactory's order, then the POP sentence range. Unlike the other variants it adds one
 * byte for the POP sentence's step table type before the optional checksum flag. The nested
 * converter maps that enum to and from its byte, and Load and Write must keep the same field
 * order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY3BBBinFileBaseInfo : AbstractQuanenoRiffNY3BinFileBaseInfo
    {
        /// <summary>
        /// Maps step table types to their stored byte. Only OKY1 (0) and IO1 (1) are known, and
        /// OKY1 is the fallback in both directions.
        /// </summary>
        private static class StepTableTypeConverter
        {
            private static StepTableType DEFAULT_VALUE => StepTableType.OKY1;
            
            private static readonly Dictionary<StepTableType, byte> COLLECTION =
                new Dictionary<StepTableType, byte>
                {
                    { StepTableType.OKY1, 0 }, 
                    { StepTableType.IO1, 1 },
                };
            
            /// <summary>
            /// Any StepTableType not in COLLECTION is looked up as OKY1, so it is stored as 0.
            /// </summary>
            internal static byte Convert(StepTableType value) =>
                COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            
            /// <summary>
            /// Returns the key whose byte matches, so byte 1 gives IO1, while an unknown byte such
            /// as 7 falls back to OKY1.
            /// </summary>
            internal static StepTableType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                    foreach (var item in COLLECTION)
                        if (item.Value == value)
                            return item.Key;
                
                return DEFAULT_VALUE;
            }
        }
        
        public QuanenoRiffNY3BBBinFileBaseInfo(QuanenoRiffNY3BBBinFileInfo binFileInfo) : base(binFileInfo) { }
        public QuanenoRiffNY3BBBinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries) { }

        protected override void Load(BinaryReader reader, RiffChunk infoChunk, int formatVersion)
        {
            foreach (var stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
                Range[stepTableType] = reader.ReadInt32();

            foreach (var pinTypes in ChipSeriesFactory.PinTypes(ChipSeries))
                Pin_Sentence[pinTypes].Range = reader.ReadInt32();

            POP_Sentence.Range = reader.ReadInt32();
            
            // This byte sits between the POP range and the checksum flag, and it is read whatever
            // the format version.
            POP_Sentence.StepTableType = StepTableTypeConverter.Convert(reader.ReadByte());
            
            // Only format version 3 and later carry the checksum flag.
            if (formatVersion >= 3)
                BinFileBaseInfo.SupportReadCodeChecksum = reader.ReadByte() != 0;
        }

        /// <summary>
        /// Adds up the writer results in the reader's order, writing the POP step table byte and
        /// the checksum flag byte on every call.
        /// </summary>
        protected override long Write(RiffFileWriter writer) =>
            ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(stepTableType =>
                    writer.WriteValue32(Range[stepTableType])) +
            ChipSeriesFactory.PinTypes(ChipSeries).Sum(pinTypes =>
                    writer.WriteValue32(Pin_Sentence[pinTypes].Range)) +
            writer.WriteValue32(POP_Sentence.Range) + 
            writer.WriteValue8(StepTableTypeConverter.Convert(POP_Sentence.StepTableType)) +
            writer.WriteValue8(BinFileBaseInfo.SupportReadCodeChecksum);

        /// <summary>
        /// Adds the POP step table type, along with the ranges, to the base class's list.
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
                
                objs.AddRange(new object[] { POP_Sentence.Range, POP_Sentence.StepTableType });
                
                return objs.ToArray();
            }
        }
    }
}
