/*
 * Compacts code by moving relocatable code blocks down into gaps. Optimize scans the
 * intermediate-code list in order and builds contiguous code spans and the empty gaps between
 * them. It then drops spans holding absolutely placed code so they never move. Defragment fills
 * each gap with the first later span that fits, relinks the moved codes in the list, rewrites
 * their addresses and updates the gap list. The result is the number of moves, and addresses are
 * in bytes but logged halved.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Symbols;

namespace Quaneno.Assembly.Linker.Opt.Rule
{
    internal class NY8MoveCodeBlock : INY8OptimizeRule
    {
        public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
        {
            log.Print(1, "NY8MoveCodeBlock");
            MemoryLayout layout = AnalyzeOverview(iCodeList, log);
            RemoveAbsoluteBlock(layout);
            return Defragment(layout, iCodeList, log);
        }

        /// <summary>
        /// Records the gap between the end of the last span and the given address. For example, a
        /// span at 0x10 of size 0x6 with the next code at 0x20 gives a gap at 0x16 of size 0xA. A
        /// zero-size gap is skipped.
        /// </summary>
        private void AddEmptySpan(MemoryLayout layout, int endAddressInByte, IOptimizeLogger log)
        {
            var last = layout.CodeSpan.Last;

            var codeEndInByte = last.Value.AddressInByte + last.Value.SizeInByte;
            var emptySpan = endAddressInByte - codeEndInByte;

            if (emptySpan == 0)
            {
                return;
            }

            var ab = new AddressBlock();
            ab.AddressInByte = codeEndInByte;
            ab.SizeInByte = emptySpan;
            layout.EmptySpan.AddLast(ab);

            log.Print(2, "empty at 0x{0:X}, size {1:X}", ab.AddressInByte/2, ab.SizeInByte/2);
        }

        /// <summary>
        /// A single code with an absolute address marks the whole span absolute, which keeps the
        /// span from being moved.
        /// </summary>
        private void AddICodeToLastSpan(MemoryLayout layout, IntermediateCode iCode)
        {
            var codeSpan = layout.CodeSpan.Last;
            
            if (iCode.AbsoluteAddressInByte.HasValue)
            {
                codeSpan.Value.Absolute = true;
            }
            codeSpan.Value.SizeInByte += iCode.ByteSize;
        }

        private void AddICodeToNewSpan(MemoryLayout layout, IntermediateCode iCode)
        {
            var ab = new AddressBlock();
            ab.AddressInByte = iCode.AddressInByte;
            ab.Absolute = iCode.AbsoluteAddressInByte.HasValue;
            ab.SizeInByte = iCode.ByteSize;
            layout.CodeSpan.AddLast(ab);
        }

        private MemoryLayout AnalyzeOverview(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
        {
            var layout = new MemoryLayout();
            int lastCodeEndAddressInByte = 0;

            // A zero-size placeholder span at address 0 makes CodeSpan.Last valid on the first
            // iteration. Because lastCodeEndAddressInByte starts at 0, code starting at address 0
            // counts as contiguous.
            layout.CodeSpan.AddLast(new AddressBlock());

            foreach (var iCode in iCodeList)
            {
                // Contiguous code extends the current span, except that a block head always opens
                // a new span, so each span starts at a block head or after a gap.
                if (iCode.AddressInByte == lastCodeEndAddressInByte)
                {
                    if (iCode.IsBlockHead)
                    {
                        AddICodeToNewSpan(layout, iCode);
                    }
                    else
                    {
                        AddICodeToLastSpan(layout, iCode);
                    }
                }
                else
                {
                    // Any discontinuity records a gap and opens a new span, whether or not the
                    // code is a block head.
                    AddEmptySpan(layout, iCode.AddressInByte, log);
                    AddICodeToNewSpan(layout, iCode);
                }

                lastCodeEndAddressInByte = iCode.AddressInByte + iCode.ByteSize;
            }

            foreach(var block in layout.CodeSpan)
            {
                log.Print(2, "code span at 0x{0:X}, size=0x{1:X}", block.AddressInByte/2, block.SizeInByte/2);
            }

            return layout;
        }
        /// <summary>
        /// After a move, the same gap is tried again because it has only shrunk and may take
        /// another span; the loop advances only when nothing fits. For a gap of 0x10 bytes with
        /// later spans of 0x6 and 0x8, both move in and the gap ends at 0x2.
        /// </summary>
        private int Defragment(MemoryLayout layout, LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
        {
            int changes = 0;

            var emptySpan = layout.EmptySpan.First;

            while (emptySpan != null)
            {
                AddressBlock codeSpan;

                if (FindSmallCodeSpanCanMove(emptySpan.Value, layout.CodeSpan, out codeSpan))
                {
                    log.Print(2, "move 0x{0:X} to {1:X}, size={2:X}", codeSpan.AddressInByte/2, emptySpan.Value.AddressInByte/2, codeSpan.SizeInByte/2);

                    MoveICode(emptySpan.Value.AddressInByte, codeSpan, iCodeList);
                    UpdateBlockSizeAfterMove(layout, emptySpan.Value, codeSpan);

                    changes++;
                }
                else
                {
                    emptySpan = emptySpan.Next;
                }
            }

            return changes;
        }

        /// <summary>
        /// First fit: the first span in list order that starts above the gap and is no larger than
        /// it. Absolute spans were already removed from the list.
        /// </summary>
        private bool FindSmallCodeSpanCanMove(AddressBlock emptySpan, LinkedList<AddressBlock> codeSpanList, out AddressBlock smallCodeSpan)
        {
            for(var codeSpan=codeSpanList.First; codeSpan != null; codeSpan = codeSpan.Next)
            {
                if (codeSpan.Value.AddressInByte > emptySpan.AddressInByte &&
                    codeSpan.Value.SizeInByte <= emptySpan.SizeInByte)
                {
                    smallCodeSpan = codeSpan.Value;
                    return true;
                }
            }

            smallCodeSpan = null;
            return false;
        }

        /// <summary>
        /// One pass finds the span's first code (moveBegin) and the first code above insertAddr
        /// (insertBefore); if either is missing nothing changes. Codes from moveBegin up to the
        /// next block head are relinked before insertBefore and get consecutive addresses: sizes 2
        /// and 4 moved to 0x16 become 0x16 and 0x18.
        /// </summary>
        private void MoveICode(int insertAddr, AddressBlock codeSpan, LinkedList<IntermediateCode> iCodeList)
        {
            var it = iCodeList.First;

            LinkedListNode<IntermediateCode> insertBefore = null;
            LinkedListNode<IntermediateCode> moveBegin = null;

            for (; it != null && (insertBefore == null || moveBegin == null); it = it.Next)
            {
                if (it.Value.AddressInByte == codeSpan.AddressInByte)
                {
                    moveBegin = it;
                }

                if (insertBefore == null && it.Value.AddressInByte > insertAddr)
                {
                    insertBefore = it;
                }
            }

            if (insertBefore == null || moveBegin == null)
            {
                return;
            }

            LinkedListNode<IRelocSymbol> moveCSize = null;
            LinkedListNode<IRelocSymbol> moveAddr = null;

            var it1 = moveBegin;

            while(true)
            {
                var nextIt1 = it1.Next;

                // When insertBefore is moveBegin, the codes are already in the right list position
                // and only their addresses change.
                if (insertBefore != moveBegin)
                {
                    iCodeList.Remove(it1);

                    iCodeList.AddBefore(insertBefore, it1);
                }
                it1.Value.AddressInByte = insertAddr;
                insertAddr += it1.Value.ByteSize;

                // Remembers where the "__checksum" and "__CHECKSUM_ADDR__" symbols sit among the
                // moved codes' trailing symbols.
                var symList = it1.Value.SymbolAfterThisCode;

                if (symList != null)
                {
                    var it3 = symList.First;

                    while (it3 != null)
                    {
                        if (it3.Value.Name == "__checksum")
                        {
                            moveCSize = it3;
                        }
                        else if (it3.Value.Name == "__CHECKSUM_ADDR__")
                        {
                            moveAddr = it3;
                        }
                        
                        it3 = it3.Next;
                    }
                }

                it1 = nextIt1;

                if (it1 == null || it1.Value.IsBlockHead)
                {
                    //already full range

                    var last = iCodeList.Last.Value;

                    // Only when both symbols were found are they detached and appended after the
                    // last code of the whole list, instead of travelling with the moved block.
                    if (moveCSize != null && moveAddr != null)
                    {
                        if (last.SymbolAfterThisCode == null)
                        {
                            last.SymbolAfterThisCode = new LinkedList<IRelocSymbol>();
                        }

                        moveCSize.List.Remove(moveCSize);
                        moveAddr.List.Remove(moveAddr);

                        last.SymbolAfterThisCode.AddLast(moveCSize);
                        last.SymbolAfterThisCode.AddLast(moveAddr);
                    }

                    return;
                }           
            }
        }

        /// <summary>
        /// Removing absolute spans hides them from FindSmallCodeSpanCanMove; gaps around them stay
        /// in EmptySpan and can still be filled.
        /// </summary>
        private void RemoveAbsoluteBlock(MemoryLayout layout)
        {
            for(var node = layout.CodeSpan.First; node != null;)
            {
                var nextNode = node.Next;

                if (node.Value.Absolute)
                {
                    layout.CodeSpan.Remove(node);
                }

                node = nextNode;
            }
        }

        /// <summary>
        /// Puts the span at the gap's start and shrinks the gap from the front. The vacated range
        /// then merges into the first gap that starts right after it or ends right before it. For
        /// example, a span of 0x8 bytes moved from 0x30 into a gap at 0x16 of size 0xA leaves that
        /// gap at 0x1E of size 0x2. A gap starting at 0x38 would then begin at 0x30.
        /// </summary>
        private void UpdateBlockSizeAfterMove(MemoryLayout layout, AddressBlock emptySpan, AddressBlock codeSpan)
        {
            var oldCodeAddr = codeSpan.AddressInByte;

            codeSpan.AddressInByte = emptySpan.AddressInByte;

            emptySpan.AddressInByte += codeSpan.SizeInByte;
            emptySpan.SizeInByte -= codeSpan.SizeInByte;

            var spanNode = layout.EmptySpan.First;

            for(; spanNode != null; spanNode = spanNode.Next)
            {
                if (spanNode.Value.AddressInByte == (oldCodeAddr + codeSpan.SizeInByte))
                {
                    spanNode.Value.AddressInByte = oldCodeAddr;
                    spanNode.Value.SizeInByte += codeSpan.SizeInByte;
                    break;
                }
                else if ((spanNode.Value.AddressInByte + spanNode.Value.SizeInByte) == oldCodeAddr)
                {
                    spanNode.Value.SizeInByte += codeSpan.SizeInByte;
                    break;
                }
            }

            // With no adjacent gap, the vacated range is inserted before the first gap at a higher
            // address, keeping EmptySpan sorted.
            if (spanNode == null)
            {
                var empty = new AddressBlock();
                empty.AddressInByte = oldCodeAddr;
                empty.SizeInByte = codeSpan.SizeInByte;

                spanNode = layout.EmptySpan.First;

                for (; spanNode != null && spanNode.Value.AddressInByte < empty.AddressInByte; spanNode = spanNode.Next)
                {
                }

                // If every gap lies below the vacated range, the range is not recorded.
                if (spanNode != null)
                {
                    spanNode.List.AddBefore(spanNode, empty);
                }
            }
        }

        /// <summary>
        /// Both lists are built in ascending address order during AnalyzeOverview.
        /// </summary>
        class MemoryLayout
        {
            public readonly LinkedList<AddressBlock> CodeSpan = new LinkedList<AddressBlock>();
            public readonly LinkedList<AddressBlock> EmptySpan = new LinkedList<AddressBlock>();
        }

        class AddressBlock
        {
            public int AddressInByte;
            public int SizeInByte;
            /// <summary>
            /// True when the range contains at least one code with an absolute address.
            /// </summary>
            public bool Absolute;
        }

    }

}
