/*
 * Parses a text stream of comma-separated numbers, one row per line, into byte values kept two
 * ways: by row in Datas and by column index in Signals, with Length counting every value read. All
 * parsing happens in the constructor. It rejects the whole input with the same FormatException as
 * soon as any field is empty, not 1 to 3 digits, fails to parse, or is above 255. After each line
 * it reports percentage progress to the handler and checks the configure token for cancellation.
 * Whatever the outcome, the stream's position is put back, and the stream is closed when
 * ReleaseStream is set.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;
    using Quaneno.Audio.Encode;
    using Quaneno.Core;
    using Quaneno.Util;

    internal class MultiLEDStripFileReader : IDisposable
    {
        public string FilePath { get; internal set; }

        public Dictionary<int, List<byte>> Signals { get; private set; } = new Dictionary<int, List<byte>>();

        public List<List<byte>> Datas { get; private set; } = new List<List<byte>>();

        public int Length { get; private set; }

        /// <summary>
        /// One instance is created per reader and thrown for every format failure, so each
        /// rejection carries the same message.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a multi LED strip file format.");

        internal MultiLEDStripFileReader(Stream stream, AudioReadConfigure configure, IProgressHandler handler)
        {
            var oldProgress = -1;
            var position = stream.Position;

            try
            {
                if (stream is FileStream fileStream)
                {
                    this.FilePath = fileStream.Name;
                }

                var reader = new StreamReader(stream);

                Regex all = new Regex("(?:,|\\\\n|^)(\\\"(?<VALUE2>(?:\\\"\\\"|[^\"])*)\\\"" + "|(?<VALUE1>[^\\\",\\\\n]*)|(?:\\\\n|$))");
                // Allows one to three digits, so 0 to 999 pass here and values 256 to 999 are left
                // for the byte range check below.
                Regex range = new Regex(@"^(\d{1,3})$");

                string temp;
                this.Length = 0;
                while ((temp = reader.ReadLine()) != null)
                {
                    var matches = all.Matches((string)temp);
                    List<byte> data = new List<byte>();

                    for (int i = 0; i < matches.Count; i++)
                    {
                        string value = null;
                        foreach (var group in new[] { "VALUE1", "VALUE2" })
                        {
                            if (matches[i].Groups[group].Success)
                            {
                                value = matches[i].Groups[group].Value;
                            }
                        }

                        if (string.IsNullOrEmpty(value) || range.IsMatch(value) == false)
                        {
                            throw this.ErrorMessageException;
                        }
                        
                        if (StringUtils.TryParseInteger(value, out var sample, 1024))
                        {
                            // Columns are keyed by their position in the line, so field 2 of every
                            // row lands in Signals[2]. A row with more fields than earlier rows
                            // opens a new column.
                            if (this.Signals.ContainsKey(i) == false)
                            {
                                this.Signals.Add(i, new List<byte>());
                            }

                            if (sample >= byte.MinValue && sample <= byte.MaxValue)
                            {
                                this.Signals[i].Add((byte)sample);
                                data.Add((byte)sample);
                            }
                            else
                            {
                                throw this.ErrorMessageException;
                            }
                        }
                        else
                        {
                            throw this.ErrorMessageException;
                        }
                    }

                    this.Datas.Add(data);

                    this.Length += data.Count;

                    // Uses the underlying stream's position, which the StreamReader's buffering
                    // may have moved past the current line; for example, 512 of 2048 bytes gives
                    // 25.
                    var progress = (int)(100.0 * reader.BaseStream.Position / reader.BaseStream.Length);
                    if (progress != oldProgress)
                    {
                        oldProgress = progress;
                        handler.ProgressChange(progress);
                    }

                    // Cancellation is only seen between lines and surfaces as a fault carrying
                    // CANCEL_ENCODING.
                    if (configure.Token.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                }
            }
            finally
            {
                // Runs after success, format errors and cancellation alike, so the caller gets the
                // stream back at the position it had on entry.
                stream.Position = position;
                if (configure.ReleaseStream)
                {
                    stream.Close();
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;

            this.FilePath = null;
            this.Signals = null;
        }
    }
}
