/*
 * Reads and writes one ny4 step as a flat record. The fields are sentence, section type, section
 * index, play speed, an end flag byte, and then one string per pin type of the step, in the same
 * order in both directions.
 */
using System.IO;
using System.Linq;

using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// ny4用の文法データ記憶用チャンク
    /// (ny4XXX.binの文法パートのチャンク)
    /// </summary>
    internal class QuanenoRiffNY4Step
        : QuanenoRiffBaseStep<NY4Step>
    {
        private QuanenoRiffNY4Step() : this(new NY4Step()) { }

        /// <summary>
        /// Shared by every failure path, so the original read error is not passed on.
        /// </summary>
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny4 step format.");

        internal QuanenoRiffNY4Step(NY4Step step)
            => Step = step;

        /// <summary>
        /// Any failure while reading becomes this format exception.
        /// </summary>
        internal QuanenoRiffNY4Step(BinaryReader reader)
            : this()
        {
            try
            {
                Step.Sentence = reader.ReadInt32();
                Step.SectionType = reader.ReadByte();
                Step.SectionIndex = reader.ReadInt32();
                Step.PlaySpeed = reader.ReadInt32();
                Step.IsEnd = reader.ReadByte() != 0;
                foreach (PinType pinType in Step.PinTypes)
                {
                    var signal = ReadString(reader);

                    // Strings for pins absent from OutputSignal are still read and then dropped,
                    // which keeps the stream aligned.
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
                if (new object[] { Step.Sentence, Step.SectionType, Step.SectionIndex, Step.PlaySpeed, Step.IsEnd, Step.OutputSignal }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Writes an empty string for a pin missing from OutputSignal, so each pin type gets the
        /// one string slot the reader expects.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
            => (writer.WriteValue32(Step.Sentence)
                + writer.WriteValue8(Step.SectionType)
                + writer.WriteValue32(Step.SectionIndex)
                + writer.WriteValue32(Step.PlaySpeed)
                + writer.WriteValue8(Step.IsEnd)
                + Step.PinTypes.Sum(pinType => Step.OutputSignal.ContainsKey(pinType) ? writer.WriteString(Step.OutputSignal[pinType]) : writer.WriteString(string.Empty)));
    }
}
