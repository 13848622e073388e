/*
 * Parses a comma-separated text stream of blink intervals into BlnkData records, all inside the
 * constructor. Each usable line gives a start and an end time, which SamplesPerSecond scales into
 * rounded sample indices, followed by integer numbers. An interval that continues the previous one
 * with the same numbers is merged into it. Progress goes through a 0–99 range while reading, and
 * 100 is sent once at the end whatever the outcome. Failures surface as FaultException codes, and
 * the stream's position is restored, with the stream optionally closed, before the constructor
 * returns.
 */
using System.Collections.Generic;
using Quaneno.Util;
using Quaneno.Signal.Core;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Signal
{
    internal class BlnkFileReader : IDisposable
    {
        public string FilePath { get; internal set; }

        public List<BlnkData> Datas { get; private set; } = new List<BlnkData>();

        /// <summary>
        /// Reading starts at the stream's current position. That position is saved in pos and put
        /// back in the finally block, so the same stream can be handed on afterwards from where it
        /// was.
        /// </summary>
        internal BlnkFileReader(Stream stream, BlnkFileReadConfigure configure, IProgressHandler handler)
        {
            var pos = stream.Position;
            try
            {
                if (stream is FileStream fileStream)
                {
                    FilePath = fileStream.Name;
                }

                var textReader = new StreamReader(stream, Encoding.Default);

                // Line progress maps into 0–99 of the caller's handler, which leaves 100 for the
                // finally block.
                RangeProgressHandler progressHandler = new RangeProgressHandler(handler, 0, 99);

                var SENSORS = new List<int>();

                while (!textReader.EndOfStream)
                {
                    // Cancellation is checked once per line. The CANCEL fault passes unchanged
                    // through the first catch.
                    if (configure.Token.IsCancellationRequested)
                    {
                        throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.CANCEL);
                    }
                    var line = textReader.ReadLine().Trim();
                    // After trimming, blank lines and lines starting with // are skipped, but they
                    // still report progress.
                    if (line.Length > 0 && !line.StartsWith("//"))
                    {
                        var specials = new char[] { ',' };
                        // Empty fields are dropped, so "1,,2" reads as two fields and trailing
                        // commas add nothing.
                        var datas = line.Split(specials, StringSplitOptions.RemoveEmptyEntries);

                        // A line with fewer than two fields, or whose start or end fails to parse,
                        // is ignored with no error and no progress report.
                        if (datas.Length >= 2)
                        {
                            string StartStr = datas[0];
                            string EndStr = datas[1];
                            double start = 0, end = 0;

                            bool startflag = double.TryParse(StartStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out start);

                            bool endflag = double.TryParse(EndStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out end);

                            if (startflag == true && endflag == true)
                            {
                                // Times become sample indices, rounded half away from zero. With
                                // SamplesPerSecond 2, a start of 1.25 gives 2.5 and then 3, and an
                                // end of 2.2 gives 4.4 and then 4.
                                double startdecimal = start * configure.SamplesPerSecond;
                                double enddecimal = end * configure.SamplesPerSecond;

                                int startint = (int)Math.Round(startdecimal, 0, MidpointRounding.AwayFromZero);
                                int endint = (int)Math.Round(enddecimal, 0, MidpointRounding.AwayFromZero);

                                var blnk = new BlnkData()
                                {
                                    Start = startint,
                                    End = endint
                                };

                                // Fields after the end time are read as integer numbers, and any
                                // field that does not parse is skipped.
                                for (int i = 2; i < datas.Length; i++)
                                {
                                    int number = -1;
                                    if (int.TryParse(datas[i], out number))
                                    {
                                        blnk.Numbers.Add(number);
                                        if (!SENSORS.Contains(number))
                                        {
                                            SENSORS.Add(number);
                                        }
                                    }
                                }
                                // To merge, the previous record must end exactly where this one
                                // starts and hold as many numbers, and each of its numbers must
                                // appear in the new list, in any order. With SamplesPerSecond 10,
                                // lines "0,1,3,5" and "1,2,5,3" give [0,10]{3,5} and [10,20]{5,3},
                                // which merge into one record [0,20]{3,5}.
                                var isMerged = false;
                                if (Datas.Count > 0)
                                {
                                    var lastBlnk = Datas[Datas.Count - 1];
                                    if (lastBlnk.End == blnk.Start && lastBlnk.Numbers.Count == blnk.Numbers.Count)
                                    {
                                        var hasData = new List<bool>();
                                        foreach (var lastNumber in lastBlnk.Numbers)
                                        {
                                            var isExist = false;
                                            foreach (var number in blnk.Numbers)
                                            {
                                                if (lastNumber == number)
                                                {
                                                    isExist = true;
                                                    break;
                                                }
                                            }
                                            hasData.Add(isExist);
                                        }

                                        if (!hasData.Contains(false))
                                        {
                                            isMerged = true;
                                        }
                                    }
                                }

                                if (!isMerged)
                                {
                                    Datas.Add(blnk);
                                }
                                else
                                {
                                    // Only the end is extended. The earlier record keeps its own
                                    // start and numbers.
                                    Datas[Datas.Count - 1].End = blnk.End;
                                }

                                progressHandler.ProgressChange(GetProgress(textReader));
                            }
                        }
                    }
                    else
                    {
                        progressHandler.ProgressChange(GetProgress(textReader));
                    }
                }
            }
            catch (FaultException<SignalFileErrorCode> e)
            {
                // Faults already raised keep their code. Out-of-memory becomes ENOUGH_MEMORY, and
                // any other exception, such as a read error, becomes INVALID_FILE.
                throw e;
            }
            catch (OutOfMemoryException)
            {
                throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.ENOUGH_MEMORY);
            }
            catch
            {
                throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.INVALID_FILE);
            }
            finally
            {
                if (stream.CanRead)
                {
                    stream.Position = pos;
                }
                if (configure.ReleaseStream)
                {
                    stream.Close();
                }

                // This goes to the raw handler, so 100 is sent after success, cancellation and
                // failure alike.
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Maps how far the reader has got through the underlying stream to a percentage, floored
        /// and clamped to 0–100. For example, 512 of 2048 bytes gives 25.
        /// </summary>
        private int GetProgress(StreamReader streamReader)
        {
            var result = (int)Math.Floor(streamReader.GetPosition() / (double)streamReader.BaseStream.Length * 100);
            if (result > 100)
            {
                return 100;
            }
            else if (result < 0)
            {
                return 0;
            }
            else
            {
                return result;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Clears the parsed path and list. The reader keeps no stream, because the constructor
        /// already closed it or left it to the caller.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            FilePath = null;
            Datas = null;
        }
    }

    /// <summary>
    /// One merged blink interval: Start and End are sample indices, and Numbers are the integers
    /// that followed them on the line.
    /// </summary>
    public class BlnkData
    {
        public int Start { get; set; }
        public int End { get; set; }

        public List<int> Numbers { get; set; } = new List<int>();
    }
}
