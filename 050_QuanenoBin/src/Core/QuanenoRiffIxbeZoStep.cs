/*
 * Converts one IxbeZo step between its binary record and an IxbeZoStep object, with the reader
 * constructor filling the step and Serialize writing the same fields back in the same order. The
 * record is a 4-byte Sentence, a 1-byte SectionType, a 4-byte SectionIndex, a 4-byte PlaySpeed and
 * a 1-byte IsEnd flag, followed by one string per Step.PinTypes entry.
 */
using System.IO;
using System.Linq;

using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// 標準書式ステップ
	/// </summary>
	internal class QuanenoRiffIxbeZoStep : QuanenoRiffBaseStep<IxbeZoStep>
	{
		private QuanenoRiffIxbeZoStep() : this(new IxbeZoStep()) { }

		private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny5+ step format.");

		internal QuanenoRiffIxbeZoStep(IxbeZoStep step) { Step = step; }
		internal QuanenoRiffIxbeZoStep(BinaryReader reader, int formatVersion) : this()
		{
			try
			{
				Step.Sentence = reader.ReadInt32();
				Step.SectionType = reader.ReadByte();
				Step.SectionIndex = reader.ReadInt32();
				Step.PlaySpeed = reader.ReadInt32();
				// Any nonzero byte counts as true.
				Step.IsEnd = reader.ReadByte() != 0;
				// A string is consumed for every pin type, even when OutputSignal has no entry for
				// it, so the reader stays aligned with whatever follows this record.
				foreach (var pin in Step.PinTypes.ToArray())
				{
					var value = ReadString(reader);
					if (Step.OutputSignal.ContainsKey(pin)) Step.OutputSignal[pin] = value;
				}
			}
			catch
			{
				// Any read failure, such as the stream ending early, is reported as this format
				// error.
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
