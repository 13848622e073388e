/*
 * Builds every single signal and every unordered pair of signals from a set of point-series
 * signals, and merges each group into one upper-envelope series. It then scans that series for
 * up-down or down-up excursions whose duration falls inside fixed millisecond windows. Execute
 * drives the process: for each group it passes the output of Synthesis to Analyze and gathers the
 * detail records. Synthesis takes one of two merge paths depending on whether any signal holds a
 * vertical step, and uses GetPoints, CommonNodeVerify and VerticalLineVerify as helpers.
 * Cancellation is polled through the configured token and surfaces as a FaultException carrying
 * CANCEL_ENCODING, which Execute turns into a result message.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.Audio.Encode.Factory;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Provides capabilities to analyze flashing lights from signal.
    /// </summary>
    internal class FlashingLightsAnalyzer
    {
        /// <summary>
        /// Gets the flashing lights analyzer configure define base settings for analysis, and it's requires the progress handler and cancellation token to track the progress and cancel analysis operation.
        /// </summary>
        protected FlashingLightsAnalyzerConfigure Configure { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlashingLightsAnalyzer"/> class.
        /// </summary>
        /// <param name="configure">The configure which define base settings for analysis.</param>
        internal FlashingLightsAnalyzer(FlashingLightsAnalyzerConfigure configure)
        {
            // Execute reads Signals, Token, TotalProgress, SamplesPerSecond and
            // ZeroPointCalculateLength from this object, so it has to be non-null before Execute
            // is called.
            this.Configure = configure;
        }

        /// <summary>
        /// Excute the analysis operation.
        /// </summary>
        /// <returns>The result of analysis.</returns>
        public FlashingLightsAnalyzerResult Execute()
        {
            // Root of every nested range handler below; the finally block forces it to 100 on
            // every return path, including failures.
            var progressHandler = new OnceProgressHandler(this.Configure.TotalProgress);
            try
            {
                // Each group maps signal indices to their point lists; the first loop adds one
                // single-signal group per signal, keyed by its position in Signals.
                var indexs = new List<Dictionary<int, List<Point>>>();
                for (int i = 0; i < this.Configure.Signals.Count; i++)
                {
                    indexs.Add(new Dictionary<int, List<Point>>() { { i, this.Configure.Signals[i] } });
                }
                // Adds each unordered pair once (n runs from i, and i == n is skipped). With 3
                // signals the groups are {0},{1},{2},{0,1},{0,2},{1,2}, six in all; with no
                // signals there are no groups and the result is a success with an empty detail
                // list.
                for (int i = 0; i < this.Configure.Signals.Count; i++)
                {
                    for (int n = i; n < this.Configure.Signals.Count; n++)
                    {
                        if (i != n) { indexs.Add(new Dictionary<int, List<Point>>() { { i, this.Configure.Signals[i] }, { n, this.Configure.Signals[n] } }); }
                    }
                }

                // Each group gets an equal share of the 0..99 range, and within a group synthesis
                // reports into the first half and analysis into the second.
                var multiTaskProvider = new MultiTaskProgressProvider(indexs.Count, new RangeProgressHandler(progressHandler, 0, 99));

                List<IFlashingLightsAnalyzerDetail> result = new List<IFlashingLightsAnalyzerDetail>();
                foreach (var signals in indexs)
                {
                    var childHandler = multiTaskProvider.CreateWrapperHandlerForTask();
                    // signals.Keys becomes the signalIndexs of every detail, so each finding
                    // records the signal or pair it came from; details from all groups are
                    // concatenated in group order.
                    result.AddRange(Analyze(
                           Synthesis(signals, this.Configure.Token, new RangeProgressHandler(childHandler, 0, 50)),
                           this.Configure.SamplesPerSecond,
                           this.Configure.ZeroPointCalculateLength,
                           signals.Keys,
                           this.Configure.Token,
                           new RangeProgressHandler(childHandler, 50, 100)));
                }

                return new FlashingLightsAnalyzerResult(
                    MessageFactory.GetMaessage(EncodingResultCode.ANALYSIS_SUCCESS),
                    result);
            }
            catch (FaultException<EncodingResultCode> notice)
            {
                // Faults carry their own code, such as CANCEL_ENCODING from the cancellation
                // checks, and produce a result with null details.
                return new FlashingLightsAnalyzerResult(MessageFactory.GetMaessage(notice.Code), null);
            }
            catch
            {
                // Any other exception maps to ANALYSIS_FAIL, also with null details.
                return new FlashingLightsAnalyzerResult(MessageFactory.GetMaessage(EncodingResultCode.ANALYSIS_FAIL), null);
            }
            finally
            {
                progressHandler.ProgressChange(100);
            }
        }

        /// <summary>
        /// 找出當前輸入座標序列之指定 x 軸向之線性內插值段.
        /// </summary>
        /// <param name="signal">要內差的信號.</param>
        /// <param name="index">指定 x 軸.</param>
        /// <returns>回傳內插結果.</returns>
        private static List<Point> GetPoints(List<Point> signal, int index)
        {
            // Exact matches are returned as they are, and there may be several when the signal has
            // a vertical step at index; VerticalLineVerify later treats such a multi-point list as
            // a vertical segment.
            var points = signal.Where(itme => itme.X == index).ToList();
            if (points.Count != 0) { return points; }
            // Otherwise a becomes the nearest point left of index and b the nearest point right of
            // it, starting from int.MaxValue and int.MinValue sentinels; both scans rely on the
            // points being in ascending X order.
            Point a = new Point(int.MaxValue, 0);
            Point b = new Point(int.MinValue, 0);
            for (var i = signal.Count - 1; i >= 0; i--)
            {
                if (a.X > signal[i].X) { a = signal[i]; }
                if (a.X < index) { break; }
            }
            for (var i = 0; i < signal.Count; i++)
            {
                if (b.X < signal[i].X) { b = signal[i]; }
                if (b.X > index) { break; }
            }
            // Example: a=(2,10), b=(6,30), index 4 gives slope 5 and Y = 2*5+10 = 20; a half-way
            // result is rounded away from zero.
            double slope = (double)(b.Y - a.Y) / (double)(b.X - a.X);
            return new List<Point>
            {
                new Point(index, (int)Math.Round(((index - a.X) * slope) + a.Y, 0, MidpointRounding.AwayFromZero))
            };
        }

        /// <summary>
        /// 從提供之已知座標序列查找是否有完全穿過指定座標之 y 軸的線段.
        /// </summary>
        /// <param name="data">待驗證之座標序列.</param>
        /// <param name="points">水平線段.</param>
        /// <param name="maxValue">最大驗證值.</param>
        /// <param name="index">指定 x 軸.</param>
        /// <returns>回傳是否存在完全穿過指定座標之 y 軸的線段.</returns>
        private static bool VerticalLineVerify(List<List<List<Point>>> data, List<Point> points, int maxValue, int index)
        {
            // Only per-index lists holding two or more points count as vertical segments, and each
            // is reduced to its Y range.
            List<Tuple<int, int>> lines = new List<Tuple<int, int>>();
            foreach (var a in data.Where(item => item.Count > index && item[index].Count > 1))
            {
                lines.Add(Tuple.Create(a[index].Select(value => value.Y).Min(), a[index].Select(value => value.Y).Max()));
            }
            // Returns true only when every integer Y between the last result point's Y and
            // maxValue lies inside some segment. Example: last Y 0, maxValue 10, segments [0,4]
            // and [4,10] gives true, but segments [0,4] and [6,10] give false at Y 5. With no
            // segments at all the first offset already fails.
            for (int offset = new[] { points[points.Count - 1].Y, maxValue }.Min();
                offset <= new[] { points[points.Count - 1].Y, maxValue }.Max();
                offset++)
            {
                if (lines.All(line => offset < line.Item1 || offset > line.Item2)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// 檢查提供之信號組是否存在相同的 X 座標.
        /// </summary>
        /// <param name="signals">要檢查的信號組.</param>
        /// <returns>如果存在相同 X 座標回傳為 <c>true</c>.</returns>
        private static bool CommonNodeVerify(Dictionary<int, List<Point>> signals)
        {
            // Only neighbouring points inside one signal are compared, not points from different
            // signals.
            foreach (var signal in signals)
            {
                for (int i = 0; i < signal.Value.Count - 1; i++)
                {
                    if (signal.Value[i].X == signal.Value[i + 1].X) { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// 將提供之信號組合成一個新的座標序列，合成策略：將 X 軸擴展 2 倍寬度，以確保可以偵測交錯訊號於相交時被交錯之訊號覆蓋情況.
        /// </summary>
        /// <param name="signals">要合成的訊號組.</param>
        /// <param name="cancellationToken">用於控制進度取消的令牌.</param>
        /// <param name="handler">用於回報進度的處理器.</param>
        /// <returns>回傳複數信號合成後的結果.</returns>
        private static List<Point> Synthesis(Dictionary<int, List<Point>> signals, CancellationToken cancellationToken, IProgressHandler handler)
        {
            // Per-signal work fills 0..80 of the handler, split evenly across signals; the final
            // merge loop in either branch fills 80..100.
            MultiTaskProgressProvider progressProvider = new MultiTaskProgressProvider(signals.Count, new RangeProgressHandler(handler, 0, 80));
            if (CommonNodeVerify(signals))
            {
                // 將複數信號各自的座標，延展 X 軸擴展 2 倍寬度，以確保可以偵測交錯訊號於相交時被交錯之訊號覆蓋情況.
                Dictionary<int, List<Point>> verify = new Dictionary<int, List<Point>>();
                foreach (var signal in signals)
                {
                    // Example: (3,5) becomes (6,5), and the division by 2 at the end maps it back
                    // to 3; points created at odd X, such as 7, fall back to 3 through integer
                    // division.
                    verify.Add(signal.Key, signal.Value.Select(item => new Point(item.X * 2, item.Y)).ToList());
                }

                // 將指定的 X 座標各自的 Y 座標依慣例分解為水平線段與垂直線段，查找穿越指定 X 座標的垂直線段.
                List<List<List<Point>>> sources = new List<List<List<Point>>>();
                foreach (var signal in verify)
                {
                    if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }

                    var childProgress = progressProvider.CreateWrapperHandlerForTask();
                    List<List<Point>> points = new List<List<Point>>();
                    // sources[s][x] holds the GetPoints list for each x from 0 to that signal's
                    // last X. Shorter signals have fewer entries, which the Count > index filters
                    // below skip.
                    for (int index = 0; index <= signal.Value[signal.Value.Count - 1].X; index++)
                    {
                        points.Add(GetPoints(signal.Value, index));
                        childProgress.ProgressChange((int)((double)100 * (index + 1) / (signal.Value[signal.Value.Count - 1].X + 1)));
                    }
                    sources.Add(points);
                }

                // 先偵測出 X 軸單格寬度最大值，找出最有可能的輸出信號作為基準，並填補平行移動排除時之缺角.
                RangeProgressHandler synthesisProgressHandler = new RangeProgressHandler(handler, 80, 100);
                List<Point> result = new List<Point>();
                // length is the largest doubled X over all signals, so the merged series spans the
                // longest signal.
                int length = verify.Max(signal => signal.Value.Max(item => item.X));
                for (int index = 0; index <= length; index++)
                {
                    // 該 X 軸儲存格容錯轉換後的所有 Y 座標.
                    List<int> data = new List<int>();
                    // 讀取穿越指定 X 座標的垂直線段端點之 y 軸.
                    foreach (var point in sources.Where(item => item.Count > index).Select(item => item[index]))
                    {
                        // 儲存唯一 Y 座標.
                        foreach (var y in point.Select(value => value.Y))
                        {
                            if (!data.Contains(y)) { data.Add(y); }
                        }
                    }
                    // 取得儲存格座標之 Y 軸最大值.
                    int maxValue = data.Max();

                    // 進度 - 當該 X 座標所屬之點資料比基準線訊號之點資料多 2 個(含)以上時，需進行容錯回覆.
                    if (result.Count >= 2)
                    {
                        // 假如上一段座標與上上一段座標位於基準線並相等，且基準線訊號上第一個點位於不同 X 座標時.
                        if (result[result.Count - 1].Y == result[result.Count - 2].Y &&
                            result[result.Count - 1].Y == maxValue &&
                            result[result.Count - 1].X != result[result.Count - 2].X &&
                            result[result.Count - 1].X != index)
                        {
                            // Drops the middle point of a flat run at maxValue so that only the
                            // run's end points remain, and 241 then adds the new end. Example:
                            // result ending (4,9),(5,9) with index 6 at level 9 loses (5,9) and
                            // gains (6,9).
                            result.RemoveAt(result.Count - 1);
                        }
                    }

                    // 進度 - 線性內插平行線以外之 Y 座標，查找是否有垂直線段有穿過容錯 x+index 座標，若有則進行內插進行連接.
                    if (result.Count >= 1 && result[result.Count - 1].Y != maxValue && result[result.Count - 1].X == index - 1)
                    {
                        // When the level changes and the previous point is at index-1, the step is
                        // placed at index-1 if vertical segments there span the jump, giving
                        // (index-1, old Y), (index-1, maxValue), (index, maxValue).
                        if (VerticalLineVerify(sources, result, maxValue, index - 1))
                        {
                            result.Add(new Point(index - 1, maxValue));
                        }
                        else if (VerticalLineVerify(sources, result, maxValue, index))
                        {
                            // Otherwise, if the segments at index span the jump, the old level is
                            // carried to index so the step happens there, after trimming a flat
                            // run to its end points. If neither column spans it, no extra point is
                            // added and the series slopes from index-1 to index.
                            if (result.Count >= 2 && result[result.Count - 1].Y == result[result.Count - 2].Y && result[result.Count - 1].X != result[result.Count - 2].X)
                            {
                                result.RemoveAt(result.Count - 1);
                            }
                            result.Add(new Point(index, result[result.Count - 1].Y));
                        }
                    }
                    // Every column contributes its envelope point, so before halving the series
                    // has at least one point per doubled X.
                    result.Add(new Point(index, maxValue));
                    synthesisProgressHandler.ProgressChange((int)((double)100 * (index + 1) / (length + 1)));
                }

                //  最後將 X 座標合併為一個寬度，X 擴展前座標序列合成完成.
                return result.Select(item => new Point(item.X / 2, item.Y)).ToList();
            }
            else
            {
                // A column is appended the first time a segment reaches it and only raised
                // afterwards, so indexCache[x] ends as the highest Y any signal in the group has
                // at column x.
                List<int> indexCache = new List<int>();
                foreach (var signal in signals)
                {
                    if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }

                    var childProgress = progressProvider.CreateWrapperHandlerForTask();

                    for (int i = 0; i < signal.Value.Count - 1; i++)
                    {
                        // Sloped segments are sampled per column with rounded linear
                        // interpolation. Example: (0,0) to (4,8) has slope 2 and gives columns
                        // 0..4 the values 0,2,4,6,8.
                        if (signal.Value[i + 1].Y != signal.Value[i].Y && signal.Value[i + 1].X != signal.Value[i].X)
                        {
                            double slope = (double)(signal.Value[i + 1].Y - signal.Value[i].Y) / (double)(signal.Value[i + 1].X - signal.Value[i].X);
                            for (int value = signal.Value[i].X; value <= signal.Value[i + 1].X; value++)
                            {
                                int y = (int)Math.Round((((value - signal.Value[i].X) * slope) + signal.Value[i].Y), 0, MidpointRounding.AwayFromZero);
                                if (indexCache.Count <= value) { indexCache.Add(y); }
                                else if (y > indexCache[value]) { indexCache[value] = y; }
                            }
                        }
                        else
                        {
                            // Flat segments, and vertical ones whose ends share an X, write the
                            // end point's Y into each covered column when it is higher.
                            for (int value = signal.Value[i].X; value <= signal.Value[i + 1].X; value++)
                            {
                                if (indexCache.Count <= value) { indexCache.Add(signal.Value[i + 1].Y); }
                                else if (signal.Value[i + 1].Y > indexCache[value]) { indexCache[value] = signal.Value[i + 1].Y; }
                            }
                        }
                        childProgress.ProgressChange((int)((double)100 * (i + 1) / (signal.Value.Count - 1)));
                    }
                }
                RangeProgressHandler synthesisProgressHandler = new RangeProgressHandler(handler, 80, 100);
                List<Point> result = new List<Point>();
                for (int indexCacheValue = 0; indexCacheValue < indexCache.Count; indexCacheValue++)
                {
                    if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                    // First and last columns are always kept; in between, a point whose two
                    // predecessors share its Y replaces the middle one. Example: cache 5,5,5,7
                    // yields (0,5),(2,5),(3,7).
                    if (indexCacheValue == 0 || indexCacheValue == indexCache.Count - 1 || result.Count < 2) { result.Add(new Point(indexCacheValue, indexCache[indexCacheValue])); }
                    else
                    {
                        if (result[result.Count - 1].Y == indexCache[indexCacheValue] &&
                            result[result.Count - 2].Y == indexCache[indexCacheValue])
                        { result.RemoveAt(result.Count - 1); }
                        result.Add(new Point(indexCacheValue, indexCache[indexCacheValue]));
                    }
                    synthesisProgressHandler.ProgressChange((int)((double)100 * (indexCacheValue + 1) / indexCache.Count));
                }
                return result;

            }

        }

        /// <summary>
        /// Analyzes the specified signal.
        /// </summary>
        /// <param name="signal">The signal to analyze.</param>
        /// <param name="samplesPerSecond">The samples per second.</param>
        /// <param name="zeroPointCalculateLength">If set to <c>true</c> then ZeroPoint has the calculate length.</param>
        /// <param name="signalIndexs">This signal was extracted from the loudspeaker Indexs. </param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="handler">The progress provider.</param>
        /// <returns>The detail result of analyze.</returns>
        private static List<IFlashingLightsAnalyzerDetail> Analyze(List<Point> signal, int samplesPerSecond, bool zeroPointCalculateLength, IEnumerable<int> signalIndexs, CancellationToken cancellationToken, IProgressHandler handler)
        {
            // The first pass reduces the signal to turning points in firstCache, and the second
            // pass tests each run of three turning points against the time windows.
            var result = new List<IFlashingLightsAnalyzerDetail>();
            RangeProgressHandler rangeProgressHandler = new RangeProgressHandler(handler, 0, 50);
            List<Point> firstCache = new List<Point>();
            for (int i = 0; i < signal.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }

                // On a change of level, the run in that direction is followed to its furthest
                // point, with equal Y also extending it. The cached end point is replaced as it
                // goes, and i skips the points consumed. The final point is always appended as it
                // is.
                if (firstCache.Count != 0 && i != signal.Count - 1 && firstCache[firstCache.Count - 1].Y != signal[i].Y)
                {
                    bool isPositive = signal[i].Y > firstCache[firstCache.Count - 1].Y;
                    firstCache.Add(signal[i]);
                    int deltaIndex = 0;
                    // Example: Y values 0,0,3,5,5,2 at X 0..5 give the cache
                    // (0,0),(1,0),(4,5),(5,2); the step from 3 up to 5 and along the plateau
                    // collapses into (4,5).
                    for (int index = i + 1; index < signal.Count; index++)
                    {
                        if (firstCache[firstCache.Count - 1].Y == signal[index].Y)
                        {
                            firstCache.RemoveAt(firstCache.Count - 1);
                            firstCache.Add(signal[index]);
                        }
                        else if (isPositive)
                        {
                            if (signal[index].Y > firstCache[firstCache.Count - 1].Y)
                            {
                                firstCache.RemoveAt(firstCache.Count - 1);
                                firstCache.Add(signal[index]);
                            }
                            else { break; }
                        }
                        else
                        {
                            if (signal[index].Y < firstCache[firstCache.Count - 1].Y)
                            {
                                firstCache.RemoveAt(firstCache.Count - 1);
                                firstCache.Add(signal[index]);
                            }
                            else { break; }
                        }
                        deltaIndex++;
                    }
                    i += deltaIndex;
                }
                else
                {
                    firstCache.Add(signal[i]);
                }
                rangeProgressHandler.ProgressChange(i + 1 > signal.Count ? 100 : (int)((double)100 * (i + 1) / signal.Count));
            }

            rangeProgressHandler = new RangeProgressHandler(handler, 50, 100);
            // Windows are three consecutive cache points; any equal neighbouring Y, a plateau,
            // rejects the window.
            for (int i = 0; i < firstCache.Count - 2; i++)
            {
                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }

                var verify = firstCache.GetRange(i, 3);
                bool isVerify = true;
                for (int value = 0; value < verify.Count - 1; value++)
                {
                    if (verify[value].Y == verify[value + 1].Y)
                    {
                        isVerify = false;
                        break;
                    }
                }

                if (isVerify)
                {
                    // Converts the span in samples to milliseconds, adding one sample when
                    // zeroPointCalculateLength is set. Example: 1000 samples per second and X 100
                    // to 150 give 50 ms (51 with the flag), which lies in 14..256 and produces a
                    // detail from X 100 to 150.
                    double time = (double)(verify[2].X - verify[0].X + (zeroPointCalculateLength ? 1 : 0)) / samplesPerSecond * 1000;
                    if (time <= 256 && time >= 14)
                    {
                        // Single-signal groups are marked with SystemIcons.Error and pair groups
                        // with SystemIcons.Warning.
                        result.Add(new FlashingLightsAnalyzerDetail(signalIndexs.Count() <= 1 ? SystemIcons.Error : SystemIcons.Warning, verify[0].X, verify[2].X, signalIndexs.ToArray()));
                    }
                    else
                    {

                        // When the whole span is out of range, each half is timed separately and
                        // any half in 7..128.5 ms is reported. Example: at 1000 samples per
                        // second, X 0,20,300 gives halves of 20 ms and 280 ms, so only 0..20 is
                        // flagged.
                        var verifyArray = new double[2];

                        for (int value = 0; value < verifyArray.Length; value++)
                        {
                            verifyArray[value] = (double)(verify[value + 1].X - verify[value].X + (zeroPointCalculateLength ? 1 : 0)) / samplesPerSecond * 1000;
                        }
                        // Both ends start at the middle point and are widened to verify[0] or
                        // verify[2] only by a qualifying half.
                        int xEnd = verify[1].X;
                        int xStart = verify[1].X;
                        bool addResult = false;

                        for (int value = 0; value < verifyArray.Length; value++)
                        {
                            if (verifyArray[value] <= 128.5 && verifyArray[value] >= 7)
                            {
                                addResult = true;
                                if (value == 0)
                                {
                                    xStart = verify[0].X;
                                }
                                else
                                {
                                    xEnd = verify[2].X;
                                }
                            }
                        }
                        if (addResult)
                        {
                            result.Add(new FlashingLightsAnalyzerDetail(signalIndexs.Count() <= 1 ? SystemIcons.Error : SystemIcons.Warning, xStart, xEnd, signalIndexs.ToArray()));
                        }
                    }
                    // Together with the loop's i++, a valid window advances by two, so the next
                    // window starts at this window's last point; an invalid window advances by
                    // one.
                    i += 1;
                }

                // Progress is capped at 100 once i passes the number of windows.
                rangeProgressHandler.ProgressChange(i + 1 > firstCache.Count - 2 ? 100 : (int)((double)100 * (i + 1) / (firstCache.Count - 2)));
            }
            return result;
        }
    }
}
