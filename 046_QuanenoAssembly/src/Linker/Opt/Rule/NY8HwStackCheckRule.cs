using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Linker.Opt.Rule
{
    /// <summary>
    /// Checks the depth of the hardware call stack: the deepest chain of calls from _main, plus
    /// the interrupt routine (__sdcc_interrupt) with its own calls, must fit the chip's stack
    /// levels. A deeper stack is reported with W20026; the code is not changed.
    /// </summary>
    internal class NY8HwStackCheckRule : INY8OptimizeRule
    {
        private readonly ILinkerErrorCollect ec;
        private readonly int stackLevel;

        public NY8HwStackCheckRule(ILinkerErrorCollect ec, int stackLevel)
        {
            this.ec = ec;
            this.stackLevel = stackLevel;
        }

        public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
        {
            log.Print(OptLevel.Normal, nameof(NY8HwStackCheckRule));

            var blocks = CodeBlockAnalyzer.AnalyzeCodeBlock(iCodeList);
            var mainBlock = FindBlock(blocks, name => name == "_main");
            var interruptBlock = FindBlock(blocks, name => name.EndsWith("__sdcc_interrupt", StringComparison.Ordinal));

            var depth = 0;
            if (mainBlock != null)
            {
                depth = CallDepth(mainBlock, new HashSet<CodeBlock>(), new Dictionary<CodeBlock, int>());
            }
            if (interruptBlock != null)
            {
                // The interrupt itself takes a level on top of whatever the main loop uses.
                depth += 1 + CallDepth(interruptBlock, new HashSet<CodeBlock>(), new Dictionary<CodeBlock, int>());
            }

            log.Print(OptLevel.Detail, "call stack depth {0}, hardware stack {1}", depth, stackLevel);
            if (depth > stackLevel)
            {
                ec.AddError(MessageCode.W20026, string.Format("{0} levels used, {1} available", depth, stackLevel));
            }
            return 0;
        }

        private static CodeBlock FindBlock(IEnumerable<CodeBlock> blocks, Func<string, bool> isName)
        {
            return blocks.FirstOrDefault(block =>
                block.StartNode.Value.SymbolList != null &&
                block.StartNode.Value.SymbolList.Any(symbol => isName(symbol.Name)));
        }

        /// <summary>
        /// Number of nested calls below a block; a goto passes on to its target without a new
        /// level, and a recursive call is not followed again.
        /// </summary>
        private static int CallDepth(CodeBlock block, HashSet<CodeBlock> path, Dictionary<CodeBlock, int> known)
        {
            int cached;
            if (known.TryGetValue(block, out cached))
            {
                return cached;
            }
            path.Add(block);
            var depth = 0;
            foreach (var edge in block.OutGoing)
            {
                if (edge.TargetBlock == null || path.Contains(edge.TargetBlock))
                {
                    continue;
                }
                var below = CallDepth(edge.TargetBlock, path, known);
                depth = Math.Max(depth, edge.IsGoto ? below : below + 1);
            }
            path.Remove(block);
            known[block] = depth;
            return depth;
        }
    }
}
