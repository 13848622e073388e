/*
 * Reads and writes the DA variant's base-info block as a sequence of Int32 values whose count
 * depends on the chip series. Load reads the per-step-table ranges, then each pin sentence's
 * range, then the POP and Jump ranges. Write emits the same values in that order. ErrorObject
 * appends them, in the same order, to the base class's list. The constructors hand a DA file-info
 * object, or a reader with chunk and chip series, straight to the base class.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY2DABinFileBaseInfo :
        AbstractQuanenoRiffNY2BinFileBaseInfo
    {
        #region Constructor
        public QuanenoRiffNY2DABinFileBaseInfo(
            QuanenoRiffNY2DABinFileInfo binFileInfo
            ) : base(binFileInfo)
        {
        }

        public QuanenoRiffNY2DABinFileBaseInfo(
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
            // This read order must stay in step with Write, because nothing in the block marks
            // where one field ends. With 3 step tables and 4 pins, for example, Load consumes 3 +
            // 4 + 2 = 9 Int32 values, 36 bytes in total.
            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(ChipSeries))
                Range[stepTableType] = reader.ReadInt32();
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(ChipSeries))
                Pin_Sentence[pinType].Range = reader.ReadInt32();
            POP_Sentence.Range = reader.ReadInt32();
            Jump_Sentence.Range = reader.ReadInt32();
        }

        protected override long Write(RiffFileWriter writer)
        {
            // The result is the sum of the WriteValue32 return values. Left-to-right evaluation of
            // + fixes the write order as ranges, pin ranges, POP, then Jump.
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
                // Keeps the base class's entries first and then adds this block's values in file
                // order.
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
