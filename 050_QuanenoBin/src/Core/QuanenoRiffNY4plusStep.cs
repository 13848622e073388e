/*
 * Converts an NY4plusStep to and from binary RIFF data. The data holds an int32 sentence, a byte
 * section type, an int32 section index, an int32 play speed and a byte end flag, followed by one
 * string per pin. The reading constructor and Serialize must keep this order, and any read failure
 * surfaces as one shared FormatException.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY4plusStep : QuanenoRiffBaseStep<NY4plusStep>
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a ny4+ step format.");

        /// <summary>
        /// Lets the reading constructor start from a fresh NY4plusStep before filling its fields.
        /// </summary>
        private QuanenoRiffNY4plusStep() : this(new NY4plusStep()) { }

        internal QuanenoRiffNY4plusStep(NY4plusStep step)
        {
            this.Step = step;
        }

        internal QuanenoRiffNY4plusStep(BinaryReader reader, int formatVersion)
            : this()
        {
            try
            {
                Step.Sentence = reader.ReadInt32();
                Step.SectionType = reader.ReadByte();
                Step.SectionIndex = reader.ReadInt32();
                Step.PlaySpeed = reader.ReadInt32();
                Step.IsEnd = reader.ReadByte() != 0;

                // Version 2 and later store strings for all twenty NY4plusStep pins, while earlier
                // versions store the NY300 pin list, so the string count depends on the version.
                var ioPinType = formatVersion >= 2
                                    ? Step.PinTypes.ToArray()
                                    : ChipSeriesFactory.PinTypes(ChipSeries.NY300);

                foreach (PinType pinType in ioPinType)
                {
                    var outputsignal = ReadString(reader);
                    // Strings for pins the step has no slot for are still read, keeping the stream
                    // aligned, and then dropped.
                    if (Step.OutputSignal.ContainsKey(pinType))
                    {
                        Step.OutputSignal[pinType] = outputsignal;
                    }
                }
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // Runs after both success and failure; throwing here replaces any exception
                // already in flight with the same FormatException.
                var element = new object[] { Step.Sentence, Step.SectionType, Step.SectionIndex, Step.PlaySpeed, Step.IsEnd, Step.OutputSignal };
                if (element.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            // Writes one string for every NY4plusStep pin, empty for pins missing from
            // OutputSignal, matching the version 2 reading layout. The sum is the total byte count
            // written.
            return writer.WriteValue32(Step.Sentence) +
                   writer.WriteValue8(Step.SectionType) +
                   writer.WriteValue32(Step.SectionIndex) +
                   writer.WriteValue32(Step.PlaySpeed) +
                   writer.WriteValue8(Step.IsEnd) +
                   Step.PinTypes.Sum(pinType => Step.OutputSignal.ContainsKey(pinType)
                                                    ? writer.WriteString(Step.OutputSignal[pinType])
                                                    : writer.WriteString(string.Empty));
        }
    }
}
