/*
 * Turns the linker's list of intermediate NY8 codes into final bytes. SetICdeAddress gives each
 * code a byte address and moves attached symbols to match. RelocICodeRef then fills each code's
 * RawData words from those addresses and symbol values, and RelocDebugRange copies the addresses
 * into debug ranges. The Replace methods rebuild the program ROM image and the .debug_line and
 * .debug_ranges sections from the list and swap them into the memory list in place. The relocation
 * and rebuild steps read AddressInByte, so they only give correct output after addresses are
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.Mem;
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.Assembly.Linker.Opt {
    internal class NY8MachineCodeConverter {


        #region Other Utilities

        /// <summary>
        /// The start of a range takes the code's byte address. The end is the byte just past the
        /// code, so a 4-byte code at 0x10 ends a range at 0x14.
        /// </summary>
        public static void RelocDebugRange(LinkedList<IntermediateCode> iCodeList) {
            foreach (var iCode in iCodeList) {
                var start = iCode.DebugRangeStart;
                var end = iCode.DebugRangeEnd;
                if (start != null) {
                    start.StartAddr = iCode.AddressInByte;
                }
                if (end != null) {
                    end.EndAddr = iCode.AddressInByte + iCode.ByteSize;
                }
            }
        }
        #endregion

        /// <summary>
        /// Each code takes one of three paths: a RelEntry expression is evaluated, an already known
        /// RelocValue is encoded, or a code with neither may refer directly to another code.
        /// AddressInByte must already be set, because targets given by RefiCode use it.
        /// </summary>
        public static void RelocICodeRef(LinkContext context, LinkedList<IntermediateCode> iCodeList) {
            var cpu = context.Cpu;

            // relocation.
            for (var node = iCodeList.First; node != null; node = node.Next) {
                var op = node.Value.Op;
                if (node.Value.RelEntry != null) {
                    // The unmasked result is kept in RelocValue. The bank cases below replace it
                    // with the bank number, while evalV is the masked value used for encoding.
                    node.Value.RelocValue = node.Value.Evaluator.EvaluateIntWithoutMask(node.Value.RelEntry, RomWidth.TwoByte);
                    var evalV = node.Value.Evaluator.EvaluateInt(node.Value.RelEntry, RomWidth.TwoByte);
                    switch (op) {
                        case IntermediateOp.NY8_LCALL:
                            node.Value.RawData = (ushort)(0x2800 | ((evalV) & 0x07ff));
                            break;
                        case IntermediateOp.NY8_2WORD_FGOTO:
                            // The target is split across two words: bits 11 and up go into the
                            // first word and the low 11 bits into the second. For example, 0x1234
                            // gives 0x1234>>11 = 2 and 0x1234 & 0x7ff = 0x234.
                            node.Value.RawData = (ushort)(0x0020 | (((evalV) >> 11)));
                            node.Value.RawDataWord2 = (ushort)(0x3800 | ((evalV) & 0x07ff));
                            break;
                        case IntermediateOp.NY8_2WORD_FCALL:
                            node.Value.RawData = (ushort)(0x0020 | (((evalV) >> 11)));
                            node.Value.RawDataWord2 = (ushort)(0x2800 | ((evalV) & 0x07ff));
                            break;
                        case IntermediateOp.NY8_1WORD_BK0: {
                                // The evaluated address is reduced to a bank number, and the CPU
                                // object builds the select instruction for that bank.
                                var bank = cpu.GetAddressBank(evalV);
                                node.Value.RelocValue = bank;
                                node.Value.RawData = BitConverter.ToUInt16(cpu.InstBankSelBK0(bank), 0);
                                break;
                            }
                        case IntermediateOp.NY8_1WORD_BK1: {
                                var bank = cpu.GetAddressBank(evalV);
                                node.Value.RelocValue = bank;
                                node.Value.RawData = BitConverter.ToUInt16(cpu.InstBankSelBK1(bank), 0);
                                break;
                            }
                        case IntermediateOp.NY8_2WORD_BK: {
                                var bank = cpu.GetAddressBank(evalV);
                                node.Value.RelocValue = bank;
                                // The two-word select is produced as a byte array. Its first two
                                // bytes become RawData and the next two become RawDataWord2.
                                var bankSel = cpu.InstBankSel(-1, bank, 2);
                                node.Value.RawData = BitConverter.ToUInt16(bankSel, 0);
                                node.Value.RawDataWord2 = BitConverter.ToUInt16(bankSel, 2);
                                break;
                            }
                        default:
                            if (op == IntermediateOp.NY8_LGOTO) {
                                node.Value.RawData = (ushort)(0x3800 | (((evalV) & 0x07ff)));
                            } else {
                                // Any other op with an expression adds the value to its
                                // pre-encoded NonRelocData instead of OR-ing in a masked field.
                                node.Value.RawData = (ushort)(node.Value.NonRelocData + (evalV));
                            }
                            break;
                    }
                } else if (node.Value.RelocValue.HasValue) {
                    // relocation logic.

                    var mnemonic = op.ToString().Substring(4);
                    var value = node.Value.RelocValue.Value;
                    switch (op) {
                        case IntermediateOp.NY8_2WORD_BK: // relocatable bank select, special case.
                            var bankSel = cpu.InstBankSel(-1, value, 2);
                            node.Value.RawData = BitConverter.ToUInt16(bankSel, 0);
                            node.Value.RawDataWord2 = BitConverter.ToUInt16(bankSel, 2);
                            break;
                        case IntermediateOp.NY8_1WORD_BK0:
                            node.Value.RawData = BitConverter.ToUInt16(cpu.InstBankSelBK0(value), 0);
                            break;
                        case IntermediateOp.NY8_1WORD_BK1:
                            node.Value.RawData = BitConverter.ToUInt16(cpu.InstBankSelBK1(value), 0);
                            break;
                        default: {
                                if (op == IntermediateOp.NY8_CALL || op == IntermediateOp.NY8_GOTO
                                    || op == IntermediateOp.NY8_FCALL || op == IntermediateOp.NY8_FGOTO) {
                                    // Jumps and calls are encoded with operand 0, and then the low
                                    // 10 bits of the value are OR-ed into the result.
                                    node.Value.RawData = BitConverter.ToUInt16(cpu.Inst(mnemonic, 0), 0);
                                    node.Value.RawData |= (ushort)(value & 0x3ff);
                                } else {
                                    node.Value.RawData = BitConverter.ToUInt16(cpu.Inst(mnemonic, value), 0);
                                }
                            }
                            break;
                    }
                } else {
                    // for instruction without address
                    if (op == IntermediateOp.NY8_TABLEA && node.Value.RawData == 0x0) {
                        // Only a TABLEA whose RawData is still zero gets an encoding here, so a
                        // value set earlier is kept.
                        var tablea = cpu.Inst("TABLEA", 0);
                        node.Value.RawData = BitConverter.ToUInt16(tablea, 0);
                    }
                    // for icode reference
                    else if (op == IntermediateOp.NY8_2WORD_FGOTO && node.Value.RefiCode != null) {
                        // Byte addresses are halved into word addresses. A target at byte 0x1004
                        // is word 0x802, which splits into a high part of 1 and a low part of
                        // 0x002.
                        var wordAddress = node.Value.RefiCode.Value.AddressInByte / 2;
                        node.Value.RawData = (ushort)(0x0020 | ((wordAddress >> 11)));
                        node.Value.RawDataWord2 = (ushort)(0x3800 | ((wordAddress) & 0x07ff));

                    }
                    // for icode reference
                    else if (op == IntermediateOp.NY8_LGOTO && node.Value.RefiCode != null) {
                        var wordAddress = node.Value.RefiCode.Value.AddressInByte / 2;
                        node.Value.RawData = (ushort)(0x3800 | ((wordAddress) & 0x07ff));

                    }
                }
            }
        }

        #region Replace

        /// <summary>
        /// A new line-number table is built from scratch out of the code list. File indexes start
        /// at 1 because the counter is incremented before it is assigned. Macro entries are written
        /// before a code's line, and macro exits after it. Returns at once when debugInfoMem is
        /// null.
        /// </summary>
        public static void ReplaceDebugLine(List<IMemory> debugInfoMem, LinkedList<IntermediateCode> iCodeList) {
            if (debugInfoMem == null) {
                return;
            }
            var debugLine = new DebugLine(2);
            IDebugLineNumberTableWriter debugLineWriter = debugLine;
            int fileIndex = 0;
            var knowFile = new Dictionary<string, int>();

            LinkedListNode<IntermediateCode> node = iCodeList.First;
            var lastAddress = -1;
            while (node != null) {
                // enter addres write.
                if (node.Value.MacroEnterList != null) {
                    foreach (var tup in node.Value.MacroEnterList) {
                        int index;
                        if (!knowFile.TryGetValue(tup.Item1, out index)) {
                            debugLineWriter.AddFile(tup.Item1);
                            fileIndex++;
                            knowFile[tup.Item1] = (index = (fileIndex));
                        }
                        debugLineWriter.MacroEnter(index, tup.Item2, tup.Item3);
                    }
                }
                var lineNum = node.Value.LineNumber;
                if (lineNum != null) {
                    // An explicit address is written only when this code does not start where the
                    // last line entry ended. Because lastAddress starts at -1, the first line
                    // always sets one.
                    if (lastAddress != node.Value.AddressInByte) {
                        debugLineWriter.SetAddress(node.Value.AddressInByte, 0);
                    }
                    int index;
                    if (!knowFile.TryGetValue(lineNum.FileName, out index)) {
                        debugLineWriter.AddFile(lineNum.FileName);
                        fileIndex++;
                        knowFile[lineNum.FileName] = (index = (fileIndex));
                    }
                    if (lineNum.Tag != Quaneno.Core.NyasmLineNumberTag.None) {
                        debugLineWriter.SetTagForNextInst(lineNum.Tag);
                    }
                    // A two-word bank select gets two line entries of 2 bytes each, not a single
                    // 4-byte entry.
                    if (node.Value.Op == IntermediateOp.NY8_2WORD_BK) {
                        debugLineWriter.Add(index, lineNum.Line, 2);
                        debugLineWriter.Add(index, lineNum.Line, 2);
                    } else {
                        if (lineNum.IsInstruction) {
                            debugLineWriter.Add(index, lineNum.Line, node.Value.ByteSize);
                        } else {
                            // Non-instruction lines move the text location and advance the PC
                            // inside a user-data block, so they add no instruction row.
                            debugLineWriter.MoveTextLocation(index, lineNum.Line);
                            debugLineWriter.UserDataBegin();
                            debugLineWriter.AdvancePc(node.Value.ByteSize);
                            debugLineWriter.UserDataEnd();
                        }
                    }

                    lastAddress = node.Value.AddressInByte + node.Value.ByteSize;
                }

                if (node.Value.MacroExitCount > 0) {
                    for (var i=0; i < node.Value.MacroExitCount; ++i) {
                        debugLineWriter.MacroLeave();
                    }
                }

                node = node.Next;
            }
            var lineBytes = debugLine.GetBytes();
            int debugLineIndex = debugInfoMem.FindIndex(x => x.Name == ".debug_line");
            // The section is replaced at the same index so the list order stays the same. If no
            // .debug_line entry exists, the built bytes are dropped.
            if (debugLineIndex != -1) {
                var newMemory = new NY8ProgramMemory(".debug_line", lineBytes, 0, lineBytes.Length);
                debugInfoMem.RemoveAt(debugLineIndex);
                debugInfoMem.Insert(debugLineIndex, newMemory);
            }
        }

        /// <summary>
        /// Same in-place swap as ReplaceDebugLine, using the bytes from rangeSection.RefreshData
        /// for the .debug_ranges entry.
        /// </summary>
        public static void ReplaceDebugRange(List<IMemory> debugInfoMem, DebugRanges rangeSection) {
            var lineBytes = rangeSection.RefreshData();
            int debugLineIndex = debugInfoMem.FindIndex(x => x.Name == ".debug_ranges");
            if (debugLineIndex != -1) {
                var newMemory = new NY8ProgramMemory(".debug_ranges", lineBytes, 0, lineBytes.Length);
                debugInfoMem.RemoveAt(debugLineIndex);
                debugInfoMem.Insert(debugLineIndex, newMemory);
            }
        }

        /// <summary>
        /// Writes codes in list order and fills any address gap before a code with zero words. It
        /// expects addresses to rise through the list. A code below the running address gets no
        /// fill, and its bytes are simply appended. memList must hold a Memory named program, whose
        /// page size and usage are carried over.
        /// </summary>
        public static void ReplaceRomCode(LinkContext context, List<IMemory> memList, LinkedList<IntermediateCode> iCodeList) {
            // list up written code.
            var list = new List<byte>();
            var addr = 0;
            var node = iCodeList.First;
            while (node != null) {
                // fill second half of the (NY8 specific concept).
                while (node.Value.AddressInByte > addr) {
                    list.Add(0);
                    list.Add(0);
                    addr += 2;
                }

                // Words are written in BitConverter's byte order. A 4-byte code adds its second
                // word after the first.
                list.AddRange(BitConverter.GetBytes(node.Value.RawData));
                if (node.Value.ByteSize == 4) {
                    list.AddRange(BitConverter.GetBytes(node.Value.RawDataWord2));
                }

                addr += node.Value.ByteSize;
                node = node.Next;
            }
            var orgmem = (memList.Where(x => x.Name == "program").FirstOrDefault() as Memory);
            // The new memory's declared size is the chip's full ROM in bytes, so GetBytes pads the
            // image up to that size.
            var byteSize = context.IcBody.ProgramRomSizeInWord * 2;
            var mem1 = new NY8ProgramMemory("program", list.ToArray(), orgmem.PageSize, byteSize);
            mem1.Usage = orgmem.Usage;

            // heuristic, program rom content is always first.
            // this is for absolute address rom code.
            memList.Remove(orgmem);
            memList.Insert(0, mem1);
        }

        /// <summary>
        /// An in-memory IMemory around a ready-made byte array. GetBytes pads Data out to
        /// SizeInByte, while GetBytesNoPadding returns Data unchanged.
        /// </summary>
        private class NY8ProgramMemory : IMemory, IGetByteable {
            public List<ISegment> Segments { get; set; } = new List<ISegment>();

            public byte[] Data;

            public int SizeInByte;
            public NY8ProgramMemory(string name, byte[] data, int pageSize, int sizeInByte) {
                this.Name = name;
                this.Data = data;
                this.PageSize = pageSize;
                this.SizeInByte = sizeInByte;
            }

            #region Common Memory Implementation

            public string Name { get; set; }

            public int PageSize { get; set; }

            IList<ISegment> IMemory.Segments { get { return Segments; } }

            public IMemUsage Usage { get; set; }

            /// <summary>
            /// The offset is ignored; segments are only collected in order.
            /// </summary>
            public void AddSegment(int offset, ISegment segment) {
                Segments.Add(segment);
            }

            /// <summary>
            /// Always returns an empty list, so this memory yields no intermediate codes.
            /// </summary>
            public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa) {
                return new LinkedList<IntermediateCode>();
            }

            public byte[] GetBytes(ILinkerErrorCollect ec) {
                var list = new List<byte>();
                list.AddRange((GetBytesNoPadding(ec)));
                if (list.Count < this.SizeInByte) {
                    list.AddRange(PaddingUtil.GetData(ec, this.SizeInByte - list.Count, RomWidth.TwoByte, 0));
                }
                return list.ToArray();
            }

            public byte[] GetBytesNoPadding(ILinkerErrorCollect ec) {
                return Data;
            }

            #endregion //  Common Memory Implementation

        }

        /// <summary>
        /// Walks the list with a running byte address, jumping to AbsoluteAddressInByte wherever a
        /// code has one. Symbols in SymbolList are shifted to equal the code's address, and those
        /// in SymbolAfterThisCode to the address just past it. For example, a symbol at 0x20 whose
        /// code now sits at 0x1C gets an Offset change of -4. Each symbol must be an IRelocSymbol
        /// or the cast throws.
        /// </summary>
        public static void SetICdeAddress(LinkContext context, LinkedList<IntermediateCode> iCodeList) {
            var node = iCodeList.First;
            var addr = 0;
            while (node != null) {

                // reset to abusolute address code
                if (node.Value.AbsoluteAddressInByte.HasValue) {
                    addr = node.Value.AbsoluteAddressInByte.Value;
                }

                node.Value.AddressInByte = addr;

                if (node.Value.SymbolList != null) {
                    foreach (var x in node.Value.SymbolList) {
                        var sym = (IRelocSymbol)x;
                        var dif = addr - sym.GetValue();
                        sym.Offset += dif;
                    }
                }
                if (node.Value.SymbolAfterThisCode != null) {
                    foreach (var x in node.Value.SymbolAfterThisCode) {
                        var sym = (IRelocSymbol)x;
                        var dif = addr + node.Value.ByteSize - sym.GetValue();
                        sym.Offset += dif;
                    }
                }

                addr = addr + node.Value.ByteSize;
                node = node.Next;
            }
        }

        #endregion
    }
}
