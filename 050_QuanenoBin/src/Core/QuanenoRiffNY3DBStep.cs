/*
 * Reads and writes an NY3DB step: Sentence (int32), SectionType (byte), SectionIndex (int32),
 * PlaySpeed (int32), IsEnd (byte), an Invert string, then one string per Step.PinTypes entry.
 * Invert comes before the pin strings in both directions. Any new field has to be inserted at the
 * same spot in the reader and in Serialize.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY3DBStep : QuanenoRiffBaseStep<NY3DBStep>
    {
        /// <summary>
        /// Creates the empty NY3DBStep that the reader constructor fills.
        /// </summary>
        private QuanenoRiffNY3DBStep() : this(new NY3DBStep())
        {
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a ny3ma step format.");

        internal QuanenoRiffNY3DBStep(NY3DBStep step)
        {
            Step = step;
        }

        internal QuanenoRiffNY3DBStep(BinaryReader reader) : this()
        {
            try
            {
                Step.Sentence = reader.ReadInt32();
                Step.SectionType = reader.ReadByte();
                Step.SectionIndex = reader.ReadInt32();
                Step.PlaySpeed = reader.ReadInt32();
                Step.IsEnd = reader.ReadByte() == 0 ? false : true;
                // Invert is read with the same string routine as the pin signals and comes before
                // them.
                Step.Invert = ReadString(reader);

                // One string per pin type is consumed whether or not OutputSignal has the key;
                // unmatched strings are dropped.
                foreach (var pinType in Step.PinTypes)
                {
                    var signal = ReadString(reader);

                    if (Step.OutputSignal.ContainsKey(pinType))
                    {
                        Step.OutputSignal[pinType] = signal;
                    }
                }
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Step.Sentence, Step.SectionType, Step.SectionIndex,
                    Step.PlaySpeed, Step.IsEnd, Step.Invert, Step.OutputSignal}
                        .Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            var size = (long)writer.WriteValue32(Step.Sentence);
            size += writer.WriteValue8(Step.SectionType);
            size += writer.WriteValue32(Step.SectionIndex);
            size += writer.WriteValue32(Step.PlaySpeed);
            size += writer.WriteValue8(Step.IsEnd);
            size += writer.WriteString(Step.Invert);

            // Absent pins become empty strings, keeping the pin-string count equal to the count of
            // PinTypes.
            size += Step.PinTypes.Sum(pinType => Step.OutputSignal.ContainsKey(pinType) ?
                writer.WriteString(Step.OutputSignal[pinType]) :
                writer.WriteString(string.Empty));

            return size;
        }
    }
}
