/*
 * Reads the older v5x format and maps it onto the current V5xFileInfo model. Data comes from the
 * data chunk, and the two scale tables are converted from 32-bit to 16-bit entries. The fmt chunk
 * gives the sample rate and an encoding factor code, which VoiceEncodingFactorConverter turns into
 * a VoiceEncodingFactor. QIO is always reported as absent. Parsing errors and missing pieces both
 * end in this class's FormatException, which the base constructor wraps after disposing the
 * reader.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Audio.Core
{
    internal class V5xPastFileReader : PastEncodedAudioSourceReader
    {
        private static class VoiceEncodingFactorConverter
        {
            /// <summary>
            /// Maps each factor to its one-byte code in the older fmt chunk. Codes run from 1 to 13
            /// with no repeats, so the reverse lookup finds at most one key.
            /// </summary>
            static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>()
                                                                                {
                                                                                    {VoiceEncodingFactor.Factor_16_16, 1},
                                                                                    {VoiceEncodingFactor.Factor_16_24, 2},
                                                                                    {VoiceEncodingFactor.Factor_16_32, 3},
                                                                                    {VoiceEncodingFactor.Factor_16_44, 4},
                                                                                    {VoiceEncodingFactor.Factor_16_48, 5},
                                                                                    {VoiceEncodingFactor.Factor_16_64, 6},
                                                                                    {VoiceEncodingFactor.Factor_22_22, 7},
                                                                                    {VoiceEncodingFactor.Factor_22_48, 8},
                                                                                    {VoiceEncodingFactor.Factor_24_24, 9},
                                                                                    {VoiceEncodingFactor.Factor_24_32, 10},
                                                                                    {VoiceEncodingFactor.Factor_24_44, 11},
                                                                                    {VoiceEncodingFactor.Factor_24_48, 12},
                                                                                    {VoiceEncodingFactor.Factor_32_32, 13}
                                                                                };

            /// <summary>
            /// Searches the 13 entries by value. For example, code 9 returns Factor_24_24.
            /// </summary>
            public static VoiceEncodingFactor Convert(byte value)
            {
                foreach (var re in COLLECTION)
                {
                    if (re.Value == value)
                        return re.Key;
                }

                // Unknown codes, including 0 and anything above 13, fall back to Factor_16_64
                // instead of failing.
                return VoiceEncodingFactor.Factor_16_64;
            }
        }

        public V5xPastFileReader(string fileName)
            : base(fileName) {}

        public V5xPastFileReader(Stream inStream, bool releaseStream = true)
            : base(inStream, releaseStream) {}

        internal Dictionary<ScaleType, Scale> Scales { get; private set; }

        internal V5xFileInfo FileInfo { get; private set; }

        internal override IEncodedSource EncodedSource => new V5xFile(this);

        readonly FormatException ErrorMessageException = new FormatException("not a past v5x encoded audio source format.");

        protected override void Init()
        {
            try
            {
                RiffChunk chunk;

                if (Chunks.TryGetChunk("data", out chunk))
                {
                    Data = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                }

                if (Chunks.TryGetChunk("ndtb", out chunk))
                {
                    // Each chunk id is looked up once, so each ScaleType key is added at most once
                    // and Add cannot meet a duplicate.
                    Scales = Scales ?? new Dictionary<ScaleType, Scale>();
                    Scales.Add(ScaleType.Non_Differential, IntFormatScaleToShortFormatScale(new QuanenoRiffScale(BinaryReader, chunk).Scale));
                }

                if (Chunks.TryGetChunk("dtb ", out chunk))
                {
                    Scales = Scales ?? new Dictionary<ScaleType, Scale>();
                    Scales.Add(ScaleType.Differential, IntFormatScaleToShortFormatScale(new QuanenoRiffScale(BinaryReader, chunk).Scale));
                }

                if (Chunks.TryGetChunk("fmt ", out chunk))
                {
                    FileInfo = new V5xFileInfo();
                    // Saved so the fmt read can seek to the chunk's start and then restore the
                    // reader's position.
                    var pos = BinaryReader.BaseStream.Position;

                    BinaryReader.BaseStream.Position = chunk.StreamPosition;

                    // The fmt chunk is read as consecutive 32-bit fields: sample rate, factor code
                    // and three more fields whose values are discarded. That makes 20 bytes in
                    // all.
                    FileInfo.SamplesPerSecond = BinaryReader.ReadInt32();
                    // Only the low byte of the factor field is used. For example, 0x00000105
                    // becomes 5, which maps to Factor_16_48.
                    FileInfo.Factor = VoiceEncodingFactorConverter.Convert((byte) BinaryReader.ReadInt32());
                    BinaryReader.ReadInt32();
                    // HasQio is forced to false and the used-channel list is left empty, whatever
                    // the discarded fields hold.
                    FileInfo.HasQio = false;
                    BinaryReader.ReadInt32();
                    FileInfo.SoftwareQioUsedChannel = new List<int>();
                    BinaryReader.ReadInt32();

                    chunk.EndChunk = true;
                    BinaryReader.BaseStream.Position = pos;
                }
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // Requires a data chunk, at least one of ndtb or dtb, and an fmt chunk. Otherwise
                // the reader is rejected, even without a read error.
                if (new object[] { Data, Scales, FileInfo }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        } //Init()
        
        protected override string FormatId => "v5x ";
    } //V5xPastFileReader
}
