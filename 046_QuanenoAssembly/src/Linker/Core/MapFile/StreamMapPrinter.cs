/*
 * Prints the human-readable map to a stream: a module list with a header, a segment list, a symbol
 * list sorted by name, an error list and the call graph, each written when its decorator call
 * arrives. ROM addresses and sizes are shown in words by dividing byte values by the word base
 * from GetWordBase. Save only flushes the writer and leaves the stream open, which lets a wrapping
 * printer read the stream afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Core.MapFile
{
    internal class StreamMapPrinter : DecoratorMapPrinter
    {
        readonly LinkerConfig _config;
        readonly StreamWriter _writer;

        public StreamMapPrinter(LinkerConfig config, Stream stream, IMapPrinter other)
            : base(other)
        {
            _config = config;
            _writer = new StreamWriter(stream);
        }

        public StreamMapPrinter(LinkerConfig config, Stream stream)
            : this(config, stream, null)
        {
        }

        protected override void ListErrorImp(System.Collections.Generic.IList<LinkerMessage> msgs)
        {
            // An empty message list writes nothing, not even the heading.
            if(msgs.Count == 0)
            {
                return;
            }
            _writer.WriteLine("Error List:");
            foreach (var message in msgs)
            {
                _writer.WriteLine(message.ToString());
            }
        }

        protected override void MemoryListImp(IEnumerable<IMemory> mems)
        {
            ChipFamily family;
            int wordBase = GetWordBase(out family);

            _writer.WriteLine("Segment list:");
            _writer.WriteLine("Name                 Start      Size");
            _writer.WriteLine("-----------------------------------");
            foreach (var mem in mems)
            {
                foreach (var seg in mem.Segments)
                {
                    string name = seg.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    // The RAM setup segment is named code, so it gets a suffix that marks it in
                    // the list.
                    if (name == "code" && seg is Cinit.CinitProjSegment)
                    {
                        name += " (idata)";
                    }

                    int address;
                    // A segment is shown at its load address in the memory it loads into, and at
                    // its run address in any other memory.
                    if (seg.GetLoadMemoryName() == mem.Name)
                    {
                        address = seg.OffsetOfLoadRom / wordBase;
                    }
                    else
                    {
                        address = seg.OffsetOfRunRom / wordBase;
                    }
                    
                    int length = seg.GetSize() / wordBase;
                    string line = string.Format("{0,-20} 0x{1,-8:x} 0x{2:x}", name, address, length);

                    // Hex and decimal read the same below 10, so the decimal form is added only
                    // from 10 up; for example, 0x40 bytes with a word base of 2 prints 0x20 (32).
                    if(length >= 10)
                    {
                        line += string.Format(" ({0})", length);
                    }
                    _writer.WriteLine(line);
                }
            }
            _writer.WriteLine();
        }

        protected override void ModuleListImp(IEnumerable<IObjFile> objs)
        {
            ChipFamily family;
            int wordBase = GetWordBase(out family);

            _writer.WriteLine("# memory map file, output by {0} {1} linker.",_config.NYASM_Name, _config.NYASM_Version);
            _writer.WriteLine("#");
            // Only the RYQ232 and RYQ269 families get the header notes on address ranges.
            if(family == ChipFamily.RYQ232 || family == ChipFamily.RYQ269)
            {
                _writer.WriteLine("# address start from 0 is ROM");
                _writer.WriteLine("# address start from 20000000 is RAM (R-page)");
                _writer.WriteLine("# address start from 20800000 is RAM (F-page)");
                _writer.WriteLine("# address start from 21000000 is RAM (S-page)");
                _writer.WriteLine("# address start from 21800000 is RAM (T-page)");
                _writer.WriteLine("# address = 0xFFFFFFFF means that there is no space to allocate.");
                _writer.WriteLine("#");
            }
            _writer.WriteLine();
            _writer.WriteLine("Module list:");
            _writer.WriteLine("------------");
            foreach (var obj in objs)
            {
                _writer.WriteLine("{0}:", obj.Name);
                foreach (var section in obj.GetAllSection())
                {
                    if(section.IsLayouted)
                    {
                        int address = section.OffsetOfRom;
                        // -1 is left undivided so that it prints as ffffffff, the no-space marker
                        // described in the header.
                        if(address != -1)
                        {
                            address /= wordBase;
                        }
                        int length = section.GetSize() / wordBase;
                        string line = string.Format("    {0,-20} offset:0x{1,-8:x} size:0x{2:x}"
                                , section.Name, address, length);

                        if (length >= 10)
                        {
                            line += string.Format(" ({0})", length);
                        }
                        _writer.Write(line);

                        int alignment = section.GetAlignment();
                        // An alignment of 0 prints nothing, and -1 prints as 0.
                        if(alignment != 0)
                        {
                            alignment = alignment == -1 ? 0 : alignment;
                            _writer.Write(" align:{0:x} byte", alignment);
                        }

                        _writer.WriteLine();
                    }
                }
                _writer.WriteLine();
            }
            _writer.WriteLine();
        }

        protected override void NY8CallGraphImp(NY8CallGraph callGraph)
        {
            // Nothing is written without a call graph or without a main node.
            if (callGraph == null)
            {
                return;
            }

            if(callGraph.Main == null)
            {
                return;
            }

            _writer.WriteLine();
            _writer.WriteLine("Call Graph:");
            _writer.WriteLine("------------");

            _writer.WriteLine("main function max stack: {0}", callGraph.Main.MaxLevel);
            if (callGraph.Interrupt != null)
            {
                // The interrupt routine's depth is printed as one more than its MaxLevel, while
                // main's is printed as is.
                _writer.WriteLine("interrupt service routine max stack: {0}", callGraph.Interrupt.MaxLevel + 1);
            }

            _writer.WriteLine();
            PrintNY8CallGraphNode(_writer, callGraph.Main, 0);
            if (callGraph.Interrupt != null)
            {
                _writer.WriteLine();
                PrintNY8CallGraphNode(_writer, callGraph.Interrupt, 0);
            }

            if(callGraph.SharedFunction.Any())
            {
                _writer.WriteLine();
                _writer.WriteLine("function share between main-loop and interrupt:");
                _writer.WriteLine("  " + string.Join(", ", callGraph.SharedFunction));
            }
        }

        private static void PrintNY8CallGraphNode(TextWriter writer, NY8CallGraphNode node, int level)
        {
            // Each level is indented by two spaces and every callee is printed recursively, so a
            // function reached through several callers appears under each of them.
            writer.WriteLine("{0}{1}", new string(' ', level * 2), node.Name);
            
            foreach (var childNode in node.Callee)
            {
                PrintNY8CallGraphNode(writer, childNode, level + 1);
            }
        }

        protected override void SaveImp()
        {
            _writer.Flush();
        }

        protected override void SymbolListImp(System.Collections.Generic.IEnumerable<ISymbol> symbols)
        {
            ChipFamily family;
            int wordBase = GetWordBase(out family);

            _writer.WriteLine("Symbol list by name:");
            _writer.WriteLine("Name                      Value");
            _writer.WriteLine("--------------------------------");
            var list = new SortedList<string, ISymbol>();
            foreach (var symbol in symbols)
            {
                // Adding to a SortedList sorts by name and throws ArgumentException on a duplicate
                // name.
                list.Add(symbol.Name, symbol);
            }

            foreach (var pair in list)
            {
                if(!pair.Value.CanUse())
                {
                    // Unusable symbols still appear, marked as no used, but without a value.
                    _writer.WriteLine("{0,-25} no used", pair.Value.Name);
                    continue;
                }
                
                // Integer division by the word base truncates; for example, a value of 0x21 with a
                // word base of 2 prints 0x10.
                int address = pair.Value.GetValue() / wordBase;
                string line = string.Format("{0,-25} 0x{1:x}", pair.Value.Name, address);

                // The decimal form is added only for values from 10 to 4096.
                if(10 <= address && address <= 4096)
                {
                    line += string.Format(" ({0})", address);
                }

                _writer.WriteLine(line);
            }
            _writer.WriteLine();
        }
        private int GetWordBase(out ChipFamily family)
        {
            int wordBase;
            var body = MaskRomManager.GetBody(_config.Icbody);

            family = body.Family;

            // For the RYQ235 family, values are printed undivided; every other family divides by
            // 2, so byte offset 0x100 prints as 0x80.
            if(body.Family == ChipFamily.RYQ235)
            {
                wordBase = 1;
            }
            else
            {
                wordBase = 2;
            }

            return wordBase;
        }
    }
}
