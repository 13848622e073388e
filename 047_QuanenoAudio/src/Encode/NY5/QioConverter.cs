/*
 * Turns per-channel level tracks into a compact table of I/O state changes plus a per-sample flag
 * vector. The constructor runs the whole pipeline and the order matters. It selects and pads the
 * channels, splits each integer level step into half steps, snaps the in-between segments to the
 * channel rate, and expands each level into HIGH/LOW/NONE events. It then merges events on nearby
 * samples and packs every group of eight channels into a byte per sample. Finally it keeps only
 * samples that carry events, inserts mark entries, and exposes the result as QIOVector and
 * QIOTableVector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Quaneno.Audio.Telrevan;

namespace Quaneno.Audio.Encode.NY5
{
    /// <summary>
    /// All work happens in the constructor, which leaves its output in the two public vectors; the
    /// private lists are working state shared by the pipeline steps.
    /// </summary>
    internal class QioConverter : IDisposable
    {
        /// <summary>
        /// Selected channels renumbered 0..n-1 in the order the input dictionary enumerates them,
        /// so later steps index channels by this key rather than by the original channel number.
        /// </summary>
        private Dictionary<int, TelrevanSync> _syncs;
        /// <summary>
        /// One event list per channel, with one entry per sample once SetQIOSignal has run;
        /// AlignQIOData and QIOFormat index every channel by the same sample position.
        /// </summary>
        private Dictionary<int, List<QIOSignalType>> _qioSignals;
        /// <summary>
        /// Scratch byte for the group of eight channels being built in QIOFormat; SetQIOModule sets
        /// or clears one bit of it per channel.
        /// </summary>
        private byte _qioModuleData;
        private List<Mark> _marks;
        /// <summary>
        /// Keys 0, 1 and 2 hold one packed byte per sample for channels 0-7, 8-15 and 16-23.
        /// </summary>
        private Dictionary<int, List<byte>> _qioModuleDatas;
        /// <summary>
        /// One flag per sample, true when that sample produces entries in the table; MarkModify
        /// also sets it for slots it claims for marks.
        /// </summary>
        private List<bool> _sampleHasQIO;
        /// <summary>
        /// Last HIGH or LOW seen per channel, so a NONE sample keeps the previous level; 24 slots
        /// match the largest padded channel count.
        /// </summary>
        private QIOSignalType[] _ucPrevQIOSignal;
        /// <summary>
        /// Output words in sample order: each flagged sample adds one byte per eight-channel group,
        /// and each mark adds a word with bit 0x100 set.
        /// </summary>
        private List<ushort> _qioDataTable;

        /// <summary>
        /// One byte per sample, 1 where the sample has an entry in QIOTableVector and 0 otherwise.
        /// </summary>
        internal byte[] QIOVector { get; private set; }

        internal ushort[] QIOTableVector { get; private set; }

        /// <summary>
        /// The order of calls is required: each step reads what the previous one wrote, and
        /// MarkModify needs both the finished table and the sample flags.
        /// </summary>
        public QioConverter(Dictionary<int, TelrevanSync> syncs, List<Mark> marks, IList<int> IoUsedChannel, bool fillChannel)
        {
            
            this.Initialization(syncs, marks, IoUsedChannel, fillChannel);
            this.IncreaseResolution();
            this.AdjustQioSignalBySyncRate();
            this.SetQIOSignal();
            this.ConvertQIOFormat(IoUsedChannel);

            // Runs last so that mark words are placed among the complete module-byte entries and
            // the slots they claim are reflected in QIOVector.
            this.MarkModify();
            this.QIOTableVector = new ushort[this._qioDataTable.Count];
            for (int i = 0; i < this._qioDataTable.Count; i++)
            {
                this.QIOTableVector[i] = this._qioDataTable[i];
            }

            this.QIOVector = new byte[this._sampleHasQIO.Count];
            for (int i = 0; i < this._sampleHasQIO.Count; i++)
            {
                this.QIOVector[i] = (byte)(this._sampleHasQIO[i] ? 1 : 0);
            }

            // The lists are emptied once their contents are copied into the arrays, so only
            // QIOVector and QIOTableVector carry the result.
            this._qioDataTable.Clear();
            this._sampleHasQIO.Clear();
                        
        }

        /// <summary>
        /// Builds the working channel set and allocates every collection the later steps assume
        /// exists; the padding channels copy length, InvertFlag and Rate from syncs[0], so the
        /// input must contain key 0.
        /// </summary>
        private void Initialization(Dictionary<int, TelrevanSync> syncs, List<Mark> marks, IList<int> IoUsedChannel, bool fillChannel)
        {
            this._syncs = new Dictionary<int, TelrevanSync>();
            var j = 0;
            foreach (var kv in syncs) 
            {
                // A channel is kept only if its key appears in IoUsedChannel; the kept ones get
                // consecutive keys j regardless of their original key.
                if (IoUsedChannel.IndexOf(kv.Key) != -1)
                {
                    this._syncs.Add(j, kv.Value.Clone());
                    j++;
                }
            }

            // With fillChannel set, missing used channels are replaced by all-zero tracks so the
            // channel count reaches IoUsedChannel.Count.
            if (fillChannel)
            {
                if (IoUsedChannel.Count != 0)
                {
                    while (this._syncs.Count < IoUsedChannel.Count)
                    {
                        this._syncs.Add(j, new TelrevanSync(new byte[syncs[0].Data.Count].ToList(), syncs[0].InvertFlag, syncs[0].Rate));
                        j++;
                    }
                }
            }

            // The count is then padded with zero tracks up to 4, 8, 16 or 24, the sizes the
            // packing in QIOFormat and CompareQiodata handles; for example 5 channels become 8 and
            // 9 become 16.
            while (this._syncs.Count != 0 && (this._syncs.Count != 4 && this._syncs.Count != 8 && this._syncs.Count != 16 && this._syncs.Count != 24))
            {
                this._syncs.Add(j, new TelrevanSync(new byte[syncs[0].Data.Count].ToList(), syncs[0].InvertFlag, syncs[0].Rate));
                j++;
            }

            this._marks = marks;
            this._qioSignals = new Dictionary<int, List<QIOSignalType>>();
            this._qioModuleDatas = new Dictionary<int, List<byte>>();
            this._sampleHasQIO = new List<bool>();
            // Default entries are replaced on sample 0 by SetQIOModule before they are read.
            this._ucPrevQIOSignal = new QIOSignalType[24];
            this._qioDataTable = new List<ushort>();

            foreach (var kv in this._syncs)
            {
                this._qioSignals.Add(kv.Key, new List<QIOSignalType>());
            }


            // Three byte lists are created even when fewer groups are used; only the ones the
            // channel count reaches get filled.
            for (int i = 0; i < 3; i++)
            {
                this._qioModuleDatas.Add(i, new List<byte>());
            }
        }

        /// <summary>
        /// Doubles every level and then fills odd half-steps between neighbouring runs whose
        /// original values differed by 1, giving each step an intermediate level; Data[0] is read,
        /// so every track must be non-empty.
        /// </summary>
        private void IncreaseResolution()
        {
           

            Parallel.ForEach(_syncs, sync =>
            {
                // After doubling, the levels the later steps treat as limits are 0 and 200, and
                // every original step of 1 becomes a difference of 2.
                for (int i = 0; i < sync.Value.Data.Count; i++)
                {
                    sync.Value.Data[i] *= 2;
                }

                int count = 1;
                int j = 0;
                byte prev = sync.Value.Data[0];
                for (int i = 1; i < sync.Value.Data.Count; i++)
                {
                    byte current = sync.Value.Data[i];

                    if (prev == sync.Value.Data[i])
                    {
                        count++;
                        continue;
                    }

                    // ud ends true when the new run at i is a one-sided spike or dip, meaning the
                    // next different value turns back, and false for a monotonic step or when no
                    // different value follows.
                    var ud = false;

                    if (prev < current)
                    {
                        // up 
                        for (int k = i + 1; k < sync.Value.Data.Count; k++)
                        {
                            if (sync.Value.Data[k] != current)
                            {
                                ud = sync.Value.Data[k] < current;
                                break;
                            }                            
                        }
                    }
                    else 
                    {
                        // down
                        for (int k = i + 1; k < sync.Value.Data.Count; k++)
                        {
                            if (sync.Value.Data[k] != current)
                            {
                                ud = sync.Value.Data[k] > current;
                                break;
                            }
                        }                        
                    }

                    // Monotonic step: the half-step is placed on one side of the boundary
                    // depending on how long the previous run was.
                    if (!ud)
                    {
                        if (count > 1)
                        {
                            // The squared difference equals 4 exactly when the two levels differ
                            // by 2, which is one original unit.
                            if ((prev - current) * (prev - current) == 4)
                            {
                                var fillValue = (byte)((prev + current) / 2);
                                // The second half of the previous run takes the midpoint, skipping
                                // samples at 0 or 200. Example: 10,10,10,10 then 12 gives j=0 and
                                // count=4, so indexes 2 and 3 become 11.
                                for (int k = j + count / 2; k < i; k++)
                                {
                                    if (fillValue == 0)
                                    {
                                        break;
                                    }
                                    if (sync.Value.Data[k] != 0 && sync.Value.Data[k] != 200)
                                    {
                                        sync.Value.Data[k] = fillValue;
                                    }
                                }
                            }
                            prev = sync.Value.Data[i];
                            count = 1;
                            j = i;
                        }
                        else
                        {
                            if ((prev - current) * (prev - current) == 4)
                            {
                                // The previous run was a single sample, so the length of the new
                                // run is measured instead and the midpoint goes at its start.
                                int runLength = 1;
                                for (int k = i + 1; k < sync.Value.Data.Count; k++)
                                {
                                    if (sync.Value.Data[k] != current)
                                    {
                                        break;
                                    }
                                    runLength++;
                                }

                                // For a run longer than 2, its first third is filled and skipped;
                                // for a run of 6, indexes i and i+1 become the midpoint and i
                                // moves ahead by 2.
                                if (runLength > 2)
                                {
                                    var fillValue = (byte)((prev + current) / 2);
                                    for (int k = i; k < i + runLength / 3; k++)
                                    {
                                        if (fillValue == 0)
                                        {
                                            break;
                                        }
                                        if (sync.Value.Data[k] != 0 && sync.Value.Data[k] != 200)
                                        {
                                            sync.Value.Data[k] = fillValue;
                                        }
                                    }
                                    i = i + runLength / 3;
                                }
                                else if (runLength == 2)
                                {
                                    // A run of exactly 2 gets the midpoint on its first sample
                                    // only.
                                    var fillValue = (byte)((prev + current) / 2);
                                    if (fillValue == 0)
                                    {
                                        break;
                                    }
                                    if (sync.Value.Data[i] != 0 && sync.Value.Data[i] != 200)
                                    {
                                        sync.Value.Data[i] = fillValue;
                                    }
                                    i++;
                                }
                            }

                            prev = sync.Value.Data[i];
                            count = 1;
                            j = i;
                        }
                    }
                    else
                    {
                        // Spike or dip: the whole run of current becomes the midpoint, halving the
                        // excursion; a run at 0 or 200 is left alone. For example, 10,12,10
                        // becomes 10,11,10.
                        if ((prev - current) * (prev - current) == 4 && current != 0 && current != 200)
                        {
                            int runLength = 1;
                            for (int k = i + 1; k < sync.Value.Data.Count; k++)
                            {
                                if (sync.Value.Data[k] != current)
                                {
                                    break;
                                }
                                runLength++;
                            }

                            var fillValue = (byte)((prev + current) / 2);
                            for (int k = i; k < i + runLength; k++)
                            {
                                sync.Value.Data[k] = fillValue;
                            }
                            // The loop's own i++ then moves one sample past the end of the
                            // replaced run.
                            i = i + runLength;
                        }

                        prev = sync.Value.Data[i];
                        count = 1;
                        j = i;
                    }
                }
            });
        }

        /// <summary>
        /// Splits each track into segments of in-between levels bounded by samples at 0 or 200 and
        /// snaps the level changes inside each segment to multiples of the channel rate.
        /// </summary>
        private void AdjustQioSignalBySyncRate()
        {
            Parallel.ForEach(_syncs, sync =>
            {
                var firstIndex = -1;
                var secondIndex = -1;
                for (int i = 0; i < sync.Value.Data.Count; i++)
                {
                    // A sample at 0 or 200 closes the segment collected since the last such
                    // sample; the segment is rewritten in place and a new one starts after it.
                    if (sync.Value.Data[i] == 0 || sync.Value.Data[i] == 200)
                    {
                        // Equal indexes mean no segment is open; if only one sample lies between
                        // two limit samples, firstIndex is past secondIndex, the copied list is
                        // empty, and the body returns unchanged.
                        if (firstIndex != secondIndex)
                        {
                            List<byte> qioData = new List<byte>();
                            for (int j = firstIndex; j <= secondIndex; j++)
                            {
                                qioData.Add(sync.Value.Data[j]);
                            }

                            // secondIndex + 1 is the limit sample that closed the segment; its
                            // value is used to fill the segment's tail.
                            var nextQioData = sync.Value.Data[secondIndex + 1];
                            this.AdjustQioSignalBySyncRateBody(ref qioData, sync.Value.Rate, nextQioData);

                            for (int j = firstIndex; j <= secondIndex; j++)
                            {
                                sync.Value.Data[j] = qioData[j - firstIndex];
                            }
                        }

                        secondIndex = i;
                        firstIndex = i;
                        continue;
                    }

                    if (firstIndex == secondIndex)
                    {
                        firstIndex = i;
                        continue;
                    }

                    secondIndex = i;
                }
            });
        }

        /// <summary>
        /// Snaps run boundaries inside one segment to multiples of syncRate, which is used as a
        /// modulus and so must be non-zero.
        /// </summary>
        private void AdjustQioSignalBySyncRateBody(ref List<byte> qioData, int syncRate, byte nextQioData)
        {
            if (qioData == null || qioData.Count == 0) return;

            List<byte> qio = new List<byte>();
            List<int> indexs = new List<int>();
            var prevQioData = qioData[0];
            var count = 0;
            // Builds the run values and lengths; the final run is never appended, so it keeps
            // whatever positions remain after the rewrite.
            foreach (var d in qioData)
            {
                if (d != prevQioData)
                {
                    qio.Add(prevQioData);
                    indexs.Add(count);
                    prevQioData = d;
                    count = 1;
                }
                else
                {
                    count++;
                }
            }

            var offset = 0;

            // Each length is rounded to the nearest multiple of syncRate and the rounding error is
            // carried into the next run. With rate 4 and lengths 5,6: 5 becomes 4 and carries +1,
            // so 7 becomes 8 and carries -1. A run can round down to 0 and vanish.
            for (int i = 0; i < indexs.Count; i++)
            {
                indexs[i] += offset;
                var rest = indexs[i] % syncRate;
                if (rest > syncRate / 2)
                {
                    indexs[i] += syncRate - rest;
                    offset = -(syncRate - rest);
                }
                else
                {
                    indexs[i] -= rest;
                    offset = rest;
                }
            }

            // Rewrites the segment from the start with the snapped lengths, stopping at the
            // segment end if rounding up overruns it.
            int n = 0;
            for (int i = 0; i < indexs.Count; i++)
            {
                var current = indexs[i];
                var prev = qio[i];
                for (int j = 0; j < current && n + j < qioData.Count; j++)
                {
                    qioData[n + j] = prev;
                }
                n += current;
            }

            // The last Count % syncRate samples take the following limit value. With 13 samples
            // and rate 4, only the last sample changes.
            var tailLength = qioData.Count % syncRate;
            for (int i = 1; i <= tailLength; i++)
            {
                qioData[qioData.Count - i] =nextQioData;
            }
        }

        /// <summary>
        /// Expands each level into a PWM-like event stream: within each period of Rate samples,
        /// level/200 of the samples are high. Each period emits HIGH at its first high sample, LOW
        /// at its first low sample, and NONE elsewhere.
        /// </summary>
        private void SetQIOSignal()
        {
            Parallel.ForEach(_syncs, sync =>
            {

                int i, j;
                i = j = 0;
                // Odd-length tracks get their last sample repeated so the length is even; the main
                // loop stops three samples before the end, and the tail is filled afterwards.
                if (sync.Value.Data.Count % 2 != 0)
                {
                    sync.Value.Data.Add(sync.Value.Data[sync.Value.Data.Count - 1]);
                }

                int size = sync.Value.Data.Count - 3;
                while (j < size)
                {
                    // j advances while the level repeats; a change, or reaching the scan limit,
                    // closes the run i..j.
                    if (sync.Value.Data[j] != sync.Value.Data[j + 1] || j == size - 1)
                    {

                        int count = j + 1 - i;
                        int countHighOfRate;
                        int countLowOfRate;
                        // A run at least one period long uses a full period. With Rate 4 and level
                        // 100, high is ceil(4*100/200)=2 and low is 2, giving H,N,L,N repeated.
                        if (count >= sync.Value.Rate)
                        {
                            countHighOfRate = (int)Math.Ceiling((float)sync.Value.Rate * sync.Value.Data[j] / 200);
                            countLowOfRate = sync.Value.Rate - countHighOfRate;
                            if (countLowOfRate < 0)
                            {
                                countLowOfRate = 0;
                            }
                            
                            
                        }
                        else
                        {
                            // A run shorter than a period scales the high time to the run and
                            // rounds down, so a 3-sample run at level 100 gets 1 high and 2 low.
                            countHighOfRate = (int)((float)count * sync.Value.Data[j] / 200);
                            countLowOfRate = count - countHighOfRate;
                            if (countLowOfRate < 0)
                            {
                                countLowOfRate = 0;
                            }
                        }

                        bool upDown = false;

                        int k = i;
                        // Level 0 has no high time, so the run becomes one LOW followed by NONE.
                        if (countHighOfRate == 0)
                        {
                            for (k = i; k < j + 1; k++)
                            {
                                this._qioSignals[sync.Key].Add(k == i ? QIOSignalType.LOW : QIOSignalType.NONE);
                            }
                            i = k;
                        }

                        // Full level has no low time, so the run becomes one HIGH followed by
                        // NONE.
                        if (countLowOfRate == 0)
                        {
                            for (k = i; k < j + 1; k++)
                            {
                                this._qioSignals[sync.Key].Add(k == i ? QIOSignalType.HIGH : QIOSignalType.NONE);
                            }
                        }

                        // Mixed level: whole periods are emitted until k passes j; the last period
                        // may run past the run's end into the next samples so it is completed.
                        if (countHighOfRate != 0 && countLowOfRate != 0)
                        {
                            while (k < j + 1)
                            {
                                var cnt = 0;

                                if (k == size && k == j)
                                {
                                    this._qioSignals[sync.Key].Add(QIOSignalType.NONE);
                                    k++;
                                    continue;
                                }

                                while (k < size && cnt < countHighOfRate)
                                {
                                    if (k < j + 1)
                                    {
                                        this._qioSignals[sync.Key].Add(cnt == 0 ? QIOSignalType.HIGH : QIOSignalType.NONE);
                                        cnt++;
                                        k++;
                                    }
                                    else
                                    {
                                        // While spilling past the run, the period is cut short at
                                        // the first sample where the next level is 0 or 200, so a
                                        // limit level starts on time.
                                        if (sync.Value.Data[j + 1] != sync.Value.Data[k + 1])
                                        {
                                            if (sync.Value.Data[k + 1] == 0 || sync.Value.Data[k + 1] == 200)
                                            {
                                                upDown = true;
                                            }
                                        }

                                        this._qioSignals[sync.Key].Add(cnt == 0 ? QIOSignalType.HIGH : QIOSignalType.NONE);
                                        cnt++;
                                        k++;

                                        if (upDown)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (upDown)
                                {
                                    break;
                                }

                                cnt = 0;

                                while (k < size && cnt < countLowOfRate)
                                {
                                    if (k < j + 1)
                                    {
                                        this._qioSignals[sync.Key].Add(cnt == 0 ? QIOSignalType.LOW : QIOSignalType.NONE);
                                        cnt++;
                                        k++;
                                    }
                                    else
                                    {
                                        if (sync.Value.Data[j + 1] != sync.Value.Data[k + 1])
                                        {
                                            if (sync.Value.Data[k + 1] == 0 || sync.Value.Data[k + 1] == 200)
                                            {
                                                upDown = true;
                                            }
                                        }

                                        this._qioSignals[sync.Key].Add(cnt == 0 ? QIOSignalType.LOW : QIOSignalType.NONE);
                                        cnt++;
                                        k++;

                                        if (upDown)
                                        {
                                            break;
                                        }
                                    }
                                }


                            }
                        }



                        // The next run starts where emission stopped, which is past j when the
                        // last period spilled over.
                        i = k;
                        j = i;
                    }
                    else
                    {
                        j++;
                    }
                }

                // After the scan, the missing tail is filled so each channel has at least one
                // signal per sample.
                if (this._qioSignals[sync.Key].Count >= sync.Value.Data.Count)
                {
                    return;
                }
                // The rounded-up mean of the tail samples (read one position back) decides the
                // fill: a full-level tail starts with HIGH, any other tail gets only NONE, keeping
                // the last level.
                var qioSignalCnt = sync.Value.Data.Count - this._qioSignals[sync.Key].Count;
                int sum = 0;
                for (int qioIndex = 0; qioIndex < qioSignalCnt; qioIndex++)
                {
                    sum += sync.Value.Data[sync.Value.Data.Count - qioSignalCnt + qioIndex - 1];
                }

                if ((int)Math.Ceiling((double)sum / qioSignalCnt) == 200)
                {
                    this._qioSignals[sync.Key].Add(QIOSignalType.HIGH);

                    for (int t = 0; t < qioSignalCnt - 1; t++)
                    {
                        this._qioSignals[sync.Key].Add(QIOSignalType.NONE);
                    }
                }
                else
                {
                    for (int t = 0; t < qioSignalCnt; t++)
                    {
                        this._qioSignals[sync.Key].Add(QIOSignalType.NONE);
                    }
                }
            });
        }

        /// <summary>
        /// Runs the three format steps in order: shift events, pack per-sample bytes and flags,
        /// then build the table from them.
        /// </summary>
        private void ConvertQIOFormat(IList<int> IoUsedChannel)
        {
            this.AlignQIOData();
            this.QIOFormat();
            this.CompareQiodata(IoUsedChannel);
        }

        /// <summary>
        /// Moves events by one sample so that events on two or three neighbouring samples share one
        /// sample whenever no channel has events on both; this reduces the number of flagged
        /// samples. Channel 0's list length is used as the sample count for all channels.
        /// </summary>
        private void AlignQIOData()
        {
            var sampleCount = this._qioSignals[0].Count;            
            for (int i = 0; i < sampleCount - 3; i++)
            {
                uint HLRn = 0; // QIOSignalType.HIGH || QIOSignalType.LOW || NONE in Current  Sample( Nn(현재 샘플에 대해 모듈 n의 QIO신호가 H,L,N인지 판별))
                uint HLRn1 = 0; //Next Sample
                uint HLRn2 = 0; // Next Sample + 1
                for (int m = 0; m < this._syncs.Count; m++)
                {
                    if (this._qioSignals[m][i] != QIOSignalType.NONE)
                    {
                        HLRn |= (uint)(0x01 << m);
                    }

                    if (this._qioSignals[m][i + 1] != QIOSignalType.NONE)
                    {
                        HLRn1 |= (uint)(0x01 << m);
                    }

                    if (this._qioSignals[m][i + 2] != QIOSignalType.NONE)
                    {
                        HLRn2 |= (uint)(0x01 << m);
                    }
                }

                // Bit m of each mask is set when channel m has an event at i, i+1 or i+2; the
                // intersection tests below check that merged events never collide on the same
                // channel.
                if ((HLRn) != 0)
                {
                    // Events at i and i+1 only: i+1 is pulled into i, and both samples are
                    // skipped.
                    if ((HLRn1) != 0 && (HLRn2) == 0)
                    {
                        if ((HLRn & HLRn1) == 0)
                        {
                            for (var m = 0; m < this._syncs.Count; m++)
                            {
                                if (this._qioSignals[m][i + 1] != QIOSignalType.NONE)
                                {
                                    this._qioSignals[m][i] = this._qioSignals[m][i + 1];
                                    this._qioSignals[m][i + 1] = QIOSignalType.NONE;
                                }
                            }
                            i++;
                        }
                    }
                    else if ((HLRn1) == 0 && (HLRn2) != 0)
                    {
                        // Events at i and i+2 with a gap between: both move into the middle sample
                        // i+1, and the scan continues after i+2.
                        if ((byte)(HLRn & HLRn2) == 0)
                        {
                            for (var m = 0; m < this._syncs.Count; m++)
                            {
                                if (this._qioSignals[m][i] != QIOSignalType.NONE)
                                {
                                    this._qioSignals[m][i + 1] = this._qioSignals[m][i];
                                    this._qioSignals[m][i] = QIOSignalType.NONE;
                                }
                                else if (this._qioSignals[m][i + 2] != QIOSignalType.NONE)
                                {
                                    this._qioSignals[m][i + 1] = this._qioSignals[m][i + 2];
                                    this._qioSignals[m][i + 2] = QIOSignalType.NONE;
                                }
                            }
                            i = i + 2;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    else if ((HLRn1) != 0 && (HLRn2) != 0)
                    {
                        // Events on all three samples: if all three masks are disjoint they gather
                        // at i+1; if only i and i+2 overlap, i+1 merges back into i instead.
                        if ((HLRn1 & HLRn2) == 0)
                        {
                            if ((HLRn & HLRn1) == 0)
                            {
                                if ((HLRn & HLRn2) == 0)
                                {
                                    for (var m = 0; m < this._syncs.Count; m++)
                                    {
                                        if (this._qioSignals[m][i] != QIOSignalType.NONE)
                                        {
                                            this._qioSignals[m][i + 1] = this._qioSignals[m][i];
                                            this._qioSignals[m][i] = QIOSignalType.NONE;
                                        }
                                        else if (this._qioSignals[m][i + 2] != QIOSignalType.NONE)
                                        {
                                            this._qioSignals[m][i + 1] = this._qioSignals[m][i + 2];
                                            this._qioSignals[m][i + 2] = QIOSignalType.NONE;
                                        }
                                    }
                                    i = i + 2;
                                }
                                else
                                {
                                    for (var m = 0; m < this._syncs.Count; m++)
                                    {
                                        if (this._qioSignals[m][i + 1] != QIOSignalType.NONE)
                                        {
                                            this._qioSignals[m][i] = this._qioSignals[m][i + 1];
                                            this._qioSignals[m][i + 1] = QIOSignalType.NONE;
                                        }
                                    }
                                    i++;
                                }
                            }
                            else
                            {
                                i++;
                            }
                        }
                        else if ((HLRn & HLRn1) == 0)
                        {
                            // i+1 and i+2 overlap but i and i+1 do not, so i+1 still merges into
                            // i.
                            for (var m = 0; m < this._syncs.Count; m++)
                            {
                                if (this._qioSignals[m][i + 1] != QIOSignalType.NONE)
                                {
                                    this._qioSignals[m][i] = this._qioSignals[m][i + 1];
                                    this._qioSignals[m][i + 1] = QIOSignalType.NONE;
                                }
                            }
                            i++;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    else
                    {
                        // Only sample i has events; i+1 and i+2 are empty, so the scan jumps to
                        // i+3.
                        i = i + 2;
                    }
                }
            }
        }

        /// <summary>
        /// For every sample it builds the packed bytes of each eight-channel group and records
        /// whether any channel had an event there.
        /// </summary>
        private void QIOFormat()
        {
            var count = this._qioSignals[0].Count;
            for (var i = 0; i < count; i++)
            {
                var sampleHasQIO = false;

                for (var qioIndex = 0; qioIndex < this._syncs.Count; qioIndex++)
                {
                    switch (qioIndex)
                    {
                        case 0:
                        case 8:
                        case 16:
                            // The scratch byte restarts at the first channel of each group; every
                            // bit is then rewritten from the channel's current or held level.
                            this._qioModuleData = 0;
                            break;
                        default:
                            break;
                    }

                    if (this.SetQIOModule(qioIndex, i))
                    {
                        sampleHasQIO = true;
                    }

                    // A group's byte is stored after its last channel, either 7, 15 or 23, or the
                    // final channel when the group is partial, as with 4 channels where channel 3
                    // closes group 0.
                    if (qioIndex == 7 || (qioIndex < 7 && qioIndex == this._syncs.Count - 1))
                    {
                        this._qioModuleDatas[0].Add(this._qioModuleData);
                    }
                    else if (qioIndex == 15 || (qioIndex > 7 && qioIndex < 15 && qioIndex == this._syncs.Count - 1))
                    {
                        this._qioModuleDatas[1].Add(this._qioModuleData);
                    }
                    else if (qioIndex == 23 || (qioIndex > 15 && qioIndex < 23 && qioIndex == this._syncs.Count - 1))
                    {
                        this._qioModuleDatas[2].Add(this._qioModuleData);
                    }
                }
                // One flag per sample, so _sampleHasQIO lines up index for index with the
                // per-group byte lists.
                _sampleHasQIO.Add(sampleHasQIO);
            }
        }

        /// <summary>
        /// Resolves one channel at one sample to a HIGH or LOW bit in the scratch byte and reports
        /// whether that sample carries an explicit event for the channel.
        /// </summary>
        private bool SetQIOModule(int qioIndex, int sampleIndex)
        {
            var sampleHasQIO = false;
            var qioSignal = this._qioSignals[qioIndex][sampleIndex];

            // Sample 0 always counts as an event, and a NONE there starts the channel at LOW, so
            // every channel has a held level from then on.
            if (sampleIndex == 0) // H, L
            {
                if (qioSignal == QIOSignalType.NONE)
                {
                    this._ucPrevQIOSignal[qioIndex] = QIOSignalType.LOW;
                    qioSignal = this._ucPrevQIOSignal[qioIndex];
                }
                else
                {
                    this._ucPrevQIOSignal[qioIndex] = qioSignal;
                }
                sampleHasQIO = true;
            }
            else // H, N, L
            {
                // Later NONE entries reuse the held level and do not flag the sample; only a real
                // HIGH or LOW updates the held level.
                if (qioSignal == QIOSignalType.NONE)
                {
                    qioSignal = this._ucPrevQIOSignal[qioIndex];
                }
                else
                {
                    this._ucPrevQIOSignal[qioIndex] = qioSignal;
                    sampleHasQIO = true;
                }
            }

            // Channel 13, for example, is bit 5 of group 1's byte.
            int modIndex = qioIndex % 8;

            switch (qioSignal)
            {
                case QIOSignalType.HIGH:
                    this._qioModuleData |= (byte)(1 << modIndex);
                    break;
                case QIOSignalType.LOW:
                    // The XOR yields a mask with every bit except modIndex set, so the AND clears
                    // only that channel's bit.
                    this._qioModuleData &= (byte)(ushort.MaxValue ^ (1 << modIndex));
                    break;
                default:
                    break;
            }
            return sampleHasQIO;
        }

        /// <summary>
        /// Inserts one word 0x100 | mark.Number per mark at the table position that matches
        /// mark.Position in samples, flagging a sample slot for it so the flags and table entries
        /// stay matched.
        /// </summary>
        private void MarkModify()
        {
            // u is the number of table words per flagged sample: 1 for up to 8 channels, 2 for up
            // to 16, and 3 otherwise.
            var u = 3;
            if (this._syncs.Count <= 8)
            {
                u = 1;
            }
            else if (this._syncs.Count <= 16)
            {
                u = 2;
            }

            foreach (var mark in this._marks)
            {
                var count = 0;
                int i = 0;

                // Counts table words before the mark's sample by walking flagged samples. Module
                // bytes are masked to 0xFF, so a word with bits in 0x300 can only be an earlier
                // mark and takes one word instead of u.
                for (i = 0; i < (long)mark.Position; i++)
                {
                    if (this._sampleHasQIO[i] && count < this._qioDataTable.Count)
                    {
                        if ((ushort)(this._qioDataTable[count] & 0x300) != 0)
                        {
                            count++;
                        }
                        else
                        {
                            count += u;
                        }
                    }
                }

                // The mark's sample already has an entry: the mark goes after that entry, and the
                // next unflagged sample is flagged so that one extra flag accounts for the
                // inserted word.
                if (this._sampleHasQIO[i])
                {
                    i++;
                    if ((ushort)(this._qioDataTable[count] & 0x300) != 0)
                    {
                        count++;
                    }
                    else
                    {
                        count += u;
                    }

                    for (; i < this._sampleHasQIO.Count; i++)
                    {
                        if (!this._sampleHasQIO[i])
                        {
                            this._sampleHasQIO[i] = true;
                            break;
                        }
                    }

                    // Inserting shifts the following entries, and later marks account for this
                    // through the 0x300 test.
                    this._qioDataTable.Insert(count, (ushort)(0x100 | mark.Number));
                }
                else
                {
                    // The mark's sample has no entry, so that sample itself is flagged for the
                    // mark, and the word is appended when count already reaches the end of the
                    // table.
                    this._sampleHasQIO[i] = true;
                    if (this._qioDataTable.Count <= count)
                    {
                        this._qioDataTable.Add((ushort)(0x100 | mark.Number));
                    }
                    else
                    {
                        this._qioDataTable.Insert(count, (ushort)(0x100 | mark.Number));
                    }
                }
            }

        }

        /// <summary>
        /// Builds the table from the packed bytes: sample 0 always contributes, and each later
        /// sample contributes only if flagged, one word per group in group order.
        /// </summary>
        private void CompareQiodata(IList<int> IoUsedChannel)
        {
            int count = this._sampleHasQIO.Count;
            // The number of groups follows the padded channel count: up to 8 channels use one
            // byte, up to 16 use two, and otherwise three.
            if (this._syncs.Count <= 8)
            {
                byte data3 = (byte)(this._qioModuleDatas[0][0] & 0xFF);
                uint temp1 = data3;
                this._qioDataTable.Add((ushort)temp1);
            }
            else if (this._syncs.Count > 8 && this._syncs.Count <= 16)
            {
                byte data3 = (byte)(this._qioModuleDatas[0][0] & 0xFF);
                byte data4 = (byte)(this._qioModuleDatas[1][0] & 0xFF);
                uint temp1 = data3;
                uint temp2 = data4;
                this._qioDataTable.Add((ushort)temp1);
                this._qioDataTable.Add((ushort)temp2);
            }
            else
            {
                byte data3 = (byte)(this._qioModuleDatas[0][0] & 0xFF);
                byte data4 = (byte)(this._qioModuleDatas[1][0] & 0xFF);
                byte data5 = (byte)(this._qioModuleDatas[2][0] & 0xFF);
                uint temp1 = data3;
                uint temp2 = data4;
                uint temp3 = data5;
                this._qioDataTable.Add((ushort)temp1);
                this._qioDataTable.Add((ushort)temp2);
                this._qioDataTable.Add((ushort)temp3);
            }

            // Starts at 1 because sample 0 was written above; a sample where nothing changed adds
            // nothing, since its levels equal the held state.
            for (var i = 1; i < count; i++)
            {
                if (this._sampleHasQIO[i])
                {
                    if (this._syncs.Count <= 8)
                    {
                        byte data3 = (byte)(this._qioModuleDatas[0][i] & 0xFF);
                        uint temp1 = data3;
                        this._qioDataTable.Add((ushort)temp1);
                    }
                    else if (this._syncs.Count > 8 && this._syncs.Count <= 16)
                    {
                        byte data3 = (byte)(this._qioModuleDatas[0][i] & 0xFF);
                        byte data4 = (byte)(this._qioModuleDatas[1][i] & 0xFF);
                        uint temp1 = data3;
                        uint temp2 = data4;
                        this._qioDataTable.Add((ushort)temp1);
                        this._qioDataTable.Add((ushort)temp2);
                    }
                    else
                    {
                        byte data3 = (byte)(this._qioModuleDatas[0][i] & 0xFF);
                        byte data4 = (byte)(this._qioModuleDatas[1][i] & 0xFF);
                        byte data5 = (byte)(this._qioModuleDatas[2][i] & 0xFF);
                        uint temp1 = data3;
                        uint temp2 = data4;
                        uint temp3 = data5;
                        this._qioDataTable.Add((ushort)temp1);
                        this._qioDataTable.Add((ushort)temp2);
                        this._qioDataTable.Add((ushort)temp3);
                    }
                }
            }

        }
           

        #region IDisposable Members

        /// <summary>
        /// Same as Dispose.
        /// </summary>
        public void Close()
        {
            this.Dispose();
        }

        /// <summary>
        /// Clears the references and suppresses finalization, since the finalizer would only repeat
        /// the same cleanup.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases state only on an explicit dispose; the finalizer calls Cleanup directly
        /// instead.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            this.Cleanup();

        }

        /// <summary>
        /// Runs the same cleanup when the object is finalized without being disposed.
        /// </summary>
        ~QioConverter()
        {
            this.Cleanup();
        }

        /// <summary>
        /// Drops every reference, including the output vectors, so they must be read before the
        /// object is disposed.
        /// </summary>
        private void Cleanup()
        {
            this.QIOVector = null;
            this.QIOTableVector = null;
            this._syncs = null;
            this._marks = null;
            this._qioSignals = null;
            this._qioModuleDatas = null;
            this._sampleHasQIO = null;         
            this._qioDataTable = null;
        }

        #endregion
    }
}
