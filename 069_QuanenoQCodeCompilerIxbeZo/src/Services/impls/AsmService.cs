using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Names are lowercased and trimmed before lookup. Get returns null for an unknown name.
    /// </summary>
    class AsmService : IAsmService
    {
        private QCodeProgram prog;

        public AsmService(QCodeProgram prog) { this.prog = prog; }

        public bool Exists(string name)
        {
            return prog.Asms.ContainsKey(name.ToLower().Trim());
        }

        public Quaneno.QCode.Compiler.Model.QCodeAsm Get(string name)
        {
            if (Exists(name)) return prog.Asms[name.ToLower().Trim()];
            return null;
        }

        public IEnumerable<Quaneno.QCode.Compiler.Model.QCodeAsm> Items
        {
            get { return prog.Asms.Values; }
        }
    }
}
