/*
 * Picks one encoding factor per voice section so that the base size plus the chosen encodings fits
 * a ROM byte budget with as little spare space as possible. The public Combination first tries two
 * quick cases: every section at factors[0], which is best quality, and every section at the last
 * factor. Only when neither case settles the answer does it start a depth-first search. The search
 * assigns sections in list order and shares one partial-assignment dictionary and the best spare
 * byte count by ref across all levels. SumRomSize prices both partial and full assignments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Util
{
    public class NY3RomSizeUtility
    {
        /// <summary>
        /// Fx 组合优化迭代时，累加求和各个段落的总容量（字节）
        /// </summary>
        /// <param name="maxRomSize">发音总容量上限（字节）</param>
        /// <param name="baseRomSize">基本发音总容量（字节）</param>
        /// <param name="voiceRomSize">每个段落的各个编码的容量（字节）</param>
        /// <param name="factors">压缩因子查询表，降序排列，索引越小性能越好</param>
        /// <returns>Item1 是否有解，Item2 解向量</returns>
        public static Tuple<bool, Dictionary<string, VoiceEncodingFactor>> Combination(int maxRomSize, int baseRomSize,
            Dictionary<string, Dictionary<VoiceEncodingFactor, int>> voiceRomSize, VoiceEncodingFactor[] factors,
            CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            // Best spare byte count so far, shared by ref with the search. It starts at the whole
            // budget, so any fitting assignment that uses bytes beats it.
            var remainingRomSize = maxRomSize;
            // This order fixes the search order: the section at index i is assigned at recursion
            // depth i.
            var voiceSection = voiceRomSize.Select(value => value.Key).ToList();

            var maxFactor = factors[0]; //最佳品质优先
            var minFactor = factors[factors.Length - 1];

            //设置上下界
            var optimumCombinations = voiceSection.ToDictionary(section => section, section => minFactor);
            var combinationLowerBound = voiceSection.ToDictionary(section => section, section => maxFactor);
            // If every section fits at the best-quality factor, no search is needed and that
            // assignment is returned.
            var lowerSum = SumRomSize(baseRomSize, combinationLowerBound, voiceRomSize);
            if (maxRomSize - lowerSum >= 0)
            {
                optimumCombinations = combinationLowerBound.ToDictionary(combination => combination.Key,
                    combination => combination.Value);
                return Tuple.Create(true, optimumCombinations);
            }

            var combinationUpperBound = voiceSection.ToDictionary(section => section, section => minFactor);
            var upperSum = SumRomSize(baseRomSize, combinationUpperBound, voiceRomSize);
            // If even the smallest assignment reaches or exceeds the budget, it is returned as-is
            // with Item1 true only when it fits exactly.
            if (maxRomSize - upperSum <= 0)
            {
                optimumCombinations = combinationUpperBound.ToDictionary(combination => combination.Key,
                    combination => combination.Value);
                return Tuple.Create(maxRomSize - upperSum == 0, optimumCombinations);
            }

            // 启动组合优化迭代算法
            var combinations = new Dictionary<string, VoiceEncodingFactor>();
            // The search starts from an empty partial assignment. Its Item1 is not used here; the
            // returned pair carries true with whatever assignment the search hands back.
            var result = Combination(maxRomSize, baseRomSize, factors, voiceRomSize, voiceSection, minFactor, maxFactor,
                optimumCombinations, ref combinations, ref remainingRomSize, cancellationToken, handler);
            return Tuple.Create(true, result.Item2);
        }

        /// <summary>
        /// 启动组合优化迭代算法的递归函数
        /// </summary>
        private static Tuple<bool, Dictionary<string, VoiceEncodingFactor>> Combination(int maxRomSize, int baseRomSize,
            VoiceEncodingFactor[] factors, Dictionary<string, Dictionary<VoiceEncodingFactor, int>> voiceRomSize,
            IList<string> voiceSection, VoiceEncodingFactor minFactor, VoiceEncodingFactor maxFactor,
            Dictionary<string, VoiceEncodingFactor> optimumCombinations,
            ref Dictionary<string, VoiceEncodingFactor> combinations, ref int remainingRomSize,
            CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            // Local best, which is returned to the caller so the best assignment propagates
            // upward.
            var optimumCombination = optimumCombinations;
            // Cancellation is checked on entry and after each nested call, and returns false with
            // the current best.
            if (cancellationToken.IsCancellationRequested)
                return Tuple.Create(false, optimumCombination.ToDictionary(combination => combination.Key,
                    combination => combination.Value));

            // With a handler, each factor branch gets a wrapper from a provider sized to
            // factors.Length. The wrapper is passed to the nested call and set to 100 when the
            // branch ends.
            var multitaskProvider = handler != null
                ? new MultiTaskProgressProvider(factors.Length, handler)
                : null;

            // Trace with base 10, budget 65, A {F0:40, F1:20}, B {F0:30, F1:10}. The quick checks
            // give 80 and 40, so the search runs. For A=F0 the brackets are 80 (-15) and 60 (5),
            // and it recurses: there B=F0 fails and B=F1 records a spare of 5. For A=F1 the
            // brackets are 60 (5) and 40 (25); the best spare of 5 is no worse than either, so the
            // branch is pruned. The result is {A:F0, B:F1}.
            foreach (var factor in factors)
            {
                var taskHandler = multitaskProvider?.CreateWrapperHandlerForTask();

                // Depth equals the number of entries, because each level adds one entry and
                // removes it in finally. Without that removal, the next Add would throw on a
                // duplicate key.
                var index = combinations.Count;
                combinations.Add(voiceSection[index], factor);
                try
                {
                    // 当前分量容量数已完成排值
                    if (combinations.Count == voiceSection.Count)
                    {
                        // A full assignment is kept only if it fits and leaves fewer spare bytes
                        // than the best so far. A spare of zero cannot be improved, so the search
                        // stops with true.
                        var remaining = maxRomSize - SumRomSize(baseRomSize, combinations, voiceRomSize);

                        // 如果压缩容量合理
                        if (remaining >= 0 && remainingRomSize > remaining)
                        {
                            remainingRomSize = remaining;
                            optimumCombination = combinations.ToDictionary(combination => combination.Key,
                                combination => combination.Value);
                            if (remaining == 0)
                                return Tuple.Create(true, optimumCombination);
                        }
                    }
                    else
                    {
                        // 如果累加不足压缩限额，将未定义的压缩因子用上下界的退化值近似

                        var partialCombination = combinations.ToDictionary(combination => combination.Key,
                            combination => combination.Value);
                        // Completing the remaining sections with factors[0], and below with the
                        // last factor, brackets this prefix. Either completion that hits the
                        // budget exactly is returned at once.
                        for (var i = index + 1; i < voiceSection.Count; i++)
                            partialCombination.Add(voiceSection[i], maxFactor);

                        var remaining1 = maxRomSize - SumRomSize(baseRomSize, partialCombination, voiceRomSize);
                        if (remaining1 == 0)
                            //当前组合已是最优
                            return Tuple.Create(true, partialCombination.ToDictionary(combination => combination.Key,
                                combination => combination.Value));

                        partialCombination = combinations.ToDictionary(combination => combination.Key,
                            combination => combination.Value);
                        for (var i = index + 1; i < voiceSection.Count; i++)
                            partialCombination.Add(voiceSection[i], minFactor);

                        var remaining2 = maxRomSize - SumRomSize(baseRomSize, partialCombination, voiceRomSize);
                        if (remaining2 == 0)
                            //当前组合已是最优
                            return Tuple.Create(true, partialCombination.ToDictionary(combination => combination.Key,
                                combination => combination.Value));

                        //组合无法优化时，不应该继续下去
                        if (remaining1 < 0 && remaining2 < 0)
                            continue;

                        //每个分量剪枝降低计算量
                        if (remainingRomSize <= remaining1 && remainingRomSize <= remaining2)
                            continue;

                        //继续向下组合
                        var result = Combination(maxRomSize, baseRomSize, factors, voiceRomSize, voiceSection, minFactor,
                            maxFactor, optimumCombination, ref combinations, ref remainingRomSize, cancellationToken,
                            taskHandler);
                        // True means an exact fit was found, so it unwinds straight to the top.
                        // Otherwise the nested best replaces the local one once cancellation has
                        // been checked.
                        if (result.Item1)
                            return result;

                        if (cancellationToken.IsCancellationRequested)
                            return Tuple.Create(false, optimumCombination.ToDictionary(combination => combination.Key,
                                combination => combination.Value));
                        optimumCombination = result.Item2;
                    }
                }
                finally
                {
                    // Runs on every exit from the iteration, including early returns, so the
                    // shared dictionary is back to its prefix before the next factor is tried.
                    combinations.Remove(voiceSection[index]);
                    taskHandler?.ProgressChange(100);
                }
            }

            // No exact fit was found under this prefix, so this returns false with the best seen,
            // which may still be the one passed in.
            return Tuple.Create(false, optimumCombination.ToDictionary(combination => combination.Key,
                combination => combination.Value));
        }


        /// <summary>
        /// Fx 累加求和各个段落的总容量（字节）
        /// </summary>
        /// <param name="baseRomSize">基本发音总容量（字节）</param>
        /// <param name="combinations">各个段落的编码组合</param>
        /// <param name="romSize">每个段落的各个编码的容量（字节）</param>
        private static int SumRomSize(int baseRomSize, Dictionary<string, VoiceEncodingFactor> combinations,
            Dictionary<string, Dictionary<VoiceEncodingFactor, int>> romSize)
        {
            // Pairs missing from the size table add nothing. For example, base 10 with A at F0 =
            // 40 and B at F1 = 10 sums to 60.
            return baseRomSize + combinations //基本发音单独占首部连续的rom容量
                .Where(combination =>
                    romSize.ContainsKey(combination.Key) && romSize[combination.Key].ContainsKey(combination.Value))
                .Sum(combination => romSize[combination.Key][combination.Value]);
        }
    }
}
