/*
 * Reads DWARF debug information from an ELF file through the native libdwarf wrapper and collects
 * it into public lists: source line rows, subprogram and inlined-call address ranges, and variable
 * or parameter symbols with their C types and location addresses. Parse opens the file, loads the
 * .debug_addr table, and then, for each compilation unit, rebuilds the per-unit source file list
 * before walking the unit's DIE tree depth first. ParseDieInfo sends each named DIE to the
 * subprogram, inline or variable handler by tag. Variable handling relies on earlier steps:
 * DW_OP_addrx resolves through the .debug_addr list, declaration files resolve through the
 * per-unit file list, and locals without their own range borrow the most recently added
 * subprogram's range. Code addresses and PC values are halved before they are stored. Register
 * locations use the built-in number-to-name table, plus RegisterAddressMapping when the caller
 * fills it in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Quaneno.ElfFormat.CDebugType;

namespace Quaneno.ElfFormat.LibDwarf
{
    //https://bcain-llvm.readthedocs.io/projects/dragonegg/en/latest/DWARF.html#input-output
    //https://bugs.freedesktop.org/show_bug.cgi?id=23761

    public class DWARF5Parser
    {
        #region vars

        /// <summary>
        /// Integer flags passed to libdwarf calls that take an int boolean, such as the is_info
        /// argument of dwarf_next_cu_header_d and dwarf_siblingof_b.
        /// </summary>
        private const int TRUE = 1;
        private const int FALSE = 0;

        /// <summary>
        /// Allocation kind passed to dwarf_dealloc when VisitCU frees child and sibling DIEs.
        /// </summary>
        private const int DW_DLA_DIE = 0x08;

        private string _filePath;

        /// <summary>
        /// Entries of the .debug_addr table in the order they were read; GetAddress uses them to
        /// resolve DW_OP_addrx operands by index. Only entries whose read succeeded are appended.
        /// </summary>
        private List<uint> _addressList = new List<uint>();

        /// <summary>
        /// One row per distinct halved address across all compilation units. A later row with the
        /// same address replaces the earlier one.
        /// </summary>
        public List<LineNumTableItem2> LineNumberList { get; }  = new List<LineNumTableItem2>();

        /// <summary>
        /// Source file names of the current compilation unit, in the order dwarf_srcfiles returns
        /// them. DW_AT_decl_file and DW_AT_call_file values index into this list, so it must be
        /// refilled before each unit's DIEs are visited.
        /// </summary>
        private List<string> _srcFileListInCU = new List<string>();

        /// <summary>
        /// Filled in DIE traversal order; ParseVariable reads the last entry as the enclosing
        /// function of a local that has no live range of its own.
        /// </summary>
        public List<CDebugInfoSubprogram> SubProgramList { get; } = new List<CDebugInfoSubprogram>();

        public List<CDebugInfoInlineSubroutine> InlineSubroutineList { get; } = new List<CDebugInfoInlineSubroutine>();

        /// <summary>
        /// Variables and formal parameters that had a DW_AT_location attribute, one entry per such
        /// DIE. Duplicates by name are not merged.
        /// </summary>
        public List<Quaneno.ElfFormat.CDebugType.CSymbol> SymbolList { get; } = new List<Quaneno.ElfFormat.CDebugType.CSymbol>();

        /// <summary>
        /// When true, address lists resolved to memory rather than to a named register are expanded
        /// by CheckValueCount so they cover each byte of the type.
        /// </summary>
        public bool ExpandVariable { get; set; } = true;


        /// <summary>
        /// Maps DWARF register numbers, from DW_OP_reg/breg opcodes or regx/bregx operands, to
        /// register names. Numbers 8 and 9 map to an empty name, and numbers not listed make
        /// GetAddress return false.
        /// </summary>
        private Dictionary<int, string> _registerMapping = new Dictionary<int, string>()
        {
            {0,"FP" },{1,"SP" },{2,"C" },{3,"Z" },{4,"IRP" },{5,"STATUS" },
            {6,"ACC" },{7,"FSR" },{8,"" },{9,"" },{10,"RC0" },{11,"RC1" },{12,"RC2" },
            {13,"RC3" },{14,"RC4" },{15,"RC5" },{16,"RC6" },{17,"RC7" },{18,"RC8" },{19,"RC9" },
            {20,"RC10" },{21,"RC11" },{22,"RC12" },{23,"RC13" },{24,"RC14" },{25,"RC15" },{26,"RC16" },
            {27,"RC17" },{28,"RC18" },{29,"RC19" },{30,"RCBAK" },{31,"RCBAKISR" },{32,"RBAKZ" },{33,"RBAKZISR" },
            {40,"PCHBUF" },{41,"TBHD" },{42,"TBHP" }
        };



        /// <summary>
        /// Register name to address table supplied by the caller. When a register name is found
        /// here, GetAddress returns that address; otherwise it reports the register name instead.
        /// Fill it before calling Parse so it affects the results.
        /// </summary>
        public Dictionary<string, uint> RegisterAddressMapping { get; set; } = new Dictionary<string, uint>();

        #endregion vars

        #region method

        public DWARF5Parser(string elfFilePath)
        {
            _filePath = elfFilePath;
        }

        /// <summary>
        /// Returns false if the file cannot be opened or any unit fails to parse. Results already
        /// added to the public lists stay there in that case. Only _addressList and
        /// _srcFileListInCU are cleared, so calling Parse again appends to the public lists.
        /// </summary>
        public bool Parse()
        {
            IntPtr dwarfHandle;
            int cuCount = 0;

            // Opens the ELF file with default group and no error handler; dwarfHandle must be
            // released with dwarf_finish on every path after this succeeds.
            var ret = LibdwarfWrapper.dwarf_init_path(_filePath, IntPtr.Zero, 0, 0, null, IntPtr.Zero, out dwarfHandle, out IntPtr dwHdr);
            if (ret != ResultType.DW_DLV_OK)
            {
                return false;
            }

            // The address table must be loaded before any DIE is visited because DW_OP_addrx
            // resolution in GetAddress reads it.
            _addressList.Clear();
            if (!ParseDebugAddressSection(dwarfHandle))
            {
                LibdwarfWrapper.dwarf_finish(dwarfHandle);
                return false;
            }

            cuCount = 0;
            try
            {
                // Advances to the next compilation unit header in .debug_info; the loop ends when
                // libdwarf reports no more units or an error.
                while (LibdwarfWrapper.dwarf_next_cu_header_d(dwarfHandle, TRUE, out dwHdr,
                                                            out _, out _, out _, out _, out _, out _, out _, out _, out _, out _) == ResultType.DW_DLV_OK)
                {
                    IntPtr noDie = IntPtr.Zero;
                    IntPtr outDie;

                    // With a null DIE, siblingof_b returns the first DIE of the current unit,
                    // which is the compilation unit DIE that carries the line table.
                    if (LibdwarfWrapper.dwarf_siblingof_b(dwarfHandle, noDie, TRUE,  out outDie,out dwHdr) == ResultType.DW_DLV_ERROR)
                    {
                        LibdwarfWrapper.dwarf_finish(dwarfHandle);
                        return false;
                    }

                    // The file list is per unit, so it is reset before ParseLineTable refills it;
                    // VisitCU depends on it being current when it resolves decl_file and call_file
                    // indexes.
                    _srcFileListInCU.Clear();
                    // The line table is read before VisitCU so that the source file list is ready
                    // for the DIE handlers.
                    if (!ParseLineTable(outDie))
                    {
                        LibdwarfWrapper.dwarf_finish(dwarfHandle);
                        return false;
                    }

                    if (!VisitCU(dwarfHandle, outDie))
                    {
                        LibdwarfWrapper.dwarf_finish(dwarfHandle);
                        return false;
                    }

                    // VisitCU does not free the DIE it was started with, so the unit DIE is freed
                    // here after the walk.
                    LibdwarfWrapper.dwarf_dealloc_die(outDie);
                    cuCount++;
                }
            }
            catch (Exception)
            {
                // Any managed exception from marshalling or the handlers stops the whole parse;
                // the handle is still finished so the native session is released.
                LibdwarfWrapper.dwarf_finish(dwarfHandle);
                return false;
            }

            LibdwarfWrapper.dwarf_finish(dwarfHandle);

            return true;
        }

        /// <summary>
        /// Always returns true. A missing .debug_addr section and any other failure status both
        /// leave _addressList as it was, which is empty right after Parse clears it.
        /// </summary>
        private bool ParseDebugAddressSection(IntPtr dbg)
        {
            IntPtr addrTableHandle;
            uint tableCount;
            IntPtr err;

            // Reads the first address table, at section offset 0; tableCount receives its entry
            // count. Only that one table is read.
            ResultType ret = LibdwarfWrapper.dwarf_debug_addr_table(dbg, 0, out addrTableHandle, out _, out _, out _,
                                                                    out _, out tableCount, out _, out err);

            //DW_DLV_NO_ENTRY을 받고,  이는 .debug_addr section이 없는 파일이라는 뜻이다
            if (ret == ResultType.DW_DLV_NO_ENTRY)
            {
                LibdwarfWrapper.dwarf_dealloc_debug_addr_table(addrTableHandle);
                return true;
            }
            else
            {
                if (ret == ResultType.DW_DLV_OK)
                {
                    // Indexes run from 0 to tableCount - 1; an entry whose read fails is skipped
                    // and the loop continues.
                    for (uint i = 0; i < tableCount; ++i)
                    {
                        uint val;
                        ret = LibdwarfWrapper.dwarf_debug_addr_by_index(addrTableHandle, i, out val, out err);
                        if (ret == ResultType.DW_DLV_OK)
                        {
                            _addressList.Add(val);
                        }
                    }
                }
            }

            LibdwarfWrapper.dwarf_dealloc_debug_addr_table(addrTableHandle);

            return true;
        }

        /// <summary>
        /// Fills _srcFileListInCU and appends line rows for one compilation unit DIE. A unit with
        /// no source files or no line table counts as success; other library errors return false.
        /// </summary>
        private bool ParseLineTable(IntPtr die)
        {
            IntPtr linebuf, tmpPtr, linecount;
            int srccount;
            IntPtr err;


            //source file list
            var srcFilesRet = LibdwarfWrapper.dwarf_srcfiles(die, out linebuf, out srccount, out _);
            // NO_ENTRY means the unit has no line information, which is not treated as a failure.
            if (srcFilesRet != ResultType.DW_DLV_OK)
            {
                return srcFilesRet == ResultType.DW_DLV_NO_ENTRY;
            }
            for (int i = 0; i < srccount; ++i)
            {
                // dwarf_srcfiles yields an array of char pointers; entry i sits at byte offset i *
                // IntPtr.Size.
                IntPtr tmpSrc = Marshal.ReadIntPtr(linebuf, i*IntPtr.Size);
                _srcFileListInCU.Add(GetString(tmpSrc));
            }

            //source row
            IntPtr lineTable;
            // linecount receives the table count from dwarf_srclines_b, which the branches below
            // compare with 0 and 1. Any other value skips row reading and reaches the final
            // dealloc, returning true.
            var srcLinesRet = LibdwarfWrapper.dwarf_srclines_b(die, out _, out linecount, out lineTable, out err);
            if (srcLinesRet != ResultType.DW_DLV_OK)
            {
                return srcLinesRet == ResultType.DW_DLV_NO_ENTRY;
            }
                
            var lineCountVal = linecount.ToInt32();
            // A count of 0 means there are no rows to read, so the context is freed and the unit
            // still succeeds.
            if (lineCountVal == FALSE)
            {
                LibdwarfWrapper.dwarf_srclines_dealloc_b(lineTable);
                return true;
            }
            else if (TRUE == lineCountVal)
            {
                // Gets the valid file index range for this line context; any failure aborts the
                // unit.
                if (LibdwarfWrapper.dwarf_srclines_files_indexes(lineTable, out var baseFileNumber, out int next, out var endOffile, out err) != ResultType.DW_DLV_OK)
                {
                    LibdwarfWrapper.dwarf_srclines_dealloc_b(lineTable);
                    return false;
                }

                // Each file entry from baseFileNumber up to endOffile is queried only to confirm
                // it can be read; the data is discarded, but a failure on any entry makes the unit
                // fail.
                for (int fileIndex = baseFileNumber; fileIndex < endOffile; ++fileIndex)
                {
                    if (LibdwarfWrapper.dwarf_srclines_files_data_b(lineTable, fileIndex, out err, out _, out _, out _, out _, out _) != ResultType.DW_DLV_OK)
                    {
                        LibdwarfWrapper.dwarf_srclines_dealloc_b(lineTable);
                        return false;
                    }
                }

                // logicalRow is an array of row handles and count is its length.
                if (LibdwarfWrapper.dwarf_srclines_from_linecontext(lineTable, out IntPtr logicalRow, out IntPtr count, out _) != ResultType.DW_DLV_OK)
                {
                    LibdwarfWrapper.dwarf_srclines_dealloc_b(lineTable);
                    return false;
                }

                var countVal = count.ToInt32();
                for (int i = 0; i < countVal; ++i)
                {
                    LineNumTableItem2 lineNumberItem;
                    // Row i is read from byte offset i * IntPtr.Size of the handle array.
                    IntPtr curRow = Marshal.ReadIntPtr(logicalRow, i * IntPtr.Size);

                    // All three reads must succeed for every row; one failure frees the context
                    // and fails the whole unit.
                    if (LibdwarfWrapper.dwarf_linesrc(curRow, out tmpPtr, out err) != ResultType.DW_DLV_OK ||
                        LibdwarfWrapper.dwarf_lineno(curRow, out var line, out err) != ResultType.DW_DLV_OK ||
                        LibdwarfWrapper.dwarf_lineaddr(curRow, out var address, out err) != ResultType.DW_DLV_OK)
                    {
                        LibdwarfWrapper.dwarf_srclines_dealloc_b(lineTable);
                        return false;
                    }

                    if (line.ToInt32() != 0)
                    {
                        // The address is halved before it is stored; for example, raw address
                        // 0x1A4 becomes 0xD2. Line and address are narrowed to int.
                        lineNumberItem = new LineNumTableItem2
                        {
                            FileName = GetString(tmpPtr),
                            Line = line.ToInt32(),
                            Address = address.ToInt32()/2
                        };

                        // Keeps one row per address: if row A at 0xD2 was stored and row B with
                        // the same address follows, A is removed and B is appended at the end.
                        int index = LineNumberList.FindIndex(lineItem => lineItem.Address == lineNumberItem.Address);
                        if(index != -1)
                        {
                            LineNumberList.RemoveAt(index);
                        }

                        LineNumberList.Add(lineNumberItem);
                    }

                }
            }

            LibdwarfWrapper.dwarf_srclines_dealloc_b(lineTable);
            return true;
        }

        /// <summary>
        /// Walks a DIE and its siblings depth first, recursing into children, and handles each DIE
        /// with ParseDieInfo. Returns false only when a child or sibling lookup reports an error.
        /// The caller owns inDie, and this method frees only DIEs it obtained itself.
        /// </summary>
        private bool VisitCU(IntPtr dbg, IntPtr inDie)
        {
            IntPtr curDie = inDie;
            while (true)
            {
                // Runs before children are visited, so a subprogram is added to SubProgramList
                // before its own variables and parameters are parsed.
                ParseDieInfo(dbg, curDie);

                IntPtr child;
                IntPtr err;
                // NO_ENTRY means a leaf DIE; only ERROR stops the walk.
                var ret = LibdwarfWrapper.dwarf_child(curDie, out child, out err);
                if (ret == ResultType.DW_DLV_ERROR)
                {
                    return false;
                }

                if (ret == ResultType.DW_DLV_OK)
                {
                    // The result of the recursive walk is ignored, so an error inside a subtree
                    // does not stop the walk at this level.
                    VisitCU(dbg, child);
                    LibdwarfWrapper.dwarf_dealloc(dbg, child, DW_DLA_DIE);
                }

                IntPtr sibling;
                // The sibling is fetched before curDie is freed because siblingof_b needs the
                // current DIE.
                ret = LibdwarfWrapper.dwarf_siblingof_b(dbg, curDie, TRUE, out sibling, out err);
                if (ret == ResultType.DW_DLV_ERROR || ret == ResultType.DW_DLV_NO_ENTRY)
                {
                    if (ret == ResultType.DW_DLV_ERROR)
                    {
                        return false;
                    }

                    return true;
                }

                // The first DIE belongs to the caller, and only siblings that this loop obtained
                // are freed here.
                if (curDie != inDie)
                {
                    LibdwarfWrapper.dwarf_dealloc(dbg, curDie, DW_DLA_DIE);
                }

                curDie = sibling;
            }
        }

        /// <summary>
        /// Resolves a display name and calls the tag-specific handler. DIEs that have no name of
        /// their own and none reachable through DW_AT_abstract_origin are skipped, whatever their
        /// tag.
        /// </summary>
        private void ParseDieInfo(IntPtr dbg, IntPtr die)
        {
            IntPtr diename;
            TagType tag;

            IntPtr tmpVal;
            if (LibdwarfWrapper.dwarf_diename(die, out diename, out tmpVal) == ResultType.DW_DLV_ERROR)
            {
                return;
            }
            string actualName = GetString(diename);

            // Inlined subroutines and concrete parameters often carry no name and point to an
            // abstract DIE instead; GetString also returns null on a read failure, which is
            // handled here too.
            if (String.IsNullOrEmpty(actualName))
            {
                actualName = GetAbstractOriginName(dbg, die);
                if (String.IsNullOrEmpty(actualName))
                {
                    return;
                }
            }

            // The tag is read after the name check, so unnamed DIEs never reach a handler.
            if (LibdwarfWrapper.dwarf_tag(die, out tag, out tmpVal) == ResultType.DW_DLV_ERROR)
            {
                return;
            }

            switch (tag)
            {
                case TagType.DW_TAG_subprogram:
                    ParseSubprogram(die, actualName);
                    break;
                case TagType.DW_TAG_inlined_subroutine:
                    ParseInlineSubroutine(die, actualName);
                    break;
                case TagType.DW_TAG_formal_parameter:
                case TagType.DW_TAG_variable:
                    ParseVariable(dbg,die, actualName);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Follows DW_AT_abstract_origin one level to the referenced DIE and returns its name. Any
        /// missing attribute or failed lookup gives an empty string.
        /// </summary>
        private string GetAbstractOriginName(IntPtr dbg, IntPtr die)
        {
            IntPtr attrbuf;
            IntPtr err;
            if (LibdwarfWrapper.dwarf_attr(die, AttrType.DW_AT_abstract_origin, out attrbuf, out _) != ResultType.DW_DLV_OK)
            {
                return string.Empty;
            }

            // global_formref yields a section-global offset, which offdie_b accepts directly.
            if (LibdwarfWrapper.dwarf_global_formref(attrbuf, out IntPtr refer, out err) != ResultType.DW_DLV_OK)
            {
                return string.Empty;
            }

            IntPtr outDie;
            if (LibdwarfWrapper.dwarf_offdie_b(dbg, refer, out _, out outDie, out err) != ResultType.DW_DLV_OK)
            {
                return string.Empty;
            }

            IntPtr diename;
            if (LibdwarfWrapper.dwarf_diename(outDie, out diename, out err) != ResultType.DW_DLV_OK)
            {
                return string.Empty;
            }

            return GetString(diename);
        }

        /// <summary>
        /// Adds a subprogram only when it has a low PC. LowPC is the halved low PC. HighPC is the
        /// halved raw value from dwarf_highpc_b, and ParseVariable adds it to LowPC when it builds
        /// a default range.
        /// </summary>
        private void ParseSubprogram(IntPtr die, string actualName)
        {
            IntPtr low_pc;
            IntPtr err;
            // Stays -1 when the high PC cannot be read; -1 / 2 truncates to 0, so HighPC becomes
            // 0.
            var tmpHighPc = -1;

            if (LibdwarfWrapper.dwarf_lowpc(die, out low_pc, out err) == ResultType.DW_DLV_OK)
            {
                var lowVal = low_pc.ToInt64();
                IntPtr highPcVal;

                if (LibdwarfWrapper.dwarf_highpc_b(die, out highPcVal, out _, out _, out _) == ResultType.DW_DLV_OK)
                {
                    tmpHighPc = highPcVal.ToInt32();
                }

                // Example: raw low 0x200 and raw high 0x40 give LowPC 0x100 and HighPC 0x20; a
                // local that falls back to this function then gets the range 0x100 to 0x120.
                var subProgram = new CDebugInfoSubprogram
                {
                    Name = actualName,
                    LowPC = (uint)(lowVal/2),
                    HighPC = (uint)(tmpHighPc/2)
                };
                SubProgramList.Add(subProgram);
            }
        }

        /// <summary>
        /// Adds an inlined call record with its halved address range and the caller file, line and
        /// column. Here the high value is added to the low PC before halving.
        /// </summary>
        private void ParseInlineSubroutine(IntPtr die, string actualName)
        {
            IntPtr low_pc;
            IntPtr err;
            // If the high PC is missing, -1 is added to the low value: raw low 0x200 gives HighPC
            // (0x200 - 1) / 2 = 0xFF.
            var tmpHighPc = -1;

            if (LibdwarfWrapper.dwarf_lowpc(die, out low_pc, out err) == ResultType.DW_DLV_OK)
            {
                var lowVal = low_pc.ToInt64();
                IntPtr highPcVal;

                if (LibdwarfWrapper.dwarf_highpc_b(die, out highPcVal, out _, out _, out _) == ResultType.DW_DLV_OK)
                {
                    tmpHighPc = highPcVal.ToInt32();
                }

                // Example: raw low 0x300 and raw high 0x10 give LowPC 0x180 and HighPC 0x188.
                var inlineSubroutine = new CDebugInfoInlineSubroutine
                {
                    Name = actualName,
                    LowPC = (uint)(lowVal/2),
                    HighPC = (uint)((lowVal + tmpHighPc)/2)
                };

                uint line = 0;
                uint column = 0;
                var fileName = String.Empty;

                IntPtr attrbuf;
                uint fileIndex;
                // DW_AT_call_file indexes the current unit's file list; an index outside the list
                // leaves the file name empty.
                if (LibdwarfWrapper.dwarf_attr(die, AttrType.DW_AT_call_file, out attrbuf, out err) == ResultType.DW_DLV_OK)
                {
                    if (LibdwarfWrapper.dwarf_formudata(attrbuf, out fileIndex, out err) == ResultType.DW_DLV_OK)
                    {
                        if (fileIndex < _srcFileListInCU.Count)
                        {
                            fileName = _srcFileListInCU[(int)fileIndex];
                        }
                    }
                }

                // Line and column stay 0 when their attributes are missing; the formudata result
                // is not checked.
                if (LibdwarfWrapper.dwarf_attr(die, AttrType.DW_AT_call_line, out attrbuf, out err) == ResultType.DW_DLV_OK)
                {
                    LibdwarfWrapper.dwarf_formudata(attrbuf, out line, out err);
                }

                if (LibdwarfWrapper.dwarf_attr(die, AttrType.DW_AT_call_column, out attrbuf, out err) == ResultType.DW_DLV_OK)
                {
                    LibdwarfWrapper.dwarf_formudata(attrbuf, out column, out err);
                }

                inlineSubroutine.callerFileName = fileName;
                inlineSubroutine.callerLineNumber = line;
                inlineSubroutine.callerColumnNumber = column;
                InlineSubroutineList.Add(inlineSubroutine);
            }
        }

        /// <summary>
        /// Reads declaration file, declaration line and the external flag from a DIE. Each output
        /// defaults to empty or 0 when its attribute is missing or unreadable. The file index is
        /// checked against _srcFileListInCU before it is used.
        /// </summary>
        private void GetProperties(IntPtr die, out string fileName, out uint line, out uint external)
        {
            line = 0;
            external = 0;
            fileName = String.Empty;

            IntPtr attrbuf;
            IntPtr err;
            uint tmp;
            if (LibdwarfWrapper.dwarf_attr(die, AttrType.DW_AT_decl_file, out attrbuf, out err) == ResultType.DW_DLV_OK)
            {
                if(LibdwarfWrapper.dwarf_formudata(attrbuf, out tmp, out err) == ResultType.DW_DLV_OK)
                {
                    if (tmp < _srcFileListInCU.Count)
                    {
                        fileName = _srcFileListInCU[ (int)tmp];
                    }
                }
            }

            if (LibdwarfWrapper.dwarf_attr(die, AttrType.DW_AT_decl_line, out attrbuf, out err) == ResultType.DW_DLV_OK)
            {
                LibdwarfWrapper.dwarf_formudata(attrbuf, out line, out err);
            }

            if (LibdwarfWrapper.dwarf_attr(die, AttrType.DW_AT_external, out attrbuf, out err) == ResultType.DW_DLV_OK)
            {
                LibdwarfWrapper.dwarf_formflag(attrbuf, out external, out err);
            }
        }

        /// <summary>
        /// Builds a symbol for a variable or parameter DIE. The type comes from GetCType,
        /// declaration data from GetProperties, and addresses from each operation of each location
        /// entry through GetAddress. A DIE without DW_AT_location adds no symbol; it can only fill
        /// in the type of an already collected symbol with the same name.
        /// </summary>
        private void ParseVariable(IntPtr dbg, IntPtr die, string actualName)
        {
            IntPtr err;
            // Reads the type before the location check so that the type is also available to the
            // back-fill branch.
            CType cType = GetCType(dbg, die);
            GetProperties(die, out var fileName, out var line, out var external);

            var tmpSymbol = new Quaneno.ElfFormat.CDebugType.CSymbol(actualName, -1, external == 1,
                                                                     fileName, (int)line, cType)
            {
                AddressList = new List<uint>(),
                ValueAddedList = new List<int>()
            };

            if (LibdwarfWrapper.dwarf_attr(die, AttrType.DW_AT_location, out var attrbuf, out err) != ResultType.DW_DLV_OK)
            {
                // Only the first symbol with this name is checked, and its type is set only when
                // it has none, so an existing type is never replaced.
                var symbol = SymbolList.FirstOrDefault(s => s.Name == actualName);
                if(symbol != null)
                {
                    if(symbol.CType == null && cType != null)
                    {
                        symbol.CType = cType;
                    }
                }
                return;
            }

            // These collect the results of all location entries: addressList and valueAddedList
            // stay parallel, one pair per successful operation.
            var liveRangeList = new List<CDebugInfoPcRange>();
            var addressList = new List<uint>();
            var valueAddedList = new List<int>();
            var registerName = String.Empty;

            // Handles both single location expressions and location lists; a single expression
            // comes back as one entry.
            if (LibdwarfWrapper.dwarf_get_loclist_c(attrbuf, out var locListHead, out var locListCount, out err) ==
                ResultType.DW_DLV_OK)
            {
                // The loop also stops when a failure below has freed the head and set it to
                // IntPtr.Zero.
                for (uint indexLocList = 0; indexLocList < locListCount && locListHead != IntPtr.Zero; indexLocList++)
                {
                    if (LibdwarfWrapper.dwarf_get_locdesc_entry_d(locListHead, indexLocList, out var lleValue,
                                                                  out _, out _, out var isDefaultEntry,
                                                                  out var lowPc, out var highPc, out var locOpCount,
                                                                  out var locOpArrayBase, out _, out _, out _, out _)
                        == ResultType.DW_DLV_OK)
                    {
                        // Only offset-pair entries that are not default entries give live ranges,
                        // with both ends halved; for example, raw 0x40 to 0x80 becomes 0x20 to
                        // 0x40.
                        if (lleValue == LocListEntries.DW_LLE_offset_pair && isDefaultEntry == 0)
                        {
                            liveRangeList.Add(new CDebugInfoPcRange { LowPC = (uint)(lowPc / 2), HighPC = (uint)(highPc / 2) });
                        }

                        // Each operation is decoded separately, so a multi-operation expression,
                        // such as several pieces, can add several address/value pairs.
                        for (uint indexOp = 0; indexOp < locOpCount; indexOp++)
                        {
                            if (LibdwarfWrapper.dwarf_get_location_op_value_c(locOpArrayBase, indexOp, out var op, out var operand1,
                                                                              out var operand2, out var operand3,
                                                                              out _, out _) == ResultType.DW_DLV_OK)
                            {
                                // Operations GetAddress does not handle are skipped; when several
                                // operations name a register, the last non-empty name wins.
                                if (GetAddress(op, operand1, operand2, operand3, out var address, out var valueAdded, out var tmpRegisterName))
                                {
                                    addressList.Add(address);
                                    valueAddedList.Add(valueAdded);
                                    if (!String.IsNullOrEmpty(tmpRegisterName))
                                    {
                                        registerName = tmpRegisterName;
                                    }
                                }
                            }
                            else
                            {
                                // A failed operation read frees the location head and zeroes it,
                                // so the outer loop ends and the final dealloc is skipped.
                                LibdwarfWrapper.dwarf_dealloc_loc_head_c(locListHead);
                                locListHead = IntPtr.Zero;
                                break;
                            }
                        }
                    }
                    else
                    {
                        LibdwarfWrapper.dwarf_dealloc_loc_head_c(locListHead);
                        locListHead = IntPtr.Zero;
                    }
                }
            }

            // Expansion applies only to memory locations: a register or frame-base location keeps
            // its list as decoded.
            if (String.IsNullOrEmpty(registerName) && addressList.Count != 0 && valueAddedList.Count != 0 && ExpandVariable)
            {
                CheckValueCount(cType, ref addressList, ref valueAddedList); // temporary code

            }

            tmpSymbol.AddressList.AddRange(addressList);
            tmpSymbol.ValueAddedList.AddRange(valueAddedList);
            tmpSymbol.RegisterName = registerName;

            // Non-external symbols without their own ranges borrow the range of the last
            // subprogram added so far. Traversal order makes that the enclosing function when the
            // DIE is nested in one. External symbols keep their location-list ranges, which may be
            // empty.
            if (!tmpSymbol.External)
            {
                if (liveRangeList == null || (liveRangeList != null && liveRangeList.Count == 0))
                {
                    if (SubProgramList.Count > 0)
                    {
                        // The range end is LowPC + HighPC because ParseSubprogram stores the
                        // halved raw high value.
                        var subProgram = SubProgramList[SubProgramList.Count - 1];
                        tmpSymbol.LiveRanges = new CDebugInfoPcRange[]
                        {
                            new CDebugInfoPcRange{LowPC = subProgram.LowPC, HighPC = subProgram.LowPC + subProgram.HighPC}
                        };
                    }
                    else
                    {
                        tmpSymbol.LiveRanges = liveRangeList.ToArray();
                    }
                }
                else
                {
                    tmpSymbol.LiveRanges = liveRangeList.ToArray();    // local range array (not included in function)
                }
            }
            else
            {
                tmpSymbol.LiveRanges = liveRangeList.ToArray();    //=> global symbol
            }

            // Size is computed from the type that is stored on the symbol; it is -1 when the type
            // is unknown.
            tmpSymbol.Size = CalculateSymbolSize(tmpSymbol.CType);
            SymbolList.Add(tmpSymbol);
            // When the loop finished without a failure, the head is still owned here and is freed
            // after the symbol is stored.
            if (locListHead != IntPtr.Zero)
            {
                LibdwarfWrapper.dwarf_dealloc_loc_head_c(locListHead);
            }
        }

        /// <summary>
        /// Gives the size in bytes computed from the type tree, or -1 for null or other types.
        /// Example: an array of 4 elements of a 2-byte base type gives 2 * 4 = 8.
        /// </summary>
        private int CalculateSymbolSize(CType type)
        {
            if (type is CBaseType baseType)
            {
                return baseType.Size;
            }
            else if (type is CArray array)
            {
                // A negative element size carries through the multiplication, so an array of an
                // unknown element type gives -count.
                return CalculateSymbolSize(array.InnerType) * array.Count;
            }
            else if (type is CStruct struc)
            {
                // A struct's size is the plain sum of its field sizes: fields of 2 and 4 bytes
                // give 6, whatever their offsets.
                int size = 0;
                foreach (var member in struc.Fields)
                {
                    size += CalculateSymbolSize(member.CType);
                }
                return size;
            }
            return -1;
        }

        /// <summary>
        /// Turns one DWARF location operation into an address, an added offset and, when the
        /// register is not in RegisterAddressMapping, a register name. Returns false for unhandled
        /// opcodes and unmapped register numbers, and the caller then drops the operation.
        /// </summary>
        private bool GetAddress(OpType op, uint operand1, uint operand2, uint operand3, out uint addr, out int valueAdded, out string registerName)
        {
            addr = 0;
            valueAdded = 0;
            registerName = String.Empty;
            switch (op)
            {
                // operand1 already holds the address; no lookup is needed.
                case OpType.DW_OP_addr:
                    addr = operand1;
                    return true;
                // operand1 is an index into _addressList; an out-of-range index gives false.
                case OpType.DW_OP_addrx:
                    if(operand1 < _addressList.Count)
                    {
                        addr = _addressList[(int)operand1];
                        return true;
                    }
                    break;
                case OpType.DW_OP_reg0:
                case OpType.DW_OP_reg1:
                case OpType.DW_OP_reg2:
                case OpType.DW_OP_reg3:
                case OpType.DW_OP_reg4:
                case OpType.DW_OP_reg5:
                case OpType.DW_OP_reg6:
                case OpType.DW_OP_reg7:
                case OpType.DW_OP_reg8:
                case OpType.DW_OP_reg9:
                case OpType.DW_OP_reg10:
                case OpType.DW_OP_reg11:
                case OpType.DW_OP_reg12:
                case OpType.DW_OP_reg13:
                case OpType.DW_OP_reg14:
                case OpType.DW_OP_reg15:
                case OpType.DW_OP_reg16:
                case OpType.DW_OP_reg17:
                case OpType.DW_OP_reg18:
                case OpType.DW_OP_reg19:
                case OpType.DW_OP_reg20:
                case OpType.DW_OP_reg21:
                case OpType.DW_OP_reg22:
                case OpType.DW_OP_reg23:
                case OpType.DW_OP_reg24:
                case OpType.DW_OP_reg25:
                case OpType.DW_OP_reg26:
                case OpType.DW_OP_reg27:
                case OpType.DW_OP_reg28:
                case OpType.DW_OP_reg29:
                case OpType.DW_OP_reg30:
                case OpType.DW_OP_reg31:
                    // DW_OP_reg0 is opcode 0x50 (80) in the DWARF standard, so subtracting 80
                    // gives the register number: DW_OP_reg6 (86) gives 6, which maps to "ACC".
                    int regNo = ((int)op - 80);
                    if (_registerMapping.TryGetValue(regNo, out var regKey))
                    {
                        // If the caller supplied an address for this register name, the location
                        // becomes that address; otherwise the name is reported. For registers 8
                        // and 9 the reported name is empty, which ParseVariable treats as no
                        // register.
                        if (RegisterAddressMapping.TryGetValue(regKey, out addr))
                        {
                            return true;
                        }
                        else
                        {
                           if(_registerMapping.TryGetValue(regNo, out string tmp))
                            {
                                registerName = tmp;
                                return true;
                            }
                        }
                    }
                    break;
                case OpType.DW_OP_regx:
                    // DW_OP_regx carries the register number in operand1 instead of the opcode.
                    int regNo1 = (int)operand1;
                    if (_registerMapping.TryGetValue(regNo1, out var regKey1))
                    {
                        if (RegisterAddressMapping.TryGetValue(regKey1, out addr))
                        {
                            return true;
                        }
                        else
                        {
                            if (_registerMapping.TryGetValue(regNo1, out string tmp))
                            {
                                registerName = tmp;
                                return true;
                            }
                        }
                    }
                    break;
                case OpType.DW_OP_breg0:
                case OpType.DW_OP_breg1:
                case OpType.DW_OP_breg2:
                case OpType.DW_OP_breg3:
                case OpType.DW_OP_breg4:
                case OpType.DW_OP_breg5:
                case OpType.DW_OP_breg6:
                case OpType.DW_OP_breg7:
                case OpType.DW_OP_breg8:
                case OpType.DW_OP_breg9:
                case OpType.DW_OP_breg10:
                case OpType.DW_OP_breg11:
                case OpType.DW_OP_breg12:
                case OpType.DW_OP_breg13:
                case OpType.DW_OP_breg14:
                case OpType.DW_OP_breg15:
                case OpType.DW_OP_breg16:
                case OpType.DW_OP_breg17:
                case OpType.DW_OP_breg18:
                case OpType.DW_OP_breg19:
                case OpType.DW_OP_breg20:
                case OpType.DW_OP_breg21:
                case OpType.DW_OP_breg22:
                case OpType.DW_OP_breg23:
                case OpType.DW_OP_breg24:
                case OpType.DW_OP_breg25:
                case OpType.DW_OP_breg26:
                case OpType.DW_OP_breg27:
                case OpType.DW_OP_breg28:
                case OpType.DW_OP_breg29:
                case OpType.DW_OP_breg30:
                case OpType.DW_OP_breg31:
                    // DW_OP_breg0 is opcode 0x70 (112) in the DWARF standard; subtracting 112
                    // gives the register number, and operand1 is the offset from it.
                    int regNo2 = ((int)op - 112);
                    if (_registerMapping.TryGetValue(regNo2, out var regKey2))
                    {
                        if (RegisterAddressMapping.TryGetValue(regKey2, out addr))
                        {
                            // The unchecked cast keeps the bit pattern, so an operand of
                            // 0xFFFFFFFC becomes an offset of -4.
                            valueAdded = (int)operand1;
                            return true;
                        }
                        else
                        {
                            if (_registerMapping.TryGetValue(regNo2, out string tmp))
                            {
                                registerName = tmp;
                                valueAdded = (int)operand1;
                                return true;
                            }
                        }
                    }
                    break;
                case OpType.DW_OP_bregx:
                    int regNo3 = (int)operand1;
                    if (_registerMapping.TryGetValue(regNo3, out var regKey3))
                    {
                        if (RegisterAddressMapping.TryGetValue(regKey3, out addr))
                        {
                            // For DW_OP_bregx, operand1 is the register number and operand2 is the
                            // offset.
                            valueAdded = (int)operand2;
                            return true;
                        }
                        else
                        {
                            if (_registerMapping.TryGetValue(regNo3, out string tmp))
                            {
                                registerName = tmp;
                                valueAdded = (int)operand2;
                                return true;
                            }

                        }
                    }
                    break;
                // Frame-base locations are reported under a fixed name with the offset; addr stays
                // 0.
                case OpType.DW_OP_fbreg:
                    registerName = "FrameBase";
                    valueAdded = (int)operand1;
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Rewrites the parallel lists so that every missing address between neighbours is present,
        /// then pads them to the type's size in bytes. Example: addresses [0x20, 0x23] with values
        /// [5, 7] and a 6-byte type become [0x20..0x25] with values [5, 0, 0, 7, 0, 0]. Requires
        /// both lists to be non-empty and at least as long as each other.
        /// </summary>
        private void CheckValueCount(CType type, ref List<uint> addressList, ref List<int> valueAddedList)
        {
            var tmpAddressList = new List<uint>();
            var tmpValueAddedList = new List<int>();
            tmpAddressList.Add(addressList[0]);
            tmpValueAddedList.Add(valueAddedList[0]);

            // If addresses are equal or decrease, no filler is added between them.
            for (int i = 1; i < addressList.Count; ++i)
            {
                uint preAddr = addressList[i - 1];
                uint curAddr = addressList[i];
                for (uint j = preAddr + 1; j < curAddr; ++j)
                {
                    tmpAddressList.Add(j);
                    tmpValueAddedList.Add(0);
                }
                tmpAddressList.Add(addressList[i]);
                tmpValueAddedList.Add(valueAddedList[i]);
            }

            // Padding happens only for a known positive size; lists already at least that long are
            // not shortened.
            int typeSize = CalculateSymbolSize(type);
            if (typeSize > 0)
            {
                var lastAddr = tmpAddressList[tmpAddressList.Count - 1];
                uint addValue = 1;
                // i counts the current length, so padding adds typeSize - count addresses that
                // continue on from the last one.
                for (int i = tmpAddressList.Count; i < typeSize; ++i)
                {
                    tmpAddressList.Add(lastAddr + addValue);
                    tmpValueAddedList.Add(0);
                    ++addValue;
                }
            }

            // The caller's list objects are refilled in place rather than replaced.
            addressList.Clear();
            addressList.AddRange(tmpAddressList);
            valueAddedList.Clear();
            valueAddedList.AddRange(tmpValueAddedList);
        }

        /// <summary>
        /// Follows DW_AT_type from the DIE and builds a CType. Typedef, const and volatile are
        /// followed through. Base, pointer, array, struct and union types are translated. Anything
        /// else, or any failed lookup, gives null.
        /// </summary>
        private CType GetCType(IntPtr dbg, IntPtr die)
        {
            IntPtr attrbuf;
            IntPtr err;
            if (LibdwarfWrapper.dwarf_attr(die, AttrType.DW_AT_type, out attrbuf, out err) != ResultType.DW_DLV_OK)
            {
                return null; //unknown type
            }

            if (LibdwarfWrapper.dwarf_global_formref(attrbuf, out var refer, out err) != ResultType.DW_DLV_OK)
            {
                return null;
            }

            IntPtr outDie;
            if (LibdwarfWrapper.dwarf_offdie_b(dbg, refer, out err,out outDie, out err) != ResultType.DW_DLV_OK)
            {
                return null;
            }
            
            if (LibdwarfWrapper.dwarf_tag(outDie, out var tag, out err) != ResultType.DW_DLV_OK)
            {
                return null;
            }

            uint size = 0;
            IntPtr diename;
            switch (tag)
            {
                // A base type needs name, byte size and encoding; if any of them cannot be read,
                // the type is unknown.
                case TagType.DW_TAG_base_type:
                    if (LibdwarfWrapper.dwarf_diename(outDie, out diename, out err) != ResultType.DW_DLV_OK)
                    {
                        return null;
                    }
                    string actualName = GetString(diename);

                    if (LibdwarfWrapper.dwarf_bytesize(outDie, out size, out err) != ResultType.DW_DLV_OK)
                    {
                        return null;
                    }

                    if (LibdwarfWrapper.dwarf_attr(outDie, AttrType.DW_AT_encoding, out var attrEncoding, out err) != ResultType.DW_DLV_OK)
                    {
                        return null;
                    }

                    if (LibdwarfWrapper.dwarf_formudata(attrEncoding, out var encoding, out err) != ResultType.DW_DLV_OK)
                    {
                        return null;
                    }

                    // For example, a 2-byte DW_ATE_signed type becomes a CBaseType with Size 2 and
                    // Signed encoding.
                    return new CBaseType {
                        Size = (int)size,
                        Encoding = GetEncoding(encoding)
                    };

                // The element type comes from the array DIE's own DW_AT_type. The element count
                // comes from its first child, which must be a subrange.
                case TagType.DW_TAG_array_type:
                    var innerType = GetCType(dbg, outDie);

                    if (LibdwarfWrapper.dwarf_child(outDie, out var child, out err) != ResultType.DW_DLV_OK)
                    {
                        return null;
                    }
                    if (LibdwarfWrapper.dwarf_tag(child, out var childTag, out err) != ResultType.DW_DLV_OK)
                    {
                        return null;
                    }

                    if (LibdwarfWrapper.dwarf_bytesize(outDie, out size, out err) == ResultType.DW_DLV_ERROR)
                    {
                        return null;
                    }

                    // Arrays whose first child is not a subrange fall through and give null.
                    if (childTag == TagType.DW_TAG_subrange_type)
                    {
                        bool isUpper = false;
                        if (LibdwarfWrapper.dwarf_attr(child, AttrType.DW_AT_count, out var attrCountBuf, out err) != ResultType.DW_DLV_OK)
                        {
                            if (LibdwarfWrapper.dwarf_attr(child, AttrType.DW_AT_upper_bound, out attrCountBuf, out err) != ResultType.DW_DLV_OK)
                            {
                                return null;
                            }
                            isUpper = true;
                        }

                        // With upper_bound 9 the count becomes 10; with DW_AT_count 9 it stays 9.
                        if (LibdwarfWrapper.dwarf_formudata(attrCountBuf, out var count, out err) != ResultType.DW_DLV_OK)
                        {
                            return null;
                        }

                        if (isUpper)
                        {
                            ++count;
                        }

                        return new CArray((int)count, innerType); //upper_bound인 경우, 값이 index 이므로 1더해줘야한다
                    }
                    break;
                // Unions take the same path as structs and also become a CStruct. A type with no
                // children gives null.
                case TagType.DW_TAG_structure_type:
                case TagType.DW_TAG_union_type:
                    actualName = string.Empty;
                    if (LibdwarfWrapper.dwarf_diename(outDie, out diename, out err) == ResultType.DW_DLV_OK)
                    {
                        actualName = GetString(diename);
                    }

                    if (LibdwarfWrapper.dwarf_child(outDie, out child, out err) != ResultType.DW_DLV_OK)
                    {
                        return null;
                    }

                    if(LibdwarfWrapper.dwarf_bytesize(outDie, out size, out err) == ResultType.DW_DLV_ERROR)
                    {
                        return null;
                    }

                    var fieldList = new List<CMember>();
                    // Every child is offered to ParsingMember, which returns null for anything
                    // that is not a usable member.
                    CMember tmpMember = ParsingMember(dbg, child);
                    if (tmpMember != null)
                    {
                        fieldList.Add(tmpMember);
                    }

                    var curDie = child;
                    // Walks the remaining children through sibling links until libdwarf reports no
                    // more siblings.
                    while (true)
                    {
                        if (LibdwarfWrapper.dwarf_siblingof_b(dbg, curDie, TRUE, out var member, out err) == ResultType.DW_DLV_NO_ENTRY)
                        {
                            break;
                        }

                        tmpMember = ParsingMember(dbg, member);
                        if (tmpMember != null)
                        {
                            fieldList.Add(tmpMember);
                        }

                        curDie = member;
                    }

                    return new CStruct(actualName, fieldList);
                
                // Pointers become unsigned base types of the pointer's byte size; the pointed-to
                // type is not recorded.
                case TagType.DW_TAG_pointer_type:
                    if (LibdwarfWrapper.dwarf_bytesize(outDie, out size, out err) != ResultType.DW_DLV_OK)
                    {
                        return null;
                    }
                    return new CBaseType {
                        Size = (int)size,
                        Encoding = CVariableEncoding.Unsigned
                    };
                // These qualifiers add nothing to the layout, so the type they refer to is
                // resolved instead.
                case TagType.DW_TAG_typedef:
                case TagType.DW_TAG_const_type:
                case TagType.DW_TAG_volatile_type:
                    return GetCType(dbg, outDie);
                
                default:
                    break;
            }

            return null; //unknown type
        }

        /// <summary>
        /// Collapses DWARF base type encodings into float, signed or unsigned; other encodings,
        /// such as boolean or UTF, become None.
        /// </summary>
        private CVariableEncoding GetEncoding(uint encodingValue)
        {
            switch((ATEType)encodingValue)
            {
                case ATEType.DW_ATE_float:
                    return CVariableEncoding.Float;
                case ATEType.DW_ATE_signed:
                case ATEType.DW_ATE_signed_char:
                case ATEType.DW_ATE_signed_fixed:
                    return CVariableEncoding.Signed;
                case ATEType.DW_ATE_unsigned:
                case ATEType.DW_ATE_unsigned_char:
                case ATEType.DW_ATE_unsigned_fixed:
                    return CVariableEncoding.Unsigned;
                default:
                    return CVariableEncoding.None;
            }
        }

        /// <summary>
        /// Builds a CMember from a DW_TAG_member DIE, either as a bit field or at a byte offset.
        /// Returns null for other tags, for a nameless member, or when no usable offset can be
        /// read.
        /// </summary>
        private CMember ParsingMember(IntPtr dbg, IntPtr curDie)
        {
            var ret = LibdwarfWrapper.dwarf_tag(curDie, out var tag, out _);
            if(ret != ResultType.DW_DLV_OK)
            {
                return null;
            }

            // The type is resolved before the name check, so it is computed even for members that
            // are then dropped.
            if (tag == TagType.DW_TAG_member)
            {
                CType type = GetCType(dbg, curDie);
                ret = LibdwarfWrapper.dwarf_diename(curDie, out var diename, out _);
                if (ret != ResultType.DW_DLV_OK)
                {
                    return null;
                }
                string memberName = GetString(diename);
                GetProperties(curDie, out var fileName, out var line, out var external);

                IntPtr attrbuf;
                // The bit-field form needs both DW_AT_bit_size and DW_AT_data_bit_offset; if
                // either is missing, the byte-offset form is tried next.
                if (LibdwarfWrapper.dwarf_attr(curDie, AttrType.DW_AT_bit_size, out attrbuf, out _) == ResultType.DW_DLV_OK)
                {
                    ret = LibdwarfWrapper.dwarf_formudata(attrbuf, out var bitSize, out _);
                    if (ret == ResultType.DW_DLV_OK)
                    {
                        ret = LibdwarfWrapper.dwarf_attr(curDie, AttrType.DW_AT_data_bit_offset, out attrbuf, out _);
                        if (ret == ResultType.DW_DLV_OK)
                        {
                            ret = LibdwarfWrapper.dwarf_formudata(attrbuf, out var bitOffset, out _);
                            if (ret == ResultType.DW_DLV_OK)
                            {
                                var bitField = new CBitField((int)bitOffset, (int)bitSize);
                                // The byte offset is the bit offset divided by 8, so bit offset 13
                                // lands in byte 1. The member's CType is not passed in this form.
                                return new CMember(memberName, (int)bitOffset / 8, fileName, (int)line, bitField);
                            }
                        }
                    }
                }

                // The member location must decode as an unsigned constant; otherwise the member is
                // dropped.
                if (LibdwarfWrapper.dwarf_attr(curDie, AttrType.DW_AT_data_member_location, out attrbuf, out _) == ResultType.DW_DLV_OK)
                {
                    ret = LibdwarfWrapper.dwarf_formudata(attrbuf, out var offset, out _);
                    if(ret == ResultType.DW_DLV_OK)
                    {
                        return new CMember(memberName, (int)offset, fileName, (int)line, type);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies a null-terminated native string and decodes it as UTF-8. Returns null if reading
        /// memory throws, which includes a zero pointer.
        /// </summary>
        private string GetString(IntPtr ptr)
        {
            try
            {
                var byteList = new List<byte>();
                for (int i = 0; ; ++i)
                {
                    byte b = Marshal.ReadByte(ptr, i);
                    if (b == 0)
                    {
                        break;
                    }
                    byteList.Add(b);
                }
                // The loop stops at the terminating 0, so the text holds no '\0'.
                return Encoding.UTF8.GetString(byteList.ToArray());
            }
            catch
            {
                // Callers check the result with IsNullOrEmpty or use it as a name directly.
                return null;
            }
        }

        #endregion method
    }
}
