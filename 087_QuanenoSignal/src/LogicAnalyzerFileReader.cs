/*
 * Turns a comma-separated logic-analyzer export into one stepped waveform per channel, all inside
 * the constructor. The header line names the channels after a first time column, and each
 * following row holds a time and one integer state per channel. Rows are read into a list, rows
 * before time zero are trimmed, and the list is then resampled at steps of 1000/SamplesPerSecond,
 * with the step grid pulled onto whole thousands near each boundary. Each channel's points are
 * (sample index, 0 or 100), and a run of equal level keeps only its first and last points.
 * Progress goes through 0–40 while reading and 40–99 while resampling.
 */
using Quaneno.Util;
using Quaneno.Signal.Core;
using System;
using System.IO;
using Quaneno.Core;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Globalization;


namespace Quaneno.Signal
{
    internal class LogicAnalyzerFileReader : IDisposable
    {
        public string FilePath { get; internal set; }

        public Dictionary<string, List<Point>> Signals { get; private set; } = new Dictionary<string, List<Point>>();

        /// <summary>
        /// The stream position is saved here and restored in finally, and finally closes the stream
        /// only when configure.ReleaseStream is set. Progress 100 is always sent last.
        /// </summary>
        internal LogicAnalyzerFileReader(Stream stream, LogicAnalyzerFileReadConfigure configure, IProgressHandler handler)
        {
            var pos = stream.Position;
            try
            {
                if (stream is FileStream fileStream)
                {
                    FilePath = fileStream.Name;
                }

                var textReader = new StreamReader(stream, Encoding.Default);
                // An empty stream gives a null header, whose Split throws, and the read ends as
                // INVALID_FILE.
                var line = textReader.ReadLine();
                var CHINNELNAMES = line.Split(',');

                List<LogicAnalyzerData> datas = new List<LogicAnalyzerData>();

                RangeProgressHandler progressHandler = new RangeProgressHandler(handler, 0, 40);
                progressHandler.ProgressChange((int)(100d * textReader.GetPosition() / textReader.BaseStream.Length));

                while (!textReader.EndOfStream)
                {
                    if (configure.Token.IsCancellationRequested)
                    {
                        throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.CANCEL);
                    }
                    line = textReader.ReadLine();
                    if (line.Length > 0)
                    {
                        var specials = new char[] { ',' };
                        var datas_ = line.Split(specials);
                        // Times are scaled by 1000 so they share units with SPS =
                        // 1000/SamplesPerSecond. A time or state field that does not convert
                        // throws and ends as INVALID_FILE. Blank lines are skipped.
                        var time = Convert.ToDouble(datas_[0], CultureInfo.InvariantCulture) * 1000;

                        var data = new LogicAnalyzerData()
                        {
                            Time = time
                        };
                        for (int j = 1; j < datas_.Length; j++)
                        {
                            var state = Convert.ToInt32(datas_[j]);
                            data.States.Add(state);
                        }
                        datas.Add(data);

                        progressHandler.ProgressChange((int)(100d * textReader.GetPosition() / textReader.BaseStream.Length));
                    }
                    else
                    {
                        progressHandler.ProgressChange((int)(100d * textReader.GetPosition() / textReader.BaseStream.Length));
                    }
                }

                // Trims rows before time zero. The first row at or after zero is found, and if it
                // lies after zero, a placeholder at time 0 carries the states of the row just
                // before it; that row exists because row 0 is negative. Times -2, -1, 3 become 0
                // (with the states of -1) and 3. If every row is negative, nothing is removed.
                // With no data rows at all, datas[0] throws and the read ends as INVALID_FILE.
                if (datas[0].Time < 0)
                {
                    int index = -1;
                    LogicAnalyzerData placeholder = null;
                    for (int i = 0; i < datas.Count; i++)
                    {
                        var data = datas[i];
                        if (data.Time >= 0)
                        {
                            index = i;
                            if (data.Time > 0)
                            {
                                placeholder = new LogicAnalyzerData { Time = 0 };
                                foreach (var state in datas[i - 1].States)
                                {
                                    placeholder.States.Add(state);
                                }
                            }
                            break;
                        }
                    }

                    if (index != -1)
                    {
                        datas.RemoveRange(0, index);
                        if (placeholder != null)
                        {
                            datas.Insert(0, placeholder);
                        }
                    }
                }

                progressHandler = new RangeProgressHandler(handler, 40, 99);

                // Channels are registered from the header, skipping the time column. A repeated
                // name makes Add throw, which ends as INVALID_FILE.
                for (int j = 1; j < CHINNELNAMES.Length; j++)
                {
                    var CHINNELNAME = CHINNELNAMES[j];
                    var points = new List<Point>();

                    Signals.Add(CHINNELNAME, points);
                }
                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.CANCEL);
                }
                var SPS = 1000d / configure.SamplesPerSecond;
                // A single row becomes a flat segment from X 0 to X 1 for each channel, with Y 100
                // for state 1 and Y 0 for anything else.
                if (datas.Count == 1)
                {
                    for (int i = 0; i < datas[0].States.Count; i++)
                    {
                        if (configure.Token.IsCancellationRequested)
                        {
                            throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.CANCEL);
                        }
                        var state = datas[0].States[i];
                        var y = 0;
                        if (state == 1)
                        {
                            y = 100;
                        }

                        var startPoint = new Point(0, y);
                        var endPoint = new Point(1, y);

                        var CHINNELNAME = CHINNELNAMES[i + 1];
                        var signal = Signals[CHINNELNAME];
                        Signals[CHINNELNAME].Add(startPoint);
                        Signals[CHINNELNAME].Add(endPoint);
                    }
                }
                else if (datas.Count > 1)
                {
                    var maxTime = datas[datas.Count - 1].Time;
                    // maxLength rounds maxTime/SPS up. SamplesPerSecond 4 gives SPS 250, and
                    // maxTime 1100 gives 4.4, so maxLength is 5 and samples 0 to 5 are produced.
                    var maxLength = (int)(maxTime / SPS);
                    if (maxTime % SPS != 0)
                    {
                        maxLength++;
                    }

                    // T_s is the time being sampled and index is where the row search resumes.
                    // Both carry across iterations.
                    var T_s = 0D;
                    var index = 0;

                    for (int i = 0; i <= maxLength; i++)
                    {
                        if (configure.Token.IsCancellationRequested)
                        {
                            throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.CANCEL);
                        }
                        bool isCloseRight = false;
                        //↓ 如果T_s下一个样本的值(指下一采样周期的结束)更靠近T_s所在的下一秒
                        if (i + 1 <= maxLength)
                        {
                            var T_s_r_c = T_s + SPS;
                            var T_s_r_l = (int)(T_s / 1000);
                            var T_s_r_r = (int)(T_s_r_c / 1000);
                            // Worked case with SPS 300: at T_s 900 the next step, 1200, crosses
                            // 1000. Because 1000-900=100 is less than 1200-1000=200, T_s becomes
                            // 1000, and later steps run 1300, 1600 from there.
                            if (T_s_r_r - T_s_r_l > 0 && T_s_r_r * 1000 - T_s < T_s_r_c - T_s_r_r * 1000)
                            {
                                T_s = T_s_r_r * 1000;
                                isCloseRight = true;
                            }
                        }

                        //↓ 如果T_s上一个样本的值(指当前采样周期的结束)更靠近T_s所在的该秒
                        if (i - 1 >= 0 && !isCloseRight)
                        {
                            var T_s_l_c = T_s - SPS;
                            var T_s_l_l = (int)(T_s_l_c / 1000);
                            var T_s_l_r = (int)(T_s / 1000);
                            // Mirror case with SPS 300: at T_s 1100 the previous step, 800, lies
                            // before 1000. Because 1100-1000=100 is less than 1000-800=200, T_s
                            // drops back to 1000. This check is skipped when the forward snap has
                            // already moved T_s.
                            if (T_s_l_r - T_s_l_l > 0 && T_s - T_s_l_r * 1000 < T_s_l_r * 1000 - T_s_l_c)
                            {
                                T_s = T_s_l_r * 1000;
                            }
                        }

                        // Finds the first row at or after T_s, starting from index. An exact match
                        // uses that row's states, while a later row means the level set by the
                        // previous row still holds. If no row reaches T_s, this sample adds no
                        // points.
                        for (int j = index; j < datas.Count; j++)
                        {
                            if (configure.Token.IsCancellationRequested)
                            {
                                throw new FaultException<SignalFileErrorCode>(SignalFileErrorCode.CANCEL);
                            }
                            var data = datas[j];
                            if (data.Time >= T_s)
                            {
                                List<int> states = null;
                                if (data.Time > T_s)
                                {
                                    if (j - 1 >= 0)
                                    {
                                        states = datas[j - 1].States;
                                    }
                                    else
                                    {
                                        // With no earlier row, each state of the first row is
                                        // flipped, 1 to 0 and 0 to 1, and any other value becomes
                                        // 0.
                                        states = new List<int>();
                                        for (int k = 0; k < data.States.Count; k++)
                                        {
                                            var state = 0;
                                            if (data.States[k] == 1)
                                            {
                                                state = 0;
                                            }
                                            else if (data.States[k] == 0)
                                            {
                                                state = 1;
                                            }
                                            states.Add(state);
                                        }
                                    }
                                }
                                else
                                {
                                    states = data.States;
                                }

                                for (int k = 0; k < states.Count; k++)
                                {
                                    var state = states[k];
                                    var y = 0;
                                    if (state == 1)
                                    {
                                        y = 100;
                                    }
                                    var point = new Point(i, y);

                                    // A row with more states than header names throws here and
                                    // ends as INVALID_FILE.
                                    var CHINNELNAME = CHINNELNAMES[k + 1];
                                    var signal = Signals[CHINNELNAME];
                                    // Collapses flat runs: when the last two points and the new
                                    // one share Y, the last point is dropped before the new one is
                                    // added. Levels 0,0,0 at samples 0,1,2 therefore leave (0,0)
                                    // and (2,0).
                                    if (signal.Count >= 2)
                                    {
                                        var endPoint = signal[signal.Count - 1];
                                        var s_endPoint = signal[signal.Count - 2];
                                        if (endPoint.Y == s_endPoint.Y && endPoint.Y == point.Y)
                                        {
                                            signal.RemoveAt(signal.Count - 1);
                                        }
                                    }
                                    Signals[CHINNELNAME].Add(point);
                                }

                                // The search resumes one row back, because the row that was
                                // current for this sample may still be current for the next.
                                if (j - 1 >= 0)
                                {
                                    index = j - 1;
                                }
                                else
                                {
                                    index = j;
                                }

                                break;
                            }
                        }
                        // The step is added after any snap, so a snapped T_s shifts the whole
                        // later grid.
                        T_s += SPS;
                        progressHandler.ProgressChange((int)(100d * i / maxLength));
                    }

                    // When maxTime is not on the grid, a last point at X maxLength takes the final
                    // row's states. The states are paired with channels by position as the
                    // dictionary is enumerated, and the same flat-run collapse applies.
                    if (maxTime % SPS != 0)
                    {
                        var residue = datas[datas.Count - 1];
                        var k = 0;
                        foreach (var item in Signals)
                        {
                            var state = residue.States[k];
                            k++;
                            var y = 0;
                            if (state == 1)
                            {
                                y = 100;
                            }
                            var point = new Point(maxLength, y);

                            if (item.Value.Count >= 2)
                            {
                                var endPoint = item.Value[item.Value.Count - 1];
                                var s_endPoint = item.Value[item.Value.Count - 2];
                                if (endPoint.Y == s_endPoint.Y && s_endPoint.Y == y)
                                {
                                    item.Value.RemoveAt(item.Value.Count - 1);
                                }
                            }

                            item.Value.Add(point);
                        }
                    }
                }
            }
            catch (FaultException<SignalFileErrorCode> e)
            {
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

                handler.ProgressChange(100);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Drops the path and the signal map. The constructor already closed the stream or left it
        /// to the caller.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            FilePath = null;
            Signals = null;
        }

        /// <summary>
        /// One parsed row: Time after scaling by 1000, and the row's integer states in header
        /// order.
        /// </summary>
        private class LogicAnalyzerData
        {
            internal double Time { get; set; }

            internal List<int> States { get; set; } = new List<int>();
        }
    }
}
