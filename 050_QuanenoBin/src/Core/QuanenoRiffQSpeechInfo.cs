/*
 * Holds two RIFF payloads of an ny4 file. The qCode information is a version, a pin count byte and
 * one initial output level byte per pin, followed by any further bytes, which are kept as they
 * are. The qSpeech info is a container of sub-chunks: it reads qspi, dpis, vois, muts, senf, sens,
 * optn and pins when present, keeps defaults for the rest, and writes all eight back.
 */
using System.IO;
using System.Linq;

using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Initial output levels per pin for a chip series, stored in the QCodeInfo_Encrypt chunk.
    /// </summary>
    public class QuanenoRiffNY4QCodeInformation
        : ExternalRiffFormatSerializable
    {
        public int QCodeInformationVersion { get; internal set; }

        /// <summary>
        /// Bytes after the pin levels, up to the chunk end, written back unchanged; empty when
        /// there are none.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public System.Collections.Generic.Dictionary<PinType, OutputInitialType> OutputInitial { get; } = new System.Collections.Generic.Dictionary<PinType, OutputInitialType>();

        /// <summary>
        /// Every pin of the chip series starts Low, which also gives the reading constructor the
        /// pin count to expect.
        /// </summary>
        public QuanenoRiffNY4QCodeInformation(ChipSeries chipSeries)
        {
            OutputInitial.Clear();
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(chipSeries))
                OutputInitial.Add(pinType, OutputInitialType.Low);
        }

        internal override ChunkId ChunkId => ChunkId.QCodeInfo_Encrypt;

        public override long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size += writer.WriteValue32(QCodeInformationVersion);
            // The pin count is stored as a single byte.
            size += writer.WriteValue8((byte)OutputInitial.Count);
            // High is stored as 0 and Low as 1, one byte per entry in the dictionary's enumeration
            // order; the reader maps 0 back to High and any other byte to Low.
            size = OutputInitial.Aggregate(size, (current, outputInitialType) => current + writer.WriteValue8((byte)(outputInitialType.Value == OutputInitialType.High ? 0 : 1)));

            size += writer.Write(ExtraData, 0, ExtraData.Length);

            return size;
        }

        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny4 qCode format.");

        /// <summary>
        /// Seeks to the chunk's data, restores the stream position afterwards and marks the chunk
        /// as consumed.
        /// </summary>
        internal QuanenoRiffNY4QCodeInformation(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
            : this(chipSeries)
        {
            try
            {
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;
                QCodeInformationVersion = reader.ReadInt32();
                // The stored count must equal the number of pins of the chip series; otherwise the
                // chunk is rejected.
                if (reader.ReadByte() != OutputInitial.Count)
                    throw ErrorMessageException;

                // Reading into a new dictionary first means OutputInitial is not written to while
                // it is being enumerated.
                foreach (var item in OutputInitial.ToDictionary(outputInitial => outputInitial.Key, outputInitial => reader.ReadByte() == 0 ? OutputInitialType.High : OutputInitialType.Low))
                    OutputInitial[item.Key] = item.Value;

                // Example: a chunk at position 100 with length 20 and two pins is read up to 107
                // (4 + 1 + 2 bytes), leaving 13 bytes for ExtraData.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));    // 続きがある場合は読み込む(※暗号化データ)

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch
            {
                // Any failure, including a count mismatch, ends as this one exception.
                throw ErrorMessageException;
            }
            finally
            {
                if (OutputInitial == null)
                    throw ErrorMessageException;
            }
        }
    }

    /// <summary>
    /// qSpeech settings of an ny4 file: range tables and sentence step lists for two sets, voice
    /// and mute sections, option and pin bytes, and the pins to display.
    /// </summary>
    public class QuanenoRiffNY4QSpeechInfo
        : AbstractQuanenoRiffNY3BinFileInfo
    {
        internal byte[] OptionData { get; private set; }

        internal System.Collections.Generic.Dictionary<PinType, byte[]> PinsData { get; private set; }

        public MicronsQSpeechOption Option { get; }

        public MicronsQSpeechPins Pins { get; }

        /// <summary>
        /// Pins to show, which for older files can be a shorter list than the chip series' own
        /// pins.
        /// </summary>
        public System.Collections.Generic.List<PinType> DisplayPins { get; private set; }

        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a ny4 qSpeech format.");

        /// <summary>
        /// Used when building a new file; the Option and Pins set here are what Serialize turns
        /// into option and pin bytes.
        /// </summary>
        public QuanenoRiffNY4QSpeechInfo(ChipSeries chipSeries)
            : base(chipSeries)
        {
            Option = new MicronsQSpeechOption(chipSeries);
            Pins = new MicronsQSpeechPins(chipSeries);
            Initialization(chipSeries);
        }

        /// <summary>
        /// Fills each step table type with empty step lists and range -1 for both sets, gives each
        /// pin a fresh NYRange in both sets, and takes default option and pin bytes from newly made
        /// generators.
        /// </summary>
        private void Initialization(ChipSeries chipSeries)
        {
            OptionData = new MicronsQSpeechOption(chipSeries).GenerateDatas();
            PinsData = new MicronsQSpeechPins(chipSeries).GenerateDatas();

            foreach (StepTableType stepTableType in ChipSeriesFactory.StepTableTypes(chipSeries))
            {
                Sentences.Add(stepTableType, new System.Collections.Generic.List<IStep>());
                Sentences_2nd.Add(stepTableType, new System.Collections.Generic.List<IStep>());
                Range.Add(stepTableType, -1);
                Range_2nd.Add(stepTableType, -1);
            }
            foreach (PinType pinType in ChipSeriesFactory.PinTypes(chipSeries))
            {
                Pin_Sentence.Add(pinType, new NYRange());
                Pin_Sentence_2nd.Add(pinType, new NYRange());
            }
            DisplayPins = ChipSeriesFactory.PinTypes(chipSeries).ToList();
        }

        /// <summary>
        /// Reads an info chunk from a file; the stream position is restored afterwards and the
        /// chunk is marked as consumed.
        /// </summary>
        internal QuanenoRiffNY4QSpeechInfo(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries)
            : base(reader, infoChunk, chipSeries)
        {
            try
            {
                // Defaults go in first, so any sub-chunk missing from the file leaves those values
                // in place.
                Initialization(chipSeries);

                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;
                // The qspi sub-chunk replaces the base info and all range dictionaries with those
                // parsed by the NY4 base info reader.
                if (infoChunk.Chunks.TryGetChunk("qspi", out RiffChunk chunk))
                {
                    var quanenoRiffBinFileBaseInfo = new QuanenoRiffNY4BinFileBaseInfo(reader, chunk, chipSeries);
                    BinFileBaseInfo = quanenoRiffBinFileBaseInfo.BinFileBaseInfo;
                    Range = quanenoRiffBinFileBaseInfo.Range;
                    Range_2nd = quanenoRiffBinFileBaseInfo.Range_2nd;
                    Pin_Sentence = quanenoRiffBinFileBaseInfo.Pin_Sentence;
                    Pin_Sentence_2nd = quanenoRiffBinFileBaseInfo.Pin_Sentence_2nd;
                    POP_Sentence = quanenoRiffBinFileBaseInfo.POP_Sentence;
                    POP_Sentence_2nd = quanenoRiffBinFileBaseInfo.POP_Sentence_2nd;
                }

                // Without a dpis sub-chunk, a _SLC87AnX file below format version 2 shows the
                // _SLC87AnW pins, while other files keep the chip series' full list.
                if (infoChunk.Chunks.TryGetChunk("dpis", out chunk))
                    DisplayPins = new QuanenoRiffDisplayPins(reader, chunk).Pins;
                else
                    if (chipSeries == ChipSeries._SLC87AnX && BinFileBaseInfo.QSpeechBinFileFormatVer < 2)
                    DisplayPins = ChipSeriesFactory.PinTypes(ChipSeries._SLC87AnW).ToList();

                if (infoChunk.Chunks.TryGetChunk("vois", out chunk))
                    VoiceSections = new QuanenoRiffNY3VoiceSections(reader, chunk, BinFileBaseInfo.QSpeechBinFileFormatVer).VoiceSections;

                if (infoChunk.Chunks.TryGetChunk("muts", out chunk))
                    MuteSections = new QuanenoRiffMuteSections(reader, chunk).MuteSections;

                // senf holds the first sentence set and sens the second; both parse their steps by
                // the format version taken from qspi.
                if (infoChunk.Chunks.TryGetChunk("senf", out chunk))
                    Sentences = new QuanenoRiffSentences(reader, chunk, chipSeries, BinFileBaseInfo.QSpeechBinFileFormatVer).StepTables;
                if (infoChunk.Chunks.TryGetChunk("sens", out chunk))
                    Sentences_2nd = new QuanenoRiffSentences(reader, chunk, chipSeries, BinFileBaseInfo.QSpeechBinFileFormatVer).StepTables;

                if (infoChunk.Chunks.TryGetChunk("optn", out chunk))
                    OptionData = new QuanenoRiffBytes(reader, chunk).Bytes;

                if (infoChunk.Chunks.TryGetChunk("pins", out chunk))
                    PinsData = new QuanenoRiffPins(reader, chunk, chipSeries, BinFileBaseInfo.QSpeechBinFileFormatVer).Pins;

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // After reading, a missing base info, section list, sentence set or option data
                // also rejects the chunk.
                if (new object[] { BinFileBaseInfo, VoiceSections, MuteSections, Sentences, Sentences_2nd, OptionData }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Option and pin bytes are regenerated from Option and Pins; an info read from a file has
        /// neither and writes back the OptionData and PinsData it read.
        /// </summary>
        public override long Serialize(RiffFileWriter writer)
            => (0
                + writer.WriteChunkBy("qspi", new QuanenoRiffNY4BinFileBaseInfo(this))
                + writer.WriteChunkBy("vois", new QuanenoRiffNY3VoiceSections(VoiceSections))
                + writer.WriteChunkBy("muts", new QuanenoRiffMuteSections(MuteSections))
                + writer.WriteChunkBy("senf", new QuanenoRiffSentences(Sentences))
                + writer.WriteChunkBy("sens", new QuanenoRiffSentences(Sentences_2nd))
                + writer.WriteChunkBy("optn", new QuanenoRiffBytes(Option?.GenerateDatas() ?? OptionData))
                + writer.WriteChunkBy("pins", new QuanenoRiffPins(Pins?.GenerateDatas() ?? PinsData))
                + writer.WriteChunkBy("dpis", new QuanenoRiffDisplayPins(DisplayPins))
                );
    }
}
