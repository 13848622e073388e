/*
 * Reads and writes one NY1 step record in fixed order: sentence and section index as 32-bit
 * values, section name, an end flag byte, an extension string, then one signal string per pin type
 * in Step.PinTypes order.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
	internal abstract class AbstractQuanenoRiffNY1Step<T> : QuanenoRiffBaseStep<T> where T : NY1BaseStep, new()
	{
		private readonly FormatException ErrorMessageException = new FormatException("not a ny1 step format.");
		internal AbstractQuanenoRiffNY1Step(T step) => Step = step;
		internal AbstractQuanenoRiffNY1Step(BinaryReader reader) : this(new T()) {
			try {
				Step.Sentence = reader.ReadInt32();
				Step.SectionIndex = reader.ReadInt32();
				Step.SectionName = ReadString(reader);
				Step.IsEnd = reader.ReadByte() != 0;
				Step.Extension = ReadString(reader);
				// A string is read for every pin type even when OutputSignal lacks that key, so
				// the reader stays aligned with the next field.
				foreach (var pinType in Step.PinTypes) {
					var signal = ReadString(reader);
					if (Step.OutputSignal.ContainsKey(pinType)) {
						Step.OutputSignal[pinType] = signal;
					}
				}
			} catch {
				throw ErrorMessageException;
			} finally {
				if (new object[] {
					Step.Sentence,
					Step.SectionIndex,
					Step.SectionName,
					Step.IsEnd,
					Step.Extension,
					Step.OutputSignal,
				}.Any(obj => null == obj)) {
					throw ErrorMessageException;
				}
			}
		}
		/// <summary>
		/// Missing pin signals are written as empty strings so the record always holds one string
		/// per pin type, matching what the reader consumes.
		/// </summary>
		public override long Serialize(RiffFileWriter writer) => 0L +
			writer.WriteValue32(Step.Sentence) +
			writer.WriteValue32(Step.SectionIndex) +
			writer.WriteString(Step.SectionName) +
			writer.WriteValue8(Step.IsEnd) +
			writer.WriteString(Step.Extension) +
			Step.PinTypes.Sum(pinType => (Step.OutputSignal.ContainsKey(pinType)) ? writer.WriteString(Step.OutputSignal[pinType]) : writer.WriteString(string.Empty));
	}
}
