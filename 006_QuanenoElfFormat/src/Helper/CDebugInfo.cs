/*
 * Builds lists of subprograms and variables from an ELF file's DWARF debug info by running a
 * visitor over the parsed DIE tree. CDebugInfo is the entry point: every call makes a fresh
 * visitor, so results are rebuilt each time, and an ELF without debug info yields an empty list.
 * DieCSymbolVisitor turns variable, type and member DIEs into the CType model and keeps state
 * across the walk: the base types seen so far, keyed by DIE offset, and the PC ranges of the most
 * recent compile unit or subprogram, which non-external variables inherit. GetVariable2 then folds
 * old-style per-element array symbols into one symbol.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.ElfFormat.CDebugType;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.DwarfFormat.Dies;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Visitors;

namespace Quaneno.ElfFormat.Helper
{
    internal class CDebugInfo : ICDebugInfo
    {
        ElfFile elf;

        public CDebugInfo(ElfFile elf)
        {
            this.elf = elf;
        }
        

        public List<CDebugInfoSubprogram> GetSubprogram()
        {
            if (elf.DebugInfo == null)
                return new List<CDebugInfoSubprogram>();

            var visitor = new DieSubprogramVisitor();
            elf.DebugInfo.Accept(visitor);
            return visitor.SubProgList;
        }


        public List<CDebugInfoVariable> GetVariable()
        {
            if (elf.DebugInfo == null)
                return new List<CDebugInfoVariable>();

            var visitor = new DieVariableVisitor(elf.DebugRanges);
            elf.DebugInfo.Accept(visitor);

            return visitor.VarList;
        }


        /// <summary>
        /// Returns variables as CSymbol objects with their CType trees, after old-style array
        /// element symbols are merged.
        /// </summary>
        public List<CSymbol> GetVariable2()
        {
            if (elf.DebugInfo == null)
                return new List<CSymbol>();

            var visitor = new DieCSymbolVisitor(elf.DebugRanges);
            elf.DebugInfo.Accept(visitor);
            var result = visitor.VarList;
            MergeOldFormatSymbolArray(result);
            return result;
        }

        /// <summary>
        /// Merges runs such as "buf[0]", "buf[1]", "buf[2]", "x": buf[0] is renamed "buf" and
        /// becomes the parent; buf[1] and buf[2] are queued for removal, their first addresses are
        /// appended to the parent and its size grows by 2; "x" ends the run. The list is changed in
        /// place.
        /// </summary>
        private void MergeOldFormatSymbolArray(List<CSymbol> csymbols)
        {
            int i;
            bool hasOldFormatSymbol = false;
            for (i = 0; i < csymbols.Count; i++)
            {
                // The scan stops at the first bracketed name, and the merge loop resumes from that
                // index, because no earlier symbol can start an old-style array.
                if (csymbols[i].Name.Contains("["))
                {
                    hasOldFormatSymbol = true;
                    break;
                }
            }

            if (!hasOldFormatSymbol)
                return;

            // Indices are prepended, so the list ends in descending order; removing from the back
            // first keeps the indices not yet removed valid.
            var removelist = new LinkedList<int>();
            var re = new Regex("(\\w+)\\[(\\d+)\\]");
            CSymbol parentSymbol = null;

            for (; i < csymbols.Count; i++)
            {
                var symbol = csymbols[i];

                var match = re.Match(symbol.Name);
                if (match.Success)
                {
                    int index = int.Parse(match.Groups[2].Value);
                    // Element 0 becomes the merged symbol under the bare array name.
                    if (index == 0)
                    {
                        symbol.Name = match.Groups[1].Value;
                        parentSymbol = symbol;
                    }
                    else if (index > 0 && parentSymbol != null)
                    {
                        // A later element with a known parent is dropped, and only its first
                        // address is kept. An element above 0 with no preceding [0] stays as it
                        // is.
                        removelist.AddFirst(i);
                        if (symbol.AddressList.Count > 0)
                            parentSymbol.AddressList.Add(symbol.AddressList[0]);
                        parentSymbol.Size++;
                    }
                }
                else
                {
                    // Any name that does not match ends the current array, so elements after it
                    // are not joined to an earlier parent.
                    parentSymbol = null;
                }
            }

            foreach (var removeIndex in removelist)
            {
                csymbols.RemoveAt(removeIndex);
            }
        }
    }

    /// <summary>
    /// Converts the DIE walk into CSymbol entries with CType trees; results build up in VarList, so
    /// one instance serves one walk.
    /// </summary>
    class DieCSymbolVisitor : DebugInfoWalker
    {
        private readonly DebugRanges debugRanges;
        public List<CSymbol> VarList = new List<CSymbol>();
        /// <summary>
        /// Lets a variable's type attribute resolve to a base type, but only to base types visited
        /// earlier in the walk.
        /// </summary>
        private readonly Dictionary<int, CBaseType> basetypeMap = new Dictionary<int, CBaseType>();

        /// <summary>
        /// Ranges of the last compile unit with a ranges attribute or the last subprogram with low
        /// and high pc, whichever came later; null until one is seen.
        /// </summary>
        private CDebugInfoPcRange[] currentRomRange;

        private readonly CDebugInfoPcRange[] emptyRomRanges = new CDebugInfoPcRange[0];

        public DieCSymbolVisitor(DebugRanges debugRanges)
        {
            this.debugRanges = debugRanges;
        }

        /// <summary>
        /// Subprogram and compile-unit entries only update the current ranges and then go to the
        /// base walker. The type and variable tags are converted and returned without the base
        /// walker seeing that die.
        /// </summary>
        public override object VisitDie(Die die)
        {
            switch (die.Tag)
            {
                case DwarfTag.subprogram:
                    VisitDieSubprogram(die);
                    break;
                case DwarfTag.compile_unit:
                    VisitCU(die);
                    break;
                case DwarfTag.base_type:
                    return LoadBaseType(die);
                case DwarfTag.structure_type:
                    return LoadStructType(die);
                case DwarfTag.member:
                    return LoadMember(die);
                case DwarfTag.array_type:
                    return LoadArrayType(die);
                case DwarfTag.pointer_type:
                    return LoadPointerType(die);
                case DwarfTag.variable:
                    return LoadCSymbol(die);
            }

            return base.VisitDie(die);
        }

        private object LoadArrayType(Die die)
        {
            CType type = null;
            // The element type is the first child that converts to a CType; later children are
            // still visited.
            foreach (Die d in die.Child)
            {
                if (type == null)
                    type = VisitDie(d) as CType;
            }

            int count;
            // An array_type with a count is an array. Without a count, address_class plus
            // byte_size makes it a pointer; otherwise there is no type.
            if (TryGetIntDieAttr(die, DwarfAttrName.count, out count))
                return new CArray(count, type);
            int addressClass;
            int byte_size;
            if (TryGetIntDieAttr(die, DwarfAttrName.address_class, out addressClass) &&
                TryGetIntDieAttr(die, DwarfAttrName.byte_size, out byte_size))
                return new CPointer((CPointerType) addressClass, byte_size, type);

            return null;
        }

        private CType LoadBaseType(Die die)
        {
            int byteSize;
            // Byte size with encoding gives a base type, also registered under its DIE offset.
            // Byte size without encoding returns null and does not try the bit-field branch.
            if (TryGetIntDieAttr(die, DwarfAttrName.byte_size, out byteSize))
            {
                int encoding;
                if (!TryGetIntDieAttr(die, DwarfAttrName.encoding, out encoding))
                    return null;

                var bType = new CBaseType(byteSize, (CVariableEncoding) encoding);
                basetypeMap[die.Offset] = bType;
                return bType;
            }

            int bitOffset;
            // With no byte size, bit_offset and bit_size describe a bit field, which is not
            // registered in the map.
            if (TryGetIntDieAttr(die, DwarfAttrName.bit_offset, out bitOffset))
            {
                int bitSize;
                if (!TryGetIntDieAttr(die, DwarfAttrName.bit_size, out bitSize))
                    return null;

                return new CBitField(bitOffset, bitSize);
            }

            return null;
        }

        /// <summary>
        /// Builds one CSymbol from a variable DIE, resolves its type from a child or from the
        /// base-type map, attaches addresses and live ranges, and appends it to VarList.
        /// </summary>
        private CSymbol LoadCSymbol(Die die)
        {
            string name;
            int externalFlag;
            CType type = null;
            foreach (Die d in die.Child)
            {
                if (type == null)
                    type = VisitDie(d) as CType;
            }
            TryGetStrDieAttr(die, DwarfAttrName.name, out name);
            TryGetIntDieAttr(die, DwarfAttrName.external, out externalFlag);
            var addressList = new List<uint>();
            // A byte-array location is split into 4-byte words read in host byte order, one
            // address each; a data location gives one address.
            if (die.TryGetValue(DwarfAttrName.location, out var attr))
            {
                if (attr is ByteArrayDieAttr attrBA)
                {
                    var bytes = attrBA.Data;
                    for (int i = 0; i < bytes.Length; i += 4)
                    {
                        var addr = BitConverter.ToInt32(bytes, i);
                        addressList.Add((uint) addr);
                    }
                }
                else if (attr is DataDieAttr attrData)
                {
                    addressList.Add((uint) attrData.Data);
                }
            }

            // Entries without a linkage name are not collected.
            if (!TryGetStrDieAttr(die, DwarfAttrName.linkage_name, out var linkageName))
                return null;

            int size;
            if (!TryGetIntDieAttr(die, DwarfAttrName.byte_size, out size))
                size = 0;
            // When no child gave a type, the type attribute is looked up among base types already
            // registered.
            if (type == null)
            {
                int key;
                CBaseType baseType;
                if (TryGetIntDieAttr(die, DwarfAttrName.type, out key) && basetypeMap.TryGetValue(key, out baseType))
                    type = baseType;
            }

            if (size == 0 && linkageName != null)
                size = 1;

            TryGetStrDieAttr(die, DwarfAttrName.decl_file, out var fileName);
            TryGetIntDieAttr(die, DwarfAttrName.decl_line, out var line);

            CSymbol result = new CSymbol(name, size, externalFlag == 1, fileName, line, type);
            result.AddressList = addressList;
            //比较旧的编译器，数组变量这样存储  ： len[0],[index] = len[index]
            if (result.AddressList.Count == 1 && result.Size > 1)
            {
                // Example: address 0x100 and size 3 give 0x100, 0x102 and 0x104.
                for (int i = 1; i < size; i++)
                {
                    result.AddressList.Add((uint)(result.AddressList[0] + i * 2));
                }
            }

            // External symbols get an empty range array. Others share the array of the current
            // unit or subprogram, which is null if none was seen.
            if (result.External)
            {
                result.LiveRanges = emptyRomRanges;
            }
            else
            {
                result.LiveRanges = currentRomRange;
            }

            if (result != null)
                VarList.Add(result);
            return result;
        }

        private CMember LoadMember(Die die)
        {
            string name;
            int offset;
            CType type = null;
            foreach (Die d in die.Child)
            {
                if (type == null)
                    type = VisitDie(d) as CType;
            }

            TryGetStrDieAttr(die, DwarfAttrName.name, out name);
            // A member without data_member_location is discarded and so left out of its struct.
            if (!TryGetIntDieAttr(die, DwarfAttrName.data_member_location, out offset))
                return null;

            TryGetStrDieAttr(die, DwarfAttrName.decl_file, out var fileName);
            TryGetIntDieAttr(die, DwarfAttrName.decl_line, out var line);

            return new CMember(name, offset, fileName, line, type);
        }

        private CPointer LoadPointerType(Die die)
        {
            int addressClass;
            int byteSize;
            CType type = null;
            foreach (Die d in die.Child)
            {
                if (type == null)
                    type = VisitDie(d) as CType;
            }

            // Without both address_class and byte_size there is no pointer, even if a target type
            // was found.
            if (!TryGetIntDieAttr(die, DwarfAttrName.address_class, out addressClass))
                return null;

            if (!TryGetIntDieAttr(die, DwarfAttrName.byte_size, out byteSize))
                return null;

            return new CPointer((CPointerType) addressClass, byteSize, type);
        }

        private CStruct LoadStructType(Die die)
        {
            var fields = new List<CMember>();
            string name;
            TryGetStrDieAttr(die, DwarfAttrName.name, out name);
            foreach (Die d in die.Child)
            {
                // Only children that convert to a CMember are kept, in child order; other children
                // are visited but dropped.
                var member = VisitDie(d) as CMember;
                if (member != null)
                    fields.Add(member);
            }

            return new CStruct(name, fields);
        }

        private void VisitCU(Die die)
        {
            int rangesOffset;
            // A unit without a ranges attribute leaves the previous ranges in place.
            if (!TryGetIntDieAttr(die, DwarfAttrName.ranges, out rangesOffset))
                return;

            var romRanges = new List<CDebugInfoPcRange>();
            var rangeList = debugRanges.GetListByOffset(rangesOffset);
            for (int i = 0; i < rangeList.Count; i++)
            {
                // Range entries that start above 0x10000000 are skipped; an entry starting exactly
                // there is kept.
                if(rangeList[i].StartAddr<=0x10000000)
                {
                    var item = new CDebugInfoPcRange
                    {
                        LowPC = (uint)rangeList[i].StartAddr,
                        HighPC = (uint)rangeList[i].EndAddr,
                    };
                    romRanges.Add(item);
                }
            }
            currentRomRange = romRanges.ToArray();
        }

        private void VisitDieSubprogram(Die die)
        {
            int lowPc;
            if (!TryGetIntDieAttr(die, DwarfAttrName.low_pc, out lowPc))
                return;

            int highPc;
            if (!TryGetIntDieAttr(die, DwarfAttrName.high_pc, out highPc))
                return;

            // Replaces the current ranges with one range built from low_pc and high_pc as read,
            // without further conversion.
            currentRomRange = new CDebugInfoPcRange[1];
            currentRomRange[0] = new CDebugInfoPcRange
            {
                LowPC = (uint) lowPc,
                HighPC = (uint) highPc,
            };
        }
    }
}
