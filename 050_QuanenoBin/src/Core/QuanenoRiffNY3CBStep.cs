/*
 * Reads and writes an NY3CB step: Sentence (int32), SectionType (byte), SectionIndex (int32),
 * PlaySpeed (int32), IsEnd (byte), then one string per Step.PinTypes entry. Unlike the AB and BB
 * steps, PlaySpeed sits between SectionIndex and IsEnd. The fixed part therefore takes 4 + 1 + 4 +
 * 4 + 1 = 14 bytes on read.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY3CBStep : QuanenoRiffBaseStep<NY3CBStep>
    {
        /// <summary>
        /// Provides a fresh NY3CBStep for the reader constructor.
        /// </summary>
        private QuanenoRiffNY3CBStep() : this(new NY3CBStep())
        {
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a ny3cb step format.");

        internal QuanenoRiffNY3CBStep(NY3CBStep step)
        {
            Step = step;
        }

        internal QuanenoRiffNY3CBStep(BinaryReader reader) : this()
        {
            try
            {
                Step.Sentence = reader.ReadInt32();
                Step.SectionType = reader.ReadByte();
                Step.SectionIndex = reader.ReadInt32();
                // PlaySpeed must be read here, before IsEnd, to match the order Serialize writes.
                Step.PlaySpeed = reader.ReadInt32();
                Step.IsEnd = reader.ReadByte() == 0 ? false : true;

                // Position in PinTypes ties each string to a pin. A string is consumed even when
                // its pin type has no OutputSignal entry, and is then ignored.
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
                    Step.PlaySpeed, Step.IsEnd, Step.OutputSignal}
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

            // Missing pins are written as empty strings, so the reader always finds one string per
            // pin type.
            size += Step.PinTypes.Sum(pinType => Step.OutputSignal.ContainsKey(pinType) ?
                writer.WriteString(Step.OutputSignal[pinType]) :
                writer.WriteString(string.Empty));

            return size;
        }
    }
}
