/*
 * Parses a text file of comma-separated LED strip values into one byte list per column, and is
 * used as the source for an LEDStripFile. Everything happens in the constructor. It reads line by
 * line, splits each line into fields, and checks that each field is a whole number from 0 to 255.
 * Each value is appended to the list for its column index. Progress and cancellation are checked
 * after every line. When reading ends, the stream position is put back, and the stream is closed
 * only if the configuration asks for that.
 */
using Quaneno.Core;
using Quaneno.Signal.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.Signal
{
    /// <summary>
    /// Represents a comma-separated value (CSV) file reader for LED strip signals.
    /// </summary>
    internal class LEDStripCommaSeparatedValuesFileReader : IDisposable
    {
        #region Variable
        public string FilePath { get; internal set; }
        /// <summary>
        /// Keyed by zero-based column index, so column 0 of every line goes to key 0. A key is
        /// created the first time its column appears.
        /// </summary>
        public Dictionary<int, List<byte>> Signals { get; private set; } = new Dictionary<int, List<byte>>();
        #endregion

        #region Initial Function
        /// <summary>
        /// Initialize a instance of <see cref="LEDStripCommaSeparatedValuesFileReader"/>.
        /// </summary>
        /// <param name="stream">Target stream.</param>
        /// <param name="configure">Configuration of this signal file.</param>
        /// <param name="handler">The progress handler.</param>
        internal LEDStripCommaSeparatedValuesFileReader(Stream stream, SignalReadConfigure configure, IProgressHandler handler)
        {
            // Starting at -1 means the first line always produces a progress report, even when it
            // computes 0.
            int lastProgress = -1;
            // Saved so the finally block can rewind the stream for the caller, on success and on
            // failure alike.
            var position = stream.Position;
            try
            {
                if (stream is FileStream)
                    FilePath = (stream as FileStream).Name;
                var sr = new StreamReader(stream);
                string line;

                // Each match is one field: an unquoted field is captured in VALUE1 and a quoted
                // field in VALUE2. A line with no commas still gives one match, because of the
                // start-of-line alternative.
                var regex = new Regex(@"(?:,|\\n|^)(\""(?<VALUE2>(?:(?:\""\"")*[^\""]*)*)\""|(?<VALUE1>[^\"",\\n]*)|(?:\\n|$))");
                // Accepts one to three digits only. Signs, spaces and decimals fail here, and
                // values up to 999 pass on to the range check below.
                var unsignedInteger = new Regex(@"^(\d{1,3})$");
                while ((line = sr.ReadLine()) != null)
                {
                    var matches = regex.Matches(line);
                    for (var channel = 0; channel < matches.Count; channel++)
                    {
                        string result = null;
                        // VALUE2 is tested after VALUE1, so if both groups succeeded the quoted
                        // value is the one kept.
                        foreach (var name in new[] { "VALUE1", "VALUE2" })
                        {
                            if (matches[channel].Groups[name].Success)
                                result = matches[channel].Groups[name].Value;
                        }
                        // An empty field is rejected. An empty line gives a single match with an
                        // empty VALUE1, so a blank line also raises FORMAT_ERROR.
                        if (string.IsNullOrEmpty(result) || !unsignedInteger.IsMatch(result))
                            throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.FORMAT_ERROR);
                        if (StringUtils.TryParseInteger(result, out int value, 1024))
                        {
                            if (!Signals.ContainsKey(channel))
                                Signals.Add(channel, new List<byte>());
                            // The three-digit pattern lets 256 to 999 through, so this is the
                            // check that keeps values within a byte. For example, "300" throws
                            // here.
                            if (value >= 0 && value <= 255)
                            {
                                Signals[channel].Add((byte)value);
                            }
                            else
                                throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.FORMAT_ERROR);
                        }
                        else
                            throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.FORMAT_ERROR);
                    }
                    // This is a percentage of the underlying stream that has been consumed.
                    // StreamReader reads ahead in blocks, so it can run ahead of the line just
                    // parsed. For example, position 512 of 2048 gives 25.
                    var currentProgress = (int)(100d * sr.BaseStream.Position / sr.BaseStream.Length);
                    if (currentProgress != lastProgress)
                    {
                        lastProgress = currentProgress;
                        handler.ProgressChange(currentProgress);
                    }
                    if (configure.Token.IsCancellationRequested)
                    {
                        throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.CANCEL);
                    }
                }
                // The read is rejected when no values were read at all, or when any column has a
                // different count from column 0. For example, lines "1,2" and "3" give counts 2
                // and 1, which fails.
                if (Signals.Sum(item => item.Value.Count) == 0 || Signals.Any(item => item.Value.Count != Signals[0].Count))
                    throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.FORMAT_ERROR);
            }
            catch (FaultException<SignalFileErrorCode> ex)
            {
                // Faults already carrying a signal error code pass through unchanged. Only other
                // exceptions are mapped below.
                throw ex;
            }
            catch (OutOfMemoryException)
            {
                throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.ENOUGH_MEMORY);
            }
            catch
            {
                // Every other failure, such as an I/O error, is reported as INVALID_FILE.
                throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.INVALID_FILE);
            }
            finally
            {
                // The StreamReader is not disposed, so the stream stays open here unless
                // ReleaseStream closes it on the next step.
                if (stream.CanRead)
                    stream.Position = position;
                if (configure.ReleaseStream)
                    stream.Close();
            }
        }
        #endregion

        #region Functions
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// This only drops the references. The dictionary itself is not cleared, so an LEDStripFile
        /// that took it keeps its data.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            FilePath = null;
            Signals = null;
        }
        #endregion
    }
}
