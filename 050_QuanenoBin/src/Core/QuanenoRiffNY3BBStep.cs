/*
 * Reads and writes an NY3BB step with the same layout as the AB step: Sentence (int32),
 * SectionType (byte), SectionIndex (int32), IsEnd (byte), then one string per Step.PinTypes entry.
 * Pin strings carry no key, and their order in PinTypes decides which pin each belongs to. Reading
 * and writing must therefore walk PinTypes identically.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY3BBStep : QuanenoRiffBaseStep<NY3BBStep>
    {
        /// <summary>
        /// Supplies an empty NY3BBStep for the reader constructor to fill.
        /// </summary>
        private QuanenoRiffNY3BBStep() : this(new NY3BBStep())
        {
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a ny3bb step format.");

        internal QuanenoRiffNY3BBStep(NY3BBStep step)
        {
            Step = step;
        }

        internal QuanenoRiffNY3BBStep(BinaryReader reader) : this()
        {
            try
            {
                Step.Sentence = reader.ReadInt32();
                Step.SectionType = reader.ReadByte();
                Step.SectionIndex = reader.ReadInt32();
                // Zero is false; every other byte is true.
                Step.IsEnd = reader.ReadByte() == 0 ? false : true;
                
                // Reads one string for each pin type even if OutputSignal lacks that key. Strings
                // for unknown keys are dropped, so later reads stay aligned.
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
            size += writer.WriteValue8(Step.IsEnd);

            // A pin absent from OutputSignal is written as an empty string, so the number of
            // strings always equals the number of pin types.
            size += Step.PinTypes.Sum(pinType => Step.OutputSignal.ContainsKey(pinType) ?
                writer.WriteString(Step.OutputSignal[pinType]) :
                writer.WriteString(string.Empty));

            return size;
        }
    }
}
