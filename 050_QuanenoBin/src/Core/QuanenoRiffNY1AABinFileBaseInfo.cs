/*
 * Stores the range values of the NY1 AA base info: one 32-bit range per step table type of the
 * chip series, then one per pin type, then one for POP. Load and Write walk the factory's lists in
 * the same order, so that order defines the byte layout and must stay identical in both.
 * ErrorObject appends the same values after the base class's entries.
 */
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class QuanenoRiffNY1AABinFileBaseInfo : AbstractQuanenoRiffNY1BinFileBaseInfo
	{
		public QuanenoRiffNY1AABinFileBaseInfo(QuanenoRiffNY1AABinFileInfo binFileInfo) : base(binFileInfo)
		{
		}
		
		public QuanenoRiffNY1AABinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries) : base(reader, infoChunk, chipSeries)
		{
		}

		protected override void Load(BinaryReader reader, RiffChunk infoChunk)
		{
			foreach (var item in ChipSeriesFactory.StepTableTypes(ChipSeries))
			{
				this.Range[item] = reader.ReadInt32();
			}
			foreach (var item in ChipSeriesFactory.PinTypes(ChipSeries))
			{
				this.Pin_Sentence[item].Range = reader.ReadInt32();
			}
			this.POP_Sentence.Range = reader.ReadInt32();
		}
		protected override long Write(RiffFileWriter writer)
		{
			// Each write's reported byte count is summed, so with two step table types and four
			// pins this writes seven 32-bit values.
			return ChipSeriesFactory.StepTableTypes(ChipSeries).Sum(stepTableType => writer.WriteValue32(this.Range[stepTableType]))
				+ ChipSeriesFactory.PinTypes(ChipSeries).Sum(pinTypes => writer.WriteValue32(this.Pin_Sentence[pinTypes].Range))
				+ writer.WriteValue32(this.POP_Sentence.Range);
		}

		protected override object[] ErrorObject
		{
			get
			{
				// Base entries come first, followed by the ranges in layout order.
				var errorObjects = base.ErrorObject.ToList();
				errorObjects.AddRange(ChipSeriesFactory.StepTableTypes(ChipSeries).Select(stepTableType => this.Range[stepTableType]).Cast<object>());
				errorObjects.AddRange(ChipSeriesFactory.PinTypes(ChipSeries).Select(pinType => this.Pin_Sentence[pinType].Range).Cast<object>());
				errorObjects.AddRange(new object[] {
					this.POP_Sentence.Range,
				});
				return errorObjects.ToArray();
			}
		}
	}
}
