/*
 * Turns a linked ROM image of 16-bit NY8 instruction words back into a linked list of
 * IntermediateCode items, attaching relocation, symbol, line-number, macro and debug-range data
 * found by byte address. Relocations (AddRel), symbols (AddSymbolTable) and debug tables
 * (AddDebugInfo) fill three address-keyed dictionaries on the instance; AddRel adds the start
 * address when it is called, so SetStartAddress must come first. ConvertToIntermediateCode then
 * walks the bytes, reads those dictionaries and records every node it creates in iCodeMap.
 * AnalyzeRefiCode uses that map to link each call or jump to the item at its target, and
 * ValidateReference reports whether every link was found.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.Relocs;
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;
using System;
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Opt
{
    class NY8Disassembler : IDisaICode
    {
        
        /// <summary>
        /// Per-address bundle of debug data; one instance serves both as "things that start here"
        /// (symbols, line, macro entries, range start) and "things that end here" (range end, macro
        /// exits, section-end symbols), and ConvertToIntermediateCode reads the two halves at
        /// different addresses.
        /// </summary>
        class MyICodeDebugInfo
        {
            /// <summary>
            /// Range whose end address is this key; copied onto the item whose last byte ends at
            /// this address.
            /// </summary>
            public RangeItem DebugRangeEnd;
            public RangeItem DebugRangeStart;
            public LineNumTableItem2 lineNumber;
            /// <summary>
            /// Macro entries as (source file name, source line, macro name), appended in the order
            /// AddMacroToDebugInfo visits them, so an enclosing macro comes before the macros
            /// nested in it.
            /// </summary>
            public LinkedList<Tuple<string, int, string>> macroEnterList;
            /// <summary>
            /// Number of macros whose end address is this key; each macro adds one, so nested
            /// macros ending together give a count above one.
            /// </summary>
            public int macroExitCount;
            /// <summary>
            /// Section symbols whose offset equals their section size, i.e. symbols sitting just
            /// past the last byte of a section.
            /// </summary>
            public LinkedList<IRelocSymbol> sectionEndSymbols;
            public LinkedList<IRelocSymbol> symbols;
        }

        /// <summary>
        /// Relocation recorded by AddRel, keyed by absolute byte address in relocInfoMap.
        /// </summary>
        struct MyRelocInfo
        {
            public IRelocEvaluator evaluator;

            /// <summary>
            /// Relocated value; becomes RelocValue of the rebuilt item (bank number for banksel
            /// relocations, target for the rest).
            /// </summary>
            public int newValue;

            /// <summary>
            /// Value before relocation; kept on the item as NonRelocData.
            /// </summary>
            public int origValue;

            public RelItem relItem;
        }

        /// <summary>
        /// Chooses which chip variant's special opcode patterns GetOpcode tries before the shared
        /// decode table.
        /// </summary>
        private bool isNY8T;

        /// <summary>
        /// Byte offset of the data within ROM; added to every buffer offset so all map keys are
        /// absolute byte addresses.
        /// </summary>
        private int startAddress;

        /// <summary>
        /// Debug data keyed by absolute byte address, filled by AddDebugInfo and AddSymbolTable and
        /// read by ConvertToIntermediateCode.
        /// </summary>
        Dictionary<int, MyICodeDebugInfo> debugInfoMap = new Dictionary<int, MyICodeDebugInfo>();

        /// <summary>
        /// Node created for each instruction, keyed by its absolute byte address; filled by
        /// ConvertToIntermediateCode and used by AnalyzeRefiCode to find jump targets.
        /// </summary>
        Dictionary<int, LinkedListNode<IntermediateCode>> iCodeMap = new Dictionary<int, LinkedListNode<IntermediateCode>>();

        Dictionary<int, MyRelocInfo> relocInfoMap = new Dictionary<int, MyRelocInfo>();


        public NY8Disassembler(bool isNY8T)
        {
            this.isNY8T = isNY8T;
        }

        /// <summary>
        /// Gives the bit mask of the operand field inside the 14-bit instruction word for an
        /// opcode, e.g. 127 (low 7 bits) for register ops, 255 for immediate ops and 2047 (low 11
        /// bits) for LCALL/LGOTO; ops not listed get 16383, the whole 14-bit word.
        /// </summary>
        public static int GetOperandMask(IntermediateOp op)
        {
            switch (op)
            {
                case IntermediateOp.NY8_IOST:
                    return 15;
                case IntermediateOp.NY8_IOSTR:
                    return 15;
                case IntermediateOp.NY8_SFUN:
                    return 31;
                case IntermediateOp.NY8_SFUNR:
                    return 31;
                case IntermediateOp.NY8_MOVAR:
                    return 127;
                case IntermediateOp.NY8_MOVR_A:
                    return 127;
                case IntermediateOp.NY8_MOVR_R:
                    return 127;
                case IntermediateOp.NY8_CLRR:
                    return 127;
                case IntermediateOp.NY8_ADDAR_A:
                    return 127;
                case IntermediateOp.NY8_ADDAR_R:
                    return 127;
                case IntermediateOp.NY8_SUBAR_A:
                    return 127;
                case IntermediateOp.NY8_SUBAR_R:
                    return 127;
                case IntermediateOp.NY8_INCR_A:
                    return 127;
                case IntermediateOp.NY8_INCR_R:
                    return 127;
                case IntermediateOp.NY8_DECR_A:
                    return 127;
                case IntermediateOp.NY8_DECR_R:
                    return 127;
                case IntermediateOp.NY8_COMR_A:
                    return 127;
                case IntermediateOp.NY8_COMR_R:
                    return 127;
                case IntermediateOp.NY8_ANDAR_A:
                    return 127;
                case IntermediateOp.NY8_ANDAR_R:
                    return 127;
                case IntermediateOp.NY8_IORAR_A:
                    return 127;
                case IntermediateOp.NY8_IORAR_R:
                    return 127;
                case IntermediateOp.NY8_XORAR_A:
                    return 127;
                case IntermediateOp.NY8_XORAR_R:
                    return 127;
                case IntermediateOp.NY8_RRR_A:
                    return 127;
                case IntermediateOp.NY8_RRR_R:
                    return 127;
                case IntermediateOp.NY8_RLR_A:
                    return 127;
                case IntermediateOp.NY8_RLR_R:
                    return 127;
                case IntermediateOp.NY8_SWAPR_A:
                    return 127;
                case IntermediateOp.NY8_SWAPR_R:
                    return 127;
                case IntermediateOp.NY8_INCRSZ_A:
                    return 127;
                case IntermediateOp.NY8_INCRSZ_R:
                    return 127;
                case IntermediateOp.NY8_DECRSZ_A:
                    return 127;
                case IntermediateOp.NY8_DECRSZ_R:
                    return 127;
                case IntermediateOp.NY8_ADCAR_A:
                    return 127;
                case IntermediateOp.NY8_ADCAR_R:
                    return 127;
                case IntermediateOp.NY8_SBCAR_A:
                    return 127;
                case IntermediateOp.NY8_SBCAR_R:
                    return 127;
                case IntermediateOp.NY8_CMPAR:
                    return 127;
                case IntermediateOp.NY8_RETIA:
                    return 255;
                case IntermediateOp.NY8_MOVIA:
                    return 255;
                case IntermediateOp.NY8_ANDIA:
                    return 255;
                case IntermediateOp.NY8_IORIA:
                    return 255;
                case IntermediateOp.NY8_XORIA:
                    return 255;
                case IntermediateOp.NY8_ADDIA:
                    return 255;
                case IntermediateOp.NY8_ADCIA:
                    return 255;
                case IntermediateOp.NY8_SUBIA:
                    return 255;
                case IntermediateOp.NY8_SBCIA:
                    return 255;
                case IntermediateOp.NY8_TFUN:
                    return 255;
                case IntermediateOp.NY8_TFUNR:
                    return 255;
                case IntermediateOp.NY8_BTRSS:
                    return 127;
                case IntermediateOp.NY8_BTRSC:
                    return 127;
                case IntermediateOp.NY8_BSR:
                    return 127;
                case IntermediateOp.NY8_BCR:
                    return 127;
                case IntermediateOp.NY8_LCALL:
                    return 2047;
                case IntermediateOp.NY8_LGOTO:
                    return 2047;
            }
            return 16383;
        }

        /// <summary>
        /// Loads line numbers, macro spans and debug ranges into debugInfoMap; if either argument
        /// is null, nothing at all is added, including from the other argument.
        /// </summary>
        public void AddDebugInfo(LineNumTable2 table, List<RangeItem> debugRangeList)
        {
            if (table == null)
            {
                return;
            }
            if(debugRangeList == null)
            {
                return;
            }
            foreach (LineNumTableItem2 item in table.LineList)
            {
                // Line items whose address is above 0x20000000 are skipped; macros and ranges get
                // no such filter.
                if(item.Address <= 0x20000000)
                {
                    GetOrCreateDebugInfoByAddress(item.Address).lineNumber = item;
                }
            }
           
            foreach (AsmMacro macro in table.MacroList)
            {
                AddMacroToDebugInfo(macro);
            }

            foreach (RangeItem rangeItem in debugRangeList)
            {
                AddDebugRangeToDebugInfo(rangeItem);
            }
        }

        /// <summary>
        /// Stores a relocation at offset plus the current startAddress, so SetStartAddress must
        /// already have been called; a second relocation at the same address replaces the first.
        /// </summary>
        public void AddRel(int offset, int origValue, int newValue, RelItem entry, IRelocEvaluator evaluator)
        {
            offset += startAddress;
            relocInfoMap[offset] = new MyRelocInfo
            {
                relItem = entry,
                evaluator = evaluator,
                newValue = newValue,
                origValue = origValue
            };
        }

        public void AddSymbolTable(List<ISymbol> symbols)
        {
            foreach (ISymbol symbol in symbols)
            {
                AddSymbol(symbol);
            }
        }

        /// <summary>
        /// Links each call or jump to the node at its target address; ConvertToIntermediateCode
        /// must run first so iCodeMap is filled, and targets outside the map are left without a
        /// link, which ValidateReference then reports.
        /// </summary>
        public void AnalyzeRefiCode(LinkedList<IntermediateCode> iCodeList)
        {
            for (LinkedListNode<IntermediateCode> node = iCodeList.First; node != null; node = node.Next)
            {
                LinkedListNode<IntermediateCode> refiCode = null;
                switch (node.Value.Op)
                {
                    case IntermediateOp.NY8_2WORD_FCALL:
                    case IntermediateOp.NY8_2WORD_FGOTO:
                        // iCodeでもアドレスはワード単位
                        iCodeMap.TryGetValue(node.Value.RelocValue.Value << 1, out refiCode);
                        break;
                    case IntermediateOp.NY8_LCALL:
                    case IntermediateOp.NY8_LGOTO:
                        // スパース辞書はバイナリデータのアドレスで検索する
                        int addr = node.Value.RawData & 2047;
                        if (node.Value.RelocValue.HasValue)
                        {
                            addr = node.Value.RelocValue.Value;
                        }
                        iCodeMap.TryGetValue(addr << 1, out refiCode);
                        break;
                }
                if (refiCode != null)
                {
                    IntermediateCodeUtil.SetRef(node.Value, refiCode);
                }
            }
        }

        /// <summary>
        /// Decodes the image one 2-byte word at a time in BitConverter's host byte order, so data
        /// must hold whole words; an odd trailing byte, or a two-word relocation in the last word,
        /// makes BitConverter throw. The ec parameter is not read here.
        /// </summary>
        public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, byte[] data)
        {
            LinkedList<IntermediateCode> iCodeList = new LinkedList<IntermediateCode>();

            // バイナリデータを逆アセンブルしICodeに変換する
            for (int offset = 0; offset < data.Length; offset += 2)
            {
                // Absolute byte address used as the key into all three dictionaries.
                int currentAddress = offset + startAddress;

                // ROM命令(2バイト)を取得
                ushort rawInstruction = BitConverter.ToUInt16(data, offset);
                IntermediateCode item = null;

                // 再配置情報
                MyRelocInfo reloc;

                // デバッグ情報
                MyICodeDebugInfo debugInfo;
                debugInfoMap.TryGetValue(currentAddress, out debugInfo);


                // A relocation at this address decides the item kind instead of normal decoding;
                // two-word kinds read the next word and advance offset so the loop's own step
                // skips past it.
                if (relocInfoMap.TryGetValue(currentAddress, out reloc))
                {
                    // 再配置が必要な場合はここで対応する処理を行う
                    switch (reloc.relItem.InfoType)
                    {
                        case NyRelocationType.R_NY8_EXPEND_FGOTO:
                            // The first word stays as RawData and the second word decides between
                            // FCALL and FGOTO in newFgoto; the item keeps the first word's address
                            // and has a ByteSize of 4.
                            offset += 2;
                            ushort rawInstruction2 = BitConverter.ToUInt16(data, offset);
                            item = newFgoto(rawInstruction2, reloc.newValue);
                            break;
                        case NyRelocationType.R_NY8_1WORD_BK0:
                            item = newBanksel(IntermediateOp.NY8_1WORD_BK0, reloc.newValue, 2);
                            break;
                        case NyRelocationType.R_NY8_1WORD_BK1:
                            item = newBanksel(IntermediateOp.NY8_1WORD_BK1, reloc.newValue, 2);
                            break;
                        case NyRelocationType.R_NY8_2WORD_BK:
                            item = newBanksel(IntermediateOp.NY8_2WORD_BK, reloc.newValue, 4);
                            offset += 2;
                            item.RawDataWord2 = BitConverter.ToUInt16(data, offset);
                            break;
                        case NyRelocationType.R_NY8_NORMAL:
                            item = newNormalReloc(rawInstruction, reloc.newValue, debugInfo);
                            break;
                    }
                    // Evaluator, relocation entry and pre-relocation value travel with the item so
                    // the relocation can be evaluated again once code has been moved.
                    item.Evaluator = reloc.evaluator;
                    item.RelEntry = reloc.relItem;
                    item.NonRelocData = (ushort)reloc.origValue;
                }

                // No relocation here: the word is decoded normally, unless its line-number entry
                // marks it as data, in which case it stays raw so a data word that looks like a
                // jump is not linked by AnalyzeRefiCode or failed by ValidateReference.
                if(item == null)
                {
                    IntermediateOp op;
                    if (IsRawData(debugInfo))
                    {
                        op = IntermediateOp.NY8_RAW_1Word;
                    }
                    else
                    {
                        op = GetOpcode(rawInstruction);
                    }
                    item = new IntermediateCode(op, 2);

                }

                // Words that NY8RegisterDefinition reports as touching INDF get an unknown RAM
                // bank, because the bank cannot be taken from the instruction word itself.
                if (NY8RegisterDefinition.IsAccessINDF(rawInstruction))
                {
                    item.RamBankUnknown = true;
                }

                item.AddressInByte = currentAddress;
                // RawData is always the first word, even for two-word items.
                item.RawData = rawInstruction;

                // Start-side debug data comes from the item's own address; entries keyed at the
                // second word of a two-word item are never read as a start.
                if (debugInfo != null)
                {
                    item.SymbolList = debugInfo.symbols;
                    item.LineNumber = debugInfo.lineNumber;
                    item.MacroEnterList = debugInfo.macroEnterList;
                    item.DebugRangeStart = debugInfo.DebugRangeStart;
                }
                // End-side debug data is keyed at the address just past the item, e.g. 0x104 for a
                // two-byte item at 0x102, so ranges, macro exits and section-end symbols hang on
                // the item they follow.
                if(debugInfoMap.TryGetValue(currentAddress + item.ByteSize, out MyICodeDebugInfo endDebugInfo))
                {
                    item.DebugRangeEnd = endDebugInfo.DebugRangeEnd;
                    item.MacroExitCount = endDebugInfo.macroExitCount;
                    item.SymbolAfterThisCode = IntermediateCodeUtil.MergeList<IRelocSymbol>(null, endDebugInfo.sectionEndSymbols);
                }

                // ICodeに追加
                LinkedListNode<IntermediateCode> iCodeNode = iCodeList.AddLast(item);

                // アドレスでも検索できるようにマップに追加しておく
                iCodeMap[currentAddress] = iCodeNode;
            }

            // 先頭のブロック先頭に設定

            if (iCodeList.First != null)
            {
                // Only the first item is marked as a block head here.
                iCodeList.First.Value.IsBlockHead = true;
            }
            return iCodeList;
        }

        /// <summary>
        /// Wraps every 2-byte word in an item of the same op with no address, relocation or debug
        /// data, and adds nothing to iCodeMap, so AnalyzeRefiCode cannot find these items as
        /// targets.
        /// </summary>
        public LinkedList<IntermediateCode> FromRawData(byte[] data, IntermediateOp opForAll)
        {
            LinkedList<IntermediateCode> iCodeList = new LinkedList<IntermediateCode>();

            // バイナリデータを逆アセンブルしICodeに変換する
            for (int offset = 0; offset < data.Length; offset += 2)
            {
                // ROM命令(2バイト)を取得
                ushort rawInstruction = BitConverter.ToUInt16(data, offset);
                IntermediateCode item = new IntermediateCode(opForAll, 2);
                item.RawData = rawInstruction;
                iCodeList.AddLast(item);
            }
            return iCodeList;
        }

        /// <summary>
        /// Redefines the two checksum labels at the byte just past the last item and attaches them
        /// to that item's after-list; e.g. a last item at 0x3FE of size 2 puts both labels at
        /// 0x400. An empty list changes nothing.
        /// </summary>
        public void RenewChecksumLabel(LinkContext context, LinkedList<IntermediateCode> iCodeList)
        {
            LinkedListNode<IntermediateCode> last = iCodeList.Last;
            if (last == null)
            {
                return;
            }
            if (last.Value.SymbolAfterThisCode == null)
            {
                last.Value.SymbolAfterThisCode = new LinkedList<IRelocSymbol>();
            }

            LinkedList<IRelocSymbol> list = last.Value.SymbolAfterThisCode;

            int checksumAddr = iCodeList.Last.Value.AddressInByte + iCodeList.Last.Value.ByteSize;

            // 以下のラベルを破棄し、再定義する
            // __checksum
            // __CHECKSUM_ADDR__

            VirtualSymbol sym = new VirtualSymbol("__checksum", checksumAddr);
            // Set unconditionally so any earlier definition of the label is replaced with the new
            // address.
            context.GlobalSymbol.SetSymbolUnconditional(sym);
            list.AddLast(sym);

            sym = new VirtualSymbol("__CHECKSUM_ADDR__", checksumAddr);
            context.GlobalSymbol.SetSymbolUnconditional(sym);
            list.AddLast(sym);
        }

        public void SetStartAddress(int offsetOfRom)
        {
            startAddress = offsetOfRom;

        }

        /// <summary>
        /// Returns false at the first call or jump that AnalyzeRefiCode could not link, true
        /// otherwise, including for an empty list.
        /// </summary>
        public bool ValidateReference(LinkedList<IntermediateCode> iCodeList)
        {
            for (LinkedListNode<IntermediateCode> node = iCodeList.First; node != null; node = node.Next)
            {
                switch (node.Value.Op)
                {
                    case IntermediateOp.NY8_2WORD_FCALL:
                    case IntermediateOp.NY8_2WORD_FGOTO:
                    case IntermediateOp.NY8_LCALL:
                    case IntermediateOp.NY8_LGOTO:
                        if (node.Value.RefiCode == null)
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Zero-length ranges are dropped; for any other range the start is kept at its start
        /// address and the end at its end address, and a later range with the same start or end
        /// replaces the earlier one.
        /// </summary>
        void AddDebugRangeToDebugInfo(RangeItem range)
        {
            if(range.StartAddr == range.EndAddr)
            {
                return;
            }
            GetOrCreateDebugInfoByAddress(range.StartAddr).DebugRangeStart = range;
            GetOrCreateDebugInfoByAddress(range.EndAddr).DebugRangeEnd = range;
        }

        /// <summary>
        /// Records a macro entry at the start address and one exit at the end address, then
        /// recurses into nested macros; an empty macro returns before recursing, so its children
        /// are dropped as well.
        /// </summary>
        private void AddMacroToDebugInfo(AsmMacro macro)
        {
            if (macro.AddressStart == macro.AddressEnd)
            {
                return;
            }

            MyICodeDebugInfo debugInfo = GetOrCreateDebugInfoByAddress(macro.AddressStart);

            if (debugInfo.macroEnterList == null)
            {
                debugInfo.macroEnterList = new LinkedList<Tuple<string, int, string>>();
            }
            debugInfo.macroEnterList.AddLast(new Tuple<string, int, string>(macro.SourceFileName, macro.SourceLine, macro.MacroName));

            debugInfo = GetOrCreateDebugInfoByAddress(macro.AddressEnd);
            debugInfo.macroExitCount += 1;

            if (macro.Children != null)
            {
                foreach (AsmMacro child in macro.Children)
                {
                    AddMacroToDebugInfo(child);
                }
            }

        }

        /// <summary>
        /// Keeps only relocatable, usable, non-banksel symbols that are not in a section whose name
        /// begins with ".debug", filed under the address from GetValue.
        /// </summary>
        private void AddSymbol(ISymbol sym)
        {
            IRelocSymbol reloc = sym as IRelocSymbol;
            if(reloc == null)
            {
                return;
            }
            if (sym.Attr.HasFlag(SymbolAttr.Banksel))
            {
                return;
            }
            if (!sym.CanUse())
            {
                return;
            }
            SectionSymbol secsym = sym as SectionSymbol;
            bool isSectionSymbol = false;
            if (secsym != null)
            {
                if (secsym.Section.Name.StartsWith(".debug"))
                {
                    return;
                }
                // A section symbol whose offset equals its section's size marks the section end,
                // so it is attached after the preceding item rather than before the item at that
                // address.
                if (secsym.Offset == secsym.Section.GetSize())
                {
                    isSectionSymbol = true;
                }
            }

            int addr1 = sym.GetValue();

            if (!debugInfoMap.TryGetValue(addr1, out MyICodeDebugInfo debugInfo1))
            {
                debugInfo1 = new MyICodeDebugInfo();
                debugInfoMap.Add(addr1, debugInfo1);
            }
            if (isSectionSymbol)
            {
                if(debugInfo1.sectionEndSymbols == null)
                {
                    debugInfo1.sectionEndSymbols = new LinkedList<IRelocSymbol>();
                }
                debugInfo1.sectionEndSymbols.AddLast(reloc);

            }
            else
            {
                if (debugInfo1.symbols == null)
                {
                    debugInfo1.symbols = new LinkedList<IRelocSymbol>();
                }
                debugInfo1.symbols.AddLast(reloc);
            }

        }

        /// <summary>
        /// Tries the chip variant's special patterns first, then masks the 14-bit word with ever
        /// coarser masks so the most specific pattern wins; e.g. 0x0007 is not an exact match, but
        /// 0x0007 &amp; 0x3FF0 is 0 and decodes as IOST. Words matching nothing become raw data.
        /// </summary>
        IntermediateOp GetOpcode(ushort code)
        {
            int mask;
            IntermediateOp special;
            if (isNY8T)
            {
                // On NY8T only the SFUN/SFUNR patterns take precedence; otherwise 0x3205 reaches
                // the coarse table and decodes as TFUN.
                special = GetOpcodeNY8TSpecial(code);
                if (special != IntermediateOp.Unknown)
                {
                    return special;
                }
            }
            else
            {
                // On the other variant, LCALL/LGOTO patterns are matched here before the shared
                // table, so 0x3205 decodes as LGOTO rather than TFUN.
                special = GetOpcodeNY8ASpecial(code);
                if (special != IntermediateOp.Unknown)
                {
                    return special;
                }
            }

            // Exact 14-bit matches for operand-less instructions; the top two bits of the 16-bit
            // word are ignored throughout.
            mask = code & 0b0011111111111111;
            switch (mask)
            {
                case 0:
                    return IntermediateOp.NY8_NOP;
                case 1:
                    return IntermediateOp.NY8_SLEEP;
                case 2:
                    return IntermediateOp.NY8_CLRWDT;
                case 3:
                    return IntermediateOp.NY8_T0MD;
                case 4:
                    return IntermediateOp.NY8_ENI;
                case 0b0000000000010000:
                    return IntermediateOp.NY8_RET;
                case 0b0000000000010001:
                    return IntermediateOp.NY8_RETIE;
                case 0b0000000000010010:
                    return IntermediateOp.NY8_DAA;
                case 0b0000000000010011:
                    return IntermediateOp.NY8_DISI;
                case 0b0000000000010100:
                    return IntermediateOp.NY8_T0MDR;
                case 0b0000000000000000 | 0b0000001000000000:
                    return IntermediateOp.NY8_CLRA;
                case 0b0000000000001000 | 0b0000001000000000:
                    return IntermediateOp.NY8_EEAR;
                case 0b0000000000001001 | 0b0000001000000000:
                    return IntermediateOp.NY8_EEAW;
                case 0b0000000000001010 | 0b0000001000000000:
                    return IntermediateOp.NY8_EEDR;
                case 0b0000000000001011 | 0b0000001000000000:
                    return IntermediateOp.NY8_EEDW;
                case 0b0000000000001100 | 0b0000001000000000:
                    return IntermediateOp.NY8_EERD;
                case 0b0000000000001101 | 0b0000001000000000:
                    return IntermediateOp.NY8_EEWR;
                case 0b0000000000001110 | 0b0000001000000000:
                    return IntermediateOp.NY8_EEPL;
                case 0b0000000000010000 | 0b0000001000000000:
                    return IntermediateOp.NY8_INT;
                case 0b0000000000010001 | 0b0000001000000000:
                    return IntermediateOp.NY8_TABLEA;
                case 0b0000000000010010 | 0b0000001000000000:
                    return IntermediateOp.NY8_CALLA;
                case 0b0000000000010011 | 0b0000001000000000:
                    return IntermediateOp.NY8_GOTOA;
            }

            mask = code & 0b0011111111110000;
            switch (mask)
            {
                case 0:
                    return IntermediateOp.NY8_IOST;
                case 16:
                    return IntermediateOp.NY8_IOSTR;
            }

            mask = code & 0b0011111110000000;
            switch (mask)
            {
                case 0b0000000010000000:
                    return IntermediateOp.NY8_MOVAR;
                case 0b0000000100000000:
                    return IntermediateOp.NY8_MOVR_A;
                case 0b0000000100000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_MOVR_R;
                case 0b0000001010000000:
                    return IntermediateOp.NY8_CLRR;
                case 0b0000001100000000:
                    return IntermediateOp.NY8_ADDAR_A;
                case 0b0000001100000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_ADDAR_R;
                case 0b0000010000000000:
                    return IntermediateOp.NY8_SUBAR_A;
                case 0b0000010000000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_SUBAR_R;
                case 0b0000010100000000:
                    return IntermediateOp.NY8_INCR_A;
                case 0b0000010100000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_INCR_R;
                case 0b0000011000000000:
                    return IntermediateOp.NY8_DECR_A;
                case 0b0000011000000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_DECR_R;
                case 0b0000011100000000:
                    return IntermediateOp.NY8_COMR_A;
                case 0b0000011100000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_COMR_R;
                case 0b0001000000000000:
                    return IntermediateOp.NY8_ANDAR_A;
                case 0b0001000000000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_ANDAR_R;
                case 0b0001000100000000:
                    return IntermediateOp.NY8_IORAR_A;
                case 0b0001000100000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_IORAR_R;
                case 0b0001001000000000:
                    return IntermediateOp.NY8_XORAR_A;
                case 0b0001001000000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_XORAR_R;
                case 0b0001001100000000:
                    return IntermediateOp.NY8_RRR_A;
                case 0b0001001100000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_RRR_R;
                case 0b0001010000000000:
                    return IntermediateOp.NY8_RLR_A;
                case 0b0001010000000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_RLR_R;
                case 0b0001010100000000:
                    return IntermediateOp.NY8_SWAPR_A;
                case 0b0001010100000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_SWAPR_R;
                case 0b0001011000000000:
                    return IntermediateOp.NY8_INCRSZ_A;
                case 0b0001011000000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_INCRSZ_R;
                case 0b0001011100000000:
                    return IntermediateOp.NY8_DECRSZ_A;
                case 0b0001011100000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_DECRSZ_R;
                case 0b0011010000000000:
                    return IntermediateOp.NY8_ADCAR_A;
                case 0b0011010000000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_ADCAR_R;
                case 0b0011010100000000:
                    return IntermediateOp.NY8_SBCAR_A;
                case 0b0011010100000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_SBCAR_R;
                case 0b0011011000000000 | 0b0000000010000000:
                    return IntermediateOp.NY8_CMPAR;
            }

            mask = code & 0b0011111100000000;
            switch (mask)
            {
                case 0b0010000000000000:
                    return IntermediateOp.NY8_RETIA;
                case 0b0010000100000000:
                    return IntermediateOp.NY8_MOVIA;
                case 0b0010001000000000:
                    return IntermediateOp.NY8_ANDIA;
                case 0b0010001100000000:
                    return IntermediateOp.NY8_IORIA;
                case 0b0010010000000000:
                    return IntermediateOp.NY8_XORIA;
                case 0b0010010100000000:
                    return IntermediateOp.NY8_ADDIA;
                case 0b0010011000000000:
                    return IntermediateOp.NY8_ADCIA;
                case 0b0010011100000000:
                    return IntermediateOp.NY8_SUBIA;
                case 0b0011000000000000:
                    return IntermediateOp.NY8_SBCIA;
                case 0b0011001000000000:
                    return IntermediateOp.NY8_TFUN;
                case 0b0011001100000000:
                    return IntermediateOp.NY8_TFUNR;
            }

            mask = code & 0b0011110000000000;
            switch (mask)
            {
                case 0b0000100000000000:
                    return IntermediateOp.NY8_BTRSS;
                case 0b0000110000000000:
                    return IntermediateOp.NY8_BTRSC;
                case 0b0001100000000000:
                    return IntermediateOp.NY8_BSR;
                case 0b0001110000000000:
                    return IntermediateOp.NY8_BCR;
            }

            // Long call and goto keep the low 11 bits as the target, matching the 2047 mask in
            // GetOperandMask and the lookup in AnalyzeRefiCode.
            mask = code & 0b0011100000000000;
            switch (mask)
            {
                case 0b0010100000000000:
                    return IntermediateOp.NY8_LCALL;
                case 0b0011100000000000:
                    return IntermediateOp.NY8_LGOTO;
            }

            return IntermediateOp.NY8_RAW_1Word;
        }

        IntermediateOp GetOpcodeNY8ASpecial(ushort code)
        {
            switch (code & 0b0011111111110000)
            {
                case 0b0000000000100000:
                    return IntermediateOp.NY8_SFUN;
                case 0b0000000000110000:
                    return IntermediateOp.NY8_SFUNR;
            }

            // Checked after SFUN and before LGOTO; the 0x3F00 mask with 0x3100 and the 0x3E00 mask
            // with 0x3200 do not overlap, so their order between them does not change the result.
            if ((code & 0b0011111100000000) == 0b0011000100000000)
            {
                return IntermediateOp.NY8_LCALL;
            }

            if ((code & 0b0011111000000000) == 0b0011001000000000)
            {
                return IntermediateOp.NY8_LGOTO;
            }
            return IntermediateOp.Unknown;
        }

        IntermediateOp GetOpcodeNY8TSpecial(ushort code)
        {
            // Same opcodes as the other variant's SFUN pair, but with a 5-bit operand field, so
            // the pattern sits at 0x40/0x60 under mask 0x3FE0.
            switch (code & 0b0011111111100000)
            {
                case 0b0000000001000000:
                    return IntermediateOp.NY8_SFUN;
                case 0b0000000001100000:
                    return IntermediateOp.NY8_SFUNR;
            }
            return IntermediateOp.Unknown;
        }

        MyICodeDebugInfo GetOrCreateDebugInfoByAddress(int address)
        {
            if (!debugInfoMap.TryGetValue(address, out MyICodeDebugInfo debugInfo))
            {
                debugInfo = new MyICodeDebugInfo();
                debugInfoMap.Add(address, debugInfo);
            }
            return debugInfo;
        }

        /// <summary>
        /// True only when a line-number entry exists for the address and says the word is not an
        /// instruction; with no debug data, words are always decoded.
        /// </summary>
        bool IsRawData(MyICodeDebugInfo debugInfo)
        {
            return debugInfo != null && debugInfo.lineNumber != null && !debugInfo.lineNumber.IsInstruction;
        }
        /// <summary>
        /// Banksel items keep the relocated bank number as RelocValue; the caller sets RawData and,
        /// for the two-word form, RawDataWord2.
        /// </summary>
        private IntermediateCode newBanksel(IntermediateOp op, int bank, int byteSize)
        {
            IntermediateCode item;
            item = new IntermediateCode(op, byteSize);
            item.RelocValue = bank;
            return item;
        }

        private IntermediateCode newFgoto(ushort code2, int address)
        {
            IntermediateCode item;
            IntermediateOp op;
            op = IntermediateOp.NY8_2WORD_FGOTO;
            // The second word's top bits pick the kind: the long-call pattern 0x2800 under mask
            // 0x3800 gives FCALL, anything else FGOTO.
            if ((code2 & 0b0011100000000000) == 0b0010100000000000)
            {
                op = IntermediateOp.NY8_2WORD_FCALL;
            }
            item = new IntermediateCode(op, 4);
            item.RelocValue = address;
            item.RawDataWord2 = code2;
            return item;
        }

        /// <summary>
        /// Decodes like an unrelocated word (raw when debug data marks it as data) but carries the
        /// relocated value as RelocValue.
        /// </summary>
        private IntermediateCode newNormalReloc(ushort code, int newValue, MyICodeDebugInfo debugInfo)
        {
            IntermediateOp op;
            if (IsRawData(debugInfo))
            {
                op = IntermediateOp.NY8_RAW_1Word;
            }
            else
            {
                op = GetOpcode(code);
            }
            IntermediateCode item = new IntermediateCode(op, 2);
            item.RelocValue = newValue;
            item.RawData = code;
            return item;
        }
    }
}
