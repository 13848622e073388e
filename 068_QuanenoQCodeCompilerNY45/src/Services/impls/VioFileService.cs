/*
 * Looks up the program's action files, either by dictionary key or by the file-name part of each
 * file's path, compared without case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class VioFileService : IVioFileService
    {
        QCodeProgramOld prog;
        public VioFileService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }
        public IEnumerable<Tuple<string, QCodeActionFile>> AllVioFiles
        {
            get
            {
                foreach (var item in prog.ActionFiles)
                {
                    yield return new Tuple<string, QCodeActionFile>(item.Key, item.Value);
                }
            }
        }

        public bool Contains(string name)
        {
            if (prog.ActionFiles.ContainsKey(name)) return true;
            // The key lookup is exact. The fallback scans every file, so a name like intro.vio
            // matches a file with that name stored in any directory.
            return prog.ActionFiles.Any(o => string.Compare(Path.GetFileName(o.Value.FileName), name, true) == 0);
        }

        public QCodeActionFile GetFileByName(string name)
        {
            if (prog.ActionFiles.ContainsKey(name))  return prog.ActionFiles[name];
            var kv = prog.ActionFiles.FirstOrDefault(o => string.Compare(Path.GetFileName(o.Value.FileName), name, true) == 0);
            // A missing match yields the default pair, whose value is null, so this returns null.
            if (kv.Equals(default(KeyValuePair<string, QCodeActionFile>))) return null;
            return kv.Value;
        }
    }
}
