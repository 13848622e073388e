/*
 * Parses an older-layout vix RIFF file into a VixFile. Init walks the top-level chunks once: a
 * "data" chunk supplies the raw bytes, and a "sets" chunk is expanded into children that set the
 * frame rate, the time base, and the invert and reverse flags on the file's Info. Info starts as a
 * fresh VixFileInfo, so anything absent keeps its default, such as version 0.1 and false flags.
 * Without a data chunk, Init throws a FormatException; otherwise File holds the result.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.Signal.Core;
using Quaneno.Util;

namespace Quaneno.Signal
{
    /// <summary>
    /// vix file reader for the past file format.
    /// </summary>
    internal class VixFilePastReader : AbsQuanenoPastRiffFileReader
    {
        /// <summary>
        /// One shared instance, thrown whenever no data chunk is found.
        /// </summary>
        private readonly FormatException ErrorMessageException
            = new FormatException("not a vix file format.");


        public VixFilePastReader(
            string filePath,
            SignalReadConfigure configure) : base(filePath, configure)
        {
        }

        public VixFilePastReader(
            Stream inStream,
            SignalReadConfigure configure) : base(inStream, configure)
        {
        }

        protected override void Init()
        {
            var vixFile = new VixFile();

            // "data" is discrete data
            foreach (RiffChunk riffChunk in Chunks)
            {
                string riffChunkIdentifierAsString = riffChunk.IdentifierAsString;
                // ReSharper disable StringLiteralTypo
                switch (riffChunkIdentifierAsString)
                {
                    // data buffer
                    case "data":
                        // A later "data" chunk overwrites an earlier one. Setting EndChunk marks
                        // the chunk as read, which is the same flag the "sets" branch tests.
                        vixFile.Datas = new QuanenoRiffBytes(BinaryReader, riffChunk).Bytes;
                        riffChunk.EndChunk = true;
                        break;
                    // user settings 
                    case "sets":
                        // ReadChunk loads the children only if the chunk has not yet been flagged
                        // as read.
                        if (!riffChunk.EndChunk)
                        {
                            ReadChunk(riffChunk);
                        }

                        riffChunk.EndChunk = true;
                        // VIX has no extended chunks
                        foreach (RiffChunk childRiffChunk in riffChunk.Chunks)
                        {
                            string childChunkIdentifierAsString = childRiffChunk.IdentifierAsString;
                            // ReSharper disable StringLiteralTypo
                            switch (childChunkIdentifierAsString)
                            {
                                // period? 
                                case "perd":
                                    // A period chunk is recognized, but its value is not read, so
                                    // Info.Period stays false.
                                    break;
                                // frame rate
                                case "frrt":
                                    // Commas become dots before invariant parsing, so "29,97"
                                    // gives 29.97; the time base below is parsed the same way.
                                    vixFile.Info.FrameRate = Convert.ToDouble(new QuanenoRiffFileText(BinaryReader, childRiffChunk).Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                    break;
                                // time base scale
                                case "tmbs":
                                    vixFile.Info.TimeBase = Convert.ToDouble(new QuanenoRiffFileText(BinaryReader, childRiffChunk).Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                                    break;
                                // invert data? 
                                case "invt":
                                    vixFile.Info.Invert = new QuanenoRiffFileBoolean(BinaryReader, childRiffChunk).Boolean;
                                    break;
                                // reverse data? 
                                case "revs":
                                    vixFile.Info.Reverse = new QuanenoRiffFileBoolean(BinaryReader, childRiffChunk).Boolean;
                                    break;
                            }
                        }

                        break;
                }
                // ReSharper restore StringLiteralTypo
            }

            // The settings chunk is optional, but a file with no data chunk is refused.
            if (vixFile.Datas == null)
            {
                throw ErrorMessageException;
            }

            File = vixFile;
        }

        /// <summary>
        /// Reports the fixed vix format id, not the id stored in the file header.
        /// </summary>
        public override string FormatId => FileType.VIX.GetDescription();
    }
}
