/*
 * Converts one IxbeZo virtual step between its binary record and an IxbeZoVirtualStep object,
 * using the same header layout as the plain IxbeZo step. When reading, formatVersion chooses the
 * pin list, and that list sets how many strings follow the header. Serialize always writes one
 * string per Step.PinTypes entry.
 */
using System.IO;
using System.Linq;

using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// 標準書式仮想ステップ
	/// </summary>
	internal class QuanenoRiffIxbeZoVirtualStep : QuanenoRiffBaseStep<IxbeZoVirtualStep>
	{
		private QuanenoRiffIxbeZoVirtualStep() : this(new IxbeZoVirtualStep()) { }

		private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny5+ virtual step format.");

		internal QuanenoRiffIxbeZoVirtualStep(IxbeZoVirtualStep step) { Step = step; }
		internal QuanenoRiffIxbeZoVirtualStep(BinaryReader reader, int formatVersion) : this()
		{
			try
			{
				Step.Sentence = reader.ReadInt32();
				Step.SectionType = reader.ReadByte();
				Step.SectionIndex = reader.ReadInt32();
				Step.PlaySpeed = reader.ReadInt32();
				Step.IsEnd = reader.ReadByte() != 0;
				// Before version 2, the string count follows the IxbeZo series pin list rather
				// than the step's own PinTypes.
				foreach (var pin in formatVersion >= 2 ? Step.PinTypes.ToArray() : Quaneno.Bin.Factory.ChipSeriesFactory.PinTypes(ChipSeries.IxbeZo))
				{
					// Strings for pins that have no OutputSignal entry are still read but then
					// dropped. For example, with formatVersion 1 every IxbeZo series pin consumes
					// one string.
					var value = ReadString(reader);
					if (Step.OutputSignal.ContainsKey(pin)) Step.OutputSignal[pin] = value;
				}
			}
			catch
			{
				// Wraps any read failure in this object's format error.
				throw ErrorMessageException;
			}
			finally
			{
				// フィールドが空の場合
				if (new object[] { Step.Sentence, Step.SectionType, Step.SectionIndex, Step.PlaySpeed, Step.IsEnd, Step.OutputSignal }.Any(obj => obj == null)) throw ErrorMessageException;
			}
		}

		public override long Serialize(RiffFileWriter writer)
		{
			// Pins come from Step.PinTypes, and missing entries are written as empty strings. The
			// output therefore always has the layout that is read for version 2 or later.
			return writer.WriteValue32(Step.Sentence)
				 + writer.WriteValue8(Step.SectionType)
				 + writer.WriteValue32(Step.SectionIndex)
				 + writer.WriteValue32(Step.PlaySpeed)
				 + writer.WriteValue8(Step.IsEnd)
				 + Step.PinTypes.Sum(pinType => Step.OutputSignal.ContainsKey(pinType) ? writer.WriteString(Step.OutputSignal[pinType]) : writer.WriteString(string.Empty))
			;
		}
	}
}
