/*
 * Builds a RIFF-style file of form type "MD2 " in one pass inside the constructor. The file holds
 * the raw bytes of several MIDI files in "mids", the raw bytes of one other file in "idbs", a
 * "mhdr" list with one "midi" entry of settings per MIDI file, an "ihdr" chunk naming that other
 * file, and an "info" list with a timestamp and two version numbers. Every chunk and list is first
 * written with a zero size, then filled, and then its header is written again with the real size
 * before the writer seeks back to the end. The "mids" pass stores each MIDI file's offset and
 * length on its Md2MidiFile object, and the later "mhdr" pass reads them back, so the two passes
 * must run in that order over the same objects.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using Riff = Quaneno.Core;

namespace Quaneno.Audio.Md2
{
    /// <summary>
    /// Midi file data format writer class
    /// </summary>
    public class Md2FileWriter : IDisposable
    {
        /// <summary>
        /// Class contstructor
        /// </summary>
        /// <param name="fileName">MD2 file name</param>
        /// <param name="midiFileNames">Collection of MIDI file names</param>
        /// <param name="idbFileName">IDB file name</param>
        protected Md2FileWriter(string fileName, IEnumerable<string> midiFileNames, string idbFileName)
        {
            // File.Create creates the output file or truncates an existing one, and the RIFF
            // writer shares this stream until Dispose.
            this.outStream = File.Create(fileName);
            this.writer = new Riff.RiffFileWriter(this.outStream);
            // ToList is needed here. StartWrite enumerates the collection twice, once to set
            // FilePosition and once to read it back. A lazy Select would build new Md2MidiFile
            // objects on the second pass, and those objects would have no position.
            List<Md2MidiFile> midiFileInfoCollection =
                midiFileNames.Select(midiFileName => new Md2MidiFile(midiFileName)).ToList();
            StartWrite(midiFileInfoCollection, idbFileName);
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="fileName">MD2 file name</param>
        /// <param name="midiFileInfoCollection">Collection of Md2MidiFileInfo</param>
        /// <param name="idbFileName">IDB file name</param>
        protected Md2FileWriter(string fileName, IEnumerable<Md2MidiFile> midiFileInfoCollection, string idbFileName)
        {
            this.outStream = File.Create(fileName);
            this.writer = new Riff.RiffFileWriter(this.outStream);
            // The caller's sequence is enumerated twice, so it must yield the same Md2MidiFile
            // instances both times. Their FilePosition properties are overwritten as a side
            // effect.
            StartWrite(midiFileInfoCollection, idbFileName);
        }

        /// <summary>
        /// This is the main logic code.
        /// </summary>
        /// <param name="midiFileInfoCollection">Collection of Md2MidiFileInfo</param>
        /// <param name="idbFileName">IDB file name</param>
        private void StartWrite(IEnumerable<Md2MidiFile> midiFileInfoCollection, string idbFileName)
        {
            int size = 0;
            // Remembers where the RIFF header starts so its size field can be patched once every
            // chunk is written.
            long posSizePartHead = this.writer.Position;
            // The size is written as 0 for now. The return value is not counted, so size below
            // covers only the chunks that follow. The chunks are written in the order mids, idbs,
            // mhdr, ihdr, info, and mids must come before mhdr because mhdr reads the positions
            // that mids records.
            this.writer.WriteRiffHeaderChunk(0, "MD2 ");

            // Write "mids" chunk
            size += WriteMidiFilesChunk(midiFileInfoCollection);

            // Write "idbs" chunk
            size += WriteIdbFileChunk(idbFileName);

            // Write LIST chunk of "mhdr"
            size += MidiHeadeListChunkWriter.Write(this.writer, midiFileInfoCollection);

            // Write "ihdr" chunk
            size += WriteIdbFileHeaderChunk(idbFileName);

            // Write LIST chunk of "info"
            size += InfoListChunkWriter.Write(this.writer);


            // Re-write file size value.
            long posEnd = this.writer.Position;
            // Each helper returns its chunk's total bytes, header included, so size is the sum of
            // all chunks. The extra 4 accounts for the four-character form type "MD2 " that
            // follows the size field.
            this.writer.Position = posSizePartHead;
            this.writer.WriteRiffHeaderChunk(size + 4, "MD2 ");
            this.writer.Position = posEnd;
        }

        /// <summary>
        /// Quite static version of ctor.
        /// </summary>
        /// <param name="fileName">MD2 file name</param>
        /// <param name="midiFileNames">Collection of MIDI file names</param>
        /// <param name="idbFileName">IDB file name</param>
        public static void CreateFile(string fileName, IEnumerable<string> midiFileNames, string idbFileName)
        {
            // The body is empty because all the writing happens in the constructor. The using
            // block only makes sure Dispose flushes and closes the file afterwards.
            using (new Md2FileWriter(fileName, midiFileNames, idbFileName))
            {
            }
        }

        /// <summary>
        /// Quite static version of ctor.
        /// </summary>
        /// <param name="fileName">MD2 file name</param>
        /// <param name="midiFileInfoCollection">Collection of Md2MidiFileInfo</param>
        /// <param name="idbFileName">IDB file name</param>
        public static void CreateFile(string fileName, IEnumerable<Md2MidiFile> midiFileInfoCollection,
                                      string idbFileName)
        {
            using (new Md2FileWriter(fileName, midiFileInfoCollection, idbFileName))
            {
            }
        }

        /// <summary>
        /// 'mids' チャンクの書き出し
        /// </summary>
        /// <param name="midiFileInfoCollection">Collection of Md2MidiFileInfo</param>
        /// <returns>Written bytes</returns>
        private int WriteMidiFilesChunk(IEnumerable<Md2MidiFile> midiFileInfoCollection)
        {
            int size = 0;
            // The chunk's header position is kept so the 0 size written next can be replaced by
            // the real data length.
            long posSizePartHead = this.writer.Position;
            this.writer.WriteChunkHeader("mids", 0);

            // サブチャンク midi の作成
            foreach (Md2MidiFile md2MidiFileInfo in midiFileInfoCollection)
            {
                // Get Stream of Midi file.
                using (Stream stream = File.OpenRead(md2MidiFileInfo.FileName))
                {
                    // pos is the offset from the start of the "mids" data, not from the start of
                    // the file. For MIDI files of 100 and 250 bytes, the first gets (0, 100) and
                    // the second gets (100, 250).
                    long pos = size;
                    size += this.writer.WriteStream(stream);
                    // The "pos " subchunk in the "mhdr" list reads this value later.
                    md2MidiFileInfo.FilePosition = new FilePosition(pos, (int)(size - pos));
                }
            }

            long posEnd = this.writer.Position;
            this.writer.Position = posSizePartHead;
            // The header is rewritten with the data length only. After that, the header's own byte
            // count is added to size so the caller gets the chunk's full footprint.
            size += this.writer.WriteChunkHeader("mids", size);
            this.writer.Position = posEnd;

            return size;
        }

        /// <summary>
        /// 'idbs' チャンクの書き出し
        /// </summary>
        /// <param name="idbFileName">IDB file name</param>
        /// <returns>Written bytes</returns>
        private int WriteIdbFileChunk(string idbFileName)
        {
            int size = 0;
            long posSizePartHead = this.writer.Position;
            this.writer.WriteChunkHeader("idbs", 0);

            // サブチャンク data の作成
            using (Stream stream = File.OpenRead(idbFileName))
            {
                // The file is copied byte for byte with no inner structure. size is the count that
                // WriteStream reports.
                size += this.writer.WriteStream(stream);
            }

            long posEnd = this.writer.Position;
            this.writer.Position = posSizePartHead;
            size += this.writer.WriteChunkHeader("idbs", size);
            this.writer.Position = posEnd;

            return size;
        }

        /// <summary>
        /// 'ihdr' チャンクの書き出し
        /// </summary>
        /// <param name="idbFileName">IDB file name</param>
        /// <returns>Written bytes</returns>
        private int WriteIdbFileHeaderChunk(string idbFileName)
        {
            int size = 0;
            long posSizePartHead = this.writer.Position;
            this.writer.WriteChunkHeader("ihdr", 0);
            // Only the base name goes into the header. Directory and extension are dropped, but
            // unlike the MIDI titles, whitespace is kept.
            string fileName = Path.GetFileNameWithoutExtension(idbFileName);
            // The name is prefixed with its character count as a 32-bit value.
            size += this.writer.WriteValue32(fileName.Length);
            size += this.writer.WriteText(fileName);

            long posEnd = this.writer.Position;
            this.writer.Position = posSizePartHead;
            // This uses the same back-patch as the other chunks: the declared size covers the
            // length value plus the text, and the header bytes are added to the returned size.
            size += this.writer.WriteChunkHeader("ihdr", size);
            this.writer.Position = posEnd;

            return size;
        }

        /// <summary>
        /// Close file
        /// </summary>
        public void Close()
        {
            // Close is an alias for Dispose, so calling both, or either one twice, is harmless.
            Dispose();
        }

        /// <summary>
        /// Release used objects
        /// </summary>
        public void Dispose()
        {
            // Close stream.
            if (this.outStream != null)
            {
                // Flush sits in try so Close runs in finally, and the stream closes even if
                // flushing throws.
                try
                {
                    this.outStream.Flush();
                }
                finally
                {
                    this.outStream.Close();
                }
            }

            // Release RIFF file writer.
            if (this.writer != null)
            {
                // The RIFF writer is disposed only after the stream it wraps has already been
                // flushed and closed.
                this.writer.Dispose();
            }

            // Clearing both fields makes a later Dispose or Close skip both null-checked blocks
            // and do nothing.
            this.outStream = null;
            this.writer = null;
        }

        #region Member valiables

        /// <summary>Output stream</summary>
        private Stream outStream;

        /// <summary>RIFF file writer</summary>
        private Riff.RiffFileWriter writer;

        #endregion

        #region Private Sub-Classes

        /// <summary>
        /// 'MHDr' LIST チャンク書き込み補助クラス
        /// </summary>
        private class MidiHeadeListChunkWriter
        {
            /// <summary>
            /// This is the list type written into both the placeholder and the final LIST header.
            /// </summary>
            private const string myChunkId = "mhdr";

            #region 'MHDr' LIST チャンクを書き出す

            /// <summary>
            /// LIST('MHdr') チャンクを書き出す
            /// </summary>
            public static int Write(Riff.RiffFileWriter writer, IEnumerable<Md2MidiFile> midiFileInfoCollection)
            {
                long posSizePartHead = writer.Position;
                writer.WriteListChunkHeader(myChunkId, 0);

                // Song titles already written in this 'mhdr' list
                var titleKeys = new Dictionary<string, Md2MidiFile>();
                // Sum walks the collection in order, so each Write call appends one "midi" list as
                // a side effect and returns its byte count. titleKeys is shared across all calls
                // so each title is unique within this list.
                int size = midiFileInfoCollection.Sum(md2MidiFileInfo => MidiHeaderItemsChunkWriter.Write(writer, md2MidiFileInfo, titleKeys));

                long posEnd = writer.Position;
                writer.Position = posSizePartHead;
                size += writer.WriteListChunkHeader(myChunkId, size);
                writer.Position = posEnd;

                return size;
            }

            #endregion

            #region 'midi' チャンク書き込み補助クラス

            /// <summary>
            /// Writes one "midi" LIST per MIDI file. It holds seven fixed subchunks in this order:
            /// name, pos, tbse, ochl, tpmg, inmg, ads.
            /// </summary>
            private class MidiHeaderItemsChunkWriter
            {
                #region Private Static Data members

                private const string fileNameChunkId = "name";
                private const string filePositionChunkId = "pos ";
                private const string timeBaseChunkId = "tbse";
                private const string outputChannelChunkId = "ochl";
                private const string allowTempoMessageChunkId = "tpmg";
                private const string allowInstrumentMessageChunkId = "inmg";
                private const string allowAdSmoothChunkId = "ads ";

                #endregion

                #region 'midi' チャンクを書き出す

                /// <summary>
                /// LIST チャンク ('midi') を書き出す
                /// </summary>
                public static int Write(Riff.RiffFileWriter writer, Md2MidiFile midiFile, Dictionary<string, Md2MidiFile> keys)
                {
                    long posSizePartHead = writer.Position;
                    writer.WriteListChunkHeader("midi", 0);

                    int size = 0;
                    // The title is the file's base name with every whitespace character removed.
                    // For example, "C:\music\My Song.mid" becomes "MySong".
                    var midiFileTitle =
                        Path.GetFileNameWithoutExtension(midiFile.FileName).Where(c => !char.IsWhiteSpace(c)).Aggregate(
                            string.Empty, (current, c) => current + c.ToString());
                    // On a clash, "_1" is appended until the title is free. A second "My Song.mid"
                    // from another folder becomes "MySong_1", and a third becomes "MySong_1_1".
                    // Only the keys are checked here.
                    while (keys.ContainsKey(midiFileTitle))
                    {
                        midiFileTitle += "_1";
                    }
                    keys[midiFileTitle] = midiFile;

                    size += WriteMidiFileNameChunk(writer, midiFileTitle);
                    // This relies on WriteMidiFilesChunk having already set FilePosition for this
                    // same object.
                    size += WriteMidiFilePositionChunk(writer, midiFile.FilePosition);
                    size += WriteMidiFileTimeBaseChunk(writer, midiFile.TimeBase);
                    size += WriteMidiFileOutputChannelChunk(writer, midiFile.OutputChannel);
                    size += WriteMidiFileAllowTempoMessageChunk(writer, midiFile.EnableTempoMessage);
                    size += WriteMidiFileAllowInstrumentMessageChunk(writer, midiFile.EnableInstrumentMessage);
                    size += WriteMidiFileAllowAdSmoothChunk(writer, midiFile.EnableAdSmooth);

                    long posEnd = writer.Position;
                    writer.Position = posSizePartHead;
                    size += writer.WriteListChunkHeader("midi", size);
                    writer.Position = posEnd;

                    return size;
                }

                /// <summary>
                /// Md2FileNameChunk を書き出す
                /// </summary>
                private static int WriteMidiFileNameChunk(Riff.RiffFileWriter writer, string fileName)
                {
                    // The declared size is the title's character count. The returned total is the
                    // header bytes plus whatever WriteText reports.
                    return writer.WriteChunkHeader(fileNameChunkId, fileName.Length) +
                        writer.WriteText(fileName);
                }

                /// <summary>
                /// Md2FilePositionChunk を書き出す
                /// </summary>
                private static int WriteMidiFilePositionChunk(Riff.RiffFileWriter writer, FilePosition pos)
                {
                    // The body is 8 bytes: the offset into the "mids" data, then the length, each
                    // as a 32-bit value.
                    return writer.WriteChunkHeader(filePositionChunkId, 8) +
                        writer.WriteValue32(pos.Position) + writer.WriteValue32(pos.Length);
                }

                /// <summary>
                /// Md2TimeBaseChunk を書き出す
                /// </summary>
                private static int WriteMidiFileTimeBaseChunk(Riff.RiffFileWriter writer, TimeBase timeBase)
                {
                    // The TimeBase value is stored as its underlying integer in a 4-byte body.
                    return writer.WriteChunkHeader(timeBaseChunkId, 4) + writer.WriteValue32((int)timeBase);
                }

                /// <summary>
                /// Md2OutputChannelChunk を書き出す
                /// </summary>
                private static int WriteMidiFileOutputChannelChunk(Riff.RiffFileWriter writer, int outputChannel)
                {
                    // The channel number is written as given, without any range check here.
                    return writer.WriteChunkHeader(outputChannelChunkId, 4) + writer.WriteValue32(outputChannel);
                }

                /// <summary>
                /// Md2AllowTempoMessage を書き出す
                /// </summary>
                private static int WriteMidiFileAllowTempoMessageChunk(
                    Riff.RiffFileWriter writer, bool allowTempoMessage)
                {
                    // The flag goes through the bool overload of WriteValue32 into the declared
                    // 4-byte body.
                    return writer.WriteChunkHeader(allowTempoMessageChunkId, 4) +
                        writer.WriteValue32(allowTempoMessage);
                }

                /// <summary>
                /// Md2InstrumentMessageChunk を書き出す
                /// </summary>
                private static int WriteMidiFileAllowInstrumentMessageChunk(
                    Riff.RiffFileWriter writer, bool allowInstrumentMessage)
                {
                    // This uses the same 4-byte bool layout as the tempo flag.
                    return writer.WriteChunkHeader(allowInstrumentMessageChunkId, 4) +
                        writer.WriteValue32(allowInstrumentMessage);
                }

                /// <summary>
                /// Md2AdSmoothChunk を書き出す
                /// </summary>
                private static int WriteMidiFileAllowAdSmoothChunk(
                    Riff.RiffFileWriter writer, bool allowAdSmooth)
                {
                    // This uses the same 4-byte bool layout as the other two flags.
                    return writer.WriteChunkHeader(allowAdSmoothChunkId, 4) + writer.WriteValue32(allowAdSmooth);
                }

                #endregion
            }

            #endregion
        }

        /// <summary>
        /// Md2File'info' LIST チャンク書き込み補助クラス
        /// </summary>
        private class InfoListChunkWriter
        {
            private const string myChunkId = "info";

            /// <summary>
            /// These are the two subchunks of the "info" list, written date first, then version.
            /// </summary>
            private const string dateChunkId = "idte";
            private const string versionChunkId = "iver";

            #region 'info' リストチャンクを書き出す

            /// <summary>
            /// LIST('info') チャンクを書き出す
            /// </summary>
            public static int Write(Riff.RiffFileWriter writer)
            {
                int size = 0;

                long posSizePartHead = writer.Position;
                // The same placeholder-then-patch scheme is used as for the "mhdr" list, with the
                // header position saved just above.
                writer.WriteListChunkHeader(myChunkId, 0);

                size += WriteDateChunk(writer);
                size += WriteVersionChunk(writer);

                long posEnd = writer.Position;
                writer.Position = posSizePartHead;
                size += writer.WriteListChunkHeader(myChunkId, size);
                writer.Position = posEnd;

                return size;
            }

            /// <summary>
            /// idte チャンクの書き出し
            /// </summary>
            /// <returns>Return written bytes</returns>
            private static int WriteDateChunk(Riff.RiffFileWriter writer)
            {
                int size = 0;
                // The body is 20 bytes: five 32-bit values for year, month, day, hour and minute.
                // Seconds are not stored.
                size += writer.WriteChunkHeader(dateChunkId, 20);

                // DateTime.Now is local time, so the stamp depends on the machine's time zone at
                // the moment of writing.
                var now = DateTime.Now;
                size += writer.WriteValue32(now.Year);
                size += writer.WriteValue32(now.Month);
                size += writer.WriteValue32(now.Day);
                size += writer.WriteValue32(now.Hour);
                size += writer.WriteValue32(now.Minute);

                return size;
            }

            /// <summary>
            /// iver チャンクの書き出し
            /// </summary>
            /// <returns>Return written bytes</returns>
            private static int WriteVersionChunk(Riff.RiffFileWriter writer)
            {
                int size = 0;
                // The body is 8 bytes: two 32-bit values, first 1 and then 0.
                size += writer.WriteChunkHeader(versionChunkId, 8);
                size += writer.WriteValue32(1);
                size += writer.WriteValue32(0);

                return size;
            }
            #endregion
        }

        #endregion
    }

    /// <summary>
    /// MIDIファイル要素の内部管理用クラス
    /// </summary>
    /// <seealso cref="Md2FileWriter"/>
    internal class FilePosition
    {
        #region Public Member

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="position">対象ファイルの位置</param>
        /// <param name="length">データサイズ</param>
        public FilePosition(long position, int length)
        {
            // Position is an offset inside the "mids" data and length is the byte count
            // WriteStream copied, as set by WriteMidiFilesChunk.
            this.position = position;
            this.length = length;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 対象ファイルの位置
        /// </summary>
        public long Position
        {
            get { return this.position; }
        }

        /// <summary>
        /// データサイズ
        /// </summary>
        public int Length
        {
            get { return this.length; }
        }

        #endregion

        #region Private Members

        private int length;
        /// <summary>
        /// The -1 initializer is always replaced by the constructor, which is the only way to build
        /// this object.
        /// </summary>
        private long position = -1;

        #endregion
    }
}
