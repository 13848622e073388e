/*
 * Removes bank-select codes that the used RAM does not need. Each RAM region from the chip
 * description is turned into a flat address range and checked against NY8RamUsage to build a
 * bitmask of used banks. If only bank 0 is used, or none, every bank select is deleted. If only
 * banks 0 and 1 are used and the chip has more than two banks, BK1 selects are deleted and
 * two-word selects become one-word BK0 selects. Optimize returns the number of codes removed or
 * replaced, and 0 when neither case applies.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Mem;
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Linker.Opt.Rule {
    internal class NY8Banksel3NotUseRule : INY8OptimizeRule {
        public NY8Banksel3NotUseRule(LinkContext context, NY8RamUsage ramUsage) {
            this.context = context;
            this.ramUsage = ramUsage;
        }

        public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log) {
            log.Print(1, "NY8Banksel3NotUseRule");
            var usedBank = 0;
            var xmlIc = context.ny8XmlSource.LoadIc(context.IcBody.Id);
            // Banks are laid out one after another at MaxUserRam+1 each. With MaxUserRam 0x7F,
            // bank 2 starting at 0x20 maps to 0x120.
            var bankAddrWidth = xmlIc.MaxUserRam + 1;
            foreach (var ram in xmlIc.Ram) {
                if (ram.Bank == -1) {
                    continue;
                }
                var startAddr = ram.Bank * bankAddrWidth + ram.Start;
                var endAddr = ram.Bank * bankAddrWidth + ram.End;

                if (this.ramUsage.AnyUsed(startAddr, endAddr+1)) {
                    usedBank |= 1 << ram.Bank;
                }
            }

            if ((usedBank & (~1)) == 0) { // only bank0
                log.Print(2, "only Bank 0 is used, delete BK[1:0] selection");
                return DeleteAllBanksel(iCodeList, log);
            } else if((usedBank & (~3)) == 0 && xmlIc.Bank > 2) { // bank0 && bank1
                log.Print(2, "use bank0 + bank1, delete BK[1] (for bank 3, 4) selection");
                return DeleteBankselBK1(iCodeList, log);
            }

            return 0;
        }

        /// <summary>
        /// The loop continues from the node DeleteICode returns, so deleting a node does not skip
        /// past its neighbour.
        /// </summary>
        private int DeleteAllBanksel(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log) {
            int count = 0;
            var node = iCodeList.First;
            while (node != null) {
                var op = node.Value.Op;
                if (op == IntermediateOp.NY8_2WORD_BK || op == IntermediateOp.NY8_1WORD_BK0 || op == IntermediateOp.NY8_1WORD_BK1) {
                    log.Print(3, "delete sn={0} {1}", node.Value.Serial, node.Value.Op);
                    log.DeleteCount += node.Value.ByteSize;
                    node = IntermediateCodeUtil.DeleteICode(node);
                    ++count;
                } else {
                    node = node.Next;
                }
            }
            return count;
        }

        private int DeleteBankselBK1(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log) {
            int count = 0;
            var node = iCodeList.First;
            while (node != null) {
                var op = node.Value.Op;
                if (op == IntermediateOp.NY8_1WORD_BK1){
                    log.Print(3, "delete sn={0} {1}", node.Value.Serial, node.Value.Op);
                    log.DeleteCount += node.Value.ByteSize;
                    node = IntermediateCodeUtil.DeleteICode(node);
                    ++count;
                } else if (op == IntermediateOp.NY8_2WORD_BK) {
                    // The new BK0 code takes over the old code's debug and relocation data. It is
                    // inserted after the old node before that node is deleted, so its position in
                    // the list is kept.
                    var newICode = new IntermediateCode(IntermediateOp.NY8_1WORD_BK0, 2);
                    var oldICode = node.Value;
                    IntermediateCodeUtil.CopyDebugInfo(oldICode, newICode);
                    IntermediateCodeUtil.CopyReloc(oldICode, newICode);
                    iCodeList.AddAfter(node, newICode);
                    log.Print(3, "replace sn={0} {1} with sn={2} {3}"
                        , oldICode.Serial, oldICode.Op
                        , newICode.Serial, newICode.Op);
                    log.DeleteCount += oldICode.ByteSize;
                    log.InsertCount += newICode.ByteSize;
                    node = IntermediateCodeUtil.DeleteICode(node);
                    ++count;
                } else {
                    node = node.Next;
                }
            }
            return count;
        }

        readonly LinkContext context;
        readonly NY8RamUsage ramUsage;
    }
}
