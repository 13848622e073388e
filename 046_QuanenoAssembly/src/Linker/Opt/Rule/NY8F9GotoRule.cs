using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Opt.Rule
{
    /// <summary>
    /// Far jumps and calls (two words, FGOTO/FCALL) whose target lies in the same 2K-word page
    /// become the one-word LGOTO/LCALL, which keep the page of the instruction. As every change
    /// moves the following code down by one word, a pair is changed only when both ends stay in
    /// that page even if all far jumps shrink.
    /// </summary>
    internal class NY8F9GotoRule : INY8OptimizeRule
    {
        private const int PageBits = 11;

        public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
        {
            log.Print(OptLevel.Normal, nameof(NY8F9GotoRule));

            // The most words that this rule can remove before any address.
            var shrinkInWords = 0;
            for (var node = iCodeList.First; node != null; node = node.Next)
            {
                if (IsFar(node.Value.Op))
                {
                    shrinkInWords++;
                }
            }

            var count = 0;
            var current = iCodeList.First;
            while (current != null)
            {
                var next = current.Next;
                var code = current.Value;
                if (IsFar(code.Op) && code.RefiCode != null && InSamePage(code.AddressInByte / 2, code.RefiCode.Value.AddressInByte / 2, shrinkInWords))
                {
                    var near = ToNear(code);
                    log.Print(OptLevel.Detail, "{0}({1}) -> {2}", code.Serial, code.Op, near.Op);
                    var nearNode = iCodeList.AddBefore(current, near);
                    foreach (var referer in code.RefByList)
                    {
                        referer.RefiCode = nearNode;
                        near.RefByList.AddLast(referer);
                    }
                    code.RefiCode.Value.RefByList.Remove(code);
                    IntermediateCodeUtil.SetRef(near, code.RefiCode);
                    iCodeList.Remove(current);
                    log.DeleteCount += code.ByteSize - near.ByteSize;
                    ++count;
                }
                current = next;
            }
            return count;
        }

        private static bool IsFar(IntermediateOp op)
        {
            return op == IntermediateOp.NY8_2WORD_FGOTO || op == IntermediateOp.NY8_2WORD_FCALL;
        }

        private static bool InSamePage(int fromWord, int toWord, int margin)
        {
            var page = fromWord >> PageBits;
            var pageStart = page << PageBits;
            return (toWord >> PageBits) == page && fromWord - margin >= pageStart && toWord - margin >= pageStart;
        }

        /// <summary>
        /// LGOTO is 0x3800 and LCALL 0x2800, with the low 11 bits of the target.
        /// </summary>
        private static IntermediateCode ToNear(IntermediateCode far)
        {
            var isGoto = far.Op == IntermediateOp.NY8_2WORD_FGOTO;
            var near = new IntermediateCode(isGoto ? IntermediateOp.NY8_LGOTO : IntermediateOp.NY8_LCALL, 2)
            {
                AddressInByte = far.AddressInByte,
                SymbolList = far.SymbolList,
                SymbolAfterThisCode = far.SymbolAfterThisCode,
                IsBlockHead = far.IsBlockHead,
                AbsoluteAddressInByte = far.AbsoluteAddressInByte,
                MacroEnterList = far.MacroEnterList,
                MacroExitCount = far.MacroExitCount,
                RawData = far.RawDataWord2,
                NonRelocData = (ushort)(isGoto ? 0x3800 : 0x2800),
            };
            IntermediateCodeUtil.CopyDebugInfo(far, near);
            IntermediateCodeUtil.CopyReloc(far, near);
            return near;
        }
    }
}
