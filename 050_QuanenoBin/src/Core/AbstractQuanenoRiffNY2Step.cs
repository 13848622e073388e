/*
 * Reads and writes the fixed field layout shared by the NY2 step wrappers. The layout is a 32-bit
 * sentence, an 8-bit section type, a 32-bit section index, play speed, an 8-bit envelope length,
 * tempo and an end-flag byte, followed by one string per pin type. Subclasses only choose the
 * concrete step type, so the reading constructor and Serialize must keep the same field order.
 */
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal abstract class AbstractQuanenoRiffNY2Step<T> :
        QuanenoRiffBaseStep<T> where T : NY2BaseStep, new()
    {
        private readonly System.FormatException ErrorMessageException = 
            new System.FormatException($"not a ny2 step format.");
        
        internal AbstractQuanenoRiffNY2Step(T step)
        {
            Step = step;
        }
        
        /// <summary>
        /// Starts from a fresh T so PinTypes and OutputSignal exist before the signal strings are
        /// read. Any read failure is replaced by the single FormatException held in the field, and
        /// the original exception is dropped.
        /// </summary>
        internal AbstractQuanenoRiffNY2Step(BinaryReader reader) : this(new T())
        {
            try
            {
                Step.Sentence = reader.ReadInt32();
                Step.SectionType = reader.ReadByte();
                Step.SectionIndex = reader.ReadInt32();
                Step.PlaySpeed = reader.ReadInt32();
                Step.EnvelopeLength = reader.ReadByte();
                Step.Tempo = reader.ReadInt32();
                Step.IsEnd = reader.ReadByte() != 0;
                
                foreach (var pinType in Step.PinTypes)
                {
                    // A string is read for every pin type even when OutputSignal lacks that key,
                    // which keeps the stream aligned; the unmatched value is discarded.
                    var signal = ReadString(reader);
                    if (Step.OutputSignal.ContainsKey(pinType))
                        Step.OutputSignal[pinType] = signal;
                }
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Step.Sentence, Step.SectionType, Step.SectionIndex, 
                    Step.PlaySpeed, Step.EnvelopeLength, Step.Tempo, Step.IsEnd, 
                    Step.OutputSignal}.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Adds up what each writer call returns. A pin type missing from OutputSignal is written
        /// as an empty string, so there is always one string per pin type, as the reader expects.
        /// </summary>
        public override long Serialize(RiffFileWriter writer) =>
            writer.WriteValue32(Step.Sentence) +
            writer.WriteValue8(Step.SectionType) +
            writer.WriteValue32(Step.SectionIndex) +
            writer.WriteValue32(Step.PlaySpeed) +
            writer.WriteValue8(Step.EnvelopeLength) +
            writer.WriteValue32(Step.Tempo) +
            writer.WriteValue8(Step.IsEnd) + Step.PinTypes.Sum(pinType => 
                Step.OutputSignal.ContainsKey(pinType) ? 
                    writer.WriteString(Step.OutputSignal[pinType]) :
                    writer.WriteString(string.Empty));
    }
}
