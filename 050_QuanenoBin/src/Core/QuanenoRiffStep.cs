/*
 * Reads and writes the step records of two ny3 step kinds. Both start with sentence, section type,
 * section index, play speed and an end flag byte. The WA kind then has an Invert string, and both
 * end with one string per pin type of the step. Each reader turns any failure into a format
 * exception, and each Serialize writes the fields in the reader's order, giving pins missing from
 * OutputSignal an empty string.
 */
using System.IO;
using System.Linq;

using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 特殊文法音声データ記憶用のチャンククラス
    /// (ny3ASM)
    /// </summary>
    internal class QuanenoRiffNY3LAStep
        : QuanenoRiffBaseStep<NY3LAStep>
    {
        /// <summary>
        /// Starts from an empty NY3LAStep, which the reading constructor then fills.
        /// </summary>
        private QuanenoRiffNY3LAStep() : this(new NY3LAStep()) { }

        /// <summary>
        /// One instance thrown for every read failure of this object.
        /// </summary>
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny3ma step format.");

        internal QuanenoRiffNY3LAStep(NY3LAStep step)
            => Step = step;

        /// <summary>
        /// Reads in the same order Serialize writes, so a change to one must be made in the other.
        /// </summary>
        internal QuanenoRiffNY3LAStep(BinaryReader reader)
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

                    // A string for a pin absent from OutputSignal is read and dropped so that
                    // later fields stay aligned.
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
        /// Returns the sum of the counts the writer methods report.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
            => (writer.WriteValue32(Step.Sentence)
                + writer.WriteValue8(Step.SectionType)
                + writer.WriteValue32(Step.SectionIndex)
                + writer.WriteValue32(Step.PlaySpeed)
                + writer.WriteValue8(Step.IsEnd)
                + Step.PinTypes.Sum(pinType => Step.OutputSignal.ContainsKey(pinType) ? writer.WriteString(Step.OutputSignal[pinType]) : writer.WriteString(string.Empty)));
    }

    /// <summary>
    /// 特殊文法音声データ記憶用のチャンククラス
    /// (ny3WSM)
    /// </summary>
    internal class QuanenoRiffNY3WAStep
        : QuanenoRiffBaseStep<NY3WAStep>
    {
        /// <summary>
        /// Starts from an empty NY3WAStep for the reading constructor to fill.
        /// </summary>
        private QuanenoRiffNY3WAStep() : this(new NY3WAStep()) { }

        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny3wa step format.");

        internal QuanenoRiffNY3WAStep(NY3WAStep step)
            => Step = step;

        internal QuanenoRiffNY3WAStep(BinaryReader reader)
            : this()
        {
            try
            {
                Step.Sentence = reader.ReadInt32();
                Step.SectionType = reader.ReadByte();
                Step.SectionIndex = reader.ReadInt32();
                Step.PlaySpeed = reader.ReadInt32();
                Step.IsEnd = reader.ReadByte() != 0;
                // Invert sits between the end flag and the pin strings, unlike in the LA and ny4
                // steps.
                Step.Invert = ReadString(reader);
                foreach (PinType pinType in Step.PinTypes)
                {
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
                // Invert is part of the null check, so a missing Invert string also rejects the
                // step.
                if (new object[] { Step.Sentence, Step.SectionType, Step.SectionIndex, Step.PlaySpeed, Step.IsEnd, Step.Invert, Step.OutputSignal }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Writes Invert in the place the reader expects it, before the pin strings.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
            => (writer.WriteValue32(Step.Sentence)
                + writer.WriteValue8(Step.SectionType)
                + writer.WriteValue32(Step.SectionIndex)
                + writer.WriteValue32(Step.PlaySpeed)
                + writer.WriteValue8(Step.IsEnd)
                + writer.WriteString(Step.Invert)
                + Step.PinTypes.Sum(pinType => Step.OutputSignal.ContainsKey(pinType) ? writer.WriteString(Step.OutputSignal[pinType]) : writer.WriteString(string.Empty)));
    }
}
