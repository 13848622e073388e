/*
 * Converts an NY2BaseStep to and from its RIFF form. The reader constructor reads a fixed sequence
 * of fields into the step made by Initialization, and the nested serializer writes that same
 * sequence back. The private constructor always runs the abstract Initialization first, and the
 * other constructors then either replace Step or fill it from the stream.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Core;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.IO;
    
    internal abstract class absQuanenoRiffNY2Step : QuanenoRiffBaseStep
    {
        /// <summary>
        /// Runs from the private constructor before any other constructor body, and must leave Step
        /// as an NY2BaseStep or the reader constructor throws.
        /// </summary>
        protected abstract void Initialization();

        private readonly FormatException ErrorMessageException = new FormatException("not a ny2 step format.");

        private absQuanenoRiffNY2Step() => this.Initialization();

        /// <summary>
        /// The step made by Initialization is thrown away and replaced by the given one.
        /// </summary>
        internal absQuanenoRiffNY2Step(NY2BaseStep step)
        : this()
        => this.Step = step;

        internal absQuanenoRiffNY2Step(BinaryReader reader)
        : this()
        {
            // Fields are written into the instance created by Initialization rather than into a
            // new step.
            var step = this.Step as NY2BaseStep;
            if (step == null)
            {
                throw this.ErrorMessageException;
            }

            try
            {
                // The field order must stay identical to QuanenoRiffFileInfoSerializer.Serialize.
                step.Sentence = reader.ReadInt32();
                step.SectionType = reader.ReadByte();
                step.SectionIndex = reader.ReadInt32();
                step.PlaySpeed = reader.ReadInt32();
                step.EnvelopeLength = reader.ReadByte();
                step.Tempo = reader.ReadInt32();
                // Uses the base class helper, so the boolean's stored form is whatever
                // QuanenoRiffBaseStep.ReadBoolean expects.
                step.IsEnd = QuanenoRiffBaseStep.ReadBoolean(reader);
                // One string is read for every entry of PinTypes, in that order, and a value whose
                // pin has no OutputSignal key is still consumed so the stream stays aligned, but
                // it is dropped.
                foreach (var item in step.PinTypes)
                {
                    var value = QuanenoRiffBaseStep.ReadString(reader);
                    if (step.OutputSignal.ContainsKey(item))
                    {
                        step.OutputSignal[item] = value;
                    }
                }
            }
            catch
            {
                // Any read failure, including a short stream, becomes the same format exception.
                throw this.ErrorMessageException;
            }
            finally
            {
                if (new Object[] { step.Sentence, step.SectionType, step.SectionIndex, step.PlaySpeed, step.EnvelopeLength, step.Tempo, step.IsEnd, step.OutputSignal }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Returns the serializer's Int32 count, widened to long.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
        {
            var step = this.Step as NY2BaseStep;
            if (this.Step == null)
            {
                throw this.ErrorMessageException;
            }

            return absQuanenoRiffNY2Step.QuanenoRiffFileInfoSerializer.Serialize(writer, step);
        }

        private static class QuanenoRiffFileInfoSerializer
        {
            public static Int32 Serialize(RiffFileWriter writer, NY2BaseStep step)
            {
                // A pin type missing from OutputSignal is written as an empty string, so the
                // number of strings always equals the PinTypes count the reader expects.
                return writer.WriteValue32(step.Sentence)
                    + writer.WriteValue8(step.SectionType)
                    + writer.WriteValue32(step.SectionIndex)
                    + writer.WriteValue32(step.PlaySpeed)
                    + writer.WriteValue8(step.EnvelopeLength)
                    + writer.WriteValue32(step.Tempo)
                    + writer.WriteValue8(step.IsEnd)
                    + step.PinTypes.Sum(pinType =>
                        step.OutputSignal.ContainsKey(pinType) ? writer.WriteString(step.OutputSignal[pinType]) : writer.WriteString(string.Empty));
            }
        }
    }
}
