/*
 * Parses an older-layout vdx RIFF file into a VdxFile. Init walks the top-level chunks once: a
 * "data" chunk supplies the raw bytes, and a "sets" chunk is expanded into child chunks. Those
 * children fill the file's Info with the frame rate, the time base, and the invert, reverse and
 * period flags. Chunk ids it does not know are skipped. A file with no data chunk is rejected with
 * a FormatException; on success the VdxFile is stored in File.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.Signal.Core;
using Quaneno.Util;

namespace Quaneno.Signal
{
    /// <summary>
    /// vdx file reader for the past file format.
    /// </summary>
    internal class VdxFilePastReader : AbsQuanenoPastRiffFileReader
    {
        /// <summary>
        /// One shared exception instance, thrown each time Init finds no data chunk.
        /// </summary>
        private readonly FormatException ErrorMessageException
            = new FormatException("not a vdx file format.");


        public VdxFilePastReader(
            string filePath,
            SignalReadConfigure configure) : base(filePath, configure)
        {
        }

        public VdxFilePastReader(
            Stream inStream,
            SignalReadConfigure configure) : base(inStream, configure)
        {
        }

        protected override void Init()
        {
            var vdxFile = new VdxFile();

            // "data" is discrete data
            foreach (RiffChunk riffChunk in Chunks)
            {
                string riffChunkIdentifierAsString = riffChunk.IdentifierAsString;
                // ReSharper disable StringLiteralTypo
                switch (riffChunkIdentifierAsString)
                {
                    // data buffer
                    case "data":
                        // If there are several "data" chunks, each later one replaces the bytes of
                        // the earlier one. EndChunk is the flag the "sets" branch checks before
                        // calling ReadChunk, so setting it marks this chunk as already read.
                        vdxFile.Datas = new QuanenoRiffBytes(BinaryReader, riffChunk).Bytes;
                        riffChunk.EndChunk = true;
                        break;
                    // user settings 
                    case "sets":
                        // Children are loaded only once: ReadChunk runs only when the chunk is not
                        // yet flagged, and the flag is set right afterwards so that a repeat visit
                        // skips it.
                        if (!riffChunk.EndChunk)
                        {
                            ReadChunk(riffChunk);
                        }

                        riffChunk.EndChunk = true;
                        // VDX has no extended chunks
                        foreach (RiffChunk childRiffChunk in riffChunk.Chunks)
                        {
                            string childChunkIdentifierAsString = childRiffChunk.IdentifierAsString;
                            // ReSharper disable StringLiteralTypo
                            switch (childChunkIdentifierAsString)
                            {
                                // frame rate
                                case "frrt":
                                    // A comma is turned into a dot before parsing under the
                                    // invariant culture, so both "29,97" and "29.97" give 29.97;
                                    // the time base below is parsed the same way.
                                    vdxFile.Info.FrameRate = Convert.ToDouble(new QuanenoRiffFileText(BinaryReader, childRiffChunk).Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                    break;
                                // time base scale
                                case "tmbs":
                                    vdxFile.Info.TimeBase = Convert.ToDouble(new QuanenoRiffFileText(BinaryReader, childRiffChunk).Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                    break;
                                // invert data? 
                                case "invt":
                                    vdxFile.Info.Invert = new QuanenoRiffFileBoolean(BinaryReader, childRiffChunk).Boolean;
                                    break;
                                // reverse data? 
                                case "revs":
                                    vdxFile.Info.Reverse = new QuanenoRiffFileBoolean(BinaryReader, childRiffChunk).Boolean;
                                    break;
                                // period? 
                                case "perd":
                                    // Each flag is read as a RIFF boolean; any flag whose chunk is
                                    // absent keeps the value the new VdxFile gave it.
                                    vdxFile.Info.Period = new QuanenoRiffFileBoolean(BinaryReader, childRiffChunk).Boolean;
                                    break;

                            }
                        }

                        break;
                }
                // ReSharper restore StringLiteralTypo
            }

            // The settings chunk is optional, but a file without a data chunk is refused.
            if (vdxFile.Datas == null)
            {
                throw ErrorMessageException;
            }

            File = vdxFile;
        }
        public override string FormatId => FileType.VDX.GetDescription();

    }
}
