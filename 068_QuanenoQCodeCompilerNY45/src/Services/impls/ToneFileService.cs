/*
 * Finds one of the program's tone files by key or, failing that, by bare file name, and reports
 * whether any tone files exist.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class ToneFileService : IToneFileService
    {
        readonly QCodeProgramOld prog;
        public ToneFileService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        public IEnumerable<QCodeToneFile> AllToneFiles
        {
            get { return prog.ToneFiles.Values; }
        }

        public QCodeToneFile GetToneFile(string name)
        {
            QCodeToneFile file;
            if (prog.ToneFiles.TryGetValue(name, out file))
            {
                return file;
            }
                
            // Fallback: strip everything up to the last slash or backslash, so "dir\a.wav" becomes
            // "a.wav", then compare ignoring case, so "A.WAV" matches. The first hit in
            // enumeration order wins, and null means nothing matched.
            foreach (var f in prog.ToneFiles)
            {
                if (new Regex(".*[\\\\/]").Replace(f.Value.FileName, "").ToLower().Equals(name,StringComparison.OrdinalIgnoreCase))
                {
                    return f.Value;
                }
            }
            
            return null;
        }

        public bool HasToneFile()
        {
            return prog.ToneFiles.Count > 0;
        }
    }
}
