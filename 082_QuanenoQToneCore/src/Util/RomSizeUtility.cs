/*
 * Picks one VoiceEncodingFactor per voice section so that the base size plus the chosen sizes fits
 * maxRomSize with as little free space as possible. The public Combination first tries every
 * section at factors[0], then every section at the last factor. Only when the latter leaves space
 * does it run a depth-first backtracking search over the assignments, taking sections in key
 * order. All sizes come from SumRomSize. The search shares one mutable assignment dictionary, and
 * the best free space so far, through ref parameters.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QTone.Core.Util
{
    public class RomSizeUtility
    {
        /// <summary>
        /// Item1 is false only when even the all-last-factor set overflows. Example: max 100, base
        /// 20, A {f0:50, f1:30}, B {f0:40, f1:25}, factors [f0, f1]. All f0 gives 110 and fails,
        /// and all f1 gives 75, leaving 25. The search tries A f0, B f1 and records 5 free, then
        /// prunes the A f1 branch because its bounds are 10 and 25, so it returns A f0, B f1.
        /// </summary>
        public static Tuple<bool, Dictionary<string, VoiceEncodingFactor>> Combination(int maxRomSize, int baseRomSize, Dictionary<string, Dictionary<VoiceEncodingFactor, int>> voiceRomSize, VoiceEncodingFactor[] factors)
        {
            // Best free space seen so far, passed by ref into the search; starting at maxRomSize
            // lets the first fitting set with a positive total become the best.
            var min = maxRomSize;

            var voiceSections = voiceRomSize.Select(value => value.Key).ToList();
            // The first and last factors are the extremes tried before the search and the fillers
            // used for its bounds; factors must not be empty.
            var maxFactor = factors[0];
            var minFactor = factors[factors.Length - 1];

            var optimumCombinations = voiceSections.ToDictionary(section => section, section => minFactor);
            // MAX
            var currentCombinations = voiceSections.ToDictionary(section => section, section => maxFactor);
            // If every section fits at the first factor, that set is returned without searching;
            // with no voice sections this just compares baseRomSize to maxRomSize.
            if (maxRomSize - SumRomSize(baseRomSize, currentCombinations, voiceRomSize) >= 0)
            {
                optimumCombinations = currentCombinations.ToDictionary(combination => combination.Key, combination => combination.Value);
                return Tuple.Create(true, optimumCombinations);
            }
            // MIN
            currentCombinations = voiceSections.ToDictionary(section => section, section => minFactor);
            // If even every section at the minimum factor does not leave free space, the minimum
            // set is returned, with Item1 true only when it fits exactly.
            var minSpace = maxRomSize - SumRomSize(baseRomSize, currentCombinations, voiceRomSize);
            if (minSpace <= 0)
            {
                optimumCombinations = currentCombinations.ToDictionary(combination => combination.Key, combination => combination.Value);
                return Tuple.Create(minSpace == 0, optimumCombinations);
            }

            // The search starts from an empty assignment; the all-last-factor dictionary stays as
            // the fallback optimum, which is why Item1 is true here, since that set is already
            // known to fit.
            currentCombinations = new Dictionary<string, VoiceEncodingFactor>();
            return Tuple.Create(true, Combination(maxRomSize, baseRomSize, factors, voiceRomSize, voiceSections, minFactor, maxFactor, optimumCombinations, ref currentCombinations, ref min).Item2);
        }

        /// <summary>
        /// Gives each factor in turn to the next unassigned section,
        /// voiceSection[combinations.Count], and recurses. It returns Item1 true as soon as a set
        /// fills maxRomSize exactly; otherwise it returns false with the best set found, or the
        /// optimum passed in.
        /// </summary>
        private static Tuple<bool, Dictionary<string, VoiceEncodingFactor>> Combination(int maxRomSize, int baseRomSize, VoiceEncodingFactor[] factors, Dictionary<string, Dictionary<VoiceEncodingFactor, int>> voiceRomSize, IList<string> voiceSection, VoiceEncodingFactor minFactor, VoiceEncodingFactor maxFactor, Dictionary<string, VoiceEncodingFactor> optimumCombinations, ref Dictionary<string, VoiceEncodingFactor> combinations, ref int remainingRomSize)
        {
            var optimum = optimumCombinations;

            foreach (var factor in factors)
            {
                var index = combinations.Count;
                combinations.Add(voiceSection[index], factor);
                try
                {
                    // 全ての組み合わせを探索し終えた時
                    if (combinations.Count == voiceSection.Count)
                    {
                        // 残りのROMサイズ
                        var spaceSize = maxRomSize - SumRomSize(baseRomSize, combinations, voiceRomSize);
                        // Overflowing sets and sets no tighter than the best so far are skipped;
                        // continue still runs the finally block, undoing this assignment.
                        if (spaceSize < 0 || remainingRomSize <= spaceSize) continue;
                        remainingRomSize = spaceSize;
                        optimum = combinations.ToDictionary(combination => combination.Key, combination => combination.Value);
                        if (spaceSize == 0) return Tuple.Create(true, optimum);
                        continue;
                    }

                    {
                        // 最大容量の再計算
                        var max = combinations.ToDictionary(combination => combination.Key, combination => combination.Value);
                        // Filling the unassigned sections with the first factor gives one bound on
                        // this branch's free space, and filling them with the last factor gives
                        // the other.
                        for (var k = index + 1; k < voiceSection.Count; k++)
                        {
                            max.Add(voiceSection[k], maxFactor);
                        }
                        // 最大ファクタで作った容量がちょうど収まる場合、結果を返す
                        var max2 = maxRomSize - SumRomSize(baseRomSize, max, voiceRomSize);
                        if (max2 == 0) return Tuple.Create(true, max.ToDictionary(combination => combination.Key, combination => combination.Value));

                        // 最小容量の再計算
                        {
                            max = combinations.ToDictionary(combination => combination.Key, combination => combination.Value);
                            for (var k = index + 1; k < voiceSection.Count; k++)
                            {
                                max.Add(voiceSection[k], minFactor);
                            }
                            var min = maxRomSize - SumRomSize(baseRomSize, max, voiceRomSize);
                            if (min == 0) return Tuple.Create(true, max.ToDictionary(combination => combination.Key, combination => combination.Value));

                            // 最大と最小容量で作った容量のいずれもが、空きがないサイズを超える時は処理を打ち切る
                            if (max2 < 0 && min < 0) continue;

                            // 今まで以前に計算した空きサイズより大きい時は処理を打ち切る
                            if (remainingRomSize <= max2 && remainingRomSize <= min) continue;

                            // An exact fit found deeper is passed straight up; otherwise the
                            // deeper best replaces this level's optimum so later factors compare
                            // against it.
                            var result = Combination(maxRomSize, baseRomSize, factors, voiceRomSize, voiceSection, minFactor, maxFactor, optimum, ref combinations, ref remainingRomSize);
                            if (result.Item1) return result;
                            optimum = result.Item2;
                        }
                    }
                }
                finally
                {
                    // Backtracking step: it runs on continue and return alike, so each level
                    // leaves combinations as it found it; returned sets are copies and are
                    // unaffected.
                    combinations.Remove(voiceSection[index]);
                }
            }

            return Tuple.Create(false, optimum.ToDictionary(combination => combination.Key, combination => combination.Value));
        }

        private static int SumRomSize(int baseRomSize, Dictionary<string, VoiceEncodingFactor> combinations, Dictionary<string, Dictionary<VoiceEncodingFactor, int>> romSize)
        {
            // Pairs missing from the size table add nothing, so an unknown section or factor
            // counts as size 0.
            return baseRomSize + combinations.Where(combination => romSize.ContainsKey(combination.Key) && romSize[combination.Key].ContainsKey(combination.Value)).Sum(combination => romSize[combination.Key][combination.Value]);
        }
    }
}
