/*
 * Converts one NY3PD step between its binary record and an NY3PDStep object. The record has the
 * same fixed header as the other step formats, then an Invert string, then one string per
 * Step.PinTypes entry. The reader constructor and Serialize must keep this order.
 */
using System.IO;
using System.Linq;

using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// リリース書式ステップ
	/// </summary>
	internal class QuanenoRiffNY3PDStep : QuanenoRiffBaseStep<NY3PDStep>
	{
		private QuanenoRiffNY3PDStep() : this(new NY3PDStep()) { }

		private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny3pd step format.");

		internal QuanenoRiffNY3PDStep(NY3PDStep step) { Step = step; }
		internal QuanenoRiffNY3PDStep(BinaryReader reader) : this()
		{
			try
			{
				Step.Sentence = reader.ReadInt32();
				Step.SectionType = reader.ReadByte();
				Step.SectionIndex = reader.ReadInt32();
				Step.PlaySpeed = reader.ReadInt32();
				Step.IsEnd = reader.ReadByte() != 0;
				// Invert sits between the IsEnd byte and the pin strings, so it has to be read
				// before the pin loop.
				Step.Invert = ReadString(reader);
				foreach (var pin in Step.PinTypes)
				{
					// The string is consumed even when OutputSignal has no entry for the pin,
					// which keeps the stream aligned.
					var value = ReadString(reader);
					if (Step.OutputSignal.ContainsKey(pin)) Step.OutputSignal[pin] = value;
				}
			}
			catch
			{
				throw ErrorMessageException;
			}
			finally
			{
				// フィールドが空の場合
				if (new object[] { Step.Sentence, Step.SectionType, Step.SectionIndex, Step.PlaySpeed, Step.IsEnd, Step.Invert, Step.OutputSignal }.Any(obj => obj == null)) throw ErrorMessageException;
			}
		}

		public override long Serialize(RiffFileWriter writer)
		{
			return writer.WriteValue32(Step.Sentence)
				 + writer.WriteValue8(Step.SectionType)
				 + writer.WriteValue32(Step.SectionIndex)
				 + writer.WriteValue32(Step.PlaySpeed)
				 + writer.WriteValue8(Step.IsEnd)
				 + writer.WriteString(Step.Invert)
				 + Step.PinTypes.Sum(pinType => Step.OutputSignal.ContainsKey(pinType) ? writer.WriteString(Step.OutputSignal[pinType]) : writer.WriteString(string.Empty))
			;
		}
	}
}
