/*
 * Turns per-channel level tracks (one byte per sample) and script marks into one byte stream split
 * into frames, and returns that stream with the start sample of each frame that holds data.
 * Execute drives a fixed pipeline. Initialization keeps only output channels, brings them to
 * targetLength samples and rescales mark positions. IncreaseResolution maps levels to 0–255 and
 * softens steps of 2, and AdjustQioSignalBySyncRate snaps runs of intermediate levels to multiples
 * of each sync's rate. ConvertToTurningPoint turns samples into timed level changes, and
 * GenerateDataFormat merges those with the marks and serializes them. Each stage mutates or
 * consumes the previous stage's dictionary, so the order must stay as it is; cancellation surfaces
 * as a FaultException carrying CANCEL_ENCODING.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.IxbeZo;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.NX1
{
    internal static class QioConverter
    {
        /// <summary>
        /// Full-scale level: IncreaseResolution maps input 0–100 onto 0–255 with it, and
        /// ConvertToTurningPoint receives it as the maximum.
        /// </summary>
        private const byte MaximumValue = 0xFF;
        private const byte SlopeError = 2 * 2 - 1;

        /// <summary>
        /// 波形データの変換処理 
        /// </summary>
        /// <param name="syncs">
        /// 同期チャンネルに対応可能な最大データ数を持った内部データ形式。
        /// </param>
        /// <param name="marks">変換対象のマーク。</param>
        /// <param name="ioUsedChannel">出力に使われているI/Oチャンネル一覧。</param>
        /// <param name="fillChannel">
        /// 使われていないチャンネルを全て使うか。
        /// trueの場合は存在しないチャンネルの入力をマウントする。
        /// falseの場合は一連のtrueの処理と同期処理をスキップする。
        /// </param>
        /// <param name="originalLength">前加工後のデータ長。</param>
        /// <param name="targetLength">変換後の波形データ長。</param>
        /// <param name="originalSamplesPerSecond">変換後の波形データの同期周波数。</param>
        /// <param name="lastSamplesPerSecond">編集後の波形データの同期周波数。</param>
        /// <param name="frameSize">差分で使われるフレームサイズ。</param>
        /// <param name="handler">進捗監視用オブジェクト。</param>
        /// <param name="cancellationToken">処理中断用オブジェクト。</param>
        /// <returns>
        /// QIOフォーマットのデータを返します。
        /// </returns>
        internal static Tuple<List<int>, byte[]> Execute(
            IDictionary<int, TelrevanSync> syncs,
            System.Collections.ObjectModel.ObservableCollection<Mark> marks,
            IList<int> ioUsedChannel,
            bool fillChannel,
            int originalLength,
            int targetLength,
            int originalSamplesPerSecond,
            int lastSamplesPerSecond,
            int frameSize,
            IProgressHandler handler,
            CancellationToken cancellationToken)
        {
            // The rate scale is new rate over old rate, or 1 when they match; for example 44100 to
            // 22050 gives 0.5, and a sync rate of 441 then becomes 221 (220.5 rounded away from
            // zero). Initialization reports into the 0–70 part of the overall progress.
            var data = Initialization(
                syncs, originalSamplesPerSecond != lastSamplesPerSecond ? (double)lastSamplesPerSecond / originalSamplesPerSecond : 1, originalLength, targetLength,
                marks, ioUsedChannel, fillChannel, new RangeProgressHandler(handler, 0, 70), cancellationToken);

            // IncreaseResolution and AdjustQioSignalBySyncRate change the byte lists inside
            // data.Item1 in place, so each later stage sees the earlier stage's result.
            IncreaseResolution(data.Item1, cancellationToken);
            handler.ProgressChange(80);
            AdjustQioSignalBySyncRate(data.Item1, cancellationToken);
            handler.ProgressChange(90);
            // Turning points are timed against lastSamplesPerSecond, the output rate, and the
            // marks come from Initialization already rescaled to targetLength.
            var format = GenerateDataFormat(ConvertToTurningPoint(data.Item1, lastSamplesPerSecond, cancellationToken), data.Item2, frameSize);
            handler.ProgressChange(100);
            // Item1 holds the start sample of every frame that contains data, and Item2 holds the
            // serialized bytes.
            return Tuple.Create(format.Item1, format.Item2);
        }

        /// <summary>
        /// 波形データの同期チャンネル側0をEvファイルを読む前提のデータに変更する。
        /// </summary>
        /// <param name="syncs"></param>
        /// <param name="cancellationToken"></param>
        private static void IncreaseResolution(Dictionary<int, IxbeZoSync> syncs, CancellationToken cancellationToken)
        {
            // Channels run in parallel, and each iteration touches only its own Data list. A
            // cancellation thrown inside reaches the caller wrapped in an AggregateException by
            // Parallel.ForEach.
            Parallel.ForEach(syncs, sync =>
            {
                // Rescales percent levels to 0–255 with integer math; for example, 50 gives
                // 50*255/100 = 127.
                for (var i = 0; i < sync.Value.Data.Count; i++) { sync.Value.Data[i] = (byte)(sync.Value.Data[i] * MaximumValue / 100); }

                // These track the plateau being scanned: its value, its first index and how many
                // equal samples it has so far. Data[0] requires at least one sample.
                var duplicatedCount = 1;
                var firstIndex = 0;
                var unduplicatedValue = sync.Value.Data[0];

                for (var i = 1; i < sync.Value.Data.Count; i++)
                {
                    if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }

                    var nextValue = sync.Value.Data[i];
                    if (unduplicatedValue == sync.Value.Data[i]) { duplicatedCount++; }
                    else
                    {
                        // isUp ends up true only when the new plateau is a turning point: after a
                        // rise, the next differing value is lower (a peak), and after a fall it is
                        // higher (a trough). If no differing value follows, isUp stays false.
                        bool isUp;
                        if (unduplicatedValue < nextValue)
                        {
                            isUp = false;
                            for (var j = i + 1; j < sync.Value.Data.Count; j++)
                            {
                                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                                if (sync.Value.Data[j] != nextValue) { isUp = sync.Value.Data[j] < nextValue; break; }
                            }
                        }
                        else
                        {
                            isUp = false;
                            for (var j = i + 1; j < sync.Value.Data.Count; j++)
                            {
                                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                                if (sync.Value.Data[j] != nextValue) { isUp = sync.Value.Data[j] > nextValue; break; }
                            }
                        }

                        // This is the monotone case. Only steps of exactly 2 (a squared difference
                        // of 4) are smoothed; any other step just starts a new plateau.
                        if (!isUp)
                        {
                            if (duplicatedCount > 1)
                            {
                                // When the old plateau is longer than one sample, its second half
                                // becomes the midpoint: four 10s followed by 12 turn the last two
                                // 10s into 11. Samples at 0 or 0xFF are kept, and a midpoint of 0
                                // stops the fill.
                                if ((unduplicatedValue - nextValue) * (unduplicatedValue - nextValue) == 2 * 2)
                                {
                                    var middleValue = (byte)((unduplicatedValue + nextValue) / 2);
                                    for (var j = firstIndex + duplicatedCount / 2; j < i; j++)
                                    {
                                        if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                                        if (middleValue == 0x00) { break; }
                                        if (sync.Value.Data[j] != 0x00 && sync.Value.Data[j] != 0xFF) { sync.Value.Data[j] = middleValue; }
                                    }
                                }

                                unduplicatedValue = sync.Value.Data[i];
                                duplicatedCount = 1;
                                firstIndex = i;
                            }
                            else
                            {
                                // After a one-sample plateau, the new plateau is softened instead,
                                // and continueCount counts its length. With more than 2 samples,
                                // its first third becomes the midpoint (a run of 6 gives 2 samples
                                // to it); with exactly 2, the first sample does. In both cases i
                                // skips past the changed samples.
                                if ((unduplicatedValue - nextValue) * (unduplicatedValue - nextValue) == 2 * 2)
                                {
                                    byte middleValue;
                                    var continueCount = 1;
                                    for (var j = i + 1; j < sync.Value.Data.Count; j++)
                                    {
                                        if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                                        if (sync.Value.Data[j] != nextValue) { break; }
                                        continueCount++;
                                    }

                                    if (continueCount > 2)
                                    {
                                        middleValue = (byte)((unduplicatedValue + nextValue) / 2);
                                        for (var j = i; j < i + continueCount / 3; j++)
                                        {
                                            if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                                            if (middleValue == 0x00) { break; }
                                            if (sync.Value.Data[j] != 0x00 && sync.Value.Data[j] != 0xFF) { sync.Value.Data[j] = middleValue; }
                                        }
                                        i += continueCount / 3;
                                    }
                                    else if (continueCount == 2)
                                    {
                                        middleValue = (byte)((unduplicatedValue + nextValue) / 2);
                                        if (middleValue == 0x00) { break; }
                                        if (sync.Value.Data[i] != 0x00 && sync.Value.Data[i] != 0xFF) { sync.Value.Data[i] = middleValue; }
                                        i++;
                                    }
                                }

                                // The plateau restarts at the current index, which may now hold a
                                // midpoint value.
                                unduplicatedValue = sync.Value.Data[i];
                                duplicatedCount = 1;
                                firstIndex = i;
                            }
                        } // end isUp==false
                        else
                        {
                            // A turning point reached by a step of 2 and not landing on 0 or 0xFF
                            // has its whole plateau flattened to the midpoint, so 10,12,12,10
                            // becomes 10,11,11,10, and i moves past it. A differing sample always
                            // follows here, because isUp was only set to true on finding one.
                            if ((unduplicatedValue - nextValue) * (unduplicatedValue - nextValue) == 2 * 2
                                && nextValue != 0x00 && nextValue != 0xFF)
                            {
                                var continueCount = 1;
                                for (var j = i + 1; j < sync.Value.Data.Count; j++)
                                {
                                    if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                                    if (sync.Value.Data[j] != nextValue) { break; }
                                    continueCount++;
                                }
                                var middleValue = (byte)((unduplicatedValue + nextValue) / 2);
                                for (var j = i; j < i + continueCount; j++) { sync.Value.Data[j] = middleValue; }
                                i += continueCount;
                            }

                            unduplicatedValue = sync.Value.Data[i];
                            duplicatedCount = 1;
                            firstIndex = i;
                        } // end isUp==true 
                    } // end unduplicatedValue != nextValue 
                } // end for 
            });
        }

        /// <summary>
        /// 同期ごとに波形を調整する
        /// </summary>
        /// <param name="syncs">同期データが格納されたオブジェクト</param>
        /// <param name="cancellationToken">キャンセル用オブジェクト</param>
        private static void AdjustQioSignalBySyncRate(Dictionary<int, IxbeZoSync> syncs, CancellationToken cancellationToken)
        {
            // Finds runs of intermediate levels (values other than 0 and 0xFF) and retimes each
            // run once the 0 or 0xFF sample that ends it is reached. start equal to end means no
            // run is open, and a run still open at the end of Data is left as it is.
            Parallel.ForEach(syncs, sync =>
            {
                var start = -1;
                var end = -1;
                for (int i = 0; i < sync.Value.Data.Count; i++)
                {
                    if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                    if (sync.Value.Data[i] != 0 && sync.Value.Data[i] != 0xFF)
                    {
                        if (start == end) { start = i; } else { end = i; }
                    }
                    else
                    {
                        if (start != end)
                        {
                            var qioList = new List<byte>();
                            for (var j = start; j <= end; j++) { qioList.Add(sync.Value.Data[j]); }
                            // The closing 0 or 0xFF sample is passed on as the value that fills
                            // any samples the retimed run no longer covers.
                            var nextQioData = sync.Value.Data[end + 1];
                            // The body works on a copy and returns a list of the same length,
                            // which is written back over start..end.
                            qioList = AdjustQioSignalBySyncRateBody(qioList, sync.Value.Rate, nextQioData, cancellationToken);
                            for (var j = start; j <= end; j++) { sync.Value.Data[j] = qioList[j - start]; }
                        }
                        end = i;
                        start = i;
                    }
                }
            });
        }

        /// <summary>
        /// サンプリング周波数に沿って、波形を調整する
        /// </summary>
        /// <param name="qioData">波形を扱うオブジェクト</param>
        /// <param name="syncRate">同期周波数</param>
        /// <param name="nextQioData">変化する波形の終点の値</param>
        /// <param name="cancellationToken">キャンセル用オブジェクト</param>
        /// <returns>調整後の波形を扱うオブジェクト</returns>
        private static List<byte> AdjustQioSignalBySyncRateBody(IList<byte> qioData, int syncRate, byte nextQioData, CancellationToken cancellationToken)
        {
            // 入力データの複製
            var data = qioData.ToList();

            // 入力データがなくなったとき、早期リターン
            if (data.Count == 0) { return data; }

            // 連続した波の値と長さを格納するリストを初期化
            var waveStandardData = new List<byte>();
            var waveSpans = new List<int>();

            // 最初の波形の値と継続時間を用意
            var count = 0;
            // target is the value of the run being counted; count starts at 0 because the first
            // loop pass counts sample 0 itself.
            var target = qioData[0];

            // 入力データから、波形の値と長さのデータを作り格納する
            for (int i = 0; i < data.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                var current = data[i];
                // A change closes the previous run. Tracing [5,7,7]: sample 1 records (5,1), and
                // the last sample, equal to the open run, records (7,2) through the next branch. A
                // last sample that differs from its predecessor is never recorded, so its position
                // is left to the tail fill below.
                if (current != target)
                {
                    waveStandardData.Add(target);
                    waveSpans.Add(count);
                    target = current;
                    count = 1;
                    continue;
                }
                else if (i == data.Count - 1)
                {
                    waveStandardData.Add(target);
                    waveSpans.Add(count + 1);
                    target = current;
                    count = 1;
                    continue;
                }

                count++;
            }

            // gap carries each span's rounding remainder into the next span, so every cumulative
            // run boundary lands on the nearest multiple of syncRate, with an exact half rounding
            // down.
            var gap = 0;
            // マスタ同期クロックずれの修正
            for (var i = 0; i < waveSpans.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                waveSpans[i] += gap;
                // Trace with syncRate 10 and spans 14 and 17: 14 leaves 4, rounds down to 10 and
                // carries 4; then 17+4 = 21 leaves 1, rounds to 20 and carries 1. A remainder
                // above 5 rounds up instead and carries a negative amount. syncRate must not be 0.
                var threshold = waveSpans[i] % syncRate;
                if (threshold > syncRate / 2)
                {
                    waveSpans[i] += syncRate - threshold;
                    gap = -(syncRate - threshold);
                    continue;
                }
                waveSpans[i] -= threshold;
                gap = threshold;
            }
            var index = 0;
            // 波形データの生成・格納
            for (var i = 0; i < waveSpans.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                var span = waveSpans[i];
                var signal = waveStandardData[i];
                // Rounded-up spans can run past the data length; the index check clips the write
                // at the end of the list.
                for (var j = 0; j < span && index + j < data.Count; j++) { data[index + j] = signal; }
                index += span;
            }

            // 元データとの長さの差分を取得
            var sum = waveSpans.Sum();

            // 最後の元データの長さが足りないとき、値を補完
            var rest = data.Count - sum;
            // When the rounded spans cover fewer samples than the input, the uncovered tail takes
            // nextQioData; when they cover more, rest is negative and this loop does nothing.
            for (var i = 1; i <= rest; i++)
            {
                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                data[data.Count - i] = nextQioData;
            }

            return data;
        }

        /// <summary>
        /// 変曲点をQIO形式(NX1 EVOLUTION独自形式)に変換する
        /// </summary>
        /// <param name="syncs">同期データ</param>
        /// <param name="sampleRate">サンプリング周波数</param>
        /// <param name="cancellationToken">キャンセル用オブジェクト</param>
        /// <returns>QIO形式に変換された波形データ</returns>
        private static Dictionary<int, List<NX1Signal>> ConvertToTurningPoint(IDictionary<int, IxbeZoSync> syncs, int sampleRate, CancellationToken cancellationToken)
        {
            // 変換したデータの格納先
            var result = new Dictionary<int, List<NX1Signal>>();

            // 変換実施する
            foreach (var sync in syncs)
            {
                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                var syncResult = new List<NX1Signal>();

                // 変曲点を求める
                var conv = VoiceEncodeManager.DataConvertToTurningPoint(sync.Value.Data, sync.Value.Rate, MaximumValue);
                // The first point is always emitted, as an immediate change with a duration of 0.
                syncResult.Add(new NX1Signal((long)conv[0].X, (byte)conv[0].Y));

                for (var i = 1; i < conv.Count; i++)
                {
                    // A point that repeats the previous level produces no signal.
                    if (conv[i].Y == conv[i - 1].Y) { continue; }

                    // Points no more than one sync rate apart become immediate level changes.
                    // Longer spans become a timed transition whose duration, gap, is in
                    // milliseconds: 4410 samples at 44100 Hz give 100.
                    if (conv[i].X - conv[i - 1].X <= sync.Value.Rate)
                    {
                        syncResult.Add(new NX1Signal(conv[i].X, (byte)conv[i].Y));
                        continue;
                    }

                    var gap = (ulong)Math.Round((conv[i].X - conv[i - 1].X) * 1000d / sampleRate, MidpointRounding.AwayFromZero);
                    var qio = syncResult[syncResult.Count - 1];

                    long start;
                    // When the last signal sits on the segment's start sample, it is moved one
                    // sample earlier (never below 0), keeping its level and duration, so the
                    // transition can begin at that start sample.
                    if (qio.Sample == conv[i - 1].X)
                    {
                        start = qio.Sample - 1;
                        if (start < 0) { start = 0; }

                        syncResult.RemoveAt(syncResult.Count - 1);
                        syncResult.Add(new NX1Signal(start, qio.Level, qio.Difference));
                    }

                    start = conv[i - 1].X;
                    // The collision remains only when that move was clamped at sample 0; the
                    // transition then starts at sample 1.
                    if (syncResult[syncResult.Count - 1].Sample == start) { start++; }

                    // uint.MaxValue >> 20 is 4095, the longest duration one signal carries here,
                    // so shorter transitions fit in a single signal.
                    if (gap <= uint.MaxValue >> 20)
                    {
                        syncResult.Add(new NX1Signal(start, (byte)conv[i].Y, (short)gap));
                    }
                    else
                    {
                        // Longer transitions are split into 4095 ms pieces along a straight line
                        // from the previous level to the target. Each piece moves termination
                        // forward by round(4095*sampleRate/1000) samples and records the
                        // interpolated level there. For example, a gap of 10000 ms gives two full
                        // pieces and a final one of 1810 ms that reaches the target level.
                        var startSample = start;
                        var tilt = (double)(conv[i].Y - conv[i - 1].Y) / (conv[i].X - startSample);

                        var termination = start;
                        var same = start;
                        while (gap > uint.MaxValue >> 20)
                        {
                            termination += (long)Math.Round(((uint.MaxValue >> 20) * (long)sampleRate) / 1000d, MidpointRounding.AwayFromZero);
                            syncResult.Add(new NX1Signal(same, (byte)Math.Round(tilt * (termination - startSample) + conv[i - 1].Y, MidpointRounding.AwayFromZero), (short)(uint.MaxValue >> 20)));
                            gap -= uint.MaxValue >> 20;
                            // The next piece starts one sample after this piece ends.
                            same = termination + 1;
                        }

                        syncResult.Add(new NX1Signal(same, (byte)conv[i].Y, (short)gap));
                    }
                }

                // Each channel's signals are kept in the order they were produced;
                // GenerateDataFormat sorts them together with the marks.
                result.Add(sync.Key, syncResult);
            }

            return result;
        }

        /// <summary>
        /// NX1 EVOLUTION独自形式のフォーマットに合わせて変換を実行する
        /// </summary>
        /// <param name="syncs">同期のデータ群</param>
        /// <param name="marks">マークのデータ群</param>
        /// <param name="frameSize">差分波の強制更新間隔</param>
        /// <returns>NX1 EVOLUTION独自形式のフォーマット</returns>
        private static Tuple<List<int>, byte[]> GenerateDataFormat(Dictionary<int, List<NX1Signal>> syncs, IEnumerable<Mark> marks, int frameSize)
        {
            var encodeFormat = new List<byte>();
            var formatDatas = new List<NX1QIO>();

            // 同期データの格納
            foreach (var sync in syncs) { foreach (var signal in sync.Value) { signal.Channel = (byte)(sync.Key + 1); formatDatas.Add(signal); } }

            // マークの番号振り
            long index = 1;

            // マークデータの格納
            foreach (var mark in marks) { formatDatas.Add(new NX1Mark(mark.Position, (byte)mark.Number, (int)index)); index++; }

            // 同期・マーク順でソート
            formatDatas.Sort();

            // フレーム単位でデータを分ける
            var dic = new Dictionary<long, List<NX1QIO>>();
            // Items fall into frames by integer division: with frameSize 1000, sample 2500 goes to
            // frame 2. Because the list is sorted, frame keys are added in ascending order, and
            // frames without items get no entry.
            foreach (var data in formatDatas)
            {
                index = data.Sample / frameSize;
                if (!dic.ContainsKey(index)) { dic.Add(index, new List<NX1QIO>()); }
                dic[index].Add(data);
            }

            var start = new List<int>();

            // NX1 EVOLUTION独自形式のフォーマットの生成
            encodeFormat.AddRange(new byte[] { 3, 1, 1 });
            foreach (var frame in dic)
            {
                var border = frame.Key * frameSize;
                // start collects the first sample of each emitted frame, in the same order as the
                // frames appear in the byte stream.
                start.Add((int)border);

                for (var i = 0; i < frame.Value.Count; i++)
                {
                    // A position record comes before each new sample value within a frame. Its
                    // offset from the frame start is cast to ushort and written by BitConverter in
                    // the machine's byte order, so offsets must stay within 0–65535, which holds
                    // while frameSize is at most 65536.
                    if (i == 0 || frame.Value[i].Sample != frame.Value[i - 1].Sample)
                    {
                        encodeFormat.AddRange(new byte[] { 2, 2 });
                        encodeFormat.AddRange(BitConverter.GetBytes(((ushort)(frame.Value[i].Sample - border))));
                    }

                    if (frame.Value[i].IsMark)
                    {
                        // Bit 128 of the leading byte is set on every item except the last one in
                        // its frame.
                        encodeFormat.AddRange(new byte[] { (byte)(0 | (i == frame.Value.Count - 1 ? 0 : 128)), 1, frame.Value[i].Number });
                        continue;
                    }

                    // The signal payload is the channel, then the 2-byte duration in milliseconds,
                    // then the level.
                    encodeFormat.AddRange(new byte[] { (byte)(1 | (i == frame.Value.Count - 1 ? 0 : 128)), 4, frame.Value[i].Channel });
                    encodeFormat.AddRange(BitConverter.GetBytes(frame.Value[i].Difference));
                    encodeFormat.Add(frame.Value[i].Level);
                }

            }
            encodeFormat.AddRange(new byte[] { 4, 4, 0, 0, 0, 0 });

            return Tuple.Create(start, encodeFormat.ToArray());
        }

        /// <summary>
        /// 変数の初期化処理
        /// </summary>
        /// <param name="syncs">変換対象の同期データ</param>
        /// <param name="rateScale">同期周波数の倍率</param>
        /// <param name="originalLength">前加工後のデータ長</param>
        /// <param name="targetLength">変換処理後のデータ長</param>
        /// <param name="marks">変換対象のマーク</param>
        /// <param name="ioUsedChannel">出力に使われているI/Oチャンネル一覧</param>
        /// <param name="fillChannel">
        /// 使われていないチャンネルを全て使うか。
        /// trueの場合は存在しないチャンネルの入力をマウントする。
        /// falseの場合は一連のtrueの処理と同期処理をスキップする。
        /// </param>
        /// <param name="handler">進捗監視用オブジェクト</param>
        /// <param name="cancellationToken">処理中断用オブジェクト</param>
        /// <returns>整形した同期データ</returns>
        private static Tuple<Dictionary<int, IxbeZoSync>, List<Mark>> Initialization(IDictionary<int, TelrevanSync> syncs, double rateScale, int originalLength,
            int targetLength, IList<Mark> marks, IList<int> ioUsedChannel, bool fillChannel, IProgressHandler handler, CancellationToken cancellationToken)
        {
            // 進捗管理用
            var provider = new MultiTaskProgressProvider(syncs.Count, new RangeProgressHandler(handler, 0, 80));

            // 分割処理された同期データ格納用
            var verifiedSyncs = new Dictionary<int, IxbeZoSync>();

            // 格納先Indexの連番を数える
            var storageCount = 0;

            // Only channels listed in ioUsedChannel are kept, re-keyed 0, 1, 2 in the order the
            // input dictionary yields them, so input keys 2 and 5 become 0 and 1.
            foreach (var sync in syncs)
            {
                if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }

                var task = provider.CreateWrapperHandlerForTask();

                // 出力時に使われているチャンネルの場合のみ
                if (ioUsedChannel.IndexOf(sync.Key) != -1)
                {
                    // サンプル数が異なるなら、既存データを伸縮させて揃える
                    var rescaleSync = sync.Value.Count == targetLength
                        ? sync.Value
                        : new TelrevanSync(TelrevanFile.ExportActionNode(sync.Value, targetLength), sync.Value.InvertFlag,
                            (int)Math.Round(sync.Value.Rate * rateScale, MidpointRounding.AwayFromZero)) { Gamma = sync.Value.Gamma };

                    // 参照渡しを防ぐために配列のディープコピー
                    var copyData = rescaleSync.ToArray();
                    var dataList = new byte[copyData.Length];
                    Buffer.BlockCopy(copyData, 0, dataList, 0, dataList.Length);

                    // A sync that had to be resized uses the rate scaled by rateScale. A sync
                    // already at targetLength keeps its original rate, even when rateScale is not
                    // 1.
                    verifiedSyncs.Add(storageCount, new IxbeZoSync(rescaleSync.Rate, dataList));

                    // Indexを進めてカウントを増やす 
                    storageCount++;
                }

                // Progress is reported for every input sync, kept or not, so the reports match the
                // provider's count of syncs.Count.
                task.ProgressChange(100);
            }

            handler.ProgressChange(80);

            // 使われていないチャンネルを全て使うとき
            if (fillChannel)
            {
                // 出力に使われているチャンネルが0でないならば
                if (ioUsedChannel.Count != 0)
                {
                    // 入力側のチャンネル数と出力に使われているチャンネル数を比較して、
                    // 足りないチャンネル数分以下を実行する
                    while (verifiedSyncs.Count < ioUsedChannel.Count)
                    {
                        if (cancellationToken.IsCancellationRequested) { throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING); }
                        // Padding channels are all-zero arrays of targetLength. Their rate comes
                        // from the input sync under key 0, which must exist here.
                        verifiedSyncs.Add(storageCount, new IxbeZoSync((int)Math.Round(syncs[0].Rate * rateScale, MidpointRounding.AwayFromZero), new byte[targetLength]));
                        storageCount++;
                    }
                }
            }

            handler.ProgressChange(90);

            // Scriptマーク全取り出し
            var tmpMarks = new List<Mark>();

            // 前加工後データ長と加工後データ長が一致しているならば
            if (originalLength == targetLength)
            {
                // 編集後のマークデータを変数に格納して返す
                tmpMarks.AddRange(marks);
            }
            else
            {
                // 編集後のマークデータの位置を調整する
                var scale = (targetLength - 1) / (double)(originalLength - 1);
                // Positions are scaled so that the first and last samples map onto each other: an
                // original length of 101 and a target of 201 give 200/100 = 2, so position 50
                // becomes 100. originalLength must be above 1 on this path.
                tmpMarks.AddRange(marks.Select(mark => new Mark(Convert.ToUInt32(Math.Round(mark.Position * scale, MidpointRounding.AwayFromZero)), mark.Number)));
            }

            if (tmpMarks.Count != 0 && verifiedSyncs.Count == 0)
            {
                // When there are marks but no channel survived, one all-zero sync with rate 100 is
                // added under key 0, which becomes channel 1 in the output.
                verifiedSyncs.Add(0, new IxbeZoSync(100, new byte[targetLength]));
            }

            handler.ProgressChange(100);
            return Tuple.Create(verifiedSyncs, tmpMarks);
        }

        /// <summary>
        /// NX1 EVOLUTION独自形式データの保存用のクラス
        /// </summary>
        private class NX1Signal : NX1QIO
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sample">格納する波形の開始サンプル</param>
            /// <param name="level">変換している波形が変化する値</param>
            /// <param name="difference">サンプリング周波数によって生じた差分</param>
            internal NX1Signal(long sample, byte level, short difference = 0) : base(false, sample, level, difference) { }
        }

        /// <summary>
        /// NX1 EVOLUTION独自形式の保存用のクラス
        /// </summary>
        private class NX1Mark : NX1QIO
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sample">格納するマークの切り出しポイント</param>
            /// <param name="number">格納するマークのNo</param>
            /// <param name="index">並び替え用の冗長</param>
            internal NX1Mark(long sample, byte number, int index) : base(true, sample, number, 0, index) { }
        }

        /// <summary>
        /// 波形データとマークデータを格納する基底クラス
        /// </summary>
        private class NX1QIO : IComparable<NX1QIO>
        {
            /// <summary>
            /// For marks, the level argument is stored as Number, and Level and Difference stay 0;
            /// for signals, Number stays 0. Channel is set later by GenerateDataFormat.
            /// </summary>
            protected NX1QIO(bool isMark, long sample, byte level, short difference, int index = 0)
            {
                IsMark = isMark;
                Sample = sample;
                Index = index;

                if (IsMark) { Number = level; return; }

                Level = level;
                Difference = difference;

            }

            internal bool IsMark { get; }

            internal long Sample { get; set; }

            internal byte Channel { get; set; }

            internal short Difference { get; }

            internal byte Level { get; }

            internal byte Number { get; }

            internal int Index { get; }

            /// <summary>
            /// 自身の値と比較対象の値を比較し、
            /// 大小関係で返す為の値を返す。
            /// 
            /// 戻り値は以下の通り。
            /// ・自身が対象よりも小さい場合 ：-1
            /// ・自身と対象が等しい場合     ：0
            /// ・自身が対象よりも大きい場合 ：1
            /// </summary>
            /// <param name="other">比較対象の値</param>
            /// <returns></returns>
            public int CompareTo(NX1QIO other)
            {
                // other must not be null. Signals always have Index 0, so two signals with equal
                // sample and channel compare as equal.
                if (Sample > other.Sample) { return 1; }
                if (Sample < other.Sample) { return -1; }
                if (!IsMark && other.IsMark) { return 1; }
                if (IsMark && !other.IsMark) { return -1; }
                if (Number > other.Number) { return 1; }
                if (Number < other.Number) { return -1; }
                if (Channel > other.Channel) { return 1; }
                if (Channel < other.Channel) { return -1; }
                if (Index > other.Index) { return 1; }
                if (Index < other.Index) { return -1; }
                return 0;
            }
        }
    }
}
