/*
 * An optimizer pass over the linked intermediate code list that rewrites each call followed by a
 * plain return. It builds the jump from the call, moves every reference to and from the call onto
 * the new node, removes the call, and deletes the return through IntermediateCodeUtil. The byte
 * size of each deleted return is added to the logger's delete count, and the method returns the
 * number of pairs rewritten.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Opt.Rule
{
    /// <summary>
    /// Tail calls: a call that is directly followed by a return becomes a jump to the same
    /// target, and the return goes, when nothing jumps to it or names it.
    /// </summary>
    internal class NY8CallToGotoRule : INY8OptimizeRule
    {
        public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
        {
            log.Print(OptLevel.Normal, nameof(NY8CallToGotoRule));
            var count = 0;
            var node = iCodeList.First;
            while (node != null)
            {
                // Next is captured before any change is made, because the current node may be
                // removed from the list.
                var next = node.Next;
                var op = node.Value.Op;
                if ((op == IntermediateOp.NY8_LCALL || op == IntermediateOp.NY8_2WORD_FCALL) &&
                    next != null && next.Value.Op == IntermediateOp.NY8_RET && IsPlain(next.Value))
                {
                    var jump = ToJump(node.Value);
                    log.Print(OptLevel.Detail, "call {0}({1}) + ret {2} -> {3}", node.Value.Serial, op, next.Value.Serial, jump.Op);
                    // The jump is inserted before the call so that it takes the call's place in
                    // the list. Code that referred to the call is then pointed at the new node,
                    // and the call's own referrer list is emptied.
                    var jumpNode = iCodeList.AddBefore(node, jump);
                    foreach (var referer in node.Value.RefByList)
                    {
                        referer.RefiCode = jumpNode;
                        jump.RefByList.AddLast(referer);
                    }
                    node.Value.RefByList.Clear();
                    // If the call points at a target, the call is dropped from that target's
                    // referrer list and the jump is registered there in its place.
                    if (node.Value.RefiCode != null)
                    {
                        node.Value.RefiCode.Value.RefByList.Remove(node.Value);
                        IntermediateCodeUtil.SetRef(jump, node.Value.RefiCode);
                        node.Value.RefiCode = null;
                    }
                    iCodeList.Remove(node);
                    log.DeleteCount += next.Value.ByteSize;
                    // Scanning continues from the node returned by DeleteICode, because next
                    // itself is being deleted.
                    node = IntermediateCodeUtil.DeleteICode(next);
                    ++count;
                    continue;
                }
                node = next;
            }
            return count;
        }

        /// <summary>
        /// A return that carries no label and that no code refers to.
        /// </summary>
        private static bool IsPlain(IntermediateCode ret)
        {
            // A null SymbolList counts as having no label. A return that is labelled, referred to,
            // or starts a block has to stay, because other code may reach it directly.
            return (ret.SymbolList == null || ret.SymbolList.Count == 0) && ret.RefByList.Count == 0 && !ret.IsBlockHead;
        }

        /// <summary>
        /// The jump keeps the call's byte size, addresses, labels, macro data and relocations, so
        /// the addresses of later code do not move. For example, an LCALL word 0x2805 becomes
        /// 0x3805.
        /// </summary>
        private static IntermediateCode ToJump(IntermediateCode call)
        {
            var far = call.Op == IntermediateOp.NY8_2WORD_FCALL;
            var jump = new IntermediateCode(far ? IntermediateOp.NY8_2WORD_FGOTO : IntermediateOp.NY8_LGOTO, call.ByteSize)
            {
                AddressInByte = call.AddressInByte,
                SymbolList = call.SymbolList,
                SymbolAfterThisCode = call.SymbolAfterThisCode,
                IsBlockHead = call.IsBlockHead,
                AbsoluteAddressInByte = call.AbsoluteAddressInByte,
                MacroEnterList = call.MacroEnterList,
                MacroExitCount = call.MacroExitCount,
                NonRelocData = call.NonRelocData,
                // LCALL 0x2800 and LGOTO 0x3800 differ in bit 12, in the first or second word.
                RawData = far ? call.RawData : (ushort)(call.RawData | 0x1000),
                RawDataWord2 = far ? (ushort)(call.RawDataWord2 | 0x1000) : call.RawDataWord2,
            };
            IntermediateCodeUtil.CopyDebugInfo(call, jump);
            IntermediateCodeUtil.CopyReloc(call, jump);
            return jump;
        }
    }
}
