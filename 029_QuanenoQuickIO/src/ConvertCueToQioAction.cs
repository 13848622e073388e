/*
 * Turns the file's cue positions into level edits on the selected sync tracks. Distinct cue
 * positions are sorted and the last sample index is added as an end point, so each neighbouring
 * pair of positions forms one interval. In the straight-line mode each interval becomes a block at
 * the initial level followed by a block at the opposite level, split by a duty cycle, a time or a
 * sample count. In the ramp mode each interval becomes a slope whose direction alternates. All
 * settings come from ConvertCueToQioViewModel, and Editing is set once the edits are applied.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using System;
using System.Collections.Generic;
using System.Threading;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Core;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO
{
    /// <summary>
    /// CueデータからQIOデータの作成操作を記録する
    /// </summary>
    class ConvertCueToQioAction : AbstractAction
    {
        internal ConvertCueToQioAction(ViewModel viewModel) : base(viewModel, true)
        { }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            // Each position is kept once; duplicates would otherwise give intervals of zero
            // length.
            var cuePoints = new List<int>();
            foreach (WaveCuePoint cuePoint in ViewModel.TelrevanFile.CuePoints)
            {
                if (!cuePoints.Contains(cuePoint.Position))
                {
                    cuePoints.Add(cuePoint.Position);
                }
            }

            switch (ViewModel.ConvertCueToQioViewModel.Line.Value)
            {
                case LineType.Beeline:
                    cuePoints.Sort();
                    var selectedList = new List<Tuple<Selected, LevelType>>();
                    if (!cuePoints.Contains(0))
                    {
                        // With no cues the leading block covers the whole file, 0 to Length - 1;
                        // otherwise it runs from 0 up to the first cue, e.g. 0 to 1000 for a first
                        // cue at 1000.
                        int offset = cuePoints.Count == 0 ? ViewModel.TelrevanFile.SampleDatas.Length - 1 : cuePoints[0];
                        var selected = new Selected();
                        selected.Change(0, offset);
                        selectedList.Add(new Tuple<Selected, LevelType>(selected, ViewModel.ConvertCueToQioViewModel.Level.Value == InitialType.Minimum ? LevelType.LEVEL_LOW : LevelType.LEVEL_HIGH));
                    }
                    // The last sample index is appended after sorting, and the loop below treats
                    // it as the end of the final interval.
                    if (!cuePoints.Contains(ViewModel.TelrevanFile.SampleDatas.Length - 1))
                    {
                        cuePoints.Add(ViewModel.TelrevanFile.SampleDatas.Length - 1);
                    }
                    for (int i = 0; i < cuePoints.Count - 1; i++)
                    {
                        int newPosition = cuePoints[i + 1];
                        switch (ViewModel.ConvertCueToQioViewModel.Type.Value)
                        {
                            case BeelineOptionType.DutyCycle:
                                // Splits the interval at the duty-cycle percentage, rounding
                                // halves away from zero: cues at 1000 and 3000 with 25 give 2000 *
                                // 25 / 100 = 500, so the split is at 1500.
                                newPosition = Convert.ToInt32(Math.Round((cuePoints[i + 1] - cuePoints[i]) * ViewModel.ConvertCueToQioViewModel.DutyCycle.Value / 100.0, MidpointRounding.AwayFromZero)) + cuePoints[i];
                                break;
                            case BeelineOptionType.Time:
                                // Converts milliseconds to samples counted from the cue, with the
                                // product taken as long so it does not overflow int: 10 ms at
                                // 44100 samples per second gives 441, so the split is at cue +
                                // 441.
                                newPosition = Convert.ToInt32(((long)ViewModel.ConvertCueToQioViewModel.Time.Value * ViewModel.TelrevanFile.Format.SamplesPerSecond) / 1000.0) + cuePoints[i];
                                break;
                            case BeelineOptionType.Sample:
                                // A fixed sample count from the cue, independent of the interval
                                // length.
                                newPosition = Convert.ToInt32(ViewModel.ConvertCueToQioViewModel.Samples.Value) + cuePoints[i];
                                break;
                        }
                        // Clamps the split to the next cue so a long time or sample setting never
                        // runs into the following interval; a clamped split leaves only the first
                        // block.
                        if (newPosition >= cuePoints[i + 1])
                        {
                            newPosition = cuePoints[i + 1];
                        }

                        // First block, at the initial level; a duty cycle of 0 makes it start and
                        // end at the cue.
                        var selected = new Selected();
                        selected.Change(cuePoints[i], newPosition);
                        selectedList.Add(new Tuple<Selected, LevelType>(selected, ViewModel.ConvertCueToQioViewModel.Level.Value == InitialType.Minimum ? LevelType.LEVEL_LOW : LevelType.LEVEL_HIGH));
                        // Second block, at the opposite level, is added only when part of the
                        // interval remains after the split.
                        if (newPosition < cuePoints[i + 1])
                        {
                            selected = new Selected();
                            selected.Change(newPosition, cuePoints[i + 1]);
                            selectedList.Add(new Tuple<Selected, LevelType>(selected, ViewModel.ConvertCueToQioViewModel.Level.Value == InitialType.Minimum ? LevelType.LEVEL_HIGH : LevelType.LEVEL_LOW));
                        }
                    }
                    foreach (Tuple<Selected, LevelType> tuple in selectedList)
                    {
                        // High blocks are filled at 100 and low blocks at 0 on the selected sync
                        // indexes.
                        AlgorithmUtil.CalculateLevel(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, tuple.Item1, tuple.Item2, tuple.Item2 == LevelType.LEVEL_HIGH ? 100 : 0);
                    }
                    break;
                case LineType.Rampline:
                    // The ramp mode adds 0 and the last index as end points before sorting, so the
                    // slopes cover the whole file.
                    if (!cuePoints.Contains(0))
                    {
                        cuePoints.Add(0);
                    }
                    if (!cuePoints.Contains(ViewModel.TelrevanFile.SampleDatas.Length - 1))
                    {
                        cuePoints.Add(ViewModel.TelrevanFile.SampleDatas.Length - 1);
                    }
                    cuePoints.Sort();
                    // Direction flips after each interval: with Minimum and points 0, 500, 1000,
                    // the level rises from 0 to 100 over 0–500 and falls from 100 to 0 over
                    // 500–1000.
                    LevelType levelType = ViewModel.ConvertCueToQioViewModel.Level.Value == InitialType.Minimum ? LevelType.ASCEND : LevelType.DESCEND;
                    for (int i = 0; i < cuePoints.Count - 1; i++)
                    {
                        var selected = new Selected();
                        selected.Change(cuePoints[i], cuePoints[i + 1]);
                        AlgorithmUtil.CalculateSlope(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, selected, levelType, levelType == LevelType.ASCEND ? 0 : 100, levelType == LevelType.ASCEND ? 100 : 0);
                        levelType = levelType == LevelType.ASCEND ? LevelType.DESCEND : LevelType.ASCEND;
                    }
                    break;
            }

            ViewModel.Editing.Value = true;

            return true;
        }
    }
}
