/*
 * Reads the older pct format on top of PastEncodedAudioSourceReader. The data chunk becomes Data,
 * and the ndtb and dtb scale chunks are converted from 32-bit to 16-bit entries. The fmt chunk
 * supplies only the sample rate. A parsing error or a missing data, scale or fmt result surfaces
 * as this class's FormatException.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.Audio.Core
{
    internal class PctPastFileReader : PastEncodedAudioSourceReader
    {
        public PctPastFileReader(string fileName)
            : base(fileName) {}

        public PctPastFileReader(Stream inStream, bool releaseStream = true)
            : base(inStream, releaseStream) {}

        internal Dictionary<ScaleType, Scale> Scales { get; private set; }

        internal PctFileInfo FileInfo { get; private set; }

        internal override IEncodedSource EncodedSource => new PctFile(this);

        readonly FormatException ErrorMessageException = new FormatException("not a past pct encoded audio source format.");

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
                    // Created on first need, so either scale chunk alone is enough to make Scales
                    // non-null.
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
                    FileInfo = new PctFileInfo();
                    // The reader's position is saved and restored around the fmt read, so the
                    // stream is left where it was.
                    var pos = BinaryReader.BaseStream.Position;

                    BinaryReader.BaseStream.Position = chunk.StreamPosition;

                    // Only the first 32-bit field of the fmt chunk is read.
                    FileInfo.SamplesPerSecond = BinaryReader.ReadInt32();

                    chunk.EndChunk = true;
                    BinaryReader.BaseStream.Position = pos;
                }
            }
            catch
            {
                // Any read error is replaced by this class's FormatException.
                throw ErrorMessageException;
            }
            finally
            {
                // Runs on success as well as failure. A file lacking a data chunk, both scale
                // chunks, or an fmt chunk is rejected even though no read failed.
                if (new object[] { Data, Scales, FileInfo }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        } //Init()

        protected override string FormatId => "pct ";
    } //PctPastFileReader
}
