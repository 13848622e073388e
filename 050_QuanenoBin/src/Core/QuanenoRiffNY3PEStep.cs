/*
 * Converts one NY3PE step between its binary record and an NY3PEStep object. The record is a
 * 4-byte Sentence, a 1-byte SectionType, a 4-byte SectionIndex, a 4-byte PlaySpeed and a 1-byte
 * IsEnd flag, then one string per Step.PinTypes entry. The reader constructor and Serialize use
 * the same order, and Serialize writes an empty string for any pin with no OutputSignal entry.
 */
using System.IO;
using System.Linq;

using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// 標準書式ステップ
	/// </summary>
	internal class QuanenoRiffNY3PEStep : QuanenoRiffBaseStep<NY3PEStep>
	{
		private QuanenoRiffNY3PEStep() : this(new NY3PEStep()) { }

		private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny3pe step format.");

		internal QuanenoRiffNY3PEStep(NY3PEStep step) { Step = step; }
		internal QuanenoRiffNY3PEStep(BinaryReader reader) : this()
		{
			try
			{
				Step.Sentence = reader.ReadInt32();
				Step.SectionType = reader.ReadByte();
				Step.SectionIndex = reader.ReadInt32();
				Step.PlaySpeed = reader.ReadInt32();
				Step.IsEnd = reader.ReadByte() != 0;
				foreach (var pin in Step.PinTypes)
				{
					// Read for every pin so the stream stays aligned, but stored only if
					// OutputSignal has that pin.
					var value = ReadString(reader);
					if (Step.OutputSignal.ContainsKey(pin)) Step.OutputSignal[pin] = value;
				}
			}
			catch
			{
				// Read failures are reported as this format error.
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
