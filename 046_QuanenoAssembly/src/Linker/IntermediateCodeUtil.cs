/*
 * Helper routines for the linker's optimizer that edit and inspect a doubly linked list of
 * intermediate codes. DeleteICode is the main editing path: before unlinking a node it hands the
 * node's labels, macro markers, line number, flags and incoming references to its neighbours
 * through the two MoveInfo helpers, MergeList and SetRef, so nothing attached to the removed code
 * is lost. SetRef keeps a two-way link, RefiCode on the referrer and RefByList on the target,
 * which deletion must keep in step. DebugDumpICode renders the list as assembler-like text,
 * halving byte addresses to get word addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.Assembly.Linker
{
    static class IntermediateCodeUtil
    {
        /// <summary>
        /// Copies only the three source-position fields; the op, references and relocation data are
        /// left as they are.
        /// </summary>
        public static void CopyDebugInfo(IntermediateCode src, IntermediateCode dest)
        {
            dest.LineNumber = src.LineNumber;
            dest.DebugRangeStart = src.DebugRangeStart;
            dest.DebugRangeEnd = src.DebugRangeEnd;
        }

        public static void CopyReloc(IntermediateCode src, IntermediateCode dest)
        {
            dest.RelEntry = src.RelEntry;
            dest.Evaluator = src.Evaluator;
            dest.RelocValue = src.RelocValue;
        }

        /// <summary>
        /// Builds one text block. For each node it writes any .org line, the labels placed before
        /// it, an optional '; ...' info line, the op with its serial and reference target or
        /// relocation value, an optional trailing info line, then the labels placed after it. The
        /// closing line reads the last node, so the list must hold at least one node.
        /// </summary>
        public static string DebugDumpICode(LinkedList<IntermediateCode> iCodeList)
        {
            StringBuilder sb = new StringBuilder();

            var iCode = iCodeList.First;

            for (int i=0; i<20; i++)
            {
                sb.AppendLine();
            }

            sb.AppendLine(";;; dump intermediate code");
            while (iCode != null)
            {
                if (iCode.Value.IsBlockHead)
                {
                    sb.AppendLine();
                }

                if (iCode.Value.AbsoluteAddressInByte != null)
                {
                    // Addresses are kept in bytes and printed in words, e.g. byte address 0x40
                    // prints as .org 0x20.
                    sb.AppendFormat(".org 0x{0:x}" + Environment.NewLine, iCode.Value.AbsoluteAddressInByte / 2);
                }

                DebugDumpSymbol(iCode.Value.SymbolList, sb);

                // Info items are appended as 'text, '; remembering the start position lets the
                // code tell afterwards whether anything was written.
                var infoBegin = sb.Length;
                if (iCode.Value.LineNumber != null)
                {
                    sb.AppendFormat("{0}:{1}, ", iCode.Value.LineNumber.FileName, iCode.Value.LineNumber.Line);
                    if (iCode.Value.LineNumber.Tag != default(Quaneno.Core.NyasmLineNumberTag))
                    {
                        sb.AppendFormat("tag={0}, ", iCode.Value.LineNumber.Tag);
                    }
                }
                if (iCode.Value.DebugRangeStart != null)
                {
                    sb.Append("dbg-range-start, ");
                }
                if (iCode.Value.MacroEnterList != null)
                {
                    foreach (var item in iCode.Value.MacroEnterList)
                    {
                        sb.AppendFormat("enter-macro:{0}:{1}:{2}, ", item.Item3, item.Item1, item.Item2);
                    }
                }
                if (iCode.Value.RefByList != null && iCode.Value.RefByList.First != null)
                {
                    sb.Append("ref-by: ");
                    foreach (var s in iCode.Value.RefByList)
                    {
                        sb.AppendFormat("sn={0}, ", s.Serial);
                    }
                }
                if (iCode.Value.RelEntry != null)
                {
                    sb.Append("relItem!=null, ");
                }
                if (iCode.Value.RamBankUnknown)
                {
                    sb.Append("bank-unknown, ");
                }
                // When items were added, the comment marker goes in front of them and the trailing
                // comma and space are dropped, e.g. 'a.asm:12, dbg-range-start, ' becomes '    ;
                // a.asm:12, dbg-range-start'.
                if (infoBegin != sb.Length)
                {
                    sb.Insert(infoBegin, "    ; ");
                    sb.Remove(sb.Length - 2, 2);
                    sb.AppendLine();
                }

                sb.AppendFormat("    {0} sn={1}", iCode.Value.Op, iCode.Value.Serial);
                // A reference to another code takes precedence; the relocation value is shown only
                // when RefiCode is null.
                if (iCode.Value.RefiCode != null)
                {
                    sb.AppendFormat(" (ref to sn={0})", iCode.Value.RefiCode.Value.Serial);
                }
                else if (iCode.Value.RelocValue != null)
                {
                    sb.AppendFormat(" (reloc=0x{0:x})", iCode.Value.RelocValue.Value);
                }
                sb.AppendLine();

                infoBegin = sb.Length;
                if (iCode.Value.DebugRangeEnd != null)
                {
                    sb.Append("dbg-range-end, ");
                }
                if (iCode.Value.MacroExitCount > 0)
                {
                    sb.AppendFormat("exit-macro:{0}, ", iCode.Value.MacroExitCount);
                }
                if (infoBegin != sb.Length)
                {
                    sb.Insert(infoBegin, "    ; ");
                    sb.Remove(sb.Length - 2, 2);
                    sb.AppendLine();
                }

                DebugDumpSymbol(iCode.Value.SymbolAfterThisCode, sb);

                iCode = iCode.Next;
            }
            sb.AppendLine();
            // The {0} placeholder is used twice, printing the same word address in hex and in
            // decimal.
            sb.AppendFormat("; last iCode address=0x{0:x} ({0}) word",
                iCodeList.Last.Value.AddressInByte / 2);

            return sb.ToString();
        }

        /// <summary>
        /// Removes one node and returns the node that followed it, or null at the tail, so callers
        /// can keep iterating. The node's attached information is handed to its neighbours first,
        /// while Previous and Next are still valid.
        /// </summary>
        public static LinkedListNode<IntermediateCode> DeleteICode(LinkedListNode<IntermediateCode> iCode)
        {
            // A macro entered and exited at this same node cancels out: each exit drops the most
            // recent entry, e.g. two entries and one exit leave one entry and no exit, so only
            // unmatched markers reach the neighbours.
            while (iCode.Value.MacroExitCount > 0 && iCode.Value.MacroEnterList != null && iCode.Value.MacroEnterList.Last != null)
            {
                --iCode.Value.MacroExitCount;
                iCode.Value.MacroEnterList.RemoveLast();
            }

            if (iCode.Previous != null)
            {
                MoveInfoToPreviousNode_BeforeDelete(iCode);
            }

            if (iCode.Next != null)
            {
                MoveInfoToNextNode_BeforeDelete(iCode);
            }

            // Unregisters this code from its target's back-reference list so the target no longer
            // lists a removed referrer.
            if (iCode.Value.RefiCode != null)
            {
                iCode.Value.RefiCode.Value.RefByList.Remove(iCode.Value);
            }

            // LinkedList.Remove clears the node's Next, so the successor has to be read before the
            // removal.
            var next = iCode.Next; // must be in this order

            iCode.List.Remove(iCode);

            return next;
        }

        /// <summary>
        /// True for the codes that may skip the next instruction: the generic skip codes and the
        /// NY8 bit tests and increment/decrement-and-skip instructions.
        /// </summary>
        public static bool IsSkip(this IntermediateOp op)
        {
            return op == IntermediateOp.SKIP_0 || op == IntermediateOp.SKIP_1 || op == IntermediateOp.SKIP_Carry
                || op == IntermediateOp.COND_SKIP_Carry || op == IntermediateOp.COND_SKIP_Carry2
                || op == IntermediateOp.COND_SKIP_Carry3
                || op == IntermediateOp.NY8_BTRSS || op == IntermediateOp.NY8_BTRSC
                || op == IntermediateOp.NY8_INCRSZ_A || op == IntermediateOp.NY8_INCRSZ_R
                || op == IntermediateOp.NY8_DECRSZ_A || op == IntermediateOp.NY8_DECRSZ_R;
        }

        /// <summary>
        /// Moves the nodes themselves from src onto the end of dest and leaves src empty; e.g. dest
        /// [a, b] and src [c] give [a, b, c]. A null src returns dest as given, even if null, and a
        /// null dest gets a new list. Each node is detached with RemoveFirst before AddLast because
        /// a node can belong to only one list.
        /// </summary>
        public static LinkedList<T> MergeList<T>(LinkedList<T> dest, LinkedList<T> src)
        {
            if (src == null)
            {
                return dest;
            }
            if (dest == null)
            {
                dest = new LinkedList<T>();
            }
            while (src.First != null)
            {
                var node = src.First;
                src.RemoveFirst();
                dest.AddLast(node);
            }
            return dest;
        }

        /// <summary>
        /// Sets both directions of a reference; destination.Value.RefByList must already exist.
        /// </summary>
        public static void SetRef(IntermediateCode from, LinkedListNode<IntermediateCode> destination)
        {
            from.RefiCode = destination;
            destination.Value.RefByList.AddLast(from);
        }

        private static void DebugDumpSymbol(LinkedList<Core.Symbols.IRelocSymbol> symbolList, StringBuilder sb)
        {
            if (symbolList == null || symbolList.First == null)
            {
                return;
            }
            foreach (var symbol in symbolList)
            {
                // GetValue yields a byte address, so e.g. 0x1A prints as word 0xd.
                int address = symbol.GetValue() / 2; // *byte to *word
                if (string.IsNullOrEmpty(symbol.Name))
                {
                    sb.AppendFormat("label address=0x{0:x}", address);
                }
                else
                {
                    sb.AppendFormat("label {0} address=0x{1:x}", symbol.Name, address);
                }
                sb.AppendLine();
            }
        }

        /// <summary>
        /// Hands what belongs to the start of the deleted code to its successor: labels placed
        /// before it, macro entries, the block-head, bank-unknown and absolute-address markers, a
        /// line number the successor lacks, and every incoming reference.
        /// </summary>
        private static void MoveInfoToNextNode_BeforeDelete(LinkedListNode<IntermediateCode> iCode)
        {
            var nextCode = iCode.Next.Value;
            if (iCode.Value.SymbolList != null)
            {
                // The deleted node's list is the merge target, so its labels come before the
                // successor's existing ones.
                nextCode.SymbolList = MergeList(iCode.Value.SymbolList, nextCode.SymbolList);
            }
            if (iCode.Value.MacroEnterList != null)
            {
                nextCode.MacroEnterList = MergeList(iCode.Value.MacroEnterList, nextCode.MacroEnterList);
            }
            // FakeRet is carried over only when the successor is one of the two goto forms.
            if (iCode.Value.FakeRet)
            {
                if (nextCode.Op == IntermediateOp.NY8_2WORD_FGOTO || nextCode.Op == IntermediateOp.NY8_LGOTO)
                {
                    nextCode.FakeRet = true;
                }
            }

            if (nextCode.LineNumber == null)
            {
                nextCode.LineNumber = iCode.Value.LineNumber;
            }
            nextCode.IsBlockHead |= iCode.Value.IsBlockHead;
            if (iCode.Value.AbsoluteAddressInByte != null)
            {
                nextCode.AbsoluteAddressInByte = iCode.Value.AbsoluteAddressInByte;
            }
            nextCode.RamBankUnknown |= iCode.Value.RamBankUnknown;

            // ToArray takes a snapshot of the referrers first, because SetRef rebinds each one to
            // the successor and adds it to the successor's RefByList.
            var refsList = iCode.Value.RefByList.ToArray();
            for (int i=0; i<refsList.Length; i++)
            {
                SetRef(refsList[i], iCode.Next);
            }
        }

        /// <summary>
        /// Hands what belongs to the end of the deleted code to its predecessor: labels placed
        /// after it are appended after the predecessor's own, and pending macro exits are added to
        /// its exit count.
        /// </summary>
        private static void MoveInfoToPreviousNode_BeforeDelete(LinkedListNode<IntermediateCode> iCode)
        {
            var prevCode = iCode.Previous.Value;
            if (iCode.Value.SymbolAfterThisCode != null)
            {
                prevCode.SymbolAfterThisCode = MergeList(prevCode.SymbolAfterThisCode, iCode.Value.SymbolAfterThisCode);
            }
            if (iCode.Value.MacroExitCount > 0)
            {
                iCode.Previous.Value.MacroExitCount += iCode.Value.MacroExitCount;
            }
        }
    }
}
