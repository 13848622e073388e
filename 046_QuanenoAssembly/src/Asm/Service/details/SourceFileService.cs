using System.Collections.Generic;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.Service.details
{
    internal class SourceFileService : ISourceFileService
    {
        public int Pass { get; set; }
        private readonly IAssemblingContext _context;
        private readonly List<string> _fileList = new List<string>();
        private readonly List<string> _fileListImpl = new List<string>();

        public SourceFileService(IAssemblingContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The visible list is rebuilt each pass: an empty entry at 0 and the main file at 1, so
        /// includes follow from 2. The prescan list is only appended, and only on the macro prescan.
        /// </summary>
        public void BeginPass(AsmPass pass)
        {
            if (pass == AsmPass.PreScanMacro)
            {
                _fileListImpl.Add(_context.Config.AsmFileName);  // index 2 <== @@main@@
                _fileListImpl.Add(_context.Config.AsmFileName);  // index 3 <== @@leaf@@
            }

            _fileList.Clear();
            _fileList.Add("");                              // index 0 <== @@everything@@
            _fileList.Add(_context.Config.AsmFileName);     // index 1 <== 正常使用
        }

        public int GetFileCount()
        {
            return _fileList.Count;
        }

        public List<string> GetFilenameList()
        {
            return _fileList;
        }
        
        public string GetPrescanFilenameByIndex(int index)
        {
            return _fileListImpl[index];
        }

        /// <summary>
        /// The include is recorded in both lists, but the prescan list grows only on pass 0. The
        /// return value is the path resolved by FindUserFile, not the name as written.
        /// </summary>
        public string StartIncludeFile(ISrcLoc srcLoc, string filename)
        {
            _context.BinfileGenerator.AddSourceFile(filename);
            _fileList.Add(filename);
            if (Pass == 0) _fileListImpl.Add(filename);
            return _context.Config.FindUserFile(filename);
        }

    }
}
