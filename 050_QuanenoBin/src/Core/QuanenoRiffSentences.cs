/*
 * Reads and writes the step tables of an NY3 bin. QuanenoRiffSentence maps one table as a 64-bit
 * step count followed by steps. WriterFactory picks the concrete step reader and writer from the
 * chip series and format version. QuanenoRiffSentences stores one such table after another with no
 * type key in the stream, so which table is which depends only on order.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffSentence : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a ny3 sentence format.");

        internal List<IStep> Sentences { get; } = new List<IStep>();

        internal QuanenoRiffSentence(List<IStep> sentences)
        {
            Sentences = sentences;
        }

        /// <summary>
        /// Every step read here uses the same chipSeries and formatVersion. A factory or read
        /// failure anywhere aborts the whole table with this class's FormatException.
        /// </summary>
        internal QuanenoRiffSentence(BinaryReader reader, ChipSeries chipSeries,int formatVersion)
        {
            try
            {
                var stepCount = reader.ReadInt64();

                for (int i = 0; i < stepCount; i++)
                {
                    Sentences.Add(WriterFactory.GetQuanenoRiffStep(reader, chipSeries, formatVersion).Step);
                }
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        public long Serialize(RiffFileWriter writer)
        {
            // The count is written as a 64-bit value to match the ReadInt64 in the reader
            // constructor.
            var size = (long)writer.WriteValue64(Sentences.Count);
            size += Sentences.Sum(step => writer.WriteBy(WriterFactory.GetQuanenoRiffStep(step)));

            return size;
        }
    }

    internal class QuanenoRiffSentences : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a ny3 sentences format.");

        internal Dictionary<StepTableType, List<IStep>> StepTables { get; } = new Dictionary<StepTableType, List<IStep>>();

        internal QuanenoRiffSentences(Dictionary<StepTableType, List<IStep>> sentences)
        {
            StepTables = sentences;
        }

        internal QuanenoRiffSentences(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries,int formatVersion)
        {
            try
            {
                var oldPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Tables are assigned to keys in the order StepTableTypes returns them. A repeated
                // type makes Add throw, which surfaces as this class's FormatException.
                foreach (var type in ChipSeriesFactory.StepTableTypes(chipSeries))
                {
                    StepTables.Add(type, new QuanenoRiffSentence(reader, chipSeries, formatVersion).Sentences);
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = oldPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Writes the tables in the dictionary's enumeration order, without keys. For a round trip,
        /// that order has to match StepTableTypes for the chip series.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            var size = StepTables.Sum(stepTable => writer.WriteBy(new QuanenoRiffSentence(stepTable.Value)));

            return size;
        }
    }
}
