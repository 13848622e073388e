/*
 * Converts per-channel level tracks into a compact table of channel bit masks and mark entries,
 * plus a list of flags that runs parallel to the mask bytes. Execute runs the stages in a fixed
 * order. Initialization builds rows keyed from 0 and rescales the marks. IncreaseResolution and
 * AdjustQioSignalBySyncRate reshape the level arrays in place. SetQIOSignal turns each row into
 * HIGH/LOW/NONE edge events, which QIOFormat and CompareQIODATA pack eight channels to a byte,
 * keeping only the samples that change, before MarkModify splices in the marks. Every loop polls
 * the token and throws FaultException carrying CANCEL_ENCODING instead of returning partial
 * results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.NY4
{
    internal static class QioConverter
    {
        /// <summary>
        /// Returns the compressed table together with the flag list as MarkModify left it. syncs
        /// must contain key 0 whenever a used channel is missing or masked, or whenever padding
        /// rows are added, because those rows take their rate from syncs[0].
        /// </summary>
        internal static Tuple<List<ushort>, List<bool>> Execute(IDictionary<int, TelrevanSync> syncs, ObservableCollection<Mark> marks, int originalLength, int targetLength, int sampleRate, IList<int> ioUsedChannel, IList<int> ioMaskChannel, bool fillChannel, Func<int, int, int> maximumLevelFunction, Func<int, int, int> minimumLevelFunctio, CancellationToken cancellationToken)
        {
            // Item1 holds (rate, levels) rows keyed 0, 1, 2 … in ioUsedChannel order followed by
            // padding rows, not keyed by channel number; Item2 holds the marks mapped onto
            // targetLength.
            var iosyncs = Initialization(syncs, marks, originalLength, targetLength, ioUsedChannel, ioMaskChannel, fillChannel, cancellationToken);
            // Runs before the other stages because it puts levels on the 0–200 scale they read,
            // where 0 gives no on-time and 200 a full period on in SetQIOSignal.
            IncreaseResolution(iosyncs.Item1, sampleRate, maximumLevelFunction, minimumLevelFunctio, cancellationToken);
            AdjustQioSignalBySyncRate(iosyncs.Item1, cancellationToken);
            // From here on, each row is a list of per-sample edge events rather than levels.
            var signalTable = SetQIOSignal(iosyncs.Item1, cancellationToken);
            AlignQIOData(signalTable, targetLength, cancellationToken);
            // The row count is a multiple of eight after Initialization, and it serves as the
            // channel count.
            var sampleHasQio = QIOFormat(signalTable, iosyncs.Item1.Count, targetLength, cancellationToken);
            var table = CompareQIODATA(sampleHasQio, cancellationToken);
            // Marks are placed into the table and into the flag list in place, so the returned
            // flag list already includes them.
            MarkModify(iosyncs.Item2, sampleHasQio.Item1, table, cancellationToken);
            return Tuple.Create(table, sampleHasQio.Item1);
        }

        /// <summary>
        /// Rows are created for used channels, topped up with silent rows, and padded to a multiple
        /// of eight; the marks are scaled from originalLength to targetLength.
        /// </summary>
        private static Tuple<Dictionary<int, Tuple<int, byte[]>>, List<Mark>> Initialization(IDictionary<int, TelrevanSync> syncs, ObservableCollection<Mark> marks, int originalLength, int targetLength, IList<int> ioUsedChannel, IList<int> ioMaskChannel, bool fillChannel, CancellationToken cancellationToken)
        {
            // Keys are handed out sequentially from 0, because later stages look up key 0 directly
            // and index rows by channel position j.
            var iosyncs = new Dictionary<int, Tuple<int, byte[]>>();
            var iosyncsIndex = 0;
            foreach (var i in ioUsedChannel)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // A channel that syncs lacks is skipped unless fillChannel asks for a silent row
                // in its place.
                if(syncs.ContainsKey(i) || fillChannel)
                {
                    var rate = 0;
                    byte[] d;
                    // Missing or masked channels get an all-zero row of targetLength. The rate
                    // still comes from the channel's own sync, or from syncs[0] when the channel
                    // is absent.
                    if (syncs.ContainsKey(i) == false || ioMaskChannel.Contains(i))
                    {
                        d = new byte[targetLength];
                        rate = syncs[syncs.ContainsKey(i) ? i : 0].Rate;
                    }
                    else
                    {
                        TelrevanSync sync;
                        // A track that already has targetLength samples is used as it is. Any
                        // other track is rebuilt at targetLength through ExportActionNode, keeping
                        // its invert flag, rate and gamma.
                        if (syncs[i].Count == targetLength)
                        {
                            sync = syncs[i];
                        }
                        else
                        {
                            sync = new TelrevanSync(TelrevanFile.ExportActionNode(syncs[i], targetLength), syncs[i].InvertFlag, syncs[i].Rate) { Gamma = syncs[i].Gamma };
                        }
                        // BlockCopy counts in bytes; it copies syncrow.Length bytes into a fresh
                        // byte array that later stages modify in place.
                        var syncrow = sync.ToArray();
                        d = new byte[syncrow.Length];
                        Buffer.BlockCopy(syncrow, 0, d, 0, d.Length);
                        rate = sync.Rate;
                    }

                    iosyncs.Add(iosyncsIndex, Tuple.Create(rate, d));
                    iosyncsIndex++;
                }
            }

            // Tops the row count up to the number of used channels with silent rows using
            // syncs[0].Rate; ioUsedChannel.Count of zero adds nothing.
            if (fillChannel == true)
            {
                while (ioUsedChannel.Count != 0 && iosyncs.Count < ioUsedChannel.Count)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    iosyncs.Add(iosyncsIndex, Tuple.Create(syncs[0].Rate, new byte[targetLength]));
                    iosyncsIndex++;
                }
            }
            // QIOFormat packs eight channels per byte, so rows are padded to a multiple of eight:
            // five rows gain keys 5, 6 and 7. An empty dictionary already satisfies the rule and
            // stays empty.
            while (iosyncs.Count % 8 != 0)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                iosyncs.Add(iosyncsIndex, Tuple.Create(syncs[0].Rate, new byte[targetLength]));
                iosyncsIndex++;
            }

            var modifiedMarks = new List<Mark>();
            // Equal lengths need no mapping, so the marks are copied as they are.
            if (originalLength == targetLength)
            {
                modifiedMarks.AddRange(marks);
            }
            else
            {
                // Maps the first sample to the first and the last to the last. With 1001 and 2001
                // samples the scale is 2, so positions 10 and 1000 become 20 and 2000. A scale of
                // 1.5 sends position 3 to 4.5, which rounds away from zero to 5.
                var scale = (targetLength - 1) / (double)(originalLength - 1);
                modifiedMarks.AddRange(marks.Select(mark => new Mark(Convert.ToUInt32(Math.Round(mark.Position * scale, MidpointRounding.AwayFromZero)), mark.Number)));
            }

            return Tuple.Create(iosyncs, modifiedMarks);
        }

        /// <summary>
        /// Clamps each row's levels to bounds derived from sampleRate and the row's rate, doubles
        /// them to 0–200, then softens steps of exactly 2 by writing the odd value between them.
        /// </summary>
        private static void IncreaseResolution(Dictionary<int, Tuple<int, byte[]>> syncs, int sampleRate, Func<int, int, int> maximumLevelFunction, Func<int, int, int> minimumLevelFunction, CancellationToken cancellationToken)
        {
            foreach (var iosync in syncs)
            {
                var rate = iosync.Value.Item1;
                var row = iosync.Value.Item2;

                // The ?? assigns only on the first row, so one function serves every row. The
                // default reduces to ceil(0.0625 × sampleRate / rate); with sampleRate 44100 and
                // rate 1000 it gives ceil(2.75625) = 3.
                minimumLevelFunction = minimumLevelFunction ?? ((a, b) =>
                {
                    //根據採樣率算出100毫秒中可以開啟或關閉的音頻區間
                    // 提升內建QIO的解析度
                    return (int)Math.Ceiling(625 / ((1d / (a / (double)b)) * 1000000) * 100d);
                });
                byte signal;
                var minimumSignalLevel = minimumLevelFunction(sampleRate, rate);

                // The default maximum is ceil(100 − the same product), which gives 98 for 44100
                // and 1000.
                maximumLevelFunction = maximumLevelFunction ?? ((a, b) =>
                {
                    return (int)Math.Ceiling(100d - (625 / ((1d / (a / (double)b)) * 1000000) * 100d));
                });
                var maximumSignalLevel = maximumLevelFunction(sampleRate, rate);

                // なぜか箇所払い設定してる部分があるのと再生と差し替えた時の見た目が違うのでそれを調整するため
                if (minimumSignalLevel < 0)
                {
                    minimumSignalLevel = 0;
                }
                if (maximumSignalLevel > 100)
                {
                    maximumSignalLevel = 100;
                }

                // Caller-supplied functions may return values outside 0–100; the bounds are
                // clamped first, and then each sample is checked against them.
                var length = row.Length;
                for (var i = 0; i < length; i++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    signal = row[i];
                    // Non-zero levels below the minimum are raised to it, while 0 stays 0. With
                    // bounds 3 and 98, a 1 becomes 3.
                    if (signal != 0 && signal < minimumSignalLevel)
                    {
                        signal = (byte)minimumSignalLevel;
                    }

                    // Levels above the maximum jump straight to 100, so with a maximum of 98 a 99
                    // becomes 100.
                    if (signal != 100 && signal > maximumSignalLevel)
                    {
                        signal = 100;
                    }
                    // Doubling leaves every level even, so the midpoints written below are odd
                    // values that no clamped input level produces.
                    row[i] = (byte)(signal * 2);
                }

                // Run bookkeeping for the smoothing pass: target is the current run's value,
                // targetPosition is where it starts, and currentCount is its length.
                var currentCount = 1;
                var targetPosition = 0;
                var target = row[0];
                for (var i = 1; i < length; i++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    signal = row[i];
                    //現段階の値と比較値が一緒であれば、連続する条件と徐して処理を進める
                    if (target == signal)
                    {
                        currentCount++;
                    }
                    else
                    {
                        bool isContinuous;
                        // isContinuous becomes true only when the run starting at i is later
                        // followed by a value that turns back: a rise followed by a lower value,
                        // or a fall followed by a higher one. If the row ends inside the run, it
                        // stays false.
                        if (target < signal)
                        {
                            // 次から値が上げる時
                            isContinuous = false;
                            // Skips past the run of signal and judges by the first value that
                            // differs from it.
                            for (var z = i + 1; z < length; z++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }
                                if (row[z] != signal)
                                {
                                    isContinuous = row[z] <= signal;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // 次から値が下げる時
                            isContinuous = false;
                            for (var z = i + 1; z < length; z++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }
                                if (row[z] != signal)
                                {
                                    isContinuous = row[z] > signal;
                                    break;
                                }
                            }
                        }

                        //以前との比較値が直線的に変動してる時
                        if (isContinuous == false)
                        {
                            //連続した条件が成立する場合は以下の処理を進める
                            if (currentCount > 1)
                            {
                                //前連続値と現在の値の差が2以上の場合
                                if (((target - signal) * (target - signal)) == 4)
                                {
                                    //前後の値から中間を求める
                                    var value = (byte)((target + signal) / 2);
                                    // A monotonic step of exactly 2 after a run longer than one
                                    // sample gives that run's second half the midpoint. Six 40s at
                                    // positions 10–15 followed by 42 at 16 set positions 13, 14
                                    // and 15 to 41. Samples at 0 or 200 are left alone, and | 0 on
                                    // an int changes nothing.
                                    for (var z = targetPosition + (currentCount / 2 | 0); z < i; z++)
                                    {
                                        if (row[z] != 0 && row[z] != 200 && value != 0)
                                        {
                                            row[z] = value;
                                        }
                                    }
                                }
                                // The new run begins at i with that sample's value.
                                target = row[i];
                                currentCount = 1;
                                targetPosition = i;
                            }
                            else
                            {
                                //前後の値の差が2以上の場合
                                if ((target - signal) * (target - signal) == 4)
                                {
                                    //同じ値が連続する数
                                    var connectsCount = 1;
                                    //値が変わるまでの値を調べて同じ値がどのくらい続くか調べる
                                    for (var z = i + 1; z < length; z++)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }
                                        if (row[z] != signal)
                                        {
                                            break;
                                        }
                                        connectsCount++;
                                    }
                                    // After a single-sample run, a step of 2 into a run longer
                                    // than two sets that run's first third to the midpoint. A lone
                                    // 40 followed by nine 42s turns the first three 42s into 41.
                                    if (connectsCount > 2)
                                    {
                                        //前後の合計から中間値を計算
                                        var value = (byte)((target + signal) / 2);
                                        //中間値も1/3く撒く設定する
                                        for (var z = i; z < (i + connectsCount / 3 | 0); z++)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }
                                            if (row[i] != 0 && row[i] != 200 && value != 0)
                                            {
                                                row[z] = value;
                                            }
                                        }
                                        // Skips the samples just rewritten, so the loop resumes in
                                        // the unchanged part of the run.
                                        i += (connectsCount / 3 | 0);
                                    }
                                    else if (connectsCount == 2)
                                    {
                                        // A run of exactly two only has its first sample changed,
                                        // and i steps over it so that target below becomes the
                                        // run's second sample.
                                        var value = (byte)((target + signal) / 2);      //値を挿入すると罠情報がずれるから左右にずらさず値の更新をする
                                        if (row[i] != 0 && row[i] != 200 && value != 0)
                                        {
                                            row[i] = value;
                                        }
                                        i++;
                                    }
                                }
                                // After any skip, the bookkeeping restarts at the sample i now
                                // points to.
                                target = row[i];
                                currentCount = 1;
                                targetPosition = i;
                            }
                        }
                        else
                        {
                            //前後の値の差が2以上の場合
                            if ((target - signal) * (target - signal) == 4)
                            {
                                //同じ値が連続する数
                                var connectsCount = 1;
                                //値が変わるまでの値を調べて同じ値がどのくらい続くか調べる
                                for (var z = i + 1; z < length; z++)
                                {
                                    // Counts how long signal lasts from i, so the whole peak or
                                    // valley can be flattened. For example, 40, 42, 42, 40 becomes
                                    // 40, 41, 41, 40.
                                    if (row[z] != signal)
                                    {
                                        break;
                                    }
                                    connectsCount++;
                                }
                                //前後の合計から中間値を計算
                                var value = (byte)((target + signal) / 2);
                                //差分値を追加していく
                                for (var z = i; z < i + connectsCount; z++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }
                                    if (row[i] != 0 && row[i] != 200 && value != 0)
                                    {
                                        row[z] = value;
                                    }
                                }
                                // isContinuous required a differing value after the run, so i +
                                // connectsCount stays inside the row and lands on that value.
                                i += connectsCount;
                            }

                            target = row[i];
                            currentCount = 1;
                            targetPosition = i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds each stretch of partial levels (neither 0 nor 200) that is closed by a 0 or 200
        /// sample, and has the body snap that stretch's runs to multiples of the row's rate.
        /// </summary>
        private static void AdjustQioSignalBySyncRate(Dictionary<int, Tuple<int, byte[]>> syncs,  CancellationToken cancellationToken)
        {
            foreach (var item in syncs)
            {
                var nyqdatas = item.Value.Item2;
                var rate = item.Value.Item1;

                // Equal offsets mean no stretch is open. After a 0 or 200 sample both point at it,
                // so the first partial sample sets offsetLow and each later one moves offsetHigh.
                var offsetLow = -1;
                var offsetHigh = -1;
                for (var i = 0; i < nyqdatas.Length; i++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    if (nyqdatas[i] != 0 && nyqdatas[i] != 200)
                    {
                        if (offsetLow == offsetHigh)
                        {
                            offsetLow = i;
                        }
                        else
                        {
                            offsetHigh = i;
                        }
                    }
                    else
                    {
                        // A single partial sample leaves offsetHigh below offsetLow, so both copy
                        // loops run zero times and the body returns on the empty list, leaving
                        // that sample unchanged. A stretch still open at the end of the row is not
                        // passed on.
                        if (offsetLow != offsetHigh)
                        {
                            var adjList = new List<byte>();
                            for (var j = offsetLow; j <= offsetHigh; j++)
                            {
                                adjList.Add(nyqdatas[j]);
                            }
                            // The closing 0 or 200 sample is passed along, so the body can fill
                            // any slots the rounded runs no longer cover.
                            var next = nyqdatas[offsetHigh + 1];

                            AdjustQioSignalBySyncRateBody(ref adjList, rate, next, cancellationToken);

                            for (var j = offsetLow; j <= offsetHigh; j++)
                            {
                                nyqdatas[j] = adjList[j - offsetLow];
                            }
                        }
                        offsetHigh = i;
                        offsetLow = i;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds qioData in place from runs whose lengths are rounded to multiples of syncRate,
        /// carrying each rounding error into the next run so the total length drifts little.
        /// </summary>
        private static void AdjustQioSignalBySyncRateBody(ref List<byte> qioData, int syncRate, byte nextQioData, CancellationToken cancellationToken)
        {
            if (qioData == null || qioData.Count == 0)
            {
                return;
            }

            var chips = new List<byte>();
            var counts = new List<int>();

            byte data = qioData[0];
            int count = 0;

            // Collects (value, length) pairs. A run is recorded when the value changes or when the
            // final sample matches it, so [150, 150, 150, 60, 60] gives chips [150, 60] and counts
            // [3, 2].
            for (var i = 0; i < qioData.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var current = qioData[i];
                if (current != data)
                {
                    chips.Add(data);
                    counts.Add(count);
                    data = current;
                    count = 1;
                }
                else if (i == qioData.Count - 1)
                {
                    chips.Add(data);
                    counts.Add(count + 1);
                    data = current;
                    count = 1;
                }
                else
                {
                    count++;
                }
            }

            // With rate 10, counts [13, 18] become 10 (carry +3) and then 21 → 20 (carry +1),
            // totalling 30 of 31, so one tail slot takes nextQioData. Counts [17, 12] in a list of
            // 29 become 20 (carry −3) and then 9 → 10, totalling 30, so writing stops at the list
            // end.
            var adj = 0;
            for (var i = 0; i < counts.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                counts[i] += adj;
                var mod = counts[i] % syncRate;
                // A remainder of exactly half the rate rounds down: with rate 10, a remainder of 5
                // is subtracted.
                if (mod > syncRate / 2)
                {
                    counts[i] += syncRate - mod;
                    adj = -(syncRate - mod);
                }
                else
                {
                    counts[i] -= mod;
                    adj = mod;
                }
            }

            // Writes the runs back in order, clipped to the list's length, since the rounded total
            // can exceed it.
            var offset = 0;
            for (var i = 0; i < counts.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                int c = counts[i];
                byte v = chips[i];
                for (int j = 0; j < c && offset + j < qioData.Count; j++)
                {
                    qioData[offset + j] = v;
                }
                offset += c;
            }

            // When the rounded runs are shorter than the list, the leftover tail takes the level
            // of the sample that closes the stretch.
            var sum = counts.Sum();
            var rest = qioData.Count - sum;
            for (var i = 1; i <= rest; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                qioData[qioData.Count - i] = nextQioData;
            }
        }

        /// <summary>
        /// Turns each level row into one event per sample: HIGH or LOW marks an edge and NONE means
        /// the state holds, modulating each run's level over periods of rate samples.
        /// </summary>
        private static Dictionary<int, List<QIOSignalType>> SetQIOSignal(Dictionary<int, Tuple<int, byte[]>> syncs, CancellationToken cancellationToken)
        {
            var signalTable = new Dictionary<int, List<QIOSignalType>>();
            foreach (var item in syncs)
            {
                var row = item.Value.Item2;
                var rate = item.Value.Item1;

                var result = new List<QIOSignalType>();

                var offset = 0;
                var currentIndex = 0;
                // 奇数だとquanenoで解析時エラーが出る為場合によっては水増しする
                if (row.Length % 2 != 0)
                {
                    // 配列の長さをrow + 1だけ拡張
                    row = new byte[row.Length + 1];
                    Buffer.BlockCopy(item.Value.Item2, 0, row, 0, item.Value.Item2.Length);
                    row[row.Length - 1] = item.Value.Item2[item.Value.Item2.Length - 1];
                }
                // Scanning stops three samples early because the look-ahead at
                // row[currentSampleIndex + 1] needs samples beyond length; the tail is padded with
                // NONE afterwards.
                var length = row.Length - 3;
                while (currentIndex < length)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    // A run ends where the next sample differs, or at length − 1 so that the final
                    // run is still emitted.
                    if (row[currentIndex] != row[currentIndex + 1] || currentIndex == length - 1)
                    {
                        // 変化した時点で値を取得できる場合
                        var interval = currentIndex + 1 - offset;
                        int onSample;
                        int offSample;
                        // A run of at least one period uses a full period: with rate 10, level 100
                        // gives 5 on and 5 off, and level 200 gives 10 on and 0 off. Shorter runs
                        // scale to their own length and truncate, so 4 samples at level 100 give 2
                        // on and 2 off.
                        if (interval >= rate)
                        {
                            onSample = (int)Math.Ceiling(rate * row[currentIndex] / 200f);
                            offSample = rate - onSample;

                            // rareケースとして初期indexではoffSignal値が-になってしまうため
                            if (offSample < 0)
                            {
                                offSample = 0;
                            }
                        }
                        else
                        {
                            onSample = (int)(interval * row[currentIndex] / 200f);
                            offSample = interval - onSample;

                            // rareケースとして初期indexではoffSignal値が-になってしまうため
                            if (offSample < 0)
                            {
                                offSample = 0;
                            }
                        }

                        // Each consumed sample adds exactly one entry, so result[k] is the event
                        // for sample k and result.Count equals offset at the start of every run.
                        var currentSampleIndex = offset;
                        var longover = false;
                        // Zero on-time gives one LOW edge followed by NONE for the rest of the
                        // run.
                        if (onSample == 0)
                        {
                            currentSampleIndex = offset;
                            for (; currentSampleIndex < currentIndex + 1; currentSampleIndex++)
                            {
                                result.Add(currentSampleIndex == offset ? QIOSignalType.LOW : QIOSignalType.NONE);
                            }

                            offset = currentSampleIndex;
                        }

                        // Zero off-time, as at full level, gives one HIGH edge followed by NONE.
                        if (offSample == 0)
                        {
                            currentSampleIndex = offset;
                            for (; currentSampleIndex < currentIndex + 1; currentSampleIndex++)
                            {
                                result.Add(currentSampleIndex == offset ? QIOSignalType.HIGH : QIOSignalType.NONE);
                            }
                        }

                        // Otherwise on and off blocks alternate, each opened by HIGH or LOW and
                        // padded with NONE. Twelve samples at level 100 with rate 10 give HIGH at
                        // 0, LOW at 5 and HIGH at 10.
                        if (onSample != 0 && offSample != 0)
                        {
                            while (currentSampleIndex < currentIndex + 1)
                            {
                                var count = 0;
                                if (currentSampleIndex == length && currentSampleIndex == currentIndex)
                                {
                                    // ひひて　末尾だった場合、offsetが足りないため、先回りしてskip処理を入れる
                                    result.Add(QIOSignalType.NONE);
                                    currentSampleIndex++;
                                }

                                // A block is not cut at the run's end. Past currentIndex it keeps
                                // consuming samples of the following run, and that run's scan
                                // begins wherever the block stops.
                                while (currentSampleIndex < length && count < onSample)
                                {
                                    if (currentSampleIndex < currentIndex + 1)
                                    {
                                        result.Add(count == 0 ? QIOSignalType.HIGH : QIOSignalType.NONE);
                                        count++;
                                        currentSampleIndex++;
                                    }
                                    else
                                    {
                                        // While a block overruns, hitting a 0 or 200 sample that
                                        // differs from the first value after the run sets
                                        // longover. Emission then stops after the current sample,
                                        // so that stretch is scanned as its own run.
                                        if (row[currentIndex + 1] != row[currentSampleIndex + 1])
                                        {
                                            if (row[currentSampleIndex + 1] == 0 ||
                                                row[currentSampleIndex + 1] == 200)
                                            {
                                                longover = true;
                                            }
                                        }
                                        result.Add(count == 0 ? QIOSignalType.HIGH : QIOSignalType.NONE);
                                        count++;
                                        currentSampleIndex++;
                                        if (longover)
                                        {
                                            break;
                                        }
                                    }
                                }

                                // longover also ends the outer block loop, so no off block follows
                                // a cut-short on block.
                                if (longover)
                                {
                                    // 連続値の値が大きく違う場合はhighのみ追加する
                                    break;
                                }

                                count = 0;
                                while (currentSampleIndex < length && count < offSample)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }
                                    if (currentSampleIndex < currentIndex + 1)
                                    {
                                        result.Add(count == 0 ? QIOSignalType.LOW : QIOSignalType.NONE);
                                        count++;
                                        currentSampleIndex++;
                                    }
                                    else
                                    {
                                        if (row[currentIndex + 1] != row[currentSampleIndex + 1])
                                        {
                                            if (row[currentSampleIndex + 1] == 0 ||
                                                row[currentSampleIndex + 1] == 200)
                                            {
                                                longover = true;
                                            }
                                        }

                                        result.Add(count == 0 ? QIOSignalType.LOW : QIOSignalType.NONE);
                                        count++;
                                        currentSampleIndex++;

                                        if (longover == true)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Scanning resumes at the first sample that has no event yet.
                        offset = currentSampleIndex;
                        currentIndex = offset;
                    }
                    else
                    {
                        currentIndex++;
                    }
                }

                if (result.Count >= row.Length)
                {
                    signalTable.Add(item.Key, result);
                    break;
                }

                // Samples past the scan, at least the last three, are filled with NONE so each
                // list has row.Length entries.
                var margin = row.Length - result.Count;
                for (var i = 0; i < margin; i++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    result.Add(QIOSignalType.NONE);
                }

                signalTable.Add(item.Key, result);
            }

            return signalTable;
        }

        /// <summary>
        /// Walks the steps shared by all channels, checking whether any channel has an event at i,
        /// i + 1 and i + 2, and advances i according to that pattern.
        /// </summary>
        private static void AlignQIOData(IDictionary<int, List<QIOSignalType>> syncs, int targetLength, CancellationToken cancellationToken)
        {
            // The step count is read from the row keyed 0; with no rows, the loop bound falls back
            // to targetLength.
            var length = syncs.Count != 0 ? syncs[0].Count : targetLength;

            // Stopping at length − 3 keeps i + 2 inside every list.
            for (var i = 0; i < length - 3; i++) // この方式だとQuaneno編集時流している波系の先頭が真だった場合に同期の不整合が動画の再生中に発生することがあるので先頭の情報を使わないよう-3した。
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var currentStep = i;
                // Each flag only ever holds bit 0. It is 1 when any channel has a non-NONE event
                // at that step, so an & of two flags is non-zero exactly when both steps have
                // events.
                byte high = 0;
                foreach (var item in syncs)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    var rowStatus = item.Value[currentStep];
                    if (rowStatus != 0)
                    {
                        high |= 0x01;
                    }
                }

                // Steps with no event on any channel are passed over one at a time by the loop.
                if (high != 0)
                {
                    //変化がある点
                    var nextStep = i + 1;
                    byte nextHigh = 0;
                    foreach (var item in syncs)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        var rowStatus = item.Value[nextStep];
                        if (rowStatus != 0)
                        {
                            nextHigh |= 0x01;
                        }
                    }

                    var nextStep2 = i + 2;
                    byte nextHigh2 = 0;
                    foreach (var item in syncs)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        var rowStatus = item.Value[nextStep2];
                        if (rowStatus != 0)
                        {
                            nextHigh2 |= 0x01;
                        }
                    }

                    var preHigh = high;
                    if (nextHigh != 0 && nextHigh2 == 0)
                    {
                        //二連続で変化する場合 次のバイトの注釈が廃棄必要かを確認
                        if ((byte)(preHigh & nextHigh) == 0)
                        {
                            foreach (var item in syncs)
                            {
                                var rowStatus = item.Value[nextStep];
                                if (rowStatus != 0)
                                {
                                    item.Value[currentStep] = rowStatus;
                                    item.Value[nextStep] = QIOSignalType.NONE;
                                }
                            }

                            i += 1;
                        }
                    }
                    else if (nextHigh == 0 && nextHigh2 != 0)
                    {
                        if ((byte)(preHigh & nextHigh2) == 0)
                        {
                            foreach (var item in syncs)
                            {
                                var rowStatus = item.Value[currentStep];
                                if (rowStatus != 0)
                                {
                                    item.Value[nextStep] = rowStatus;
                                    item.Value[currentStep] = QIOSignalType.NONE;
                                }
                                else
                                {
                                    rowStatus = item.Value[nextStep2];
                                    if (rowStatus != 0)
                                    {
                                        item.Value[nextStep] = rowStatus;
                                        item.Value[nextStep2] = QIOSignalType.NONE;
                                    }
                                }
                            }
                            i += 2;
                        }
                        else
                        {
                            // With an event only two steps ahead, adding one lands the next
                            // iteration on that step.
                            i += 1;
                        }
                    }
                    else if (nextHigh != 0 && nextHigh2 != 0)
                    {
                        //三連続で変化する場合は一番古い注釈を廃棄し二つの注釈の合体させる
                        if ((byte)(nextHigh & nextHigh2) == 0)
                        {
                            if ((byte)(preHigh & nextHigh) == 0)
                            {
                                if ((byte)(preHigh & nextHigh2) == 0)
                                {
                                    //三連続で有効なバイトが使用されている
                                    foreach (var item in syncs)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }
                                        var rowStatus = item.Value[currentStep];
                                        if (rowStatus != 0)
                                        {
                                            item.Value[nextStep] = rowStatus;
                                            item.Value[currentStep] = QIOSignalType.NONE;
                                        }
                                        else
                                        {
                                            rowStatus = item.Value[nextStep2];
                                            if (rowStatus != 0)
                                            {
                                                item.Value[nextStep] = rowStatus;
                                                item.Value[nextStep2] = QIOSignalType.NONE;
                                            }
                                        }
                                    }
                                    i += 2;
                                }
                                else
                                {
                                    //二連続で有効なバイトが使用されている
                                    foreach (var item in syncs)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }
                                        var rowStatus = item.Value[nextStep];
                                        if (rowStatus != 0)
                                        {
                                            item.Value[currentStep] = rowStatus;
                                            item.Value[nextStep] = QIOSignalType.NONE;
                                        }
                                    }

                                    i += 1;
                                }
                            }
                            else
                            {
                                //それ以外の時は何もせず次のバイトに行く
                                i += 1;
                            }
                        }
                        else if ((byte)(preHigh & nextHigh) == 0)
                        {
                            for (var j = 0; j < syncs.Count; j++)
                            {
                                if (syncs.ContainsKey(j))
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }
                                    var rowStatus = syncs[j][nextStep];
                                    if (rowStatus != 0)
                                    {
                                        syncs[j][currentStep] = rowStatus;
                                        syncs[j][nextStep] = QIOSignalType.NONE;
                                    }
                                }
                            }

                            i += 1;
                        }
                        else
                        {
                            // When events fill both following steps, adding one makes i + 2 the
                            // next step examined.
                            i += 1;
                        }
                    }
                    else
                    {
                        // With no events at i + 1 or i + 2, the skip of two plus the loop
                        // increment moves three steps ahead.
                        i += 2;
                    }
                }
            }
        }

        //QIO-High,Lowを定義する
        private static Tuple<List<bool>, List<byte>> QIOFormat(IDictionary<int, List<QIOSignalType>> syncs, int channelLength, int targetLength, CancellationToken cancellationToken)
        {
            // signalTypes holds each channel's last non-NONE event, carrying that state forward
            // from sample to sample; it has at least eight slots.
            var signalTypes = new QIOSignalType[Math.Max(8, channelLength)];

            var sampleHasQio = new List<bool>();
            var qioDatas = new List<byte>();
            // The row keyed 0 sets the sample count; with no rows, targetLength is used.
            var length = syncs.Count != 0 ? syncs[0].Count : targetLength;
            for (var i = 0; i < length; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var has = false;
                byte qioModuleData = 0;
                // A byte and its flag are appended at channel 7 and at the last channel. For eight
                // channels both fall on j = 7, so each sample adds exactly one mask byte and one
                // flag, keeping the two lists the same length.
                for (var j = 0; j < channelLength; j++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    if (SetQIOModule(syncs, signalTypes, ref qioModuleData, j, i))
                    {
                        has = true;
                    }

                    if (j == 7 || j == channelLength - 1)
                    {
                        qioDatas.Add(qioModuleData);
                        sampleHasQio.Add(has);
                    }
                }
            }

            // With no rows the inner loop never runs, so only the flag list is filled:
            // targetLength false entries and no bytes.
            if (syncs.Count == 0)
            {
                sampleHasQio.AddRange(Enumerable.Repeat(false, length));
            }

            return Tuple.Create(sampleHasQio, qioDatas);
        }

        /// <summary>
        /// Holds the last event per channel: NONE reuses the stored state, and any other event
        /// replaces it. The result is true at sample 0 and whenever this channel has a new event. A
        /// HIGH on channel 3 at sample 5 followed by NONE keeps bit 3 (0x08) set afterwards, but
        /// only sample 5 reports a change.
        /// </summary>
        private static bool SetQIOModule(IDictionary<int, List<QIOSignalType>> data, IList<QIOSignalType> signalTypes, ref byte qioModuleData, int qioIndex, int sampleIndex)
        {
            var result = false;
            var current = data[qioIndex][sampleIndex];

            if (sampleIndex == 0)
            {
                if (current == QIOSignalType.NONE)
                {
                    signalTypes[qioIndex] = QIOSignalType.NONE;
                    current = signalTypes[qioIndex];
                }
                else
                {
                    signalTypes[qioIndex] = current;
                }
                result = true;
            }
            else
            {
                if (current == QIOSignalType.NONE)
                {
                    current = signalTypes[qioIndex];
                }
                else
                {
                    signalTypes[qioIndex] = current;
                    result = true;
                }
            }

            // Only channels 0–7 map to bits; higher indexes still update the held state and the
            // return value.
            if (qioIndex < 8)
            {
                if (current == QIOSignalType.HIGH)
                {
                    //HIGH設定時はフラグを立てる
                    qioModuleData = (byte)((qioModuleData | (0x01 << qioIndex)) & 0xff);
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps, in order, the mask byte at each flagged index, widened to ushort; unflagged bytes
        /// only repeat the held state. With no bytes every flag is false, so Item2 is never read
        /// past its end.
        /// </summary>
        private static List<ushort> CompareQIODATA(Tuple<List<bool>, List<byte>> sampleHasQio, CancellationToken cancellationToken)
        {
            var results = new List<ushort> { };

            //index情報から不要な波形を削除
            for (var i = 0; i < sampleHasQio.Item1.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                if (sampleHasQio.Item1[i])
                {
                    results.Add(sampleHasQio.Item2[i]);
                }
            }

            return results;
        }

        /// <summary>
        /// For each mark, counts the flagged entries before its sample to find its table index.
        /// Each mark inserts exactly one entry, and it also sets a flag when one is free, so later
        /// marks see the positions earlier ones shifted.
        /// </summary>
        private static void MarkModify(IEnumerable<Mark> marks, IList<bool> vector, IList<ushort> table, CancellationToken cancellationToken)
        {
            foreach (var mark in marks)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var index = 0;
                var current = 0;
                for (current = 0; current < mark.Position; current++)
                {
                    if (vector[current])
                    {
                        index++;
                    }
                }

                // The sample already owns an entry, so the mark is inserted right after that
                // entry, and the first unflagged sample after it is flagged instead.
                if (vector[current])
                {
                    //すでにそこに動作情報がある場合は調整が入る
                    current++;
                    index++;
                    //埋まっていない箇所を調査
                    for (; current < vector.Count; current++)
                    {
                        if (vector[current] != true)
                        {
                            vector[current] = true;
                            break;
                        }
                    }

                    // Mark entries carry bit 8 (0x0100). Channel entries come from single bytes
                    // and never reach it, so the two kinds stay distinct while Number fits in
                    // eight bits.
                    table.Insert(index, (ushort)(0x0100 | mark.Number));
                }
                else
                {
                    vector[current] = true;
                    // An index at or past the end appends the entry; otherwise it goes in before
                    // the entries of later samples.
                    if (table.Count <= index)
                    {
                        table.Add((ushort)(0x0100 | mark.Number));
                    }
                    else
                    {
                        table.Insert(index, (ushort)(0x0100 | mark.Number));
                    }
                }
            }
        }
    }
}
