/*
 * Produces the map file on disk. All map output goes through a StreamMapPrinter into an in-memory
 * stream, and only on Save is that text copied to the file named in the constructor. Another
 * printer is passed on to the base class.
 */
using System;
using System.IO;

namespace Quaneno.Assembly.Linker.Core.MapFile
{
    internal class MapFile : DecoratorMapPrinter
    {
        readonly string _filename;
        readonly MemoryStream ms;
        readonly StreamMapPrinter printer;

        public MapFile(LinkerConfig config, string filename, IMapPrinter other)
            : base(other)
        {
            this._filename = filename;
            string directory = Path.GetDirectoryName(filename);
            // A bare file name has no directory part, so creation is skipped; otherwise any
            // missing folders are made before output.
            if(!string.IsNullOrEmpty(directory))
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }
            ms = new MemoryStream();
            printer = new StreamMapPrinter(config, ms);
        }

        protected override void ListErrorImp(System.Collections.Generic.IList<LinkerMessage> msgs)
        {
            printer.ListError(msgs);
        }

        protected override void MemoryListImp(System.Collections.Generic.IEnumerable<IMemory> mems)
        {
            printer.MemoryList(mems);
        }

        protected override void ModuleListImp(System.Collections.Generic.IEnumerable<IObjFile> objs)
        {
            printer.ModuleList(objs);
        }

        protected override void NY8CallGraphImp(NY8CallGraph callGraph)
        {
            printer.NY8CallGraph(callGraph);
        }

        protected override void SaveImp()
        {
            printer.Save();

            // FileMode.Create overwrites an existing file. The memory stream is rewound because
            // writing left its position at the end, and it is closed afterwards, so nothing can be
            // printed after Save.
            using (var outputFileStream = new FileStream(_filename, FileMode.Create, FileAccess.Write))
            {
                ms.Seek(0, SeekOrigin.Begin);
                ms.CopyTo(outputFileStream);
            }
            ms.Close();
        }

        protected override void SymbolListImp(System.Collections.Generic.IEnumerable<ISymbol> symbols)
        {
            printer.SymbolList(symbols);
        }
    }
}
