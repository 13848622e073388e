/*
 * Reads the older v7x format into the current V7xFileInfo model. The data chunk becomes Data, and
 * the ndtb chunk becomes the single Scale after conversion from 32-bit to 16-bit entries. The fmt
 * chunk gives the sample rate, a factor code and a noise filter flag. Parse errors and missing
 * pieces end in this class's FormatException.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Audio.Core
{
    internal class V7xPastFileReader : PastEncodedAudioSourceReader
    {
        private static class VoiceEncodingFactorConverter
        {
            /// <summary>
            /// Only two codes are known: 1 for Factor_48_48 and 2 for Factor_32_32.
            /// </summary>
            static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>()
                                                                                    {
                                                                                        {VoiceEncodingFactor.Factor_48_48, 1},
                                                                                        {VoiceEncodingFactor.Factor_32_32, 2}
                                                                                    };
            public static VoiceEncodingFactor Convert(byte value)
            {
                foreach (var re in COLLECTION)
                {
                    if (re.Value == value)
                        return re.Key;
                }

                // Any other code falls back to Factor_48_48, the same result as code 1.
                return VoiceEncodingFactor.Factor_48_48;
            }
        }

        public V7xPastFileReader(string fileName)
                    : base(fileName) {}

        public V7xPastFileReader(Stream inStream, bool releaseStream = true)
            : base(inStream, releaseStream) {}

        internal Scale Scale { get; private set; }

        internal V7xFileInfo FileInfo { get; private set; }

        internal override IEncodedSource EncodedSource => new V7xFile(this);

        readonly FormatException ErrorMessageException = new FormatException("not a past v7x encoded audio source format.");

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
                    // Only the ndtb table is read; a dtb chunk is not looked up.
                    Scale = IntFormatScaleToShortFormatScale(new QuanenoRiffScale(BinaryReader, chunk).Scale);
                }

                if (Chunks.TryGetChunk("fmt ", out chunk))
                {
                    FileInfo = new V7xFileInfo();
                    var pos = BinaryReader.BaseStream.Position;

                    BinaryReader.BaseStream.Position = chunk.StreamPosition;

                    // Three 32-bit fields are read from the chunk start: sample rate, factor code
                    // and noise filter flag.
                    FileInfo.SamplesPerSecond = BinaryReader.ReadInt32();
                    // Only the low byte of the factor field reaches the converter.
                    FileInfo.Factor = VoiceEncodingFactorConverter.Convert((byte) BinaryReader.ReadInt32());
                    // Only the value 1 turns the filter on; 0, 2 or any other value leaves it off.
                    FileInfo.NoiseFilter = BinaryReader.ReadInt32() == 1;
                    // The one flag read sets both NoiseFilter and NoiseFilterEq.
                    FileInfo.NoiseFilterEq = FileInfo.NoiseFilter;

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
                // Requires data, ndtb and fmt chunks; otherwise the reader is rejected even
                // without a read error.
                if (new object[] { Data, Scale, FileInfo }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        } //Init()
        
        protected override string FormatId => "v7x ";
    } //V7xPastFileReader
}
