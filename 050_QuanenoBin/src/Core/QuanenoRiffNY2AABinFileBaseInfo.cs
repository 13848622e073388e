/*
 * Reads and writes the AA variant's base-info block as a flat run of 32-bit values whose count
 * depends on the chip series. Load fills Range, the pin sentence ranges and the POP and Jump
 * ranges from a reader. Write emits the same values in the same order. ErrorObject appends them
 * after the base class's entries. Both constructors only forward to the base class: one takes an
 * AA file-info object, the other a reader, chunk and chip series.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2AABinFileBaseInfo :
        AbstractQuanenoRiffNY2BinFileBaseInfo
    {
        #region Constructor
        public QuanenoRiffNY2AABinFileBaseInfo(
            QuanenoRiffNY2AABinFileInfo binFileInfo
            ) : base(binFileInfo)
        {
        }

        public QuanenoRiffNY2AABinFileBaseInfo(
            BinaryReader reader,
            RiffChunk infoChunk,
            ChipSeries chipSeries
            ) : base(reader, infoChunk, chipSeries)
        {
        }
        #endregion

        #region Public/Protected methods
        protected override void Load(
            BinaryReader reader,
            RiffChunk infoChunk
            )
        {
            // The layout is the step-table ranges, then the pin ranges, then POP, then Jump, each
            // walked in the factory's order, and it must match Write exactly. For a series with 2
            // step tables and 3 pins, the block is 2 + 3 + 2 = 7 Int32 values, or 28 bytes. Any
            // change on one side misreads every later field.
            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
                Range[stepTableType] = reader.ReadInt32();
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries))
                Pin_Sentence[pinType].Range = reader.ReadInt32();
            POP_Sentence.Range = reader.ReadInt32();
            Jump_Sentence.Range = reader.ReadInt32();
        }

        protected override long Write(RiffFileWriter writer)
        {
            // Returns the sum of what each WriteValue32 call returns. C# evaluates the operands of
            // + left to right, so the values go out in the same order that Load reads them.
            return
                ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(
                    (stepTableType) => writer.WriteValue32(Range[stepTableType])
                    ) +
                ChipSeriesFactory.PinTypes(ChipSeries).Sum(
                    (pinTypes) => writer.WriteValue32(Pin_Sentence[pinTypes].Range)
                    ) +
                writer.WriteValue32(POP_Sentence.Range) +
                writer.WriteValue32(Jump_Sentence.Range);
        }
        #endregion

        #region Protected properties
        protected override object[] ErrorObject
        {
            get
            {
                // Starts from the base entries and adds this class's values in file-layout order.
                var errorObject = base.ErrorObject.ToList();

                errorObject.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(
                    (stepTableType) => Range[stepTableType]
                    ).Cast<object>());

                errorObject.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(
                    (pinType) => Pin_Sentence[pinType].Range
                    ).Cast<object>());

                errorObject.AddRange(new object[]
                {
                    POP_Sentence.Range,
                    Jump_Sentence.Range
                    });

                return errorObject.ToArray();
            }
        }
        #endregion
    }
}
