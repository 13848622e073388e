/*
 * Drives a whole link: object files are registered one at a time with chip-family and ROM-width
 * checks, then Execute runs a fixed sequence over them and the link script. That sequence gathers
 * absolute sections and global symbols, checks for _main on NamiPro chips, marks referenced
 * sections, adds script symbols, builds memories and segments in the MemoryAllocator, and lays out
 * RAM and then ROM. It can then lay out debug sections in a second allocator and run the post-link
 * optimizer, and it writes ROM data, extra sections, symbols and the map file. Problems go to
 * context.Error; a LinkerException thrown inside the sequence is caught once in Execute and
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Linker.Core.Mem;
using Quaneno.Assembly.Linker.Core.ObjData;
using Quaneno.Assembly.Linker.Core.SymbolAdder;
using Quaneno.Assembly.Linker.Core.Sections;
using Quaneno.Assembly.Linker.Core.Segments;
using Quaneno.Assembly.Linker.Core.Symbols;
using Quaneno.Assembly.Linker.Core.Util;
using Quaneno.Core;
using Quaneno.ElfFormat.Sections.Note;

namespace Quaneno.Assembly.Linker.Core
{
    internal sealed class LinkerImp
    {
        /// <summary>
        /// Not readonly: TryExecute replaces it with a fresh allocator before laying out the debug
        /// memories, so those are laid out apart from the program memories already placed.
        /// </summary>
        private MemoryAllocator _memoryAllocator;

        /// <summary>
        /// Segments built for Define segments, keyed by segment name, so a name listed under
        /// several memories reuses one filled instance.
        /// </summary>
        private readonly Dictionary<string, ISegmentImp> _segmentNameMap = new Dictionary<string, ISegmentImp>();

        private LinkContext context;

        /// <summary>
        /// Objects in the order they were added; this order decides the order of sections inside
        /// each segment built from them.
        /// </summary>
        private List<IObjFile> _objs = new List<IObjFile>();

        public LinkerImp(LinkContext context)
        {
            this.context = context;
            _memoryAllocator = new MemoryAllocator(context);
            // Debug info is on by default; the allocator created above is only the first of
            // possibly two.
            GenDebugInfo = true;
        }

        /// <summary>
        /// 是否產生除錯資訊
        /// </summary>
        public bool GenDebugInfo { get; set; }

        public IMapPrinter MapPrinter { get; set; }

        public ISymbolAdder SymbolAdder { get; set; }

        public void AddObj(IObjFile obj)
        {
            #region IC Card body
            // Objects without a mask-ROM description leave the chip body unchanged.
            if (obj.MaskRom != null)
            {
                // The first object that names a known chip sets the body; later ones are only
                // compared against it.
                if (context.IcBody == null || context.IcBody.Family == ChipFamily.Undefined)
                {
                    context.IcBody = obj.MaskRom;
                }

                // Bodies are compared by group, not by exact id, so NamiPro_RAM_310 matches any
                // body whose family name is NY8A.
                if (GetIcBodyGroup(context.IcBody) != GetIcBodyGroup(obj.MaskRom))
                {
                    context.Error.AddError(MessageCode.E13015, "object");
                }
            }
            #endregion

            #region RomWidth
            RomWidth width = obj.GetRomWidth();
            // The first object's width fixes the link's ROM width and the allocator's, even when
            // that width is Undfine (unknown), in which case the next object gets to set it.
            if (context.RomWidth == RomWidth.Undfine)
            {
              context.RomWidth = width;
              _memoryAllocator.SetRomWidth(context.RomWidth);
            }

            // Objects with an unknown (Undfine) width are accepted alongside any width; only a known,
            // differing width reports E13003.
            if (width != RomWidth.Undfine && context.RomWidth != obj.GetRomWidth())
            {
                context.Error.AddError(MessageCode.E13003);
            }
            #endregion

            // The object is kept even when E13015 or E13003 was reported for it.
            _objs.Add(obj);
        }

        /// <summary>
        /// Call after every AddObj; link failures are reported through context.Error instead of
        /// being thrown to the caller.
        /// </summary>
        public void Execute(ILinkScript linkScript, IOutputFile output)
        {
            try
            {
                TryExecute(linkScript, output);
            }
            catch (LinkerException ex)
            {
                context.Error.AddError(ex.Id, ex.Objs);
            }
        }

        private void TryExecute(ILinkScript linkScript, IOutputFile output)
        {
            // Global symbols of every object must be collected before the _main check looks the
            // name up in the global table.
            foreach (IObjFile obj in _objs)
            {
                _memoryAllocator.AddAbsSections(obj.GetAbsSection());
                obj.CollectGlobalSymbol(context.GlobalSymbol);
            }

            // A missing _main has already been reported as E13024; nothing is laid out, written or
            // printed.
            if (!CheckMainFunctionExist()) return;
            
            //記錄script出現了那些memory和segment，之後load obj檔的section時會用到
            StartReferenceCount(linkScript);

            LoadScriptSymbol(linkScript.GetSymbols());
            List<IMemory> memList = LoadMemLayout(linkScript.GetMemorys());

            // StartReferenceCount has just cleared Generate_cinit unless ___cinit_run__ is
            // referenced.
            if (context.Generate_cinit)
            {
                CinitGenerator.Generate(context.Error, _objs, _memoryAllocator, context);
            }

            // Order is RAM layout, then the optional bank-select reduction, then ROM layout.
            _memoryAllocator.LayoutRAM();
            if (context.OptimalBanksel)
            {
                _memoryAllocator.ReduceBanksel();
            }
            _memoryAllocator.LayoutROM();

            // Layout errors end the link after the map file is written, so the symbol adder, debug
            // info, optimizer and output file are all skipped.
            if (context.Error.HasError)
            {
                OutputMapFile(memList, context.Error);
                return;
            }

            // Runs only after layout, because adders such as CinitSymbolAdder read final segment
            // sizes from the memories.
            if (SymbolAdder != null)
            {
                SymbolAdder.AddSymbol(context.GlobalSymbol, memList);
            }

            List<IMemory> debugInfoMemList = null;
            if (GenDebugInfo)
            {
                // The new allocator receives only the five debug memories, each with size and
                // start zero and no memory type.
                _memoryAllocator = new MemoryAllocator(context);
                IScriptMemory[] debugInfoMems = { new DebugInfoMemory(".debug_line"), 
                                                  new DebugInfoMemory(".debug_info"),
                                                  new DebugInfoMemory(".debug_abbrev"),
                                                  new DebugInfoMemory(".debug_ranges"),
                                                  new DebugInfoMemory(".debug_aranges")
                                                  };
                debugInfoMemList = LoadMemLayout(debugInfoMems);
                _memoryAllocator.LayoutRAM();
                _memoryAllocator.LayoutROM();
            }

            // debugInfoMemList passed to the optimizer is null when GenDebugInfo is false.
            if (context.OptimalPostLink)
            {
                if (context.OptimalVerboseOutput)
                {
                    context.OptimizeLogger = new UserProjectOptimizeLogger(context.Config?.OutFilePath);
                }

                NY8PostLinkOptimize.Optimize(context, _objs, memList, debugInfoMemList);
            }

            output.SetRomData(context.Error, memList);

            // Each laid-out debug memory becomes an extra section of the output.
            if (debugInfoMemList != null)
            {
                output.AddExtSection(context.Error, (IEnumerable<IGetByteable>)debugInfoMemList);
            }

            //Must call after output.SetRomData()
            output.AddExtSection(context.Error, (IGetByteable)new XmlNoteSection(_objs));

            AddObjSymbolTo(output);
            if (context.ValidateRule != null)
            {
                context.ValidateRule.Finish();
            }
            context.Error.ResolveSourceLocation(output.GetLineNumberTable());

            // The map file is written on this path even when errors were found after layout; only
            // Save is skipped then.
            OutputMapFile(memList, context.Error);

            output.SetRomWidth(context.RomWidth);
            if (!context.Error.HasError)
            {
                output.Save();
            }
        }

        /// <summary>
        /// Returns false only when linking is enabled, the chip is NamiPro or NamiPro_RAM_310 and
        /// the _main lookup throws a LinkerException, which is turned into E13024.
        /// </summary>
        private bool CheckMainFunctionExist()
        {
            try
            {
                if (context.Config != null && !context.Config.NoLinker && context.IcBody != null)
                {
                    if (context.IcBody.Family == ChipFamily.NamiPro || context.IcBody.Family == ChipFamily.NamiPro_RAM_310)
                    { 
                        // The returned symbol is discarded; only whether the lookup throws
                        // matters.
                        context.GlobalSymbol.GetSymbolByName("_main");
                    }
                }   
            }
            catch(LinkerException)
            {
                context.Error.AddError(MessageCode.E13024);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires an IcBody, which AddObj or SetIcbody must have set.
        /// </summary>
        public MaskRomId GetIcBody()
        {
            return context.IcBody.Id;
        }

        /// <summary>
        /// Removes only the first ConfigBlockFile in the list; it must run before Execute to keep
        /// that object out of layout.
        /// </summary>
        public void RemoveConfigBlock()
        {
            for (int i = 0; i < _objs.Count; ++i)
            {
                if (_objs[i] is ConfigBlockFile)
                {
                    _objs.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// MaskRomId.Undefined and ids unknown to MaskRomManager are ignored. Otherwise the CPU is
        /// derived from the current IcBody, which may be a body set earlier by an object rather
        /// than icbody.
        /// </summary>
        public void SetIcbody(MaskRomId icbody)
        {
            if (icbody == MaskRomId.Undefined) return;

            IMaskRom maskRom = MaskRomManager.GetBody(icbody);
            if (maskRom != null)
            {
                //可能被他覆寫過,就放棄不管使用者的輸入
                if (context.IcBody == null || context.IcBody.Family == ChipFamily.Undefined)
                {
                    context.IcBody = maskRom;
                }

                if (GetIcBodyGroup(context.IcBody) != GetIcBodyGroup(maskRom))
                {
                    context.Error.AddError(MessageCode.E13015, "object");
                }

                context.Cpu = CinitGenerator.GetCpu(context.IcBody);
            }
        }

        /// <summary>
        /// Banksel-flagged symbols are left out of the per-object pass but not out of the
        /// global-table pass; the two passes use different flags on AddSymbol.
        /// </summary>
        private void AddObjSymbolTo(IOutputFile output)
        {
            foreach (IObjFile obj in _objs)
            {
                foreach (ISymbol symbol in obj.GetDefinedSymbols())
                {
                    if (!symbol.Attr.HasFlag(SymbolAttr.Banksel))
                    {
                        output.AddSymbol(symbol, false);
                    }
                }
            }
            //出現在lib檔中但沒人用到的部分也要顯示在Map中，
            //例如nylibrt.lib中exit函式到底什麼時候被呼叫到。
            foreach (ISymbol symbol in context.GlobalSymbol.GetDefinedSymbol())
            {
                output.AddSymbol(symbol, true);
            }
        }

        /// <summary>
        /// Only NamiPro_RAM_310 is renamed; every other family, Undefined included, is grouped by
        /// its own enum name.
        /// </summary>
        private string GetIcBodyGroup(IMaskRom maskRom)
        {
            if (maskRom.Family == ChipFamily.NamiPro_RAM_310)
            {
                return "NY8A";
            }
            else
            {
                return maskRom.Family.ToString();
            }
        }

        /// <summary>
        /// The fill value is cut to 16 bits in TwoByte mode and to 8 bits otherwise, e.g. 0x1FF
        /// becomes 0xFF in byte mode.
        /// </summary>
        private ISection GetPaddingSection(int size, int fillval)
        {
            ISection section;
            if (context.RomWidth == RomWidth.TwoByte)
            {
                section = new WordPaddingSection(size, (ushort)fillval);
            }
            else
            {
                section = new BytePaddingSection(size, (byte)fillval);
            }
            return section;
        }

        /// <summary>
        /// Only Scale segments need the owning memory.
        /// </summary>
        private ISegmentImp GetSegment(IScriptSegment configSeg, IScriptMemory memory)
        {
            if (configSeg.Type == ScriptMemType.Scale)
            {
                return new ScaleSegment(configSeg, memory);
            }
            else
            {
                return new Segment(configSeg);
            }
        }

        /// <summary>
        /// All memories are registered with the allocator before any segment is added, and the
        /// segment name sequence is loaded before sections are pulled from the objects. Returns the
        /// memories in script order.
        /// </summary>
        private List<IMemory> LoadMemLayout(IList<IScriptMemory> mems)
        {
            List<IMemory> memList = new List<IMemory>();
            foreach (IScriptMemory configMem in mems)
            {
                IMemory mem;
                if (configMem.Type == ScriptMemType.Bss)
                {
                    mem = new BssMemory(configMem, context.RomWidth);
                }
                else
                {
                    mem = new Memory(configMem, context.RomWidth);
                }

                _memoryAllocator.AddMem(mem);
                memList.Add(mem);
            }

            //定義要放哪些section，以及他的順序
            var allSegmentNameInLinkScript = (from configMem in mems
                                              from configSeg in configMem.GetSegmentList()
                                              select configSeg.Name).ToList();
            // The sequence lists every segment of every memory in script order; a name that
            // appears under two memories appears twice.
            _memoryAllocator.LoadSegmentSequence(allSegmentNameInLinkScript);

            foreach (IScriptMemory configMem in mems)
            {
                LoadMemoryFromObjs(configMem);
            }
            return memList;
        }

        /// <summary>
        /// Define segments merge all matching sections into one shared segment; other segments get
        /// one segment per matching section.
        /// </summary>
        private void LoadMemoryFromObjs(IScriptMemory memory)
        {
            foreach (IScriptSegment configSeg in memory.GetSegmentList())
            {
                if (configSeg.Define)
                {
                    LoadSegmentFromObjs(configSeg, memory, _objs);
                }
                else 
                { 
                    LoadScatteredSegment(configSeg, memory, _objs);
                }
            }
        }

        /// <summary>
        /// Each matching section gets its own segment, so sections with the same name can be placed
        /// independently; a section alignment of 0 leaves the segment's own default.
        /// </summary>
        private void LoadScatteredSegment(IScriptSegment configSeg, IScriptMemory memory, List<IObjFile> objs)
        {
            foreach (IObjFile obj in objs)
            {
                foreach (ISection section in obj.GetSectionByName(configSeg.Name, configSeg.Omission))
                {
                    ISegmentImp segment = GetSegment(configSeg, memory);

                    if (section.GetAlignment() != 0)
                    {
                        segment.Align = section.GetAlignment();
                    }

                    segment.AddSection(context.Error, section);

                    int size = section.GetSize();

                    //如果不加入任何section到segment的話，那這個segment的load address就會無法正確定位。所以先把它放在List中。等全部load allocate確定後再算其load address。
                    //如果沒有任何segment就加入memory的話，最後在印memory map時會出現run address的地方出現ffff。
                    _memoryAllocator.AddSegment(memory.Name, segment);
                }
            }
        }


        /// <summary>
        /// A null list is allowed and adds nothing.
        /// </summary>
        private void LoadScriptSymbol(IEnumerable<IScriptSymbol> symbols)
        {
            if (symbols == null) return;

            foreach (IScriptSymbol symbol in symbols)
            {
                ISymbol sym;
                if (symbol.Type == ScriptSymType.Weak)
                {
                    sym = new AbsSymbol(symbol.Name, SymbolType.Weak, symbol.Value);
                }
                else
                {
                    sym = new AbsSymbol(symbol.Name, SymbolType.Normal, symbol.Value);
                }
                context.GlobalSymbol.AddSymbol(sym);
            }
        }

        /// <summary>
        /// 從OBJ檔載入所有的Code section並建立Segment
        /// </summary>
        private void LoadSegmentFromObjs(IScriptSegment configSeg, IScriptMemory memory, IEnumerable<IObjFile> objs)
        {
            //一個obj file可以放在多個memory裡面，啟動碼一定要放在rom中，但runtime lib要放在ram中
            //所以需要重複使用segment instance，optimize也不會正常，所以只能做一份。
            if (_segmentNameMap.ContainsKey(configSeg.Name))
            {
                _memoryAllocator.AddSegment(memory.Name, _segmentNameMap[configSeg.Name]);
                return;
            }

            // First time this name is seen: build the segment and fill it from every object in
            // order.
            ISegmentImp seg = GetSegment(configSeg, memory);

            // Offset within the whole segment, across all object files, so padding follows the
            // sections of earlier objects too.
            int addr = 0;
            foreach (IObjFile objFile in objs)
            {
                ISection[] sections = objFile.GetSectionByName(seg.Name, configSeg.Omission);
                foreach (ISection section in sections)
                {
                    if (section.GetAlignment() > 0)
                    {
                        int align = section.GetAlignment();

                        // An unset alignment counts as 1, so the LCM below starts from the
                        // section's own alignment; e.g. alignments 2 and then 3 leave seg.Align at
                        // 6.
                        if (seg.Align == 0)
                        {
                            seg.Align = 1;
                        }

                        //處理對齊要求不同section在同一個Segment中
                        //Ex: segment = a(align=1), b(align=2), c(align=1) 
                        seg.Align = LeastCommonMultiple.Get(seg.Align, align);

                        //加入UnusedSection做到對齊段落
                        int exactAddr = (addr + align - 1) / align * align;
                        // Rounds addr up to the next multiple of align, e.g. addr 5 and align 4
                        // give (5+3)/4*4 = 8 and a padding section of size 3. At addr 0 no padding
                        // is added whatever exactAddr becomes, because of the addr > 0 test below.
                        if (exactAddr == 0)
                        {
                            exactAddr = align;
                        }
                        if (exactAddr != addr && addr > 0)
                        {
                            seg.AddSection(context.Error, GetPaddingSection(exactAddr - addr, memory.FillVal));
                            addr = exactAddr;
                        }
                    }
                    seg.AddSection(context.Error, section);
                    addr += section.GetSize();
                }
            }
            // Registered only after it is filled, so later memories that list the same name
            // receive this complete segment.
            _segmentNameMap.Add(configSeg.Name, seg);
            _memoryAllocator.AddSegment(memory.Name, seg);
        }

        /// <summary>
        /// Does nothing without a MapPrinter; it is called on both the error path and the success
        /// path of TryExecute.
        /// </summary>
        private void OutputMapFile(IEnumerable<IMemory> memList, ILinkerErrorCollect ec)
        {
            if (MapPrinter == null) return;
            MapPrinter.ModuleList(_objs);
            MapPrinter.MemoryList(memList);
            MapPrinter.SymbolList(context.GlobalSymbol.GetDefinedSymbol());
            MapPrinter.NY8CallGraph(context.NY8CallGraph);
            MapPrinter.ListError(ec.GetErrors());
            MapPrinter.Save();
        }

        /// <summary>
        /// Only segments not marked Omission go into the explicit list given to reference counting.
        /// </summary>
        private void StartReferenceCount(ILinkScript linkScript)
        {
            List<string> names = new List<string>();
            foreach (IScriptMemory mem in linkScript.GetMemorys())
            {
                foreach (IScriptSegment seg in mem.GetSegmentList())
                {
                    if (seg.Omission == false)
                    {
                        names.Add(seg.Name);
                    }
                }
            }

            ObjReferenceCount refCount = new ObjReferenceCount(_objs);
            refCount.SetExplicitSegmentList(names);
            refCount.StartReferenceCount();

            // cinit generation stays on only if it was requested and some object references
            // ___cinit_run__.
            context.Generate_cinit &= refCount.ReferencedSymbolSet.Contains("___cinit_run__");
        }
    }
}
