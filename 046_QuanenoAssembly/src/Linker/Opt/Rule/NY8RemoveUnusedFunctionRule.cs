/*
 * Removes unreferenced library routines from the intermediate-code list. Only relocatable blocks
 * whose labels include one of a fixed set of builtin names are candidates. Such a block is dropped
 * when no code outside it refers to any of its codes. Optimize reruns the scan after each removal,
 * since a removed block also drops its references to others. It stops when a pass removes nothing
 * and returns the number of codes removed.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Symbols;
using System.Linq;

namespace Quaneno.Assembly.Linker.Opt.Rule
{

    internal class NY8RemoveUnusedFunctionRule : INY8OptimizeRule
    {
        /// <summary>
        /// Candidate labels; blocks without one of these names are never removed by this rule.
        /// </summary>
        HashSet<string> builtinLabel = new HashSet<string>
        {
            "__gptrget1",
            "__gptrget2",
            "__gptrget3",
            "__gptrget4",
            "__gptrput1",
            "__gptrput2",
            "__gptrput3",
            "__gptrput4",
            "_eeprom_protect_lock",
            "_eeprom_read",
            "_eeprom_write",
        };

        /// <summary>
        /// Counts removed codes, not blocks, and is reset at the start of each Optimize.
        /// </summary>
        public int changes = 0;

        public int Optimize(LinkedList<IntermediateCode> iCodeList, IOptimizeLogger log)
        {
            log.Print(1, "NY8RemoveUnusedFunctionRule");
            changes = 0;

            int oldc;

            do
            {
                oldc = changes;

                Process(iCodeList.First, log);
            }
            while (changes > oldc);

            return changes;
        }

        /// <summary>
        /// True if any label on the block head matches a candidate name.
        /// </summary>
        private bool AnalyzeLabel(LinkedListNode<IntermediateCode> iCode)
        {            
            foreach (var label in iCode.Value.SymbolList)
            {
                if (builtinLabel.Contains(label.Name))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// A block runs from its head up to the next block head. References from codes inside the
        /// block, such as a routine calling itself, do not keep it alive.
        /// </summary>
        private bool HasAnyReference(LinkedListNode<IntermediateCode> iCode)
        {
            var targetList = new HashSet<IntermediateCode>();
            var refList = new HashSet<IntermediateCode>();

            do
            {
                targetList.Add(iCode.Value);

                if (iCode.Value.RefByList != null)
                {
                    foreach (var refic in iCode.Value.RefByList)
                    {
                        refList.Add(refic);
                    }
                }

                iCode = iCode.Next;

            } while (iCode != null && !iCode.Value.IsBlockHead);

            return !refList.IsSubsetOf(targetList);
        }

        private void Process(LinkedListNode<IntermediateCode> iCode, IOptimizeLogger log)
        {
            for (; iCode != null; iCode = iCode.Next)
            {
                var item = iCode.Value;

                // Heads with an absolute address or without any label are skipped.
                if (item.IsBlockHead && item.AbsoluteAddressInByte == null &&
                    item.SymbolList != null && item.SymbolList.First != null)
                {
                    if (AnalyzeLabel(iCode))
                    {
                        log.Print(2, "check reference to function sn={0}, label={1}", item.Serial, item.SymbolList.First.Value.Name);

                        if (!HasAnyReference(iCode))
                        {
                            log.Print(2, "remove function sn={0}", item.Serial);

                            RemoveFunctionBlock(iCode, log);

                            // Returns after one removal; Optimize starts a new pass from the list
                            // head.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlinks each code up to the next block head and adds its byte size to DeleteCount. It
        /// adjusts its symbols and removes the code from its target's RefByList, so later passes
        /// see that target as less referenced. Returns the node after the block, or null.
        /// </summary>
        private LinkedListNode<IntermediateCode> RemoveFunctionBlock(LinkedListNode<IntermediateCode> iCode, IOptimizeLogger log)
        {
            do
            {
                var refic = iCode;

                iCode = iCode.Next;

                refic.List.Remove(refic);

                log.DeleteCount += refic.Value.ByteSize;

                RemoveSymbols(refic.Value.SymbolList);
                RemoveSymbols(refic.Value.SymbolAfterThisCode);

                if (refic.Value.RefiCode != null)
                {
                    refic.Value.RefiCode.Value.RefByList.Remove(refic.Value);
                }

                changes++;
            }
            while (iCode != null && !iCode.Value.IsBlockHead);

            return iCode;
        }

        /// <summary>
        /// A null list is ignored. Each Offset grows by the complement of the value, i.e. minus
        /// value minus 1: a value of 0x20 lowers the offset by 0x21.
        /// </summary>
        private void RemoveSymbols(LinkedList<IRelocSymbol> symbolList)
        {
            if (symbolList == null)
            {
                return;
            }

            foreach (var symbol in symbolList)
            {
                var offset = ~symbol.GetValue();
                symbol.Offset += offset;
            }
        }


    }
}
