/*
 * Turns per-signal level lists into a TelrevanFile built over the audio source, then appends the
 * marks. Execute converts each signal into turning points measured in samples and percent, and
 * stores one sync per index. It fills the remaining slots up to SyncCount with default syncs, then
 * expands each pair of adjacent turning points into one action block repeated for every sample
 * between them. Progress goes to 0, then to 1 once the syncs exist, through the 1–99 band during
 * block expansion, and to 100 on any exit from the try block. Missing input, cancellation or an
 * exception yields (false, null).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.Audio.Telrevan;
using Mark = Quaneno.Audio.Telrevan.Mark;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Builds a TelrevanFile from raw audio, per-signal level lists and marks, reporting progress and
    /// checking for cancellation along the way.
    /// </summary>
    internal class ConvertAudioSourceToTelrevanFileAction
    {
        protected IRawAudioSource AudioSource { get; }
        protected List<List<byte>> Signals { get; }
        protected List<Mark> Marks { get; }
        protected ConvertAudioSourceToTelrevanFileConfigure Configure { get; }

        internal ConvertAudioSourceToTelrevanFileAction(IRawAudioSource audioSource, List<List<byte>> signals,
            List<Mark> marks, ConvertAudioSourceToTelrevanFileConfigure configure)
        {
            AudioSource = audioSource;
            Signals = signals;
            Marks = marks;
            Configure = configure;
        }

        internal Tuple<bool, TelrevanFile> Execute()
        {
            // These checks run before the try block, so no progress is reported for them.
            if (AudioSource == null || Configure == null)
                return Tuple.Create(false, default(TelrevanFile));

            bool isMark = Marks != null && Marks.Count != 0;
            // Only the first list is checked for content.
            bool isSignal = Signals != null && Signals.Count != 0 && Signals[0].Count != 0;

            // At least one of marks or signals is needed; marks without signals skip all sync
            // work.
            if (isMark == false && isSignal == false)
                return Tuple.Create(false, default(TelrevanFile));

            try
            {
                Configure.TotalProgress.ProgressChange(0);

                TelrevanFile entity = new TelrevanFile(AudioSource);
                if (isSignal)
                {
                    // SyncCount becomes the smallest of these sizes that holds every signal, e.g.
                    // 5 signals give 8 and 4 give 4. With more than 32 signals none matches, and
                    // SyncCount keeps the value the TelrevanFile constructor gave it.
                    List<byte> syncList = new List<byte> { 4, 8, 16, 24, 32 };
                    foreach (byte count in syncList) {
                        if (count >= Signals.Count)
                        {
                            entity.FileInfo.SyncCount = count;
                            break;
                        }
                    }
                    for (int index = 0; index < Signals.Count; ++index)
                    {
                        // Cancellation is polled once per signal here and once per segment in the
                        // block loop.
                        var token = Configure.Token;
                        if (token.IsCancellationRequested)
                            return Tuple.Create(false, default(TelrevanFile));

                        List<TelrevanNode> sample_level_turning_points = new List<TelrevanNode>();
                        List<System.Drawing.Point> data_turning_points = VoiceEncodeManager.DataConvertToTurningPoint(Signals[index], 1, Configure.MaxLevel);
                        // X times Timing is treated as milliseconds and multiplied by samples per
                        // millisecond. E.g. Timing 10 at 44100 Hz gives 441 samples per step, so a
                        // last X of 100 reaches 44100 + 1 and overruns a 44100-sample file.
                        // Overrunning signals go unscaled to ExportActionNode with the sample
                        // count; the others are scaled here.
                        if (((long)data_turning_points[data_turning_points.Count - 1].X) * (long)Configure.Timing *
                            (entity.Format.SamplesPerSecond / 1000d) + 1d > entity.SampleDatas.Length)
                        {
                            sample_level_turning_points = TelrevanFile.ExportActionNode(new TelrevanSync(data_turning_points.Select<System.Drawing.Point, TelrevanNode>(point => { return new TelrevanNode(point.X, (int)Math.Round(point.Y * 100d / Configure.MaxLevel, MidpointRounding.AwayFromZero)); }).ToList(), false, 0), entity.SampleDatas.Length);
                        }
                        else
                        {
                            // Levels become percentages of MaxLevel rounded away from zero, e.g. 7
                            // of 20 gives 35 and 1 of 8 gives 13.
                            sample_level_turning_points = data_turning_points.Select<System.Drawing.Point, TelrevanNode>(point => { return new TelrevanNode((int)Math.Round(point.X * (long)Configure.Timing * (entity.Format.SamplesPerSecond / 1000d), MidpointRounding.AwayFromZero), (int)Math.Round(point.Y * 100d / Configure.MaxLevel, MidpointRounding.AwayFromZero)); }).ToList();
                            // Extends the last level to the final sample index so the points span
                            // the whole audio.
                            if (sample_level_turning_points[sample_level_turning_points.Count - 1].Sample != entity.SampleDatas.Length - 1)
                            {
                                sample_level_turning_points.Add(new TelrevanNode((int)(entity.SampleDatas.Length - 1), sample_level_turning_points[sample_level_turning_points.Count - 1].Level));
                            }
                        }

                        // The third argument is the sample rate divided by 80 and rounded, e.g.
                        // 44100 gives 551.
                        TelrevanSync sync = new TelrevanSync(sample_level_turning_points, false, (int)Math.Round(entity.Format.SamplesPerSecond / 80d, MidpointRounding.AwayFromZero));
                        // An entry the new TelrevanFile already holds for this index is replaced
                        // rather than added twice.
                        if (!entity.Syncs.ContainsKey(index)) entity.Syncs.Add(index, sync); else entity.Syncs[index] = sync;
                    }

                    Configure.TotalProgress.ProgressChange(1);

                    // Each sync with n turning points adds n − 1 segments to this progress
                    // denominator. A total of zero leaves the block loop empty, so it is never
                    // divided by.
                    long turning_point_count = 0;
                    for (int sync_index = 0; sync_index < entity.FileInfo.SyncCount; sync_index++)
                    {
                        if (!entity.Syncs.ContainsKey(sync_index))
                        {
                            // Slots with no signal get a default sync sized to the audio, so every
                            // index below SyncCount exists for the next loop.
                            entity.Syncs.Add(sync_index, new TelrevanSync(entity.SampleDatas.Length, entity.Format.SamplesPerSecond));
                        }
                        turning_point_count += entity.Syncs[sync_index].DataTurningPoints.Count - 1;
                    }
                    // The block loop's own 0–100 percentage goes through this handler, built with
                    // bounds 1 and 99 over TotalProgress.
                    RangeProgressHandler rangeProgress =
                        new RangeProgressHandler(new OnceProgressHandler(Configure.TotalProgress), 1, 99);

                    long pos = 0;
                    for (int sync_index = 0; sync_index < entity.FileInfo.SyncCount; sync_index++)
                    {
                        // Cleared first so the action data holds only blocks from this run.
                        entity.Syncs[sync_index].SignalActionData.Clear();
                        for (int turning_point_index = 0; turning_point_index < entity.Syncs[sync_index].DataTurningPoints.Count - 1; turning_point_index++)
                        {
                            var token = Configure.Token;
                            if (token.IsCancellationRequested)
                                return Tuple.Create(false, default(TelrevanFile));

                            TelrevanNode previous = entity.Syncs[sync_index].DataTurningPoints[turning_point_index];
                            TelrevanNode peak = entity.Syncs[sync_index].DataTurningPoints[turning_point_index + 1];
                            // Equal levels give HIGH at 100, LOW at 0 and a level-control block
                            // otherwise; rising levels give an ascend block and falling ones a
                            // descend block.
                            NormalSignalActionBlock block = new NormalSignalActionBlock(LevelType.LEVEL_LOW, previous.Sample, peak.Sample);
                            if (previous.Level == peak.Level)
                            {
                                if (previous.Level == 100)
                                    block = new NormalSignalActionBlock(LevelType.LEVEL_HIGH, previous.Sample, peak.Sample);
                                else if (entity.Syncs[sync_index].DataTurningPoints[turning_point_index].Level == 0)
                                    block = new NormalSignalActionBlock(LevelType.LEVEL_LOW, previous.Sample, peak.Sample);
                                else
                                    block = new LevelControlSignalActionBlock((byte)previous.Level, previous.Sample, peak.Sample);
                            }
                            else if (previous.Level < peak.Level)
                                block = new AscendSignalActionBlock((byte)previous.Level, (byte)peak.Level, previous.Sample, peak.Sample);
                            else if (previous.Level > peak.Level)
                                block = new DescendSignalActionBlock((byte)previous.Level, (byte)peak.Level, previous.Sample, peak.Sample);

                            // The last segment gets one extra sample so the final point is
                            // covered: points at 0, 10 and 20 yield 10 and 11 blocks, 21 in all
                            // for samples 0 through 20.
                            int last_node_diff = turning_point_index + 1 == entity.Syncs[sync_index].DataTurningPoints.Count - 1 ? 1 : 0;


                            // Enumerable.Repeat adds the same block instance once per sample.
                            entity.Syncs[sync_index].SignalActionData.AddRange(Enumerable.Repeat(block, (int)(entity.Syncs[sync_index].DataTurningPoints[turning_point_index + 1].Sample - entity.Syncs[sync_index].DataTurningPoints[turning_point_index].Sample + last_node_diff)));

                            pos++;
                            // E.g. after 50 of 200 segments this reports 25.
                            rangeProgress.ProgressChange((int)(100 * pos / turning_point_count));
                        }
                    }
                }

                if (isMark)
                {
                    foreach (Quaneno.Audio.Telrevan.Mark mark in Marks)
                    {
                        entity.Marks.Add(mark);
                    }
                }

                // Checked again so a cancel that arrives after the loops still fails the result.
                var cancellationToken = Configure.Token;
                if (cancellationToken.IsCancellationRequested)
                    return Tuple.Create(false, default(TelrevanFile));

                return Tuple.Create(true, entity);
            }
            catch
            {
                // Every exception becomes the failure result instead of propagating.
                return Tuple.Create(false, default(TelrevanFile));
            }
            finally
            {
                // Runs on success, failure and cancellation alike, so listeners see 100 once the
                // try block has started.
                Configure.TotalProgress.ProgressChange(100);
            }
        }
    }
}
