/*
 * Reads and writes an NY3AC step as Sentence (int32), SectionType (byte), SectionIndex (int32) and
 * IsEnd (byte), with no pin strings and no PlaySpeed. The reader consumes 4 + 1 + 4 + 1 = 10
 * bytes. PlaySpeed and OutputSignal keep whatever the new NY3ACStep starts with.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY3ACStep : QuanenoRiffBaseStep<NY3ACStep>
    {
        private QuanenoRiffNY3ACStep() : this(new NY3ACStep())
        {
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a ny3ac step format.");

        internal QuanenoRiffNY3ACStep(NY3ACStep step)
        {
            Step = step;
        }

        internal QuanenoRiffNY3ACStep(BinaryReader reader) : this()
        {
            try
            {
                Step.Sentence = reader.ReadInt32();
                Step.SectionType = reader.ReadByte();
                Step.SectionIndex = reader.ReadInt32();
                // Zero reads as false; any other byte reads as true.
                Step.IsEnd = reader.ReadByte() == 0 ? false : true;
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

        /// <summary>
        /// Writes the same four fields in the order the reader expects and returns the writer's
        /// summed sizes.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            var size = (long)writer.WriteValue32(Step.Sentence);
            size += writer.WriteValue8(Step.SectionType);
            size += writer.WriteValue32(Step.SectionIndex);
            size += writer.WriteValue8(Step.IsEnd);

            return size;
        }
    }
}
